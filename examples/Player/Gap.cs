// The book tester scene (GAP) and the developer test scene (test).
using System;
using UnityEngine;

public static partial class Scenes
{
	// GAP: the game controller the tester drives, GAPController, and GAPTimer's text. GAPController reads
	// GAPConfig.txt and CharacterConfig.txt in the working folder, walks the raw book named by BookName and
	// writes GAPEndings.txt and GAPDeadLink.txt there.
	static void Gap()
	{
		Camera camera = Build.Camera("Main Camera", null, 0, 0, 512, 0);
		camera.gameObject.tag = "MainCamera";
		Controllers(camera);
		GameObject game = (GameObject)UnityEngine.Object.Instantiate(gameControllerPrefab);
		game.name = "GameController";

		GameObject tester = Build.Obj("GAP");
		GAPController gap = Build.Add<GAPController>(tester);
		gap.theGame = (BBGameController)game.GetComponent(typeof(BBGameController));

		GAPTimer timer = Build.Add<GAPTimer>(tester);
		timer.theGap = gap;
		timer.timer = Build.Text("Timer", null, "", -360, 400, 10, TextAnchor.UpperLeft).gameObject;
	}

	// test: one object for each developer test component, with what it works on.
	static void TestScene()
	{
		Camera camera = Build.Camera("Main Camera", null, 0, 0, 512, 0);
		camera.gameObject.tag = "MainCamera";
		Controllers(camera);

		Build.Add<BBTestParser>(Build.Obj("TestParser"));
		Build.Add<BBTestTags>(Build.Obj("TestTags")).bookPrefix = "TagTest";

		GameObject saveFile = Build.Obj("TestSaveFile");
		Build.Add<GUIText>(saveFile);
		Build.Add<BBTestSaveFile>(saveFile);

		GameObject quad = Build.Obj("TestQuad", null, 0, -200);
		Build.Add<MeshFilter>(quad).mesh = Quad();
		Build.Add<MeshRenderer>(quad);
		BBTestQuad testQuad = Build.Add<BBTestQuad>(quad);
		testQuad.textureOffset = new Vector2(0.5f, 0);
		testQuad.textureScale = new Vector2(0.5f, 1);

		Build.Add<BBTestAction>(Build.Button("TestAction", null, "menuButton", 0, 0));
		Build.Add<BBTestExternalAppOpen>(Build.Obj("TestExternalAppOpen"));
		Build.Add<BBStillAlive>(Build.Obj("StillAlive"));

		GameObject page = Build.Obj("PageRoller", null, 0, 200);
		Build.Add<MeshFilter>(page).mesh = Quad();
		Build.Add<MeshRenderer>(page);
		Build.Add<BBPageRoller>(page);

		Build.Add<BBTextInputController>(Build.Obj("TextInputController"));
	}

	// A flat 10 x 10 quad.
	static Mesh Quad()
	{
		Mesh mesh = new Mesh();
		mesh.vertices = new Vector3[] { new Vector3(-5, -5, 0), new Vector3(5, -5, 0), new Vector3(-5, 5, 0), new Vector3(5, 5, 0) };
		mesh.uv = new Vector2[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1) };
		mesh.triangles = new int[] { 0, 2, 1, 2, 3, 1 };
		return mesh;
	}
}
