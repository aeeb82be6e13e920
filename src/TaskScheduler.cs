using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class TaskScheduler : MonoBehaviour
{
	// Local container for all tasks to be executed in Update thread.
	private Queue<Task> TaskQueue = new Queue<Task>();
	
	// Object for threadsafe resource locking
	private object _queueLock = new object();

	void Update()
	{
		// Execute only one task per frame to spread the load
		lock (_queueLock)
		{
			// The task runs inside the lock, so other threads scheduling work wait for it. The
			// lock is reentrant, so a task may schedule more.
			if (TaskQueue.Count > 0) TaskQueue.Dequeue()();
		}
	}
	
	// Function to schedule task
	public void ScheduleTask(Task newTask)
	{
		// lock access to task queue and add new task
		lock (_queueLock)
		{
			// Reject schedule requests if TaskQueue has more than
		    // given number of entries
		    if (TaskQueue.Count < 1000) TaskQueue.Enqueue(newTask);
		}
	}	
}
