/*
 * Finds types marked with the given attribute in loaded assemblies whose full name starts with
 * Assembly-CSharp, then calls each type's named method.
 */
using UnityEngine;
using System.Reflection;
using System;
using System.Linq;

namespace miberen
{
	public class PluginRegistrySupport
	{
		public static void RegisterPluginTypes(Type attributeType, string registerFunction)
		{
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (assembly.FullName.StartsWith("Assembly-CSharp"))
				{
					var annotatedTypes = from type in assembly.GetTypes()
													 where Attribute.IsDefined(type, attributeType)
													 select type;
					foreach (Type type in annotatedTypes)
					{
						var method = type.GetMethod(registerFunction);
						// A null target and null arguments mean the named method must be public,
						// static and take no parameters.
						method.Invoke(null, null);
					}
				}
			}
		}
	}
}
