using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is static: tests run one at a time, each in a fresh world with its own save folder.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class WorldTest : IDisposable
{
	readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

	protected WorldTest()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", dataPath);
		Host.Reset();
	}

	public void Dispose()
	{
		Host.Reset();
		if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
	}
}
