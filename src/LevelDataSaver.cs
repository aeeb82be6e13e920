using UnityEngine;

public class LevelDataSaver : MonoBehaviour {

	/// <summary>
	/// Arrays are read by level index, so they are kept the same length with one slot per level.
	/// </summary>
	public int[] Durations;
	public int[] TricksTotal;
	public int[] MinRatings;

	// Use this for initialization
	void Start () {
	
	}
}
