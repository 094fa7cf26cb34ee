// The start: plays the engine's part. It builds the Game level in code, as the scene would hold it, runs the
// frames and reads typed commands, printing a status line, the screen's stand-in, after each.
using System;
using System.Linq;
using UnityEngine;

public static class Level {
	public static Game game;
	static string projectile;
	static GameObject sword;

	public static void Main(string[] args) {
		Load(args.Length > 0 ? int.Parse(args[0]) : 0, args.Length > 1 ? args[1] : "bullet");
		string line;
		while ((line = Console.ReadLine()) != null) {
			string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0) continue;
			try {
				switch (w[0]) {
					case "wait": for (int i = (int)Math.Round(float.Parse(w[1]) / 0.02f); i > 0; i--) Frame(); break;
					case "click": Input.mouseDown = true; Input.mousePosition = new Vector3(float.Parse(w[1]), float.Parse(w[2]), 0); Frame(); break;
					case "touch": Input.touches = new[] { new Touch { position = new Vector3(float.Parse(w[1]), float.Parse(w[2]), 0) } }; Frame(); break;
					case "key": Input.keysDown.Add(Enum.Parse<KeyCode>(w[1])); Frame(); break;
					case "button": if (!Press(w[1])) { Console.WriteLine("no button " + w[1]); continue; } Frame(); break;
					default: Console.WriteLine("unknown command: " + line); continue;
				}
			} catch (Exception) { Console.WriteLine("cannot read: " + line); continue; }
			Console.WriteLine(Status());
		}
	}

	/// <summary>Registers the Game level and loads it: at a level (MApplication.currentLevel), with the
	/// WeaponManager firing a "bullet", "light" bullet or "arrow".</summary>
	public static Game Load(int level = 0, string weapon = "bullet") {
		MApplication.instance.currentLevel = level;
		projectile = weapon;
		Application.levels["Game"] = Build;
		Engine.Load("Game");
		return game;
	}

	/// <summary>One frame; the sword swings, and so is active, while the player's animState is MELEE_ATTACK.</summary>
	public static void Frame(float seconds = 0.02f) {
		sword.active = game.player.animator.GetInteger("animState") == 2;
		Engine.Step(seconds);
	}

	/// <summary>Presses an active UI button as the mouse would.</summary>
	public static bool Press(string name) {
		MButton button = UnityEngine.Object.FindObjectsOfType<MButton>().FirstOrDefault(b => b.gameObject.name == name);
		button?.gameObject.SendMessage("OnMouseDown");
		button?.gameObject.SendMessage("OnMouseUpAsButton");
		return button != null;
	}

	public static string Status() {
		MFinish f = game.finish.GetComponent<MFinish>();
		string s = $"timer {game.timerLabel.text} | score {game.scoreLabel.text} | hp {game.hitPointsBar.value:0.00} | pause {(game.pause.active ? "shown" : "hidden")} | finish "
			+ (game.finish.active ? $"\"{f.label.text}\" stars {f.stars.Count(star => star.active)}" : "hidden") + " | enemies:";
		foreach (EnemyController e in UnityEngine.Object.FindObjectsOfType<EnemyController>()) {
			Vector3 p = Camera.main.WorldToScreenPoint(e.transform.position);
			s += $" {e.hitPoints}hp at " + (p.z > 0 ? $"{p.x:0} {p.y:0};" : "behind;");
		}
		return s;
	}

	static void Build() {
		Make("Main Camera", 0, 10, -10, null, "MainCamera").AddComponent<Camera>().transform.rotation = Quaternion.LookRotation(new Vector3(0, -9, 10));
		Make("UICamera", 400, 240, -10).AddComponent<Camera>().orthographic = true;
		Button("PauseBtn", 760, 440, null);
		Button("LeftBtn", 40, 40, null);
		Button("RightBtn", 140, 40, null);
		Button("lightGunBtn", 760, 40, null);
		GameObject terrain = Make("Terrain", 0, -1, 0, null, "Terrain");
		Box(terrain, 200, 2, 200);
		Box(Make("CleaningZone", 130, 0, 0), 20, 60, 400).gameObject.AddComponent<CleaningController>();

		ParticleSystem spark = Inactive("BloodSpark").AddComponent<ParticleSystem>();
		spark.duration = 2;
		GameObject explosionObject = Inactive("Explosion", "Effect");
		ExplosionController explosion = explosionObject.AddComponent<ExplosionController>();
		explosionObject.AddComponent<ParticleSystem>();
		Box(explosionObject, 3, 3, 3);
		GameObject bullet = Projectile("Bullet"), light = Projectile("LightBullet"), arrow = Projectile("Arrow"), rocketObject = Projectile("Rocket");
		bullet.AddComponent<BulletController>().explosion = explosion;
		light.AddComponent<BulletLightController>().bloodSpark = spark;
		arrow.AddComponent<ArrowController>().bloodSpark = spark;
		EnemyRocketController rocket = rocketObject.AddComponent<EnemyRocketController>();
		rocket.speed = 5;
		rocket.explosion = explosion;
		rocket.impactDamage = 10;

		GameObject playerObject = Make("Player", 0, 1, 0, null, "Player");
		PlayerController player = playerObject.AddComponent<PlayerController>();
		player.animator = Animate(playerObject, 0.4f, null, "doAttack", "doReady");
		Box(playerObject, 1, 2, 1);
		sword = Make("Sword", 0, 0, 0, playerObject.transform, "Player");
		PlayerSwordController swordController = sword.AddComponent<PlayerSwordController>();
		swordController.bloodSpark = spark;
		swordController.swordEdge = Make("SwordEdge", 0, 0, 2, sword.transform);
		Box(sword, 8, 2, 8);
		GameObject turret = Make("HorizontTurret", 0, 1, 0, playerObject.transform);
		WeaponManager weapon = player.weaponManager = turret.AddComponent<WeaponManager>();
		weapon.muzzle = Make("Muzzle", 0, 0.5f, 0, turret.transform).transform;
		weapon.projectile = projectile == "light" ? light : projectile == "arrow" ? arrow : bullet;

		EnemyController zombie = Enemy("Zombie"), rocketZombie = Enemy("RocketZombie");
		rocketZombie.rocket = rocket;
		rocketZombie.rocketStart = Make("RocketStart", 0, 2, 1, rocketZombie.transform);
		rocketZombie.minimumDistanceToTarget = 10;

		GameObject pause = Inactive("Pause"), finish = Inactive("Finish");
		Button("ResumeBtn", 400, 300, pause).onClick = b => game.HidePause();
		Button("RetryBtn", 400, 240, pause).onClick = b => game.RetryClick();
		Button("MenuBtn", 400, 180, pause).onClick = b => game.MenuClick();
		MFinish window = finish.AddComponent<MFinish>();
		window.label = Make("FinishLabel", 400, 300, 0, finish.transform).AddComponent<tk2dTextMesh>();
		window.stars = new[] { Inactive("Star1"), Inactive("Star2"), Inactive("Star3") };
		window.stars.ToList().ForEach(star => star.transform.parent = finish.transform);
		Button("RetryBtn", 300, 120, finish).onClick = b => game.RetryClick();
		Button("MenuBtn", 400, 120, finish).onClick = b => game.MenuClick();
		Button("NextBtn", 500, 120, finish).onClick = b => game.NextClick();
		MSlider hitPointsBar = Make("HPBar", 120, 440, 0).AddComponent<MSlider>();
		hitPointsBar.bar = Make("Bar", 0, 0, 0, hitPointsBar.transform);
		Make("AdmobVNTISInterstitialObject", 0, 0, 0).AddComponent<AdmobVNTIS_Interstitial>();

		game = Make("Game", 0, 0, 0).AddComponent<Game>();
		game.player = player;
		game.weaponManager = weapon;
		game.pause = pause;
		game.finish = finish;
		game.timerLabel = Make("TimerLabel", 400, 440, 0).AddComponent<tk2dTextMesh>();
		game.scoreLabel = Make("ScoreLabel", 600, 440, 0).AddComponent<tk2dTextMesh>();
		game.horizontTurret = turret;
		game.veritcalTurret = Make("VeritcalTurret", 0, 0, 0, turret.transform);
		game.hitPointsBar = hitPointsBar;
		game.plusLabel = Label("PlusLabel");
		game.minusLabel = Label("MinusLabel");
		game.terrain = terrain.AddComponent<Terrain>();

		EmenyManager manager = Make("EnemyManager", 0, 0, 0).AddComponent<EmenyManager>();
		manager.enemies = new[] { zombie, rocketZombie };
		manager.spawnPlains = new[] { Make("SpawnPlane", -4, 0, 20), Make("SpawnPlane", 4, 0, 20) };
		manager.spawnPlains.ToList().ForEach(plane => plane.transform.localScale = new Vector3(0.3f, 1, 0.3f));
		manager.game = game;
		manager.enemyDensity = 2;
		manager.minRange = 15;
		manager.maxRange = 25;
	}

	static GameObject Make(string name, float x, float y, float z, Transform parent = null, string tag = "Untagged") {
		GameObject g = new GameObject(name) { tag = tag };
		g.transform.parent = parent;
		g.transform.localPosition = new Vector3(x, y, z);
		return g;
	}

	/// <summary>An inactive object: a prefab, out of play (its clones are active), or what shows later.</summary>
	static GameObject Inactive(string name, string tag = "Untagged") {
		GameObject g = Make(name, 0, 0, 0, null, tag);
		g.active = false;
		return g;
	}

	static GameObject Projectile(string name) {
		GameObject g = Inactive(name);
		g.AddComponent<Rigidbody>();
		Box(g, 0.5f, 0.5f, 0.5f);
		return g;
	}

	static EnemyController Enemy(string name) {
		GameObject g = Inactive(name, "Enemy");
		EnemyController enemy = g.AddComponent<EnemyController>();
		Animate(g, 1, null, null, "damageTarget", "removeObject");
		enemy.movingObject = g.AddComponent<Rigidbody>();
		Box(g, 1.5f, 4, 1.5f);
		enemy.mainHips = Make("Hips", 0, 1, 0, g.transform);
		return enemy;
	}

	static tk2dTextMesh Label(string name) {
		GameObject g = Inactive(name);
		g.AddComponent<Rigidbody>();
		return g.AddComponent<tk2dTextMesh>();
	}

	static Collider Box(GameObject g, float x, float y, float z) {
		Collider c = g.AddComponent<Collider>();
		c.size = new Vector3(x, y, z);
		return c;
	}

	static MButton Button(string name, float x, float y, GameObject panel) {
		GameObject g = Make(name, x, y, 0, panel?.transform, "Button");
		g.AddComponent<Collider2D>().size = new Vector3(80, 80, 0);
		return g.AddComponent<MButton>();
	}

	/// <summary>The messages that the clips send, one for each value of the animState parameter.</summary>
	static Animator Animate(GameObject g, float clipLength, params string[] clipEvents) {
		Animator a = g.AddComponent<Animator>();
		a.clipLength = clipLength;
		a.clipEvents = clipEvents;
		return a;
	}
}
