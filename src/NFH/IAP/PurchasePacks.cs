/*
 * Two purchase pack identifiers, numbered zero and one in order.
 */
namespace NFH.IAP
{
	public enum PurchasePacks
	{
		NFH_01_PACK_LEVELS_01,
		NFH_02_PACK_LEVELS_01
	}
}
