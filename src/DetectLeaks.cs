/*
 * On every GUI pass, counts all loaded objects by runtime type name and lists the counts as
 * labels, largest count first.
 */
using UnityEngine;
using System.Collections.Generic;

public class DetectLeaks : MonoBehaviour
{
	private void OnGUI()
	{
		Object[] objects = FindObjectsOfType (typeof(Object));
		Dictionary<string, int> dict = new Dictionary<string, int> ();
		foreach (Object o in objects)
		{
			string typeStr = o.GetType().ToString();
			if (dict.ContainsKey(typeStr))
			{
				dict[typeStr]++;
			}else{
				dict[typeStr] = 1;
			}
		}
		List<KeyValuePair<string, int>> asList = new List<KeyValuePair<string, int>>(dict);
		// Comparing the second value to the first sorts in descending order, so counts 3, 7, 5
		// become 7, 5, 3.
		asList.Sort(delegate(KeyValuePair<string, int> firstPair, KeyValuePair<string, int> nextPair)
		            {
			return nextPair.Value.CompareTo(firstPair.Value);
		}
		);
		foreach (KeyValuePair<string, int> pair in asList)
		{
			GUILayout.Label(pair.Key + ": " + pair.Value);
		}
	}
}
