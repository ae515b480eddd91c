using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the example does, with the main scene from the example's builder, and
/// drives it with the example's commands. Each launch is a fresh process as far as the game's
/// statics go.
/// </summary>
public static class Game
{
	public static string NewFolder() { return Path.Combine(Path.GetTempPath(), "game-" + Path.GetRandomFileName()); }

	/// <summary>A fresh save folder holding what the given calls save, as earlier games would have left it.</summary>
	public static string Saved(Action saved)
	{
		string folder = NewFolder();
		Host.Start(folder, 1);
		saved();
		PlayerPrefs.Save();
		return folder;
	}

	/// <summary>A fresh save folder whose next quest is the given one.</summary>
	public static string AtQuest(int index) { return Saved(() => PlayerPrefs.SetInt(QuestController.currentQuestIndexKey, index)); }

	static void ResetStatics()
	{
		foreach (Type type in typeof(GameController).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition))
		{
			foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Where(f => !f.IsLiteral))
				f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
			if (type.TypeInitializer != null) type.TypeInitializer.Invoke(null, null);
		}
	}

	/// <summary>Runs the example's start on the folder with the given input lines; what it printed.</summary>
	public static string Main(string folder, params string[] input)
	{
		ResetStatics();
		var original = Console.In;
		Console.SetIn(new StringReader(string.Join("\n", input)));
		try { return Output(() => Program.Main(new[] { folder, "1" })); }
		finally { Console.SetIn(original); }
	}

	public static string Launch(string folder = null, int seed = 1)
	{
		folder = folder ?? NewFolder();
		ResetStatics();
		Host.Start(folder, seed);
		MainScene.Register();
		Host.LoadScene(MainScene.Name);
		Host.Frame();
		return folder;
	}

	/// <summary>Runs one of the example's commands, then one frame, as the example does.</summary>
	public static string Do(string command)
	{
		string said = Program.Run(command);
		Host.Frame();
		return said;
	}

	/// <summary>What the game and the stand-ins print while the given steps run.</summary>
	public static string Output(Action run)
	{
		var output = new StringWriter();
		var original = Console.Out;
		Console.SetOut(output);
		try { run(); }
		finally { Console.SetOut(original); }
		return output.ToString();
	}

	public static void Wait(float seconds) { Host.Run(seconds); }
	public static GameObject Find(string path) { return Host.Find(path); }
	public static bool Shown(string path) { var go = Find(path); return go != null && go.activeInHierarchy; }
	public static string Text(string path) { return Find(path).GetComponent<Text>().text; }
	public static T Get<T>(string path) { return Find(path).GetComponent<T>(); }

	public static void Tap(string path) { string said = Do("tap " + path); Assert.True(said == "ok", said + " at " + Time.time); }

	/// <summary>The message of the popup on the canvas, or null when there is none.</summary>
	public static string Popup()
	{
		var popup = UnityEngine.Object.FindObjectOfType<Popup>();
		return popup == null ? null : popup.msgText.text;
	}
}

public static class Play
{
	/// <summary>Starts a game from the menu once the launch ad is over, and waits out the camera intro.</summary>
	public static PlayerController Start(string folder = null)
	{
		Game.Launch(folder);
		Game.Wait(8.5f);
		Game.Tap("Canvas/MainUI/OfflineButton");
		Game.Wait(1.5f);
		return UnityEngine.Object.FindObjectOfType<PlayerController>();
	}

	/// <summary>Drags the joystick from its centre by (dx, dy) pixels for the given time, then lets go.</summary>
	public static void Stick(float dx, float dy, float seconds)
	{
		Game.Do("hold Canvas/GameUI/Joystick");
		Game.Do("drag " + (150 + dx) + " " + (150 + dy));
		Game.Wait(seconds);
		Game.Do("release Canvas/GameUI/Joystick");
	}

	public static float Fill(string path) { return Game.Get<UIProgressBar>(path).fillAmount; }
}
