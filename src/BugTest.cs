using UnityEngine;

public class BugTest : MonoBehaviour
{
    float TestTimer = 1;
    // Use this for initialization
    void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
    {
        // Disables itself after one second in total of passing a door that is not walked up.
        if (GameInfo.Instance.Rottweiler.IsPassingDoor() && !GameInfo.Instance.Rottweiler.WarpDoor.ShouldWalkUp)
        {
            if(TestTimer>0)
            {
             TestTimer -= Time.deltaTime;
                if(TestTimer <= 0)
                {
                    enabled = false;
                }
            }
        }
	}
}
