using System;
/**
 * \brief   Attribute class for all plugins that need to be exposed to the runtime
 */
[AttributeUsage(AttributeTargets.Class)]
public class PluginAttribute : Attribute
{
	// default constructor for serialization
	public PluginAttribute() 
	{
	}
}
