// The dice, roll and combat parts of the game page: the roll prefabs BBRollDispatch instantiates, the sheets they
// drive (each seen by its own camera that BBCameraAnimator slides in over the page) and the dice thrower with its dice.
// The sheets lie in a row high above the page (y 10000), the dice far left of the popups on the physics
// stand-in's floor (y = 0); their cameras show them.
using System;
using UnityEngine;

public static partial class Scenes
{
	const float sheetsY = 10000f;
	const float diceX = -20000f;

	// The roll controllers BBRollDispatch instantiates, and the dice the thrower makes: prefabs made once.
	static GameObject genericRollPrefab, skillRollPrefab, difficultyCheckPrefab, statRollPrefab, modRollPrefab;
	static GameObject combatRollPrefab, ffCombatRollPrefab, createRollPrefab, zombieCombatPrefab, diePrefab, dieShadowPrefab;

	static partial void AddRolls(BBRollDispatch dispatch)
	{
		MakeRollPrefabs();
		dispatch.genericRollPrefab = genericRollPrefab;
		dispatch.skillRollPrefab = skillRollPrefab;
		dispatch.difficultyCheckPrefab = difficultyCheckPrefab;
		dispatch.statRollPrefab = statRollPrefab;
		dispatch.modRollPrefab = modRollPrefab;
		dispatch.combatRollPrefab = combatRollPrefab;
		dispatch.FFCombatRollPrefab = ffCombatRollPrefab;
		dispatch.createRollPrefab = createRollPrefab;
		dispatch.zombieCombatPrefab = zombieCombatPrefab;

		dispatch.rollSheetController = RollSheet(0);
		dispatch.combatSheetController = CombatSheet("CombatSheet", 2000);
		dispatch.ffCombatSheetController = CombatSheet("FFCombatSheet", 4000);
		dispatch.createSheetController = CreateSheet(6000);
		dispatch.diceThrower = DiceThrower(diceX);

		// Zombie combat has no controller of its own: BBRollDispatch starts it like the plain rolls (by messages,
		// which give no combat sheet), so its combat controller comes wired to this page's combat and roll sheets.
		BBCombatRollController zombie = (BBCombatRollController)zombieCombatPrefab.GetComponent(typeof(BBCombatRollController));
		zombie.combatSheet = dispatch.combatSheetController;
		zombie.fitnessSheet = dispatch.rollSheetController;
	}

	static void MakeRollPrefabs()
	{
		if (genericRollPrefab != null) return;

		genericRollPrefab = RollPrefab("GenericRoll", typeof(BBGenericRollController));
		skillRollPrefab = RollPrefab("SkillRoll", typeof(BBSkillRollController));
		difficultyCheckPrefab = RollPrefab("DifficultyCheck", typeof(BBDifficultyRollController));
		statRollPrefab = RollPrefab("StatRoll", typeof(BBStatRollController));
		modRollPrefab = RollPrefab("ModRoll", typeof(BBModRollController));
		combatRollPrefab = RollPrefab("CombatRoll", typeof(BBCombatRollController));
		ffCombatRollPrefab = RollPrefab("FFCombatRoll", typeof(BBFFCombatRollController));
		zombieCombatPrefab = RollPrefab("ZombieCombatRoll", typeof(BBCombatRollController));
		createRollPrefab = RollPrefab("CreateRoll", typeof(BBCharacterCreateRollController));
		((BBCharacterCreateRollController)createRollPrefab.GetComponent(typeof(BBCharacterCreateRollController))).sceneToLoad = "gamePage";

		// a die: rigidbody and box collider for the physics stand-in, BBDie with its sounds, a renderer for its colour
		diePrefab = Engine.CreatePrefab("Die");
		Build.Add<MeshRenderer>(diePrefab);
		Build.Add<BoxCollider>(diePrefab);
		Build.Add<Rigidbody>(diePrefab);
		Build.Add<AudioSource>(diePrefab).playOnAwake = false;
		BBDie die = Build.Add<BBDie>(diePrefab);
		die.sound1 = Resources.Load("Media/soundFX/diceHit1") as AudioClip;
		die.sound2 = Resources.Load("Media/soundFX/diceHit2") as AudioClip;

		dieShadowPrefab = Engine.CreatePrefab("DieShadow");
		Build.Add<MeshRenderer>(dieShadowPrefab);
	}

	static GameObject RollPrefab(string name, Type controller)
	{
		GameObject prefab = Engine.CreatePrefab(name);
		prefab.AddComponent(controller);
		return prefab;
	}

	// A camera looking at a sheet at (x, sheetsY), slid in from below by BBCameraAnimator; off until the sheet slides in.
	// Its depth puts it over the page (0, 1) and under the backing panel (5) and popups (10).
	static BBCameraAnimator SheetCamera(string name, float x, float depth)
	{
		Camera camera = Build.Camera(name, null, x, sheetsY - 1200, 512, depth);
		camera.enabled = false;
		BBCameraAnimator animator = Build.Add<BBCameraAnimator>(camera.gameObject);
		animator.cameraToAnimate = camera;
		animator.startPosition = new Vector3(x, sheetsY - 1200, -100);
		animator.endPosition = new Vector3(x, sheetsY, -100);
		animator.endPositionPortrait = animator.endPosition;
		return animator;
	}

	static BBAutoSizeText AutoText(string name, GameObject parent, string text, float x, float y, float characterSize, int width)
	{
		TextMesh mesh = Build.Text(name, parent, text, x, y, characterSize);
		BBAutoSizeText auto = Build.Add<BBAutoSizeText>(mesh.gameObject);
		auto.theMesh = mesh;
		auto.width = width;
		return auto;
	}

	static BBSpriteController[] DiceRow(string name, GameObject parent, int count, float x, float y, float step)
	{
		BBSpriteController[] dice = new BBSpriteController[count];
		for (int i = 0; i < count; i++)
		{
			dice[i] = Build.Sprite(name + i, parent, "1dice", x + i * step, y, -1);
		}
		return dice;
	}

	// BBRollSheetController: the sheet of the plain, skill, stat, mod and difficulty rolls and of combat's fitness and luck rolls.
	static BBRollSheetController RollSheet(float x)
	{
		GameObject sheet = Build.Obj("RollSheet", null, x, sheetsY);
		BBRollSheetController roll = Build.Add<BBRollSheetController>(sheet);
		roll.sheetBase = Build.Sprite("RollSheetBase", sheet, "rollSheetBase", 0, 0, 5);
		roll.sheetIcon = Build.Sprite("RollSheetIcon", sheet, "sheetIconRandom", -110, 250);
		roll.title = Build.Text("RollTitle", sheet, "", 40, 250, 16);
		roll.skillName = Build.Text("RollSkillName", sheet, "", 40, 250, 16);
		roll.boxHolder = Build.Obj("RollValueBox", sheet, 0, 170);
		roll.value = Build.Text("RollValue", roll.boxHolder, "", 0, 0, 24);
		roll.skillNote = Build.Text("RollNote", sheet, "", 0, 100, 10);
		roll.bigDice = DiceRow("RollDie", sheet, 3, -80, -40, 80);
		roll.smallDice = DiceRow("RollSmallDie", sheet, 6, -125, -100, 50);
		roll.cameraAnimator = SheetCamera("RollSheetCamera", x, 4);
		return roll;
	}

	// BBCombatSheetController: the combatants' views, their dice, the window marking whose turn it is, the fitness mark.
	// The player (or the proxy fighting for them) and the first enemy stand at the top; the second row (the proxy or
	// the player when there is one, and a second enemy) lies at the bottom, out of view when the sheet slides in low.
	static BBCombatSheetController CombatSheet(string name, float x)
	{
		GameObject sheet = Build.Obj(name, null, x, sheetsY);
		BBCombatSheetController combat = Build.Add<BBCombatSheetController>(sheet);
		Build.Sprite(name + "Base", sheet, "combatSheetBase", 0, 0, 5);
		combat.noteMesh = Build.Text(name + "Note", sheet, "", 0, 380, 16);
		combat.playerView = CombatantView(name + "Player", sheet, -150, 280, true);
		combat.enemy1View = CombatantView(name + "Enemy1", sheet, -150, 120, false);
		combat.proxyView = CombatantView(name + "Proxy", sheet, -200, -462, true);
		combat.enemy2View = CombatantView(name + "Enemy2", sheet, 150, -462, false);
		combat.playerDiceResults = DiceResults(name + "PlayerDice", sheet, 320);
		combat.enemyDiceResults = DiceResults(name + "EnemyDice", sheet, 160);
		combat.viewerWindow = Build.Sprite(name + "Viewer", sheet, "combatantWindow", -150, 274, 4).gameObject;

		// the fitness mark is the sheet's status icon; nothing in the code calls its BBStatusDrifter's pop or popAndDrift
		combat.fitnessBonusSprite = Build.Sprite(name + "FitnessBonus", sheet, "plus", -310, 280, -1);
		BBStatusDrifter drifter = Build.Add<BBStatusDrifter>(combat.fitnessBonusSprite.gameObject);
		drifter.driftVector = new Vector3(0, 40, 0);
		drifter.waitTime = 0.5f;
		drifter.driftTime = 0.5f;
		drifter.fadeTime = 0.5f;

		combat.cameraAnimator = SheetCamera(name + "Camera", x, 3);
		return combat;
	}

	// BBCombatantView: name, then life, fitness (the player's side only), attack and defend, each struck out when beaten.
	// Its defendValue keeps characterSize 1: the view sizes it from that (its Init is never called, so it assumes 1).
	static BBCombatantView CombatantView(string name, GameObject sheet, float x, float y, bool withSkill)
	{
		GameObject go = Build.Obj(name, sheet, x, y);
		BBCombatantView view = Build.Add<BBCombatantView>(go);
		view.combatantName = AutoText(name + "Name", go, "", 0, 40, 12, 200);
		view.nameScratchout = Build.Sprite(name + "NameOut", go, "strikeThrough", 0, 40, -2);
		float row = 20;
		view.lifeLabel = Build.Text(name + "LifeLabel", go, "", -50, row, 10);
		view.lifeValue = Build.Text(name + "Life", go, "", 50, row, 10);
		view.lifeScratchout = Build.Sprite(name + "LifeOut", go, "strikeThrough", 50, row, -2);
		if (withSkill)
		{
			row -= 20;
			view.skillLabel = Build.Text(name + "SkillLabel", go, "", -50, row, 10);
			view.skillValue = Build.Text(name + "Skill", go, "", 50, row, 10);
			view.talentScratchout = Build.Sprite(name + "SkillOut", go, "strikeThrough", 50, row, -2);
		}
		row -= 20;
		view.attackLabel = Build.Text(name + "AttackLabel", go, "", -50, row, 10);
		view.attackValue = Build.Text(name + "Attack", go, "", 50, row, 10);
		view.attackScratchout = Build.Sprite(name + "AttackOut", go, "strikeThrough", 50, row, -2);
		row -= 20;
		view.defendLabel = Build.Text(name + "DefendLabel", go, "", -50, row, 10);
		view.defendValue = Build.Text(name + "Defend", go, "", 50, row, 1);
		view.defendScratchout = Build.Sprite(name + "DefendOut", go, "strikeThrough", 50, row, -2);
		return view;
	}

	// A row of six dice to the right of a combatant's name.
	static BBCombatDiceResults DiceResults(string name, GameObject sheet, float y)
	{
		GameObject go = Build.Obj(name, sheet, 0, y);
		BBCombatDiceResults results = Build.Add<BBCombatDiceResults>(go);
		results.dice = DiceRow(name, go, 6, 80, 0, 50);
		foreach (BBSpriteController die in results.dice)
		{
			die.scaleFactor = 0.8f;
		}
		return results;
	}

	// BBCharacterCreateSheetController: name, vitality and fitness with their dice, offence and defence.
	static BBCharacterCreateSheetController CreateSheet(float x)
	{
		GameObject sheet = Build.Obj("CreateSheet", null, x, sheetsY);
		BBCharacterCreateSheetController create = Build.Add<BBCharacterCreateSheetController>(sheet);
		create.sheetBase = Build.Sprite("CreateSheetBase", sheet, "createSheetBase", 0, 0, 5);
		create.sheetLabel = AutoText("CreateSheetLabel", sheet, "CHARACTER SHEET", 0, 380, 16, 300);
		create.characterNameLabel = AutoText("CreateNameLabel", sheet, "NAME", -150, 300, 10, 140);
		create.characterName = AutoText("CreateName", sheet, "", 80, 300, 12, 240);

		create.lifeLabel = AutoText("CreateLifeLabel", sheet, "", -150, 200, 2, 140);
		create.vitBase = AutoText("CreateLifeBase", sheet, "", 20, 200, 10, 100);
		create.lifeValue = AutoText("CreateLife", sheet, "", 150, 200, 12, 100);
		create.vitDice = DiceRow("CreateLifeDie", sheet, 4, -120, 130, 60);

		create.talentLabel = AutoText("CreateTalentLabel", sheet, "", -150, 50, 2, 140);
		create.fitBase = AutoText("CreateTalentBase", sheet, "", 20, 50, 10, 100);
		create.talentValue = AutoText("CreateTalent", sheet, "", 150, 50, 12, 100);
		create.noviceFitBase = AutoText("CreateTalentNovice", sheet, "", 0, 10, 10, 300);
		create.fitDice = DiceRow("CreateTalentDie", sheet, 1, -120, -20, 60);

		create.offLabel = AutoText("CreateAttackLabel", sheet, "", -150, -110, 2, 140);
		create.offBase = AutoText("CreateAttackBase", sheet, "", 20, -110, 10, 140);
		create.offValue = AutoText("CreateAttack", sheet, "", 150, -110, 12, 100);

		create.defLabel = AutoText("CreateDefendLabel", sheet, "", -150, -190, 2, 140);
		create.defBase = AutoText("CreateDefendBase", sheet, "", 20, -190, 10, 140);
		create.defValue = AutoText("CreateDefend", sheet, "", 150, -190, 12, 100);

		create.cameraAnimator = SheetCamera("CreateSheetCamera", x, 3);
		return create;
	}

	// BBDiceThrower above the floor (the physics stand-in's y = 0) with its throw, the dice camera looking down on
	// the dice and the BBDiceWall.
	static BBDiceThrower DiceThrower(float x)
	{
		GameObject go = Build.Obj("DiceThrower", null, x, 6);
		BBDiceThrower thrower = Build.Add<BBDiceThrower>(go);
		AudioSource throwSound = Build.Add<AudioSource>(go);
		throwSound.playOnAwake = false;
		throwSound.clip = Resources.Load("Media/soundFX/diceThrow") as AudioClip;
		thrower.dicePrefab = diePrefab;
		thrower.shadowPrefab = dieShadowPrefab;
		thrower.throwVector = new Vector3(0, -100, 0);
		thrower.randomVector = new Vector3(150, 50, 150);

		Camera camera = Build.Camera("DiceCamera", null, x, 30, 8, 4.5f);
		camera.transform.position = new Vector3(x, 30, 0);
		camera.transform.eulerAngles = new Vector3(90, 0, 0);
		camera.enabled = false;
		thrower.diceCamera = camera;

		Build.Add<BBDiceWall>(Build.Obj("DiceWall", null, x - 6, 0, 0));
		return thrower;
	}
}
