using System;
using System.IO;
using System.Linq;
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
		// The variable is process-wide, so tests run one at a time; a new Guid gives each test a
		// prefs file no other test has written.
		Environment.SetEnvironmentVariable("HONEYBEE_PREFS", Path.Combine(folder, Guid.NewGuid() + ".prefs"));
		EngineHost.Reset();
		HostInput.Clear();
		AdManager.rewardedVideoAvailable = true;
		UnityEngine.Random.InitState(3); // where enemies are placed and go: the same each run
		Scenes.Register();
	}

	public void Dispose()
	{
		// A test fails if the engine recorded any exception, even one its own asserts never
		// reached.
		Assert.Empty(EngineHost.Exceptions);
		EngineHost.Reset();
		HostInput.Clear();
	}

	// Controller.Init gives first-run values once a process, as in Unity; a test that needs a first launch asks for one.
	protected static void NewLaunch()
	{
		// GetField gives null if this field is renamed, and SetValue then throws a
		// NullReferenceException.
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

	protected static T Named<T>(string name) where T : Component
	{
		// Single throws when no component, or more than one, has that name.
		return UnityEngine.Object.FindObjectsOfType<T>().Single(c => c.name == name);
	}

	// The lines printed while the action runs.
	protected static string[] Printed(Action action)
	{
		var output = new StringWriter();
		var console = Console.Out;
		Console.SetOut(output);
		// The console is restored even when the action throws, so later output is not captured.
		try { action(); }
		finally { Console.SetOut(console); }
		return output.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
	}

	// An active object of that name.
	protected static bool Shown(string name)
	{
		return UnityEngine.Object.FindObjectsOfType<Transform>().Any(t => t.name == name);
	}

	// A saved game at this stage, showing its message (a tutorial stage's own number unless given).
	protected static void Stage(KTMessageType type, int message = -1)
	{
		Controller.SetMessageType(type, false);
		Controller.UpdateMessageCountNumber(message < 0 ? (int)type : message);
	}

	// A tap on the active button of that name, as the host's "click" does.
	protected static void Press(string button)
	{
		var found = UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Button>().FirstOrDefault(b => b.name == button);
		// Fails with the button's name rather than a NullReferenceException on the next line.
		Assert.True(found != null, "no button " + button + " on screen");
		found.Press();
		EngineHost.Frame();
	}

	// The gameplay scene as the player starts it: it pauses on the in-game menu, Resume starts play.
	protected static GameController StartPlaying()
	{
		Load("GamePlayScene");
		// The menu pauses play 0.4 to 0.6 s after loading; waiting 1 s lets that pause come before
		// Resume, not after it.
		EngineHost.Run(1);
		Press("ResumeClicked");
		EngineHost.Run(2);
		return GameController.SharedController();
	}
}
