/*
 * Holds a plugin's name, version and disclaimer macro, settable only through the constructor;
 * Framework.GetDefaultInfoText collects the distinct non-empty macros.
 */
using System;

namespace galrerel
{
	public class PluginDescriptor
	{
		public string Name { get; private set; }
		public string Version { get; private set; }
		public string DisclaimerMacro { get; private set; }

		public PluginDescriptor(string pluginName, string pluginVersion, string disclaimerMacro)
		{
			Name = pluginName;
			Version = pluginVersion;
			DisclaimerMacro = disclaimerMacro;
		}
	}
}
