/*
 * Static helpers read typed values from a string-to-string property dictionary, falling back to a
 * supplied default when the key is missing or its text cannot be converted.
 */
using System;
using System.Collections.Generic;

namespace galrerel
{
	// class with utility methods
	public class Utility
	{
		/// <summary>
		/// Returns the stored text, or defaultValue when the key is absent or mapped to null; data
		/// must not be null, since TryGetValue is called on it.
		/// </summary>
		public static string GetStringProperty(string propertyName, Dictionary<string, string> data, string defaultValue) 
		{
			string value = null;
			if (value == null)
			{
				data.TryGetValue(propertyName, out value);
			}
			
			if (value == null) 
			{
				value = defaultValue;
			}
			
			return value;
		}
		
		public static int GetIntegerProperty(string propertyName, Dictionary<string, string> data, int defaultValue)
		{
			string value = GetStringProperty(propertyName, data, null);
			
			if (value != null) 
			{
				int resultValue = 0;
				// Any conversion failure, e.g. "abc" raising FormatException or "99999999999"
				// raising OverflowException, yields defaultValue instead of propagating.
				try 
				{
					resultValue = Convert.ToInt32(value);
				} 
				catch (Exception) 
				{
					resultValue = defaultValue;
				}
				
				return resultValue;
			}
			
			return defaultValue;
		}
		
		public static float GetFloatProperty(string propertyName, Dictionary<string, string> data, float defaultValue)
		{
			string value = GetStringProperty(propertyName, data, null);
			
			if (value != null) 
			{
				float resultValue = 0;
				try 
				{
					resultValue = Convert.ToSingle(value);
				} 
				catch (Exception) 
				{
					resultValue = defaultValue;
				}
				
				return resultValue;
			}
			
			return defaultValue;
		}
		
		public static bool GetBooleanProperty(string propertyName, Dictionary<string, string> data, bool defaultValue) 
		{
			string value = GetStringProperty(propertyName, data, null);
			
			if (value != null) 
			{
				bool resultValue = false;
				try 
				{
					// Convert.ToBoolean accepts only "True" or "False" in any letter case, so "1"
					// or "yes" fall back to defaultValue.
					resultValue = Convert.ToBoolean(value);
				} 
				catch (Exception) 
				{
					resultValue = defaultValue;
				}
				
				return resultValue;
			}
			
			return defaultValue;
		}
	}
}
