using System.Collections.Generic;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class ActorBehaviorHookTests : TestWorld
	{
		[Fact]
		public void Probe()
		{
			Play(Scenes.Level01);
			var log = new List<string>();
			string last = null;
			for (int i = 0; i < 900; i++)
			{
				Host.Execute(i == 30 ? "tap 500 300" : "wait 0.0333");
				var r = GameInfo.Instance.Rottweiler;
				string s = r.AnimController.CurrentAnimation?.Name + " " + r.ActionManager.CurrentAction?.GetType().Name + " " + r.ActionManager.CurrentAction?.Item?.name;
				if (s != last) { log.Add(i + ": " + s + " x=" + r.transform.position.x); last = s; }
			}
			System.IO.File.WriteAllLines("/tmp/actorb/probe.txt", log);
		}
	}
}
