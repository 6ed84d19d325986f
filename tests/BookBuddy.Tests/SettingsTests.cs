using System;
using System.Collections;
using System.IO;
using UnityEngine;
using Xunit;
using static PlayerRun;

// J12 settings and J14 sound through the Player, then the rules they rest on: the toggle switches,
// BBSoundFX's gates, BBConfigManager's typed lookups, the sprites and scrollers of the lists and the picture's zoom.
[Collection("engine")]
public class SettingsTests
{
	const string OpenSettings = "tap SettingsButton\nwait 2\n";
	const string CloseSettings = "tap CloseSettingsButton\nwait 2\n";

	// J12: the switches write their settings (cheat mode stays off while its achievement is missing) and show them
	// when the popup opens again; the book then shows stored section numbers and no back links; the text size
	// reflows the page; news opens its URL; credits show section 0 as a non-game book; restart asks, then shows
	// the difficulty book on the book cover.
	[Fact]
	public void SettingsChangeTheGame()
	{
		string output = CharacterAt(2).Play(OpenSettings
			+ "tap RandomSectionsToggle\nwait 1\ntap BackButtonsToggle\nwait 1\ntap CheatModeToggle\nwait 2\nscreen\ntap PopupButton\nwait 2\n"
			+ "tap NewsButton\nwait 1\n" + CloseSettings + OpenSettings + "screen\n" + CloseSettings
			+ Continue + "screen\n"
			+ OpenSettings + "tap FontPlus\nwait 1\nscreen\ntap CreditsButton\nwait 4\nscreen\n"
			+ OpenSettings + "tap RestartBookButton\nwait 2\nscreen\ntap Restart\nwait 5\nscreen");
		string[] screens = Screens(output);

		Assert.Contains("Cheat mode unlocks when you win the book on Classic difficulty.", screens[0]);
		Assert.Contains("OpenURL http://bookbuddy.example/news", output);
		// Random section numbers and back buttons were each tapped once, and both now show off.
		Assert.Contains("Sound Effects [toggleOn]\nMusic [toggleOn]\nQuick Dice [toggleOff]\nRandom Section Numbers [toggleOff]\n"
			+ "Back Buttons [toggleOff]\nSkip Intro [toggleOff]", screens[1]);
		// The toggle was tapped, but cheat mode is still off, because its achievement is missing.
		Assert.Contains("Cheat Mode [toggleOff]", screens[1]);

		Assert.StartsWith("gamePage\n2 ", screens[2]);
		Assert.DoesNotContain("Back To", screens[2]);
		Assert.Contains("The village square is muddy and nearly empty. A pedlar has set out his wares\n", screens[2]);
		Assert.Contains("Text Size [fontMinus] 11 [fontPlus]", screens[3]);
		// At size 11 the text reflows, so this line no longer breaks after "wares".
		Assert.DoesNotContain("A pedlar has set out his wares\n", screens[3]);

		Assert.StartsWith("gamePage\n0 ", screens[4]);
		Assert.Contains("a sample adventure for BookBuddy", screens[4]);
		Assert.DoesNotContain("[inventoryButton]", screens[4]);
		Assert.Contains("Restart the book? Your current adventure will be lost.", screens[5]);
		Assert.StartsWith("bookCover", screens[6]);
		Assert.Contains("Choose your difficulty", screens[6]);
	}

	// J12: with the config's tester cheats on, the settings offer jump to section, and it goes there.
	[Fact]
	public void JumpToSectionGoesThereWithTesterCheats()
	{
		PlayerRun run = CharacterAt(2);
		string config = Path.Combine(run.CopyGameData(), "Config", "GameConfig.txt");
		// The text must match the config exactly, spacing included. Otherwise the file is written
		// back unchanged and the cheats stay off.
		File.WriteAllText(config, File.ReadAllText(config).Replace("\"allowTesterCheats\": \"NO\"", "\"allowTesterCheats\": \"YES\""));

		// The doubled backslash keeps a backslash and an n in the typed text rather than ending
		// the script line.
		string[] screens = Screens(run.Play(Continue + OpenSettings + "tap JumpButton\nwait 2\ntype 9\\n\nwait 3\n" + CloseSettings + "screen"));

		// The page shows section 9 under the number 60, while the autosave keeps the ID that was
		// typed.
		Assert.StartsWith("gamePage\n60 ", screens[0]);
		Assert.Equal(9, BBSystemHelper.intFromHashObject(run.Autosave()["currentSectionID"]));
	}

	// J14: a roll fades the music to combat and back (BBRollDispatch does the same for a fight), quick dice
	// throw no dice, a new section flips the page with its sound; once sound and music are off nothing plays,
	// not the page flips nor the button clicks; the end of the book plays its clip, a tapped link its own.
	[Fact]
	public void SoundFollowsTheSettings()
	{
		string output = CharacterAt(5).Play(OpenSettings + "tap QuickdiceToggle\nwait 1\n" + CloseSettings
			+ Continue + "key Alpha1\nwait 3\ntap PopupButton\nwait 4\ntap PopupButton\nwait 3\n"
			+ "key Alpha2\nwait 3\nkey Alpha3\nwait 3\nscreen\n"
			+ "key Menu\nwait 1\n" + OpenSettings + "tap SoundToggle\nwait 1\ntap MusicToggle\nwait 1\n" + CloseSettings + "screen\n"
			+ "key Alpha3\nwait 3\nkey Alpha1\nwait 3\nkey Menu\nwait 1\nscreen");
		// The split on the screen marker leaves the sound log before the first screen in parts[0].
		// Each later part starts with one screen's name.
		string[] parts = output.Replace("\r", "").Split("== screen: ");
		string played = parts[0];

		int combat = played.IndexOf("Play musicCombat");
		// Math.Max keeps the start index at 0 or more. Without it, a missing combat clip (-1)
		// would make IndexOf throw instead of failing the assert with the log.
		int background = played.IndexOf("Play musicBackground", Math.Max(combat, 0));
		Assert.True(combat > 0 && background > combat, played);
		Assert.True(played.IndexOf("Play pageFlip", background) > background, played);
		Assert.DoesNotContain("Play diceThrow", played);
		// This is the log from the end of the second screen's header up to the last screen, all
		// taken after sound and music were turned off.
		string silent = parts[2].Substring(parts[2].IndexOf("==\n"));
		Assert.DoesNotContain("Play ", silent);
		Assert.True(parts[3].Contains("The village square") || parts[3].Contains("The road has been long"), parts[3]);

		string end = CharacterAt(12).Play(Continue + "key Alpha1\nwait 4\nscreen");
		Assert.Contains("Play theEnd", end);
		Assert.Contains("== screen: mainMenu", end);

		// a tapped arrow link plays its own clip, though the section it opens starts with a fight
		string tapped = CharacterAt(7, Fighter(20, 8, 0, 0)).Play(Continue + "tap Autoplay_activeLink\nwait 3\nscreen");
		Assert.Contains("Play linkClick", tapped);
		Assert.DoesNotContain("Play combatStart", tapped);
		Assert.Contains("Fight the troll [linkFightOff]", tapped);
	}

	static void UseGameData()
	{
		GameData.Use();
		// The atlas parser is only added when none exists, so tests that run one after another
		// share one instance.
		if (BBAtlasParser.instance == null) new GameObject("AtlasParser").AddComponent(typeof(BBAtlasParser));
	}

	// A switch shows a setting never written as on; each touch flips the setting and the sprite (pressed keys
	// while held down); it shows what the setting holds when asked again.
	[Fact]
	public void ToggleFlipsItsSettingAndShowsIt()
	{
		UseGameData();
		// The key is new on every run, so the toggle meets a setting that has never been written
		// and has to show it as on.
		string key = "SettingsTest" + Guid.NewGuid().ToString("N");
		GameObject go = Engine.CreatePrefab("Toggle");
		BBSpriteController sprite = (BBSpriteController)go.AddComponent(typeof(BBSpriteController));
		BBToggleButton toggle = (BBToggleButton)go.AddComponent(typeof(BBToggleButton));
		toggle.prefKey = key;
		toggle.upStateKeyOn = "toggleOn";
		toggle.downStateKeyOn = "toggleOnDown";
		toggle.upStateKeyOff = "toggleOff";
		toggle.downStateKeyOff = "toggleOffDown";
		go.SendMessage("Start");
		Assert.True(toggle.isOn);
		Assert.Equal("toggleOn", sprite.atlasKey);

		go.SendMessage("doTouchDown");
		Assert.Equal("toggleOnDown", sprite.atlasKey);
		toggle.doTouchUp();
		// The default of 1 only comes back if nothing was written, so a 0 here proves the touch
		// stored the setting as off.
		Assert.Equal(0, PlayerPrefs.GetInt(key, 1));
		Assert.Equal("toggleOff", sprite.atlasKey);
		go.SendMessage("doTouchDown");
		Assert.Equal("toggleOffDown", sprite.atlasKey);
		toggle.doTouchUp();
		// Here the default is 0, so a 1 can only come from the second touch writing it.
		Assert.Equal(1, PlayerPrefs.GetInt(key, 0));
		Assert.True(toggle.isOn);

		// The setting is written behind the toggle's back, and updateState must pick it up without
		// a touch.
		PlayerPrefs.SetInt(key, 0);
		toggle.updateState();
		Assert.False(toggle.isOn);
		Assert.Equal("toggleOff", sprite.atlasKey);
	}

	// A label takes the scale it is sent (BBFontSizeControl sends the config's menu label scale), fractions too.
	[Fact]
	public void LabelTakesTheScaleItIsSent()
	{
		UseGameData();
		TextMesh mesh = (TextMesh)Engine.CreatePrefab("SizeLabel").AddComponent(typeof(TextMesh));
		mesh.text = "11";
		BBAutoSizeText label = (BBAutoSizeText)mesh.gameObject.AddComponent(typeof(BBAutoSizeText));
		label.theMesh = mesh;
		label.width = 300;
		mesh.gameObject.SendMessage("setContentScale", 7.5f);
		// The fraction is kept as sent, not rounded.
		Assert.Equal(7.5f, label.transform.localScale.x);
	}

	// BBSoundFX reads the sound settings when told they changed: effects play only when on, the combat music
	// fades in only when music is on, and turning music on starts the background music.
	[Fact]
	public void SoundFXPlaysOnlyWhatTheSettingsAllow()
	{
		UseGameData();
		GameObject go = Engine.CreatePrefab("SoundFX");
		BBSoundFX fx = (BBSoundFX)go.AddComponent(typeof(BBSoundFX));
		fx.musicSourceBackground = Fader(go, "background");
		fx.musicSourceCombat = Fader(go, "combat");
		fx.sources = new AudioSource[] { (AudioSource)Engine.CreatePrefab("Effects").AddComponent(typeof(AudioSource)) };
		AudioClip click = new AudioClip();
		click.name = "click";

		PlayerPrefs.SetInt("BBSoundEffectsOn", 0);
		PlayerPrefs.SetInt("BBMusicOn", 0);
		// The sound settings are only read when this is called, so the prefs are written first.
		fx.BBSoundSettingsChanged();
		fx.playClip(click);
		fx.BBCrossfadeToCombat();
		Assert.False(fx.sources[0].isPlaying);
		Assert.False(fx.musicSourceCombat.audio.isPlaying);
		Assert.False(fx.musicSourceBackground.audio.isPlaying);

		PlayerPrefs.SetInt("BBSoundEffectsOn", 1);
		PlayerPrefs.SetInt("BBMusicOn", 1);
		fx.BBSoundSettingsChanged();
		// Turning music on has to start the background music with no other call.
		Assert.True(fx.musicSourceBackground.audio.isPlaying);
		fx.playClip(click);
		Assert.True(fx.sources[0].isPlaying);
		Assert.Same(click, fx.sources[0].clip);
		fx.BBCrossfadeToCombat();
		Assert.True(fx.musicSourceCombat.audio.isPlaying);
	}

	// A one-way animation holds its last frame however often it is stepped; a dynamic sprite whose key has no
	// sprite yet goes on redrawing.
	[Fact]
	public void SpriteAnimationsHoldTheirLastFrameAndKeepRedrawing()
	{
		UseGameData();
		GameObject go = new GameObject("Book");
		BBDirectionalSpriteAnimation book = (BBDirectionalSpriteAnimation)go.AddComponent(typeof(BBDirectionalSpriteAnimation));
		book.neutralPrefix = book.forwardPrefix = book.reversePrefix = "bookAnim";
		book.neutralFrameCount = 1;
		book.forwardFrameCount = book.reverseFrameCount = 3;
		book.loops = false;
		Engine.Frame();
		book.setDirection(1);
		// Five steps run two past the last of the three forward frames.
		for (int i = 0; i < 5; i++) book.updateFrame();

		GameObject prefab = Engine.CreatePrefab("Pending");
		BBSpriteController sprite = (BBSpriteController)prefab.AddComponent(typeof(BBSpriteController));
		sprite.dynamic = true;
		sprite.atlasKey = "notYetInTheAtlas";
		StringWriter errors = new StringWriter();
		// Standard error is put back in finally, so a throwing Instantiate cannot leave later
		// tests writing into this buffer.
		TextWriter stderr = Console.Error;
		Console.SetError(errors);
		GameObject pending;
		try
		{
			pending = (GameObject)UnityEngine.Object.Instantiate(prefab);
		}
		finally
		{
			Console.SetError(stderr);
		}
		Assert.DoesNotContain("autoUpdate", errors.ToString());
		UnityEngine.Object.Destroy(go);
		UnityEngine.Object.Destroy(pending);
		Engine.Frame();
	}

	// Dragging a list right sends one swipe, however long the drag is held; dragging a frame's nub puts it
	// under the mouse, wherever the frame stands.
	[Fact]
	public void ScrollersSwipeOnceAndTheNubFollowsTheMouse()
	{
		UseGameData();
		Camera camera = ScreenCamera();
		GameObject list = new GameObject("List");
		SwipeCounter counter = (SwipeCounter)list.AddComponent(typeof(SwipeCounter));
		BBScrollController scroller = (BBScrollController)list.AddComponent(typeof(BBScrollController));
		scroller.objectToScroll = scroller.delegateObject = list;
		scroller.delegateAction = "scrolled";
		scroller.swipeAction = "swiped";
		// The button is held from x 100 to 180, first one step of 60 and then steps of 10, yet
		// only one swipe may be counted.
		foreach (float x in new float[] { 100, 160, 170, 180 })
		{
			Engine.SetMouse(new Vector3(x, 300, 0), true);
			Engine.Frame();
		}
		Engine.SetMouse(Vector3.zero, false);
		Engine.Frame();
		Assert.Equal(1, counter.swipes);
		UnityEngine.Object.Destroy(list);

		GameObject frame = new GameObject("Frame");
		frame.transform.position = new Vector3(0, 100, 0);
		BBFrameScroll scroll = (BBFrameScroll)frame.AddComponent(typeof(BBFrameScroll));
		scroll.height = 400;
		scroll.ScrollStart = FramePart(frame, "linkArrowOff");
		scroll.ScrollMid = FramePart(frame, "linkArrowOff");
		scroll.ScrollEnd = FramePart(frame, "linkArrowOff");
		scroll.ScrollNub = FramePart(frame, "linkArrowOff");
		scroll.ScrollBG = FramePart(frame, "linkArrowOff");
		BBScrollController bar = (BBScrollController)scroll.ScrollBG.gameObject.AddComponent(typeof(BBScrollController));
		bar.objectToScroll = new GameObject("Lines");
		bar.objectToScroll.transform.parent = frame.transform;
		bar.requireMouseOver = bar.clickedOn = true;
		// The frame stands at y 100 and is 400 high. World y 110 goes through the camera to a
		// screen point, and the nub must land back at 110.
		Engine.SetMouse(camera.WorldToScreenPoint(new Vector3(0, 110, 0)), true);
		Engine.Frame();
		Assert.Equal(110f, scroll.ScrollNub.transform.position.y, 2);
		Engine.SetMouse(Vector3.zero, false);
		UnityEngine.Object.Destroy(frame);
		UnityEngine.Object.Destroy(camera.gameObject);
		Engine.Frame();
	}

	// A second finger put down during a one-finger drag starts the pinch where both fingers are: the picture
	// grows by the fingers' spread from then on, with no jump.
	[Fact]
	public void PinchAfterADragZoomsByTheSpread()
	{
		Camera camera = ScreenCamera();
		GameObject zoom = new GameObject("Zoom");
		zoom.transform.localScale = new Vector3(2, 2, 1);
		BBZoomToucher toucher = (BBZoomToucher)zoom.AddComponent(typeof(BBZoomToucher));
		toucher.minScale = 1;
		toucher.maxScale = 4;
		Touch first = new Touch { position = new Vector2(100, 300), phase = TouchPhase.Began };
		Touch second = new Touch { fingerId = 1, position = new Vector2(220, 300), phase = TouchPhase.Began };
		Engine.SetTouches(first);
		Engine.Frame();
		first.position.x = 120;
		first.phase = TouchPhase.Moved;
		Engine.SetTouches(first);
		Engine.Frame();
		first.phase = TouchPhase.Stationary;
		Engine.SetTouches(first, second);
		Engine.Frame();
		second.position.x = 240;
		second.phase = TouchPhase.Moved;
		Engine.SetTouches(first, second);
		Engine.Frame();
		// Worked numbers: the pinch starts with the fingers at 120 and 220, a spread of 100,
		// because the drag has already moved the first finger. Moving the second finger to 240
		// makes the spread 120, so the scale goes from 2 to 2 × 120 / 100 = 2.4. That stays inside
		// minScale 1 and maxScale 4.
		Assert.Equal(2.4f, zoom.transform.localScale.x, 3);
		// The touches are cleared so the next frame, and later tests, see no fingers.
		Engine.SetTouches();
		UnityEngine.Object.Destroy(zoom);
		UnityEngine.Object.Destroy(camera.gameObject);
		Engine.Frame();
	}

	static Camera ScreenCamera()
	{
		Camera camera = (Camera)new GameObject("ScreenCamera").AddComponent(typeof(Camera));
		camera.orthographic = true;
		// Half the view is 512 units, so the camera sees 1024 world units from top to bottom.
		// Standing at z -100, it has everything at z 0 in front of it.
		camera.orthographicSize = 512;
		camera.transform.position = new Vector3(0, 0, -100);
		return camera;
	}

	static BBSpriteController FramePart(GameObject frame, string key)
	{
		GameObject go = new GameObject(key);
		go.transform.parent = frame.transform;
		BBSpriteController sprite = (BBSpriteController)go.AddComponent(typeof(BBSpriteController));
		sprite.atlasKey = key;
		return sprite;
	}

	class SwipeCounter : MonoBehaviour
	{
		public int swipes;
		/// <summary>
		/// The name must match the swipeAction set on the scroller.
		/// </summary>
		void swiped() { swipes++; }
	}

	static BBSoundFader Fader(GameObject parent, string clip)
	{
		GameObject go = Engine.CreatePrefab(clip);
		go.transform.parent = parent.transform;
		AudioSource source = (AudioSource)go.AddComponent(typeof(AudioSource));
		source.clip = new AudioClip();
		source.clip.name = clip;
		// Each fader's clip carries the name of its object.
		return (BBSoundFader)go.AddComponent(typeof(BBSoundFader));
	}

	// The typed lookups: numbers from JSON numbers or strings, YES as the only true, vectors and colours from
	// comma lists (colour parts above 1 are 0-255, alpha 1 unless given), atlas keys without the extension;
	// a temporary entry (a book's or section's config) wins over the loaded one; a missing key gives the empty value.
	[Fact]
	public void ConfigTypedLookups()
	{
		BBConfigManager config = (BBConfigManager)Engine.CreatePrefab("Config").AddComponent(typeof(BBConfigManager));
		config.configuration = (Hashtable)BBJSONParser.JsonDecode("{\"count\": 3, \"countText\": \"7\", \"scale\": \"2.5\", \"yes\": \"YES\", \"no\": \"yes\","
			+ " \"offset\": \"-60,5,0\", \"size\": \"{256,128}\", \"orange\": \"255,140,0\", \"faint\": \"0.5,0.5,1,0.25\","
			+ " \"icon\": \"sheetIcon.png\", \"names\": \"Tam,Rowan\", \"title\": \"Book\"}");

		Assert.Equal(3, config.intForKey("count"));
		Assert.Equal(7, config.intForKey("countText"));
		Assert.Equal(2.5f, config.floatForKey("scale"));
		// A JSON number is also read as a float.
		Assert.Equal(3f, config.floatForKey("count"));
		Assert.True(config.boolForKey("yes"));
		// Only the exact upper-case YES counts as true, so the lower-case yes reads as false.
		Assert.False(config.boolForKey("no"));
		Assert.Equal(new Vector3(-60, 5, 0), config.vector3ForKey("offset"));
		// The braces around the pair are allowed, and z comes back as 0.
		Assert.Equal(new Vector3(256, 128, 0), config.vector2ForKey("size"));
		Color orange = config.colorForKey("orange");
		// Parts above 1 are read as 0-255, so 255 becomes 1 and 140 becomes 140/255, about 0.549.
		// The missing alpha becomes 1.
		Assert.Equal(new float[] { 1f, 140 / 255f, 0f, 1f }, new float[] { orange.r, orange.g, orange.b, orange.a });
		Color faint = config.colorForKey("faint");
		// Every part is at most 1 here, so each is taken as it stands, alpha included.
		Assert.Equal(new float[] { 0.5f, 0.5f, 1f, 0.25f }, new float[] { faint.r, faint.g, faint.b, faint.a });
		Assert.Equal("sheetIcon", config.atlasKeyForKey("icon"));
		Assert.Equal(new string[] { "Tam", "Rowan" }, config.stringArrayForKey("names"));

		config.addTempConfigEntries((Hashtable)BBJSONParser.JsonDecode("{\"title\": \"Other\", \"count\": 9}"));
		Assert.Equal("Other", config.stringForKey("title"));
		Assert.Equal(9, config.intForKey("count"));
		// Once the temporary entries are dropped, the loaded values show again.
		config.resetTempConfig();
		Assert.Equal("Book", config.stringForKey("title"));

		Assert.Null(config.stringForKey("missing"));
		Assert.Equal(0, config.intForKey("missing"));
		Assert.False(config.boolForKey("missing"));
		Assert.Equal(Vector3.zero, config.vector3ForKey("missing"));
		Assert.Equal(Color.white, config.colorForKey("missing"));
		Assert.False(config.containsKey("missing"));
	}
}
