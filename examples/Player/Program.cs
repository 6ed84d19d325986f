// The Player plays Unity's part for BookBuddy: it builds each scene the code loads by name out of the
// project's own components (Scenes.cs), runs the frame loop, and reads commands from standard input:
//   tap NAME | drag NAME DX DY | key KEYCODE | type TEXT | wait SECONDS | screen | quit
// The first argument names the first scene: mainMenu (default), GAP, or test.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		Engine.dataPath = GameDataFolder();
		// Saves go to BOOKBUDDY_SAVES if set, else to .bookbuddy in the user's home. The folder is
		// created before any scene loads, so code writing under persistentDataPath finds it in
		// place.
		Engine.persistentDataPath = Environment.GetEnvironmentVariable("BOOKBUDDY_SAVES")
			?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".bookbuddy");
		Directory.CreateDirectory(Engine.persistentDataPath);

		// Scenes must be registered before LoadScene, which looks a scene up by name.
		Scenes.Register();
		Engine.LoadScene(args.Length > 0 ? args[0] : "mainMenu");
		// One second of frames runs before the first command, so the first scene has started when
		// input is read.
		Run(1f);

		string line;
		// Input stops at end of stream or once anything sets quitRequested. Engine.Quit runs in
		// both cases.
		while (!Engine.quitRequested && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			// Blank lines and lines starting with # are skipped, so command scripts can carry
			// comments.
			if (line.Length == 0 || line.StartsWith("#")) continue;
			// The command is the first word. The rest, spaces included, is the argument, and it is
			// empty when there is no space.
			int space = line.IndexOf(' ');
			string command = space < 0 ? line : line.Substring(0, space);
			string argument = space < 0 ? "" : line.Substring(space + 1);
			switch (command)
			{
				case "tap": Tap(argument); break;
				case "drag": Drag(argument); break;
				case "key": Key(argument); break;
				// The two-character sequences \n and \b become newline and backspace, so a
				// one-line command can type Enter or erase. Two frames follow so the next command
				// sees the result.
				case "type": Engine.TypeText(argument.Replace("\\n", "\n").Replace("\\b", "\b")); Engine.Frame(); Engine.Frame(); break;
				case "wait":
					float seconds;
					// Invariant culture makes "0.5" parse the same on every machine locale.
					if (float.TryParse(argument, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds)) Run(seconds);
					else Console.WriteLine("wait SECONDS: " + argument);
					break;
				case "screen": PrintScreen(); break;
				case "quit": Engine.quitRequested = true; break;
				default: Console.WriteLine("unknown command: " + line); break;
			}
		}
		Engine.Quit();
		return 0;
	}

	// The folder of the game's data (src/, holding the Resources folders): a setting, or found above the program.
	static string GameDataFolder()
	{
		string folder = Environment.GetEnvironmentVariable("BOOKBUDDY_GAME_DATA");
		if (folder != null) return folder;
		for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
		{
			if (File.Exists(Path.Combine(dir.FullName, "src", "BookBuddy.csproj"))) return Path.Combine(dir.FullName, "src");
		}
		return Directory.GetCurrentDirectory();
	}

	static void Run(float seconds)
	{
		// Whole frames run until simulated time reaches the given seconds: wait 1 at a deltaTime
		// of 1/60 is 60 frames. Zero or a negative number runs none.
		for (float t = 0; t < seconds && !Engine.quitRequested; t += Engine.deltaTime)
		{
			Engine.Frame();
		}
	}

	static void Key(string name)
	{
		KeyCode code;
		// Case-insensitive, so "return" and "Return" both name KeyCode.Return.
		if (!Enum.TryParse(name, true, out code))
		{
			Console.WriteLine("unknown key: " + name);
			return;
		}
		Engine.PressKey(code);
		Engine.Frame();
		Engine.Frame();
	}

	// Presses and releases the mouse on the centre of the active object of that name, as seen by its camera.
	static void Tap(string name)
	{
		Vector3 point;
		if (!ScreenPoint(name, "tap", out point)) return;
		// Press and release fall on separate frames, so touch code sees the touch begin and then
		// end. A last frame lets the tap's effect run.
		Engine.SetMouse(point, true);
		Engine.Frame();
		Engine.SetMouse(point, false);
		Engine.Frame();
		Engine.Frame();
	}

	// Presses on the centre of the object of that name, moves the mouse DX DY screen pixels over five frames
	// (y up, as Unity's mouse position), and releases it there: a drag, as a scroll list sees it.
	static void Drag(string argument)
	{
		// The name may contain spaces. The last two words are DX and DY, and the rest is joined
		// back into the name: "Book List 0 -200" gives name "Book List", dx 0, dy -200.
		string[] words = argument.Split(' ');
		float dx, dy;
		if (words.Length < 3 || !float.TryParse(words[words.Length - 2], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out dx)
			|| !float.TryParse(words[words.Length - 1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out dy))
		{
			Console.WriteLine("drag NAME DX DY: " + argument);
			return;
		}
		Vector3 point;
		if (!ScreenPoint(string.Join(" ", words, 0, words.Length - 2), "drag", out point)) return;
		Engine.SetMouse(point, true);
		Engine.Frame();
		// Five steps of a fifth each: dy 100 moves the mouse 20, 40, 60, 80, then 100 pixels.
		for (int i = 1; i <= 5; i++)
		{
			Engine.SetMouse(point + new Vector3(dx, dy, 0) * (i / 5f), true);
			Engine.Frame();
		}
		Engine.SetMouse(point + new Vector3(dx, dy, 0), false);
		Engine.Frame();
		Engine.Frame();
	}

	// The screen point of the centre of the active object of that name (a shown sprite's collider first), as seen by its camera.
	static bool ScreenPoint(string name, string command, out Vector3 point)
	{
		point = Vector3.zero;
		// The first pass prefers a match with an enabled collider, which a touch can hit. The
		// second pass takes any shown match. Either way the last match in sceneObjects wins.
		GameObject target = Engine.sceneObjects.LastOrDefault(go => go.name == name && IsShown(go) && !HiddenSprite(go) && go.collider != null && go.collider.enabled);
		if (target == null) target = Engine.sceneObjects.LastOrDefault(go => go.name == name && IsShown(go) && !HiddenSprite(go));
		if (target == null)
		{
			Console.WriteLine("nothing to " + command + ": " + name);
			return false;
		}
		Vector3 centre = target.collider != null ? target.collider.bounds.center : target.transform.position;
		Camera camera = CameraShowing(centre);
		if (camera == null)
		{
			Console.WriteLine("off screen: " + name);
			return false;
		}
		point = camera.WorldToScreenPoint(centre);
		return true;
	}

	// BBSpriteController.hide leaves the object active (on layer 2, out of the touch mask): it is not on screen.
	static bool HiddenSprite(GameObject go)
	{
		BBSpriteController sprite = (BBSpriteController)go.GetComponent(typeof(BBSpriteController));
		return sprite != null && sprite.hidden;
	}

	static bool IsShown(GameObject go)
	{
		// An object counts as shown only if it and every ancestor are active.
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			if (!t.gameObject.active) return false;
		}
		return true;
	}

	// The enabled camera of highest depth whose view holds the point.
	static Camera CameraShowing(Vector3 point)
	{
		Camera best = null;
		foreach (Camera camera in Cameras())
		{
			// Cameras come in ascending depth, and >= lets the later camera win a tie in depth.
			if (Sees(camera, point) && (best == null || camera.depth >= best.depth)) best = camera;
		}
		return best;
	}

	static IEnumerable<Camera> Cameras()
	{
		return Engine.sceneObjects.Where(IsShown).Select(go => go.camera).Where(c => c != null && c.enabled).OrderBy(c => c.depth);
	}

	static bool Sees(Camera camera, Vector3 point)
	{
		Vector3 v = camera.WorldToViewportPoint(point);
		// The 0.001 margin keeps points lying exactly on a viewport edge despite float rounding.
		return v.x >= -0.001f && v.x <= 1.001f && v.y >= -0.001f && v.y <= 1.001f;
	}

	// Prints the scene name, then what each camera shows: texts, sprite keys and inline images, top to bottom,
	// one line of the screen a line (what stands within a few pixels of the same height), left to right.
	static void PrintScreen()
	{
		Console.WriteLine("== screen: " + Application.loadedLevelName);
		HashSet<GameObject> printed = new HashSet<GameObject>();
		// Cameras are taken from highest depth down. An object two cameras see is printed only
		// once, under the first.
		foreach (Camera camera in Cameras().Reverse())
		{
			List<KeyValuePair<Vector3, string>> items = new List<KeyValuePair<Vector3, string>>();
			foreach (GameObject go in Engine.sceneObjects)
			{
				if (printed.Contains(go) || !IsShown(go) || !Sees(camera, go.transform.position)) continue;
				string shown = Shown(go);
				BBInlineImage image = (BBInlineImage)go.GetComponent(typeof(BBInlineImage));
				if (shown == null && image != null)
				{
					// an image shown bigger or smaller than laid out (zoomed) says by how much
					float zoom = image.finalWidth == 0 ? 1 : go.transform.lossyScale.x / image.finalWidth;
					shown = "[image " + image.imageName + (Mathf.Abs(zoom - 1) < 0.01f ? "" : " x" + zoom.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture)) + "]";
				}
				if (shown == null) continue;
				printed.Add(go);
				items.Add(new KeyValuePair<Vector3, string>(camera.WorldToScreenPoint(go.transform.position), shown));
			}
			List<KeyValuePair<Vector3, string>> line = new List<KeyValuePair<Vector3, string>>();
			// Items go top to bottom by rounded y. One more than 6 pixels below the first item of
			// the current line starts a new line, and each line prints left to right.
			foreach (var item in items.OrderByDescending(i => Mathf.Round(i.Key.y)))
			{
				if (line.Count > 0 && line[0].Key.y - item.Key.y > 6)
				{
					Console.WriteLine(string.Join(" ", line.OrderBy(i => i.Key.x).Select(i => i.Value)));
					line.Clear();
				}
				line.Add(item);
			}
			if (line.Count > 0) Console.WriteLine(string.Join(" ", line.OrderBy(i => i.Key.x).Select(i => i.Value)));
		}
		Console.WriteLine("==");
	}

	static string Shown(GameObject go)
	{
		TextMesh text = (TextMesh)go.GetComponent(typeof(TextMesh));
		if (text != null && go.renderer != null && go.renderer.enabled && !string.IsNullOrEmpty(text.text))
		{
			// Newlines become spaces so each item stays on one output line.
			return text.text.Replace("\n", " ");
		}
		GUIText guiText = go.guiText;
		if (guiText != null && guiText.enabled && !string.IsNullOrEmpty(guiText.text))
		{
			return guiText.text.Replace("\n", " ");
		}
		BBSpriteController sprite = (BBSpriteController)go.GetComponent(typeof(BBSpriteController));
		if (sprite != null && !sprite.hidden && !string.IsNullOrEmpty(sprite.atlasKey))
		{
			return "[" + sprite.atlasKey + "]";
		}
		return null;
	}
}
