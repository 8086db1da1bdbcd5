using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from an empty engine and a PlayerPrefs file of its own, as a new launch would.
public abstract class GameTest : IDisposable
{
	protected GameTest()
	{
		string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "honeybee-tests")).FullName;
		Environment.SetEnvironmentVariable("HONEYBEE_PREFS", Path.Combine(folder, Guid.NewGuid() + ".prefs"));
		EngineHost.Reset();
		HostInput.Clear();
		AdManager.rewardedVideoAvailable = true;
		Scenes.Register();
	}

	public void Dispose()
	{
		Assert.Empty(EngineHost.Exceptions);
		EngineHost.Reset();
		HostInput.Clear();
	}

	// Controller.Init gives first-run values once a process, as in Unity; a test that needs a first launch asks for one.
	protected static void NewLaunch()
	{
		typeof(Controller).GetField("isInitialized", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
	}

	protected static void Load(string scene)
	{
		EngineHost.LoadScene(scene);
		EngineHost.Frame();
	}

	protected static T Find<T>() where T : UnityEngine.Object
	{
		return UnityEngine.Object.FindObjectOfType<T>();
	}
}
