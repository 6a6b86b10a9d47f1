using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test: a fresh scene on the engine stand-in, with saved data in a new folder.
/// </summary>
public abstract class EngineTest
{
	protected EngineTest()
	{
		Debug.ToConsole = false;
		Host.Reset();
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Path.GetRandomFileName());
	}
}
