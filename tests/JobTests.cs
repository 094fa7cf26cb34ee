/*
 * Drives game levels frame by frame in fixed 0.02-second steps, then checks what the game leaves
 * behind: labels, hit points, animator states, saved PlayerPrefs and console output. Each test
 * loads a level, directly or through Play, and may spawn enemies or projectiles. It feeds input by
 * setting Input fields or pressing named buttons, advances time with Run, and asserts on the
 * results. Parallel runs are disabled for the assembly because every test shares the console
 * writer, the static Input and Time state, PlayerPrefs and the loaded scene.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each job of shared/JOBS.md, played on the Game level that the start builds, as the start drives it.</summary>
public class JobTests {
	/// <summary>
	/// Collects everything the game writes to the console, so tests can look for logged events such
	/// as an interstitial or a menu load. xUnit builds a new instance for each test, so each log
	/// holds only that test's output.
	/// </summary>
	readonly StringWriter log = new StringWriter();
	public JobTests() { Console.SetOut(log); }

	/// <summary>
	/// Seconds are rounded to whole 0.02-second frames: Run(0.5f) runs 25 frames, Run(0.06f) runs 3
	/// and Run(0.1f) runs 5. A zero or negative duration runs no frame.
	/// </summary>
	static void Run(float seconds) { for (int i = (int)Math.Round(seconds / 0.02f); i > 0; i--) Level.Frame(); }
	/// <summary>
	/// Indexes the found array at 0, so this throws if no manager exists in the scene.
	/// </summary>
	static EmenyManager Manager => Object.FindObjectsOfType<EmenyManager>()[0];
	static T[] Live<T>() where T : Object => Object.FindObjectsOfType<T>();
	/// <summary>
	/// Tests compare this with values such as 1 for the player firing, 2 for an enemy attacking and
	/// 3 for a dead enemy, and 0 for the player idle again after a sword swing.
	/// </summary>
	static int State(Component c) => c.GetComponent<Animator>().GetInteger("animState");

	/// <summary>The level after its first wave, of that many enemies.</summary>
	static Game Play(float density, int level = 0, string weapon = "bullet") {
		Game game = Level.Load(level, weapon);
		// Density is set before any frame runs, so the first wave already uses it. Ten frames are
		// enough: WavesGrowEveryTenSecondsOnTheSpawnPlanes finds no enemy after 3 frames and the
		// first wave after 8.
		Manager.enemyDensity = density;
		Run(0.2f);
		return game;
	}

	static EnemyController Enemy(float x, float z, int type = 0) {
		// Index 0 is the plain enemy and index 1 is the one that carries a rocket, as the rocket
		// tests use them. Tests that need the clone to chase something set its target and call
		// activateEnemy themselves.
		EnemyController enemy = (EnemyController)Object.Instantiate(Manager.enemies[type], new Vector3(x, 0, z), Quaternion.identity);
		Level.Frame();
		return enemy;
	}

	/// <summary>The level with an enemy ahead, at which the player fires that weapon.</summary>
	static EnemyController FiredAt(string weapon) {
		// Density 0 keeps wave enemies from getting in the way. The shot aims one unit above the
		// enemy's origin.
		Game game = Play(0, 0, weapon);
		EnemyController enemy = Enemy(0, 10);
		game.weaponManager.tryFire(enemy.transform.position + Vector3.up);
		return enemy;
	}

	/// <summary>
	/// The mouse state is static and is read during the frame that follows.
	/// </summary>
	static void Click(Vector3 screenPoint) {
		Input.mouseDown = true;
		Input.mousePosition = screenPoint;
		Level.Frame();
	}

	[Fact]
	public void LevelTimeGrowsWithTheLevelAndCountsDown() {
		// After one frame the score label is still null. After 25 frames it reads 0 and the timer
		// shows 01:09 plus a fraction. One more second brings the timer to 01:08.
		Game game = Level.Load(2);
		Level.Frame();
		Assert.Null(game.scoreLabel.text);
		Run(0.5f);
		Assert.StartsWith("01:09.", game.timerLabel.text);
		Assert.Equal("0", game.scoreLabel.text);
		Run(1);
		Assert.StartsWith("01:08.", game.timerLabel.text);
		// In debug mode the timer label shows an fps readout instead of the time.
		game.debugMode = true;
		Level.Frame();
		Assert.EndsWith(" fps", game.timerLabel.text);
	}

	[Fact]
	public void TimeOutWinsWithStarsFromHitPointsOnce() {
		Game game = Play(0);
		// Setting the unlocked count to 3 shows that finishing level 0 does not lower it.
		MApplication.instance.profile.levels = 3;
		// With 60 of 100 hit points left, the time-out win awards one star.
		game.player.damage(40);
		Run(41);
		MFinish finish = game.finish.GetComponent<MFinish>();
		Assert.True(game.finish.active);
		Assert.Equal(Localization.getText("win"), finish.label.text);
		Assert.Equal(new Color(0, 1, 0), finish.label.color);
		Assert.Equal(1, finish.stars.Count(star => star.active));
		Assert.Equal(1, PlayerPrefs.GetInt("stars0"));
		Assert.Equal(3, MApplication.instance.profile.levels);
		Assert.Contains("Interstitial", log.ToString());
		Assert.True(MApplication.instance.pause);
		Assert.Equal(0, Time.timeScale);
		// A second Complete, this time a loss, leaves the win label in place, so a level is
		// finished only once.
		game.Complete(false, 0);
		Assert.Equal(Localization.getText("win"), finish.label.text);
	}

	[Fact]
	public void StarsAreClampedToZeroToThree() {
		// The values -2 and 7 clamp to 0 and 3. Winning level 4 sets the unlocked count to 5.
		foreach (int stars in new[] { -2, 7 }) {
			Game game = Play(0, 4);
			game.Complete(true, stars);
			Assert.Equal(Math.Clamp(stars, 0, 3), game.finish.GetComponent<MFinish>().stars.Count(star => star.active));
			Assert.Equal(Math.Clamp(stars, 0, 3), PlayerPrefs.GetInt("stars4"));
			Assert.Equal(5, MApplication.instance.profile.levels);
		}
	}

	[Fact]
	public void DeathLosesAndSavesNothing() {
		Game game = Play(0, 3);
		game.player.damage(30);
		// A hit shows a floating label with the damage taken. The bar reads 0.7, which is 70 of
		// 100 hit points.
		Assert.Contains(Live<tk2dTextMesh>(), label => label.text == "-30");
		Assert.Equal(0.7f, game.hitPointsBar.value, 3);
		Assert.False(game.finish.active);
		game.player.damage(80);
		MFinish finish = game.finish.GetComponent<MFinish>();
		Assert.Equal(Localization.getText("lose"), finish.label.text);
		Assert.Equal(new Color(1, 0, 0), finish.label.color);
		Assert.Equal(0, finish.stars.Count(star => star.active));
		// The default of -1 proves that no stars key was written for level 3.
		Assert.Equal(-1, PlayerPrefs.GetInt("stars3", -1));
	}

	[Fact]
	public void WavesGrowEveryTenSecondsOnTheSpawnPlanes() {
		Level.Load();
		// After 3 frames there is no enemy yet. After 8 frames the first wave of two has spawned
		// on the planes near x = ±4 and z = 20.
		Run(0.06f);
		Assert.Empty(Live<EnemyController>());
		Run(0.1f);
		EnemyController[] first = Live<EnemyController>();
		Assert.Equal(2, first.Length);
		Assert.All(first, e => Assert.InRange(Math.Abs(e.transform.position.x), 2.5f, 5.5f));
		Assert.All(first, e => Assert.InRange(e.transform.position.z, 18.5f, 21.5f));
		Run(10);
		// The next wave adds three, and the first two are still alive.
		Assert.Equal(2 + 3, Live<EnemyController>().Length);
	}

	[Fact]
	public void EnemyTypesFollowTheLevelAndNoWaveAfterTheEnd() {
		foreach (int level in new[] { 1, 2 }) {
			// Rocket enemies appear on level 2 but not on level 1.
			Game game = Play(30, level);
			Assert.Equal(level == 2, Live<EnemyController>().Any(e => e.rocket != null));
			game.Complete(false, 0);
			// Pause is cleared so frames keep running after the game ends. Eleven seconds would
			// pass a wave time, yet the density stays at 30 × 1.2 = 36, the value from the first
			// wave.
			MApplication.instance.pause = false;
			Run(11);
			Assert.Equal(30 * 1.2f, Manager.enemyDensity);
		}
	}

	[Fact]
	public void EnemyWalksToThePlayerStopsAndHitsIt() {
		Game game = Play(1);
		EnemyController enemy = Live<EnemyController>().Single();
		// After 300 frames the enemy has stopped 2 to 3 units from the player, is in attack state
		// and has hit at least once. Each hit takes 5, so the HP stays a multiple of 5.
		Run(6);
		float distance = Vector3.Distance(enemy.transform.position, game.player.getPosition());
		Assert.InRange(distance, 2, 3);
		Assert.Equal(0, enemy.rigidbody.velocity.magnitude);
		Assert.Equal(2, State(enemy));
		Assert.InRange(game.player.getHP(), 100 - 6 * 5, 100 - 5);
		Assert.Equal(0, game.player.getHP() % 5);
	}

	[Fact]
	public void RocketEnemyLaunchesAtTheTargetAndTouchStopsAnEnemy() {
		Game game = Play(0, 2);
		EnemyController shooter = Enemy(0, 8, 1), toucher = Enemy(0.5f, 0);
		// The toucher starts half a unit from the origin and is in attack state within 5 frames.
		// The shooter starts at z = 8, and its rocket is flying toward negative z a second later.
		shooter.target = toucher.target = game.player.gameObject;
		shooter.activateEnemy();
		toucher.activateEnemy();
		Run(0.1f);
		Assert.Equal(2, State(toucher));
		Run(1);
		EnemyRocketController rocket = Live<EnemyRocketController>().Single();
		Assert.True(rocket.rigidbody.velocity.z < 0);
		Assert.Equal(100 - 5, game.player.getHP());
	}

	[Fact]
	public void KillScoresOnceAndTheBodyGoes() {
		Game game = Play(2);
		EnemyController enemy = Live<EnemyController>()[0], other = Live<EnemyController>()[1];
		float hpSeen = 0;
		// The damage event fires only for the enemy it was added to, so damaging the other leaves
		// hpSeen at 0.
		enemy.addDamageEvent((amount, hp) => hpSeen = hp);
		other.damage(10);
		Assert.Equal(0, hpSeen);
		enemy.damage(60);
		Assert.Equal(40, hpSeen);
		// The second hit takes 40 to -20. The third changes nothing, so damage after death is
		// ignored.
		enemy.damage(60);
		enemy.damage(60);
		Assert.Equal(-20, enemy.hitPoints);
		Level.Frame();
		Assert.Equal(3, State(enemy));
		Assert.Equal(100, game.score);
		Assert.Contains(Live<tk2dTextMesh>(), label => label.text == "+100");
		// The death state shows on the next frame and scores 100 once. After 1.1 s more the body
		// is gone and only the other enemy remains.
		Run(1.1f);
		Assert.Equal(new[] { other }, Live<EnemyController>());
		Assert.Equal(100, game.score);
	}

	[Fact]
	public void ClickTurnsTheTurretAndFiresOnce() {
		Game game = Play(0);
		EnemyController enemy = Enemy(0, 8);
		Quaternion before = game.horizontTurret.transform.rotation;
		// Clicking on the enemy turns the turret at once. Two frames later the player is in fire
		// state.
		Click(Camera.main.WorldToScreenPoint(enemy.transform.position + Vector3.up));
		Assert.NotEqual(0, Quaternion.Angle(before, game.horizontTurret.transform.rotation));
		Run(0.04f);
		Assert.Equal(1, State(game.player));
		// A second click this soon still leaves a single bullet in flight.
		Click(Camera.main.WorldToScreenPoint(enemy.transform.position + Vector3.up));
		Run(0.4f);
		Assert.Single(Live<BulletController>());
		Run(0.5f);
		Assert.True(enemy.hitPoints < 100);
	}

	[Fact]
	public void TouchShootsAndAButtonDoesNot() {
		Game game = Play(0);
		// Neither click may throw an exception or fire a bullet. Only the touch afterwards puts
		// the player into fire state.
		Click(new Vector3(760, 440, 0));
		Camera.main.transform.rotation = Quaternion.identity;
		Click(new Vector3(400, 400, 0));
		Assert.DoesNotContain("Exception", log.ToString());
		Run(1);
		Assert.Empty(Live<BulletController>());
		Input.touches = new[] { new Touch { position = new Vector3(400, 200, 0) } };
		Run(0.04f);
		Assert.Equal(1, State(game.player));
	}

	[Fact]
	public void BulletBlowsUpOnADamagableAndPassesThePlayer() {
		EnemyController enemy = FiredAt("bullet");
		Game game = Level.game;
		// One bullet is dropped on the player and one far out at z = 1001. After the run, only the
		// bullet on the player is left, where it was placed. The fired bullet has become the one
		// explosion, and the far one no longer exists.
		Object.Instantiate(game.weaponManager.projectile, game.player.getPosition(), Quaternion.identity);
		Object.Instantiate(game.weaponManager.projectile, new Vector3(0, 0, 1001), Quaternion.identity);
		Run(0.5f);
		Assert.Equal(0, enemy.hitPoints);
		Assert.Single(Live<ExplosionController>());
		Assert.Equal(game.player.getPosition(), Live<BulletController>().Single().transform.position);
	}

	[Fact]
	public void ExplosionHurtsEnemiesOnEveryStep() {
		Game game = Play(0);
		EnemyController enemy = Enemy(0, 0.5f);
		enemy.hitPoints = 1000;
		ExplosionController explosion = game.weaponManager.projectile.GetComponent<BulletController>().explosion;
		Object.Instantiate(explosion, game.player.getPosition(), Quaternion.identity);
		// Three frames take 300 from an enemy half a unit away, which is 100 per frame. The player
		// at the explosion's centre loses nothing.
		Run(0.06f);
		Assert.Equal(700, enemy.hitPoints);
		Assert.Equal(100, game.player.getHP());
	}

	[Fact]
	public void LightBulletWoundsWithASpark() {
		// The light shot takes 40, leaves a single spark within one unit of the enemy's z, and the
		// light bullet is gone. Two seconds later no BloodSpark object remains.
		EnemyController enemy = FiredAt("light");
		Run(0.5f);
		Assert.Equal(60, enemy.hitPoints);
		Assert.Single(Live<ParticleSystem>());
		Assert.Equal(enemy.transform.position.z, Live<ParticleSystem>()[0].transform.position.z, 1f);
		Assert.Empty(Live<BulletLightController>());
		Run(2);
		Assert.Null(GameObject.Find("BloodSpark"));
	}

	[Fact]
	public void ArrowLodgesInTheHipsOnItsFirstContactOnly() {
		EnemyController enemy = FiredAt("arrow");
		Run(0.5f);
		ArrowController arrow = Live<ArrowController>().Single();
		Assert.Equal(60, enemy.hitPoints);
		Assert.Equal(2, Live<ParticleSystem>().Length);
		// Because the arrow is parented to the hips, moving the enemy carries the arrow with it at
		// the same offset.
		Assert.Equal(enemy.mainHips.transform, arrow.transform.parent);
		Vector3 offset = arrow.transform.position - enemy.transform.position;
		enemy.transform.position = new Vector3(3, 0, 3);
		Assert.Equal(0, Vector3.Distance(enemy.transform.position + offset, arrow.transform.position), 3);
		// A second enemy placed at the same spot stays at 100, and the first stays at 60. The
		// arrow hits only its first contact.
		EnemyController other = Enemy(3, 3);
		Run(0.1f);
		Assert.Equal(100, other.hitPoints);
		Assert.Equal(60, enemy.hitPoints);
		Run(2);
		Assert.Null(GameObject.Find("BloodSpark"));
	}

	[Fact]
	public void ArrowSticksToTheTerrain() {
		Game game = Play(0, 0, "arrow");
		// Fired at the ground 5 units ahead, the arrow becomes kinematic and a child of the
		// terrain.
		game.weaponManager.tryFire(new Vector3(0, 0, 5));
		Run(0.5f);
		ArrowController arrow = Live<ArrowController>().Single();
		Assert.Equal(game.terrain.transform, arrow.transform.parent);
		Assert.True(arrow.rigidbody.isKinematic);
	}

	[Fact]
	public void SwordSwingHitsEachEnemyOnceThenIdles() {
		Game game = Play(0);
		EnemyController near = Enemy(0, 3), far = Enemy(0, 9);
		// Press returns true when the named button is found. The swing takes 80 from the enemy 3
		// units away and misses the one at 9. Half a second later the player is idle again and no
		// second hit has landed.
		Assert.True(Level.Press("lightGunBtn"));
		Run(0.1f);
		Assert.Equal(2, State(game.player));
		Assert.Equal(20, near.hitPoints);
		Assert.Equal(100, far.hitPoints);
		Assert.Single(Live<ParticleSystem>());
		Run(0.4f);
		Assert.Equal(0, State(game.player));
		Assert.Equal(20, near.hitPoints);
	}

	[Fact]
	public void RocketSpeedsUpHitsThePlayerAndBlowsUp() {
		Game game = Play(0, 2);
		EnemyController enemy = Enemy(0, 6);
		EnemyRocketController rocketPrefab = Manager.enemies[1].rocket;
		// The rocket starts at z = 8 heading toward negative z and gains speed. It passes the
		// enemy at z = 6 unharmed, costs the player its impactDamage and is gone.
		EnemyRocketController rocket = (EnemyRocketController)Object.Instantiate(rocketPrefab, new Vector3(0, 1, 8), Quaternion.identity);
		rocket.activate(new Vector3(0, 0, -1));
		Level.Frame();
		float speed = rocket.rigidbody.velocity.magnitude;
		Run(0.1f);
		Assert.True(rocket.rigidbody.velocity.magnitude > speed);
		Run(2);
		Assert.Equal(100, enemy.hitPoints);
		Assert.Equal(100 - rocketPrefab.impactDamage, game.player.getHP());
		Assert.Empty(Live<EnemyRocketController>());
		EnemyRocketController shot = (EnemyRocketController)Object.Instantiate(rocketPrefab, new Vector3(20, 1, 20), Quaternion.identity);
		float hpSeen = -1;
		shot.addDamageEvent((amount, hp) => hpSeen = hp);
		// A rocket damaged by just 1 reports 0 HP and blows up into one explosion.
		shot.damage(1);
		Level.Frame();
		Assert.Equal(0, hpSeen);
		Assert.Empty(Live<EnemyRocketController>());
		Assert.Single(Live<ExplosionController>());
	}

	[Fact]
	public void CleaningZoneDestroysWhatEnters() {
		Play(0);
		Vector3 zone = Live<CleaningController>().Single().transform.position;
		// An enemy placed at the zone's position is gone after one more frame.
		Enemy(zone.x, zone.z);
		Level.Frame();
		Assert.Empty(Live<EnemyController>());
	}

	[Fact]
	public void CameraCirclesThePlayerAtButtonSpeeds() {
		Game game = Play(0);
		// The angle is measured around the vertical axis through the world origin, and the
		// camera's height must not change. Twenty Left presses turn it 25 degrees in a second.
		// Thirty Right presses then give -25. Ten more Left presses stop it.
		foreach (var (button, presses, degrees) in new[] { ("LeftBtn", 20, 25f), ("RightBtn", 30, -25f), ("LeftBtn", 10, 0f) }) {
			for (int i = 0; i < presses; i++) Level.Press(button);
			Vector3 before = Camera.main.transform.position;
			Run(1);
			Vector3 after = Camera.main.transform.position;
			Assert.Equal(before.y, after.y, 3);
			Assert.Equal(degrees, (float)(Math.Atan2(before.z, before.x) - Math.Atan2(after.z, after.x)) * 180 / MathF.PI, 1);
		}
		// After two more seconds the camera looks at the player, within 0.02.
		Run(2);
		Vector3 toPlayer = (game.player.getPosition() - Camera.main.transform.position).normalized;
		Assert.InRange(Vector3.Distance(Camera.main.transform.rotation * Vector3.forward, toPlayer), 0, 0.02f);
	}

	[Fact]
	public void PauseStopsTimeAndBackTogglesItThenLeaves() {
		Game game = Play(0);
		Assert.True(Level.Press("PauseBtn"));
		string timer = game.timerLabel.text;
		Run(1);
		Assert.True(game.pause.active);
		Assert.Equal(timer, game.timerLabel.text);
		// Pausing freezes the timer text. Escape resumes with a time scale of 1, and a second
		// Escape pauses again. Once the level is complete, Escape loads the menu.
		Input.keysDown.Add(KeyCode.Escape);
		Level.Frame();
		Assert.False(game.pause.active);
		Assert.Equal(1, Time.timeScale);
		Input.keysDown.Add(KeyCode.Escape);
		Level.Frame();
		Assert.True(game.pause.active);
		game.Complete(true, 3);
		Input.keysDown.Add(KeyCode.Escape);
		Level.Frame();
		Assert.Contains("LoadLevel Menu", log.ToString());
	}

	[Fact]
	public void FinishButtonsRetryOrGoToTheMenu() {
		Game game = Play(0);
		game.Complete(false, 0);
		Assert.True(Level.Press("MenuBtn"));
		Assert.True(Level.Press("NextBtn"));
		// Menu and Next each log a menu load. Retry builds a new Game on the next frame, with the
		// finish screen hidden and the time scale back at 1.
		Assert.Equal(2, log.ToString().Split("LoadLevel Menu").Length - 1);
		Assert.True(Level.Press("RetryBtn"));
		Level.Frame();
		Assert.NotSame(game, Level.game);
		Run(0.2f);
		Assert.False(Level.game.finish.active);
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void SpaceSavesAScreenshot() {
		Play(0);
		int before = Directory.GetFiles(Application.persistentDataPath).Length;
		// Space writes exactly one new file to the persistent data path.
		Input.keysDown.Add(KeyCode.Space);
		Level.Frame();
		Assert.Equal(before + 1, Directory.GetFiles(Application.persistentDataPath).Length);
	}
}
