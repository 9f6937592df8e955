// The start: plays the engine's part for the game's scripts. It loads mainScene, or the scene named
// on its command line, then reads commands from standard input, one a line, and runs a frame after
// each (see README.md).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program {
	const float FrameTime = 1f / 60f;

	public static void Main(string[] args) {
		Engine.SceneBuilder = Scenes.Build;
		Engine.LoadScene(args.Length > 0 ? args[0] : "mainScene");
		Engine.Step(FrameTime);
		string line;
		while (Engine.Running && (line = Console.ReadLine()) != null) {
			Execute(line);
		}
		if (Engine.Running) {
			Application.Quit();
		}
	}

	public static void Execute(string line) {
		string[] words = line.Split(' ', 4, StringSplitOptions.RemoveEmptyEntries);
		KeyCode[] keys = { };
		switch (words.FirstOrDefault()) {
			case null:
				return;
			case "press":
				Button button = Find<Button>(b => b.Target == words[1]);
				if (button == null) {
					Console.WriteLine("No button " + words[1]);
				} else {
					button.SendMessage("OnMouseDown");
				}
				break;
			case "back":
				keys = new[] { KeyCode.Escape };
				break;
			case "bar":
				Find<ProgressBar>(b => b.BarId == words[1]).Move(float.Parse(words[2], CultureInfo.InvariantCulture));
				break;
			case "wait":
				for (int frames = (int)Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) / FrameTime); frames > 0; frames--) {
					Engine.Step(FrameTime);
				}
				return;
			case "catch":
				Candy candy = Components<Candy>().OrderBy(c => c.transform.position.y).FirstOrDefault();
				candy?.SendMessage("OnTriggerEnter2D", GameObject.Find("Ball").GetComponent<Collider2D>());
				break;
			case "send":
				AndroidPlugin.UnitySendMessage(words[1], words[2], words.Length > 3 ? words[3] : "");
				break;
			case "pause":
				Engine.Pause(true);
				break;
			case "resume":
				Engine.Pause(false);
				break;
			case "look":
				Look();
				break;
			case "quit":
				Application.Quit();
				return;
			default:
				Console.WriteLine("Unknown command: " + line);
				return;
		}
		// A scene loaded in that frame gets its first frame too, before the next command.
		if (Engine.Step(FrameTime, keys)) {
			Engine.Step(FrameTime);
		}
	}

	// The components of that type on the current scene's active objects.
	static IEnumerable<T> Components<T>() where T : Component {
		return Engine.Objects.Select(o => o.GetComponent<T>()).Where(c => c != null);
	}

	static T Find<T>(Func<T, bool> match) where T : Component {
		return Components<T>().FirstOrDefault(match);
	}

	// What the screen shows, and what the speaker plays.
	static void Look() {
		Console.WriteLine("scene: " + Engine.LoadedScene);
		foreach (GameObject o in Engine.Objects) {
			TextMesh text = o.GetComponent<TextMesh>();
			SpriteRenderer sprite = o.GetComponent<SpriteRenderer>();
			ProgressBar bar = o.GetComponent<ProgressBar>();
			if (text != null) {
				Console.WriteLine("text " + o.name + ": " + text.text);
			}
			if (sprite?.sprite != null) {
				Console.WriteLine("sprite " + o.name + ": " + sprite.sprite.name);
			}
			if (bar != null) {
				Console.WriteLine("bar " + o.name + ": " + bar.Value.ToString(CultureInfo.InvariantCulture));
			}
		}
		Console.WriteLine("buttons: " + string.Join(" ", Components<Button>().Select(b => b.Target)));
		MusicManager music = MusicManager.Instance;
		Console.WriteLine("music: " + (music == null ? "none" : music.Volume.ToString(CultureInfo.InvariantCulture) + (music.IsPlaying ? " playing" : " stopped")));
		Console.WriteLine("sound: " + AudioListener.volume.ToString(CultureInfo.InvariantCulture));
	}
}
