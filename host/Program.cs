// Host program: plays Unity's part: loads the scenes, runs the player loop and turns typed commands into input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Reads commands one per line from standard input. After each command runs, even one that failed,
/// the engine advances one frame. A script of commands therefore moves the game forward frame by
/// frame until quit, end of input or the game's own quit request.
/// </summary>
public static class Program
{
	// Where several objects have the method, the one a button would target first.
	static readonly string[] handlers = { "GameplayClickHandler", "MenuClickHandler", "UIController", "Popup", "QualityButton",
		"EditPanel", "ClanMenu", "GameController", "LevelButton" };
	/// <summary>
	/// Numbers are parsed and printed with the invariant culture, so a script writes 0.5 and the
	/// output reads the same whatever the machine's locale.
	/// </summary>
	static readonly CultureInfo inv = CultureInfo.InvariantCulture;

	public static int Main()
	{
		Scenes.Register();
		EngineHost.LoadScene("Splash");
		string line;
		while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
		{
			var words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			// Blank lines and lines whose first word starts with # are skipped before the echo and
			// cost no frame.
			if (words.Length == 0 || words[0].StartsWith("#")) continue;
			// Echoing only when input comes from a file or pipe puts each command next to its
			// output in a transcript; typed lines are already on screen.
			if (Console.IsInputRedirected) Console.WriteLine("> " + line.Trim());
			if (words[0] == "quit") break;
			// A failing command doesn't end the loop. Methods called through reflection wrap their
			// exception in TargetInvocationException, which the handler unwraps so the game's own
			// exception is reported, and HostError messages print without a type name.
			try { Command(words[0], words.Skip(1).ToArray()); }
			catch (Exception e)
			{
				while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
				Console.WriteLine("error: " + (e is HostError ? "" : e.GetType().Name + ": ") + e.Message);
			}
			if (!EngineHost.QuitRequested) EngineHost.Frame();
		}
		// Printed only when the game asked to quit; the quit command and end of input end
		// silently.
		if (EngineHost.QuitRequested) Console.WriteLine("[quit]");
		return 0;
	}

	class HostError : Exception { public HostError(string m) : base(m) { } }

	static void Command(string cmd, string[] args)
	{
		switch (cmd)
		{
			case "click": Need(args, 1); Click(args[0], args.Skip(1).ToArray()); break;
			// The value is all remaining words joined by single spaces, so runs of spaces or tabs
			// inside a text collapse to one.
			case "set": Need(args, 2); Set(Find(args[0]), string.Join(" ", args.Skip(1))); break;
			case "stick":
				Need(args, 1);
				var stick = UnityEngine.Object.FindObjectsOfType<EasyJoystick>().FirstOrDefault();
				if (stick == null) throw new HostError("no joystick in this scene");
				// A held stick stays held across frames and commands until "stick off"; otherwise
				// the two numbers are the x and y of the hold.
				if (args[0] == "off") stick.Release();
				else { Need(args, 2); stick.Hold(new Vector2(Num(args[0]), Num(args[1]))); }
				break;
			case "drag":
				// KTCamera reads the held mouse button 0 and Input.GetAxis("Mouse X").
				Need(args, 1);
				HostInput.SetAxis("Mouse X", Num(args[0]));
				HostInput.SetMouseButton(0, true);
				// The drag is seen for exactly one frame: this one has the button down and the
				// axis set, and the loop's frame after the command sees both cleared.
				EngineHost.Frame();
				HostInput.SetAxis("Mouse X", 0);
				HostInput.SetMouseButton(0, false);
				break;
			// Key names match KeyCode ignoring case, so "key escape" presses KeyCode.Escape; an
			// unknown name throws and is reported as an error.
			case "key": Need(args, 1); HostInput.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), args[0], true)); break;
			case "wait": Need(args, 1); EngineHost.Run(Num(args[0])); break;
			case "show": Show(); break;
			default: throw new HostError("unknown command '" + cmd + "' (click, set, stick, drag, key, wait, show, quit)");
		}
	}

	static void Need(string[] args, int n)
	{
		// Only the count is checked; the values are parsed where they are used.
		if (args.Length < n) throw new HostError("missing argument");
	}

	static float Num(string s) { return float.Parse(s, inv); }

	// A tap on the button of that name (its OnClick), else the public method of that name on an active script of the scene.
	static void Click(string name, string[] args)
	{
		// Buttons are gathered from each root including inactive ones, so a hidden button of that
		// name ends in the not-on-screen error rather than falling through to a method call.
		var buttons = UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null)
			.SelectMany(t => t.GetComponentsInChildren<Button>(true)).Where(b => b.name == name).ToList();
		// With arguments the button is passed over, since a press takes none.
		if (args.Length == 0 && buttons.Count > 0)
		{
			// Among buttons sharing the name, the first active and interactable one is pressed.
			var button = buttons.FirstOrDefault(b => b.isActiveAndEnabled && b.interactable);
			if (button == null) throw new HostError("the button " + name + " is not on screen or is greyed");
			button.Press();
			return;
		}
		// Candidates are public instance methods with that name and exactly as many parameters as
		// arguments, declared in the assembly that holds Menu. When several objects qualify, the
		// type earliest in handlers wins, and types not listed come after all listed ones. For
		// example, a method on both GameController and UIController runs on UIController.
		var found = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>()
			.Select(b => new { b, m = b.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance).FirstOrDefault(m =>
				m.Name == name && m.GetParameters().Length == args.Length && m.DeclaringType.Assembly == typeof(Menu).Assembly) })
			.Where(x => x.m != null)
			.OrderBy(x => { int i = Array.IndexOf(handlers, x.b.GetType().Name); return i < 0 ? handlers.Length : i; })
			.FirstOrDefault();
		if (found == null) throw new HostError("no active object has a public method " + name + " taking " + args.Length + " argument(s)");
		var ps = found.m.GetParameters();
		// Each word is converted to its parameter's type before the call; a failed conversion is
		// reported like any other error.
		found.m.Invoke(found.b, ps.Select((p, i) => Convert(args[i], p.ParameterType)).ToArray());
	}

	/// <summary>
	/// Conversions are tried in this order: a string as is, enum names ignoring case, a GameObject
	/// or component found by object name, and anything else through ChangeType, so "3" becomes an
	/// int and "true" a bool.
	/// </summary>
	static object Convert(string s, Type t)
	{
		if (t == typeof(string)) return s;
		if (t.IsEnum) return Enum.Parse(t, s, true);
		if (t == typeof(GameObject)) return Find(s);
		if (typeof(Component).IsAssignableFrom(t))
		{
			var c = Find(s).GetComponent(t);
			if (c == null) throw new HostError(s + " has no " + t.Name);
			return c;
		}
		return System.Convert.ChangeType(s, t, inv);
	}

	static GameObject Find(string name)
	{
		// When several objects share the name, the first one returned wins.
		var t = UnityEngine.Object.FindObjectsOfType<Transform>().FirstOrDefault(x => x.name == name);
		if (t == null) throw new HostError("no active object named " + name);
		return t.gameObject;
	}

	// What the user's touch does to the control; the control fires its change event.
	static void Set(GameObject go, string value)
	{
		var slider = go.GetComponent<Slider>();
		var toggle = go.GetComponent<Toggle>();
		var field = go.GetComponent<InputField>();
		// Only one control is set even if the object has several: slider first, then toggle, then
		// input field. bool.Parse takes true or false in any case, not on or off. Setting an input
		// field's text does not end the edit, so onEndEdit is invoked by hand with the same value.
		if (slider != null) slider.value = Num(value);
		else if (toggle != null) toggle.isOn = bool.Parse(value);
		else if (field != null) { field.text = value; field.onEndEdit.Invoke(value); }
		else throw new HostError(go.name + " has no Slider, Toggle or InputField");
	}

	/// <summary>
	/// Prints the screen size, then the visible UI of every root, then either the gameplay status
	/// when a KTPlayer exists or the playing legacy animations of the menu scene.
	/// </summary>
	static void Show()
	{
		Console.WriteLine("screen " + Screen.width + "x" + Screen.height);
		foreach (var root in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null))
			ShowUI(root, root);
		var bee = UnityEngine.Object.FindObjectsOfType<KTPlayer>().FirstOrDefault();
		if (bee != null)
		{
			var ui = UnityEngine.Object.FindObjectsOfType<UIController>().FirstOrDefault();
			var health = ui != null && ui.healthSlider != null ? ui.healthSlider.GetComponent<Slider>() : null;
			// state and health are non-public fields read by reflection; where one is missing,
			// Field gives null and the line shows nothing for it.
			Console.WriteLine("bee at " + Vec(bee.transform.position) + " " + Field(bee, "state")
				+ (health != null ? " health " + health.value.ToString("0", inv) + "/" + health.maxValue.ToString("0", inv) : "")
				+ (bee.myRenderer != null && bee.myRenderer.material != null ? " looks " + bee.myRenderer.material.name : "")
				+ (RenderSettings.fog ? ", in fog" : ""));
			foreach (var e in UnityEngine.Object.FindObjectsOfType<Enemy>())
			{
				float d = Vector3.Distance(e.transform.position, bee.transform.position);
				var bar = e.energyBar != null ? e.energyBar.GetComponent<EnergyBarToolkit.FilledRendererUGUI>() : null;
				// Only enemies within 40 m of the bee are listed.
				if (d <= 40) Console.WriteLine("enemy " + e.name + " at " + d.ToString("0.0", inv) + " m " + Field(e, "state") + " health " + Field(e, "health")
					+ (bar != null ? " bar " + Colour(bar.spriteBarColor) : ""));
			}
			// Each clip name appears once however many sources play it.
			var sounds = UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(a => a.isPlaying && a.clip != null).Select(a => a.clip.name).Distinct();
			Console.WriteLine("playing: " + string.Join(", ", sounds));
		}
		else
		{
			// The menu's live scene: which legacy animations play.
			foreach (var a in UnityEngine.Object.FindObjectsOfType<Animation>())
				foreach (AnimationState s in a)
					if (a.IsPlaying(s.name)) Console.WriteLine("anim " + a.name + ": " + s.name);
		}
	}

	// The UI on screen: active controls of panels near their canvas' centre (menus slide panels out by 1000 or more).
	static void ShowUI(Transform t, Transform root)
	{
		// An inactive object hides its whole subtree.
		if (!t.gameObject.activeInHierarchy) return;
		var p = t.position - root.position;
		// The offset is taken from the root, not the parent, and a panel outside the ±1000 window
		// is skipped with all its children; for example, one at x = 1200 from its canvas prints
		// nothing.
		if (Mathf.Abs(p.x) >= 1000 || Mathf.Abs(p.y) >= 1000) return;
		var text = t.GetComponent<Text>();
		var slider = t.GetComponent<Slider>();
		var toggle = t.GetComponent<Toggle>();
		var button = t.GetComponent<Button>();
		// An object may print several lines, one per control it carries; line breaks in a text
		// become " / " so each entry stays on one line.
		if (text != null) Console.WriteLine(t.name + ": \"" + text.text.Replace("\n", " / ") + "\"");
		if (slider != null) Console.WriteLine(t.name + ": " + slider.value.ToString("0.##", inv) + "/" + slider.maxValue.ToString("0.##", inv));
		if (toggle != null) Console.WriteLine(t.name + ": " + (toggle.isOn ? "on" : "off"));
		if (button != null) Console.WriteLine("[" + t.name + "]" + (button.interactable ? "" : " (disabled)"));
		var field = t.GetComponent<InputField>();
		if (field != null) Console.WriteLine(t.name + ": [" + field.text + "]");
		// Children follow their parent in hierarchy order, depth first.
		foreach (Transform child in t) ShowUI(child, root);
	}

	static string Colour(Color c)
	{
		// Only exact matches of Unity's red, yellow and green are named; any other colour prints
		// through Color.ToString.
		return c == Color.red ? "red" : c == Color.yellow ? "yellow" : c == Color.green ? "green" : c.ToString();
	}

	static string Vec(Vector3 v)
	{
		return "(" + v.x.ToString("0.0", inv) + ", " + v.y.ToString("0.0", inv) + ", " + v.z.ToString("0.0", inv) + ")";
	}

	static object Field(object o, string name)
	{
		// Only non-public instance fields found on the object's own type match; a public or
		// missing field gives null.
		return o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(o);
	}
}
