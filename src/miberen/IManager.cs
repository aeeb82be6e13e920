/*
 * Contract requiring implementers to expose a parameterless Dispose method returning void.
 */
namespace miberen
{
	public interface IManager
	{
		void Dispose();
	}
}
