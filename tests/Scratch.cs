using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class Scratch : GameTest
{
	[Fact]
	public void Run()
	{
		StartLevel("traffic");
		var w = new StreamWriter("/tmp/scratch.txt");
		var cars = TrafficManager.Instance.ActiveCars.Cast<TrafficCarBehaviour>().ToList();
		cars[1].maxSpeed = 6;
		var l = Object.FindObjectOfType<TrafficLightCrossroad>();
		for (int f = 0; f < 60 * 40; f++)
		{
			Host.Frame();
			if (f % 30 == 0)
				w.WriteLine(Time.time.ToString("F2") + " " + string.Join(" | ", cars.Select(c => c.name + " " + c.transform.position + " v" + c.currentTranslateSpeed.ToString("F1") + (c.crossroadStop ? " STOP" : "") + (c.crashed ? " CRASH" : "") + (c.enabled ? "" : " off"))) + " " + l.activePath + l.state + " " + string.Join(",", l.carOnCrossroadInfo.Select(i => i.car.name + i.canEnter)));
		}
		w.Close();
	}
}
