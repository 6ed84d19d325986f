// The scenes the code loads by name and number, and the prefabs they share, built as the Unity scenes held them.
using System;
using UnityEngine;

public static partial class Scenes
{
	public static void Register()
	{
		Engine.RegisterScene(1, "mainMenu", MainMenu);
		Engine.RegisterScene(2, "gamePage", GamePage);
		Engine.RegisterScene(3, "bookCover", BookCover);
		Engine.RegisterScene(4, "GAP", Gap);
		Engine.RegisterScene(5, "test", TestScene);
	}

	// Each part of the game adds what it brings to the scenes and the popup controller (see its own file).
	static partial void AddMenuButtons(GameObject menu, GameObject popupController);
	static partial void AddPopupPrefabs(BBPopupController popups);

	// Prefabs made once and kept out of the scenes, as Unity keeps them in the project.
	static GameObject configPrefab, gameControllerPrefab, soundFXPrefab, backgroundLoaderPrefab;

	static void MakeSharedPrefabs()
	{
		if (configPrefab != null) return;

		configPrefab = Engine.CreatePrefab("ConfigController");
		Build.Add<BBConfigManager>(configPrefab);

		gameControllerPrefab = Engine.CreatePrefab("GameController");
		Build.Add<BBGameController>(gameControllerPrefab);
		Build.Add<BBAchievementController>(gameControllerPrefab);

		soundFXPrefab = Engine.CreatePrefab("SoundFX");
		BBSoundFX fx = Build.Add<BBSoundFX>(soundFXPrefab);
		fx.musicSourceBackground = Fader(soundFXPrefab, "MusicBackground");
		fx.musicSourceCombat = Fader(soundFXPrefab, "MusicCombat");
		fx.sources = new AudioSource[3];
		for (int i = 0; i < fx.sources.Length; i++)
		{
			fx.sources[i] = Build.Add<AudioSource>(Build.Obj("Effects" + i, soundFXPrefab, 0, 0));
			fx.sources[i].playOnAwake = false;
		}

		backgroundLoaderPrefab = Engine.CreatePrefab("BackgroundLoader");
		BBSceneLoader loader = Build.Add<BBSceneLoader>(backgroundLoaderPrefab);
		GameObject fade = Build.Obj("Fader", backgroundLoaderPrefab, 0, 0, -50);
		Build.Add<MeshRenderer>(fade);
		loader.fader = Build.Add<BBFader>(fade);
	}

	static BBSoundFader Fader(GameObject parent, string name)
	{
		GameObject go = Build.Obj(name, parent, 0, 0);
		AudioSource source = Build.Add<AudioSource>(go);
		source.loop = true;
		source.playOnAwake = false;
		return Build.Add<BBSoundFader>(go);
	}

	// What every start scene holds: the controller creator, notification server, touch controller, scene loader.
	static GameObject Controllers(Camera camera)
	{
		MakeSharedPrefabs();
		Build.Add<BBNotificationServer>(Build.Obj("NotificationServer"));

		BBControllerCreator creator = Build.Add<BBControllerCreator>(Build.Obj("ControllerCreator"));
		creator.configControllerPrefab = configPrefab;
		creator.gameControllerPrefab = gameControllerPrefab;
		creator.soundFXPrefab = soundFXPrefab;

		BBTouchController touch = Build.Add<BBTouchController>(Build.Obj("TouchController"));
		touch.cameras = new Camera[] { camera };
		touch.cullingMask = Build.TouchMask;

		Build.Add<BBSceneLoadController>(Build.Obj("SceneLoadController")).backgroundLoader = backgroundLoaderPrefab;

		GameObject atlas = Build.Obj("AtlasParser");
		Build.Add<BBAtlasParser>(atlas);
		return creator.gameObject;
	}

	// The book cover and main menu: the title, Continue and New Adventure.
	static void MainMenu()
	{
		Camera camera = Build.Camera("Main Camera", null, 0, 0, 512, 0);
		camera.gameObject.tag = "MainCamera";
		Controllers(camera);
		GameObject popupController = PopupController();

		Build.Label("Title", null, "bookTitle", 0, 380, 30);
		Build.Label("Subtitle", null, "bookSubtitle", 0, 320, 16);

		BookButton("PlayButton", "ContinueText", "menu continue", 150, false);
		BookButton("RestartButton", "RestartText", "menu new game", 50, true);

		AddMenuButtons(camera.gameObject, popupController);
	}

	// A menu button opening the game book (BBCheckPlayerStateAction): where the character stands, or anew.
	static void BookButton(string name, string labelName, string labelKey, float y, bool forceRestart)
	{
		GameObject button = Build.Button(name, null, "menuButton", 0, y);
		BBCheckPlayerStateAction action = Build.Add<BBCheckPlayerStateAction>(button);
		action.bookPrefixKey = "gamebookPrefix";
		action.sceneToLoad = "gamePage";
		action.isGameBook = true;
		action.forceRestart = forceRestart;
		Build.Add<BBMenuButton>(button);
		Build.Label(labelName, null, labelKey, 0, y, 14);
	}

	// BBPopupController with its popup prefabs.
	static GameObject PopupController()
	{
		GameObject go = Build.Obj("PopupController");
		AddPopupPrefabs(Build.Add<BBPopupController>(go));
		return go;
	}
}
