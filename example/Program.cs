// The start: a console host that plays Unity's part. It loads the main scene, runs frames of
// 1/60 s and reads commands from standard input, one a line (see the README).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	public static int Main(string[] args)
	{
		// Without arguments the folder is .survival-game under the user's home and the seed is
		// Environment.TickCount, so unseeded runs differ from each other; a given seed must parse
		// as an int.
		string folder = args.Length > 0 ? args[0] : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".survival-game");
		int seed = args.Length > 1 ? int.Parse(args[1]) : Environment.TickCount;
		Host.Start(folder, seed);
		MainScene.Register();
		Host.LoadScene(MainScene.Name);
		Host.Frame();
		string line;
		// Reading stops at end of input, on a line that is just quit, or once Host.QuitRequested
		// is set; Host.Quit follows in each of these cases.
		while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
		{
			if (line.Trim() == "quit") break;
			// A failing command prints error: and the exception but does not end the session, and
			// the frame after it still runs.
			try { Console.WriteLine(Run(line.TrimStart())); }
			catch (Exception e) { Console.WriteLine("error: " + e); }
			Host.Frame();
		}
		Host.Quit();
		return 0;
	}

	/// <summary>Carries out one command and says what became of it.</summary>
	public static string Run(string command)
	{
		// At most three parts, the third keeping the rest of the line: menu Canvas/Bag Drop all
		// gives menu, Canvas/Bag and Drop all.
		string[] w = command.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return "";
		// Invariant culture, so 0.5 parses with a dot on any locale.
		Func<int, float> num = i => float.Parse(w[i], CultureInfo.InvariantCulture);
		switch (w[0])
		{
			case "tap": return Say(Host.Frame(() => Host.Tap(Host.Find(w[1]))), command);
			case "hold": return Say(Host.Frame(() => Host.Hold(Host.Find(w[1]))), command);
			case "release": return Say(Host.Frame(() => Host.Release(Host.Find(w[1]))), command);
			case "type":
				// The text is what follows the path minus one space: type Canvas/Name Bob Smith
				// gives Bob Smith, and type Canvas/Name alone gives an empty string.
				string text = command.Substring(command.IndexOf(w[1]) + w[1].Length);
				return Say(Host.Frame(() => Host.Type(Host.Find(w[1]), text.Length > 0 ? text.Substring(1) : "")), command);
			case "slide":
				float value = num(2);
				return Say(Host.Frame(() => Host.Slide(Host.Find(w[1]), value)), command);
			case "menu": return Say(Host.Frame(() => Host.ContextMenuAction(Host.Find(w[1]), w[2])), command);
			// Down and up with one frame between them; names ignore case, so space gives
			// KeyCode.Space.
			case "key": Host.KeyDown(Key(w[1])); Host.Frame(); Host.KeyUp(Key(w[1])); return "ok";
			case "keydown": Host.KeyDown(Key(w[1])); return "ok";
			case "keyup": Host.KeyUp(Key(w[1])); return "ok";
			case "touch": Host.Touch(new Vector2(num(1), num(2))); return "ok";
			case "drag": Host.Drag(new Vector2(num(1), num(2))); return "ok";
			case "lift": Host.Lift(Input.mousePosition); return "ok";
			case "wait": Host.Run(num(1)); return "ok";
			// Substring(5) drops show and its space; without a path the Canvas is shown.
			case "show": return Show(w.Length > 1 ? command.Substring(5).Trim() : "Canvas");
			default: return "unknown command: " + w[0];
		}
	}

	static string Say(bool done, string command) { return done ? "ok" : "nothing to do: " + command; }
	static KeyCode Key(string name) { return (KeyCode)Enum.Parse(typeof(KeyCode), name, true); }

	/// <summary>The active objects under a path, one a line, with what a player would see of them.</summary>
	public static string Show(string path)
	{
		GameObject root = Host.Find(path);
		if (root == null || !root.activeInHierarchy) return "not shown: " + path;
		var lines = new System.Collections.Generic.List<string>();
		Walk(root.transform, 0, lines);
		return string.Join(Environment.NewLine, lines);
	}

	static void Walk(Transform t, int depth, System.Collections.Generic.List<string> lines)
	{
		// An inactive object is skipped together with all its children.
		if (!t.gameObject.activeInHierarchy) return;
		// Two spaces of indent per depth, then the name and the world position.
		string s = new string(' ', depth * 2) + t.name + " " + t.position;
		var text = t.GetComponent<Text>();
		var image = t.GetComponent<Image>();
		var toggle = t.GetComponent<Toggle>();
		var slider = t.GetComponent<Slider>();
		var input = t.GetComponent<InputField>();
		var button = t.GetComponent<Button>();
		var bar = t.GetComponent<UIProgressBar>();
		if (text) s += " text=\"" + text.text.Replace("\n", "\\n") + "\"";
		// Fill is listed only below 1, so full images add nothing.
		if (image && image.fillAmount < 1f) s += " fill=" + image.fillAmount.ToString("0.00");
		if (bar) s += " fill=" + bar.fillAmount.ToString("0.00");
		if (toggle) s += toggle.isOn ? " [on]" : " [off]";
		if (slider) s += " value=" + slider.value.ToString("0.00");
		if (input) s += " input=\"" + input.text + "\"";
		if (button && !button.interactable) s += " (disabled)";
		// Each clip Host.PlayingSounds reports for each source is listed, with muted in place of
		// the volume for a muted source.
		foreach (AudioSource a in t.GetComponents<AudioSource>())
			foreach (AudioClip c in Host.PlayingSounds(a))
				s += " playing " + c.name + (a.mute ? " muted" : " volume " + a.volume.ToString("0.00"));
		lines.Add(s);
		foreach (Transform child in t) Walk(child, depth + 1, lines);
	}
}
