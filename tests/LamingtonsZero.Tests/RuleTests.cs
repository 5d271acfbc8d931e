// The rules under the jobs, a few cases each: level end, takeover, score, stats, weapons, enemies, and the engine's
// pools, colliders, camera, post effect chain, ranges and helpers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Lamingtons_Zero;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ObdaRix;
using ObdaRix.Helper;
using ObdaRix.Render;
using ObdaRix.Resource;
using ObdaRix.View;
using ObdaRix.World;
using PellaRen;
using Xunit;
using static GameHost;

/// <summary>
/// These tests share the host and the running game with the job tests. xUnit therefore runs them in
/// turn, and tests that change game state restore it.
/// </summary>
[Collection("game")]
public class RuleTests
{
	readonly GameHost g;
	public RuleTests(GameHost host) { g = host; }

	/// <summary>
	/// Only the elapsed time is set. The rules under test advance by the elapsed time of each
	/// update and take no account of the total.
	/// </summary>
	static GameTime Time(double seconds) => new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(seconds));

	/// <summary>
	/// The tolerance is much tighter than the job tests' because these values come from exact
	/// arithmetic, not from mouse pixels.
	/// </summary>
	static void Near(Vector3 expected, Vector3 actual) => Assert.True(Vector3.Distance(expected, actual) < 0.001f, expected + " != " + actual);

	[Fact]
	public void Level_end_comes_from_a_cleared_field_the_takeover_threshold_or_the_boss_after_a_delay()
	{
		g.Show(() => new MainMenuScreen());
		g.Run(() =>
		{
			var screen = new GameplayScreen();
			// Each case sets every field that the private UpdateGameResult reads, then runs one
			// update. One case's state cannot leak into the next.
			GameResult Decide(int level, int alive, int remaining, float takeover, bool boss, PlayMode mode = PlayMode.OnePlayer, double seconds = 2)
			{
				Manager.CurrentLevelNumber = level;
				Manager.PlayMode = mode;
				Manager.GameResult = GameResult.InProgress;
				// The alive list is filled with blank enemies. Only their number matters to the
				// decision.
				SetField(screen, "aliveEnemies", Enumerable.Range(0, alive).Select(i => new Enemy()).ToList());
				SetField(screen, "enemiesRemaining", remaining);
				SetField(screen, "takeoverAmount", takeover);
				SetField(screen, "bossDefeated", boss);
				SetField(screen, "levelEnding", false);
				SetField(screen, "levelEndTime", 0f);
				Call(screen, "UpdateGameResult", Time(seconds));
				return Manager.GameResult;
			}
			try
			{
				// Level 1 has enemies alive and a takeover of 500, yet it goes on, because level 1
				// has no threshold.
				Assert.Equal(GameResult.InProgress, Decide(1, 1, 1, 500, false)); // 1-1 has no takeover threshold
				// A cleared field at 1.4 seconds only starts the ending. The next case resets the
				// ending and runs 2 seconds at once, past the 1.5-second delay, so the win comes
				// in a single update.
				Assert.Equal(GameResult.InProgress, Decide(1, 0, 1, 0, false, seconds: 1.4));
				Assert.True(screen.LevelEnding, "ending, decided 1.5 s later");
				Assert.Equal(GameResult.LevelWon, Decide(1, 0, 1, 0, false)); // clear-screen level cleared
				// Level 4 is lost at a takeover of 60. Two players lose at 90% of it: 0.9 × 60 =
				// 54.
				Assert.Equal(GameResult.InProgress, Decide(4, 3, 6, 59, false));
				Assert.Equal(GameResult.LevelLost, Decide(4, 3, 6, 60, false)); // taken over with enemies left
				Assert.Equal(GameResult.LevelLost, Decide(4, 3, 6, 54, false, PlayMode.TwoPlayer)); // two players: 90 % of it
				Assert.Equal(GameResult.InProgress, Decide(4, 0, 5, 10, false)); // takeover level: more to come
				Assert.Equal(GameResult.LevelWon, Decide(4, 0, 0, 10, false)); // all of them killed
				// Level 10's defeated boss wins the level, even with three enemies alive and a
				// takeover of 299.
				Assert.Equal(GameResult.LevelWon, Decide(10, 3, 20, 299, true)); // the boss wins the level
				Assert.Equal(GameResult.GameWon, Decide(31, 0, 25, 0, true)); // the last level
				Assert.Equal(GameResult.LevelLost, Decide(31, 5, 25, 1000, false));
			}
			finally
			{
				// The shared manager is put back in play, even when an assertion fails.
				Manager.GameResult = GameResult.InProgress;
				Manager.PlayMode = PlayMode.OnePlayer;
			}
		});
	}

	[Fact]
	public void Takeover_grows_each_minute_by_each_unfrozen_enemys_health_share_or_at_least_20()
	{
		g.Run(() =>
		{
			var screen = new GameplayScreen();
			// This builds a live enemy with the given health. A frozen one gets five seconds of
			// freeze left.
			Enemy Alive(int health, bool frozen = false)
			{
				var e = new Enemy();
				SetField(e, "currentHealth", health);
				SetField(e, "freezeRemaining", frozen ? 5f : 0f);
				return e;
			}
			// The takeover starts from 0 for each case, so the return value is the growth of that
			// single update.
			float Grow(double seconds, params Enemy[] enemies)
			{
				SetField(screen, "aliveEnemies", enemies.ToList());
				SetField(screen, "takeoverAmount", 0f);
				Call(screen, "UpdateTakeoverAmount", Time(seconds));
				return screen.TakeoverAmount;
			}
			// The cases fit 0.4 of each unfrozen enemy's health per minute, with a floor of 20
			// each. Health 100 gives 40; health 10 gives 4, raised to 20. In 30 seconds, health
			// 200 and 100 give (80 + 40) / 2 = 60, and the frozen enemy adds nothing.
			Assert.Equal(40, Grow(60, Alive(100)), 3);
			Assert.Equal(20, Grow(60, Alive(10)), 3);
			Assert.Equal(0, Grow(60, Alive(100, true)), 3);
			Assert.Equal(60, Grow(30, Alive(200), Alive(100), Alive(100, true)), 3);
		});
	}

	[Fact]
	public void Score_multiplies_combo_and_coloured_kills_and_the_time_bonus_falls_with_takeover()
	{
		g.Play(7); // 2-2: takeover at 150, multipliers on
		g.Run(() =>
		{
			// Each kill raises the combo multiplier by one. A coloured kill scores 1.5 times as
			// much: 100 × 1 + 100 × 2 + 200 × 3 × 1.5 = 1200, leaving the multiplier at 4.
			var combo = new Score(MyGameCore.LevelManager.GetLevel(7));
			combo.EnemyKilled(EnemyType.Basic, false); // 100 x 1
			combo.EnemyKilled(EnemyType.Basic, false); // 100 x 2
			combo.EnemyKilled(EnemyType.Jitter, true); // 200 x 3 x 1.5
			Assert.Equal((1200, 4), (combo.CurrentScore, combo.CurrentMultiplier));
			// 1.9 seconds keeps the combo. Another 0.2 seconds takes it to 2.1 seconds, past the
			// window.
			combo.Update(Time(1.9));
			Assert.Equal(4, combo.CurrentMultiplier);
			combo.Update(Time(0.2));
			combo.Update(Time(0)); // the 2 s window has run out
			Assert.Equal(1, combo.CurrentMultiplier);
			// At multiplier 1, the boss adds 1800 − 1200 = 600.
			combo.EnemyKilled(EnemyType.Boss, false);
			Assert.Equal(1800, combo.CurrentScore);
			Assert.Equal((2, 1, 1), (combo.KillStats.basic, combo.KillStats.jitter, combo.KillStats.boss));

			// In level 1 the multiplier stays at 1. The coloured final boss gives 2350 − 100 =
			// 2250, which is 1500 × 1.5.
			var flat = new Score(MyGameCore.LevelManager.GetLevel(1)); // no multiplier in the first Kitchen levels
			flat.EnemyKilled(EnemyType.Basic, false);
			flat.EnemyKilled(EnemyType.FinalBoss, true);
			Assert.Equal((2350, 1), (flat.CurrentScore, flat.CurrentMultiplier));

			// the bonus: 150 x 25 / 0.9 = 4166 untouched, rounded up to hundreds, none once taken over
			foreach (var (takeover, bonus) in new[] { (0f, 4200), (75f, 2100), (150f, 0), (200f, 0) })
			{
				// The bonus reads the takeover from the running gameplay screen, so each case sets
				// it there and runs one update. Half the threshold, 75 of 150, gives half of 4200.
				SetField(Gameplay, "takeoverAmount", takeover);
				combo.Update(new GameTime());
				Assert.Equal(bonus, combo.CurrentBonus);
			}
			SetField(Gameplay, "takeoverAmount", 75f);
			combo.Update(new GameTime());
			// The total is the score plus the current bonus.
			Assert.Equal(1800 + 2100, combo.TotalScore);
			// The takeover is put back, so the level left running is not near its end.
			SetField(Gameplay, "takeoverAmount", 0f);
		});
	}

	[Fact]
	public void Stats_keep_the_best_of_each_level_and_game_and_an_unreadable_save_starts_afresh()
	{
		g.Show(() => new MainMenuScreen());
		GameStats stats = g.FreshStats();
		// The score and whole seconds are packed into one number for the comparisons. For example,
		// 500 points in 40 seconds gives 500040.
		int Best(GameStats s, int level)
		{
			int score = 0; float time = 0; KillStats kills = null; string name = null;
			s.GetBestLevelStats(level, ref score, ref time, ref kills, ref name);
			return score * 1000 + (int)time;
		}
		g.Run(() =>
		{
			stats.SetLevelStats(2, 500, 40, new KillStats { basic = 1 });
			stats.SetLevelStats(2, 400, 10, new KillStats()); // a lower score does not count
			Assert.Equal(500040, Best(stats, 2));
			// A tie on score is broken by the shorter time, and the kills are replaced along with
			// it.
			stats.SetLevelStats(2, 500, 30, new KillStats { basic = 2 }); // the same score sooner does
			Assert.Equal(500030, Best(stats, 2));
			int score = 0; float time = 0; KillStats kills = null;
			stats.GetCurrentGameStats(ref score, ref time, ref kills);
			// The current game adds up each level played: 500 + 400 + 500 points, 40 + 10 + 30
			// seconds, and 1 + 0 + 2 basic kills.
			Assert.Equal((1400, 80f, 3), (score, time, kills.basic)); // this game adds up every level played
			stats.SetGameCompletedStats();
			stats.ResetCurrentGameData();
			stats.SetLevelStats(1, 100, 5, new KillStats());
			stats.SetGameCompletedStats(); // a worse game does not replace the best
			Assert.Equal((1400, 80f), (stats.BestGameScore, stats.BestGameTime));
			// A current level of 4 means three levels are completed, and a game is in progress.
			stats.CurrentLevelNumber = 4;
			Assert.Equal((3, true), (stats.CompletedLevelNumber, stats.HasCurrentGame));
			stats.CurrentLevelNumber = 32;
			Assert.False(stats.HasCurrentGame, "all 31 levels done");
			Assert.Equal((true, false, false), (stats.IsAreaUnlocked(1), stats.IsAreaUnlocked(2), stats.IsAreaUnlocked(7)));
			stats.SaveData();
		});
		GameStats loaded = g.Load();
		Assert.Equal((500030, 1400), (g.Run(() => Best(loaded, 2)), loaded.BestGameScore));

		long before = new FileInfo(g.SavePath).Length;
		// A fresh GameStats with no storage device loads 31 blank levels. Saving it leaves the
		// file's length unchanged.
		GameStats noDevice = g.Run(() => { var s = new GameStats(); s.LoadData(); s.SetLevelStats(1, 999, 1, new KillStats()); s.SaveData(); return s; });
		Assert.Equal(31, noDevice.LevelCount); // kept in memory only
		Assert.Equal(before, new FileInfo(g.SavePath).Length);

		// The save is cut off partway through, so it cannot be read.
		File.WriteAllText(g.SavePath, "<?xml version=\"1.0\"?><GameStatsData><bestScore>12"); // cut short
		GameStats fresh = g.Load();
		Assert.Equal((0, 31, true, false), (fresh.BestGameScore, fresh.LevelCount, fresh.IsAreaUnlocked(1), fresh.IsAreaUnlocked(2)));
		string saved;
		// If the file cannot be read, the error message stands in for its contents, and the
		// assertion below then fails with that message.
		try { saved = File.ReadAllText(g.SavePath); } catch (IOException e) { saved = e.Message; }
		Assert.EndsWith("</GameStatsData>", saved.TrimEnd()); // the fresh stats are written back at once
	}

	[Fact]
	public void Weapons_refill_ammo_by_mode_spend_one_a_shot_fall_back_to_single_and_powerups_switch_the_shooting_side()
	{
		g.Play(7);
		X("mousemove", "640", "300"); // the crosshair mid-field
		var (left, right) = g.Run(() => { var p = (LocalPlayer)GameCore.WorldManager.LocalPlayer; return (p.LeftWeapon, p.RightWeapon); });
		g.Run(() =>
		{
			// Switching modes refills the ammo to that mode's maximum. Single fire shows −1 for
			// both values.
			foreach (var (mode, ammo) in new[] { (FireMode.Rapid, 60), (FireMode.Cluster, 20), (FireMode.Beam, 150), (FireMode.Explosive, 10), (FireMode.Freeze, 15), (FireMode.Single, -1) })
			{
				left.FireMode = mode;
				Assert.Equal((ammo, ammo), (left.AmmoRemaining, left.MaxAmmo));
			}
			// Two cluster shots' worth of ammo, then firing, shows what follows when the ammo runs
			// out.
			left.FireMode = FireMode.Cluster;
			left.AmmoRemaining = 2;
			left.StartFiring();
		});
		var cluster = new HashSet<Projectile>();
		int clusterShots = 0;
		bool single = false;
		void See() // counts each projectile as it appears; a pooled one counts again once it has left the world
		{
			var now = g.World().OfType<Projectile>().Where(p => p.DamageType == DamageType.Blue).ToList();
			foreach (Projectile p in now.Where(p => p.WeaponType == FireMode.Cluster && cluster.Add(p)))
			{
				clusterShots++;
				// The projectile leaves the set when it is destroyed. A pooled object handed out
				// again is then counted as a new shot.
				p.AboutToDestroy += (sender, e) => cluster.Remove(p);
			}
			single |= now.Any(p => p.WeaponType == FireMode.Single);
		}
		g.Watch = See;
		g.Until(() => left.FireMode == FireMode.Single, "the cluster ammo runs out");
		g.Until(() => single, "single shots after it");
		g.Run(() => { left.StopFiring(); g.Watch = null; });
		// Each cluster shot fires five projectiles and spends one ammo: 2 × 5 = 10.
		Assert.Equal(10, clusterShots); // two shots of five, one ammo each
		Assert.Equal(-1, g.Run(() => left.AmmoRemaining));

		g.Run(() =>
		{
			// The freeze powerup is placed 45 units from the right weapon, on the line towards its
			// crosshair and on the z = 0 plane, where the red shots fly.
			Vector3 from = right.WorldTranslation, to = right.CrosshairPos;
			var powerup = GameCore.PoolManager.Get<Powerup>();
			powerup.Initialize(new Vector3(from.X, from.Y, 0) + Vector3.Normalize(new Vector3(to.X - from.X, to.Y - from.Y, 0)) * 45, Vector3.Zero, FireMode.Freeze);
			GameCore.WorldManager.AddWorldObject(powerup);
			right.StartFiring();
			// The watch stops firing as soon as the powerup has switched the weapon, so the weapon
			// keeps most of its new ammo.
			g.Watch = () => { if (right.FireMode == FireMode.Freeze) right.StopFiring(); };
		});
		g.Until(() => right.FireMode == FireMode.Freeze, "a red shot takes the freeze powerup for the right weapon", 5);
		g.Run(() =>
		{
			g.Watch = null;
			Assert.Equal(15, right.MaxAmmo);
			// The ammo may have dropped from 15 by one or two shots fired before the watch stopped
			// the weapon.
			Assert.InRange(right.AmmoRemaining, 13, 15); // refilled, and maybe fired since
			// The blue weapon's mode is unchanged, so the red shot switched only the right weapon.
			Assert.Equal(FireMode.Single, left.FireMode);
			var powerup = GameCore.PoolManager.Get<Powerup>();
			powerup.Initialize(Vector3.Zero, Vector3.Zero, FireMode.Single);
			Assert.Equal(FireMode.Rapid, powerup.PowerupType); // a powerup always changes something
			// The object is marked for destruction before it is added. These tests clear up the
			// objects they make this way.
			powerup.ReadyToDestroy = true;
			GameCore.WorldManager.AddWorldObject(powerup);
		});
	}

	[Fact]
	public void Enemy_behaviours_act_on_their_timers_and_wait_while_frozen()
	{
		g.Play(7);
		g.Run(() =>
		{
			PoolManager pool = GameCore.PoolManager;
			Enemy owner = new Enemy(), frozen = new Enemy(), final = new Enemy();
			SetField(frozen, "freezeRemaining", 5f);
			SetField(final, "enemyType", EnemyType.FinalBoss);

			// colour cycle: a different weakness every 1 to 3 s; bipolar faces follow it
			var bipolar = pool.Get<BehaviorBipolar>();
			bipolar.Initialize(owner, DamageType.Red);
			DamageType weakness = DamageType.Red;
			// Each 3-second update is at least the longest cycle period, so the weakness changes
			// every time. Blue shows two happy faces, red two sad ones, and both colours one of
			// each.
			for (int i = 0; i < 30; i++)
			{
				DamageType before = weakness;
				bipolar.UpdateWeakness(Time(3), ref weakness);
				Assert.NotEqual(before, weakness);
				var faces = ((bool)Field(bipolar, "leftSideHappy"), (bool)Field(bipolar, "rightSideHappy"));
				Assert.True(weakness == DamageType.Blue ? faces == (true, true) : weakness == DamageType.Red ? faces == (false, false) : faces.Item1 != faces.Item2, weakness + " " + faces);
			}
			DamageType held = weakness;
			// 0.9 seconds is shorter than the 1-second minimum, so the weakness holds. The frozen
			// cycle's 5 seconds leave it alone as well.
			bipolar.UpdateWeakness(Time(0.9), ref weakness);
			var still = pool.Get<BehaviorCycle>();
			still.Initialize(frozen);
			still.UpdateWeakness(Time(5), ref weakness);
			Assert.Equal(held, weakness);

			// jitter: flips every 0.5 to 1.5 s, and a hit turns it back inwards at full speed
			var jitter = pool.Get<BehaviorJitter>();
			jitter.Initialize(owner);
			jitter.UpdateJitter(Time(0));
			bool flip = jitter.Flip;
			// 0.45 seconds is under the 0.5-second minimum. The next 1.1 seconds bring the total
			// to 1.55, past the 1.5-second maximum, so the flip must have happened.
			jitter.UpdateJitter(Time(0.45));
			Assert.Equal(flip, jitter.Flip);
			jitter.UpdateJitter(Time(1.1));
			Assert.NotEqual(flip, jitter.Flip);
			var stiff = pool.Get<BehaviorJitter>();
			stiff.Initialize(frozen);
			stiff.UpdateJitter(Time(5));
			Assert.False(stiff.Flip);
			foreach (Vector3 at in new[] { new Vector3(50, 0, 0), new Vector3(-30, 40, 0), new Vector3(0, -50, 0) })
				for (int i = 0; i < 10; i++)
				{
					Vector3 velocity = Vector3.Zero;
					// After a hit, the speed stays at 70 and the direction points away from the
					// current position. The dot product is at most 0, so the enemy never heads
					// further out.
					jitter.ChangeDirection(70, at, ref velocity);
					Assert.Equal(70, velocity.Length(), 2);
					Assert.True(Vector3.Dot(velocity, at) <= 0.01f, velocity + " heads out from " + at);
				}

			// shooting: a 2 s warning after 3 to 7 s, then the player is hit; a hit on the shooter cancels it
			IList hud = (IList)Field(Gameplay.HUD, "hudObjects");
			// This counts the HUD splats, which mark a shot that reached the player.
			int Splats() => hud.Cast<object>().Count(o => o.GetType().Name == "HUDSplat");
			int splats = Splats();
			var shoot = pool.Get<BehaviorShoot>();
			shoot.Initialize(owner);
			// At 2.9 seconds, under the 3-second minimum, there is no warning. A total of 7.1
			// seconds is past the 7-second maximum, so the warning is on.
			shoot.UpdateShooting(Time(2.9), Vector3.Zero);
			Assert.False(shoot.DoShoot);
			shoot.UpdateShooting(Time(4.2), Vector3.Zero);
			Assert.True(shoot.DoShoot);
			// 1.9 seconds into the 2-second warning the splat has not come. 2.1 seconds in, it
			// lands and the warning ends.
			shoot.UpdateShooting(Time(1.9), Vector3.Zero);
			Assert.Equal((true, splats), (shoot.DoShoot, Splats()));
			shoot.UpdateShooting(Time(0.2), Vector3.Zero);
			Assert.Equal((false, splats + 1), (shoot.DoShoot, Splats()));
			// A new warning starts within 7.1 seconds. Once it is cancelled, 2.5 seconds pass
			// without a splat.
			shoot.UpdateShooting(Time(7.1), Vector3.Zero);
			shoot.CancelShot();
			shoot.UpdateShooting(Time(2.5), Vector3.Zero);
			Assert.Equal((false, splats + 1), (shoot.DoShoot, Splats()));
			var calm = pool.Get<BehaviorShoot>();
			calm.Initialize(frozen);
			calm.UpdateShooting(Time(10), Vector3.Zero);
			Assert.False(calm.DoShoot);

			// teleport: 0.5 s after a hit, to a random place within 70 (the final boss 40)
			var teleport = pool.Get<BehaviorTeleport>();
			teleport.Initialize(owner);
			Vector3 place = new Vector3(90, 0, 0);
			// The wait totals 0.3 + 0.25 = 0.55 seconds, which reaches the 0.5-second delay only
			// if the second hit did not restart it.
			teleport.PrepareForTeleport();
			teleport.UpdateTeleport(Time(0.3), ref place);
			teleport.PrepareForTeleport(); // a second hit does not restart the wait
			Assert.Equal(90, place.X);
			teleport.UpdateTeleport(Time(0.25), ref place);
			Assert.False(teleport.DoTeleport);
			Assert.NotEqual(90, place.X);
			foreach (var (who, radius) in new[] { (owner, 70f), (final, 40f) })
			{
				var t = pool.Get<BehaviorTeleport>();
				t.Initialize(who);
				for (int i = 0; i < 20; i++)
				{
					t.PrepareForTeleport();
					t.UpdateTeleport(Time(0.6), ref place);
					// Places stay inside an ellipse whose height is the radius times 0.5625, which
					// is 720/1280. The extra 0.1 allows for rounding.
					Assert.True(place.X * place.X + place.Y * place.Y / (0.5625f * 0.5625f) <= radius * radius + 0.1f, place + " beyond " + radius);
				}
			}
			var stuck = pool.Get<BehaviorTeleport>();
			stuck.Initialize(frozen);
			stuck.PrepareForTeleport();
			Assert.False(stuck.DoTeleport);

			// regeneration: 3 s after damage 30 % of the health comes back over 2 s, up to the maximum
			var regen = pool.Get<BehaviorRegenerate>();
			regen.Initialize(owner);
			int health = 100;
			// 2.9 seconds after damage nothing has returned. Passing 3 seconds starts the 2-second
			// regeneration. The 158 to 160 range fits 60, 30% of the 200 maximum, coming back as
			// the two seconds near their end.
			regen.UpdateHealth(Time(2.9), 200, ref health);
			Assert.Equal(100, health);
			regen.UpdateHealth(Time(0.2), 200, ref health);
			for (int i = 0; i < 18; i++)
				regen.UpdateHealth(Time(0.1), 200, ref health);
			Assert.InRange(health, 158, 160);
			// From 195, six seconds of regeneration stop at the 200 maximum.
			health = 195;
			for (int i = 0; i < 60; i++)
				regen.UpdateHealth(Time(0.1), 200, ref health);
			Assert.Equal(200, health);
			var cold = pool.Get<BehaviorRegenerate>();
			cold.Initialize(frozen);
			health = 100;
			cold.UpdateHealth(Time(10), 200, ref health);
			Assert.Equal(100, health);
		});
	}

	[Fact]
	public void Enemies_take_hits_of_their_colour_any_hit_when_frozen_and_the_final_boss_only_when_alone()
	{
		g.Play(7);
		g.Run(() =>
		{
			var made = new List<WorldObject>();
			Enemy Spawn(EnemyType type, EnemyBossType boss, DamageType weakness, bool entered = true)
			{
				// The enemy moves along X at 10. An update of 10 seconds lets it finish flying in,
				// after which hits count.
				Enemy e = Enemy.Spawn(Vector3.Zero, Vector3.UnitX * 10, type, boss, weakness);
				made.Add(e);
				if (entered)
					e.Update(Time(10)); // flies in
				return e;
			}
			// The shot is built with the chosen colour, mode and damage and handed straight to the
			// enemy's collision handler. The result is the enemy's health afterwards.
			int Hit(Enemy e, DamageType colour, FireMode mode = FireMode.Single, int damage = 25)
			{
				var shot = GameCore.PoolManager.Get<Projectile>();
				shot.Initialize(mode, Vector3.Zero, Vector3.UnitX, colour, new ProjectileParams(100, damage, 0, Vector2.One, "Enemy_Basic_Hit", "images/weapons/projectile_single", "", ""), null);
				made.Add(shot);
				e.OnCollision(shot, "Enemy_Basic_Hit");
				return e.CurrentHealth;
			}
			try
			{
				Enemy red = Spawn(EnemyType.Basic, EnemyBossType.None, DamageType.Red);
				// A red-weak enemy at 100 health ignores blue and loses 25 to red. An enemy weak
				// to both takes blue.
				Assert.Equal(100, Hit(red, DamageType.Blue));
				Assert.Equal(75, Hit(red, DamageType.Red));
				Assert.Equal(75, Hit(Spawn(EnemyType.Basic, EnemyBossType.None, DamageType.Both), DamageType.Blue));
				// Freeze does 10 damage and freezes. While frozen, a blue hit takes 25 more,
				// bringing health to 40.
				Assert.Equal(65, Hit(red, DamageType.Blue, FireMode.Freeze, 10)); // freeze shots hit any colour
				Assert.True(red.IsFrozen);
				Assert.Equal(40, Hit(red, DamageType.Blue)); // and so does anything while frozen
				Assert.Equal(100, Hit(Spawn(EnemyType.Basic, EnemyBossType.None, DamageType.Both, false), DamageType.Blue)); // still flying in
				Enemy last = Spawn(EnemyType.Basic, EnemyBossType.None, DamageType.Both);
				SetField(last, "currentHealth", 10);
				Assert.Equal(0, Hit(last, DamageType.Red, FireMode.Freeze, 10));
				Assert.False(last.IsFrozen, "a killing blow does not freeze");

				// The final boss keeps its 2000 health while other enemies are alive. Alone in the
				// alive list, it takes the 25. The real list is then put back.
				Enemy boss = Spawn(EnemyType.FinalBoss, EnemyBossType.Final, DamageType.Both);
				Assert.True(Gameplay.AliveEnemies > 1);
				Assert.Equal(2000, Hit(boss, DamageType.Red));
				object alive = Field(Gameplay, "aliveEnemies");
				SetField(Gameplay, "aliveEnemies", new List<Enemy> { boss });
				Assert.Equal(1975, Hit(boss, DamageType.Red));
				SetField(Gameplay, "aliveEnemies", alive);
			}
			finally
			{
				// Each test object is marked for destruction and handed to the world, even when an
				// assertion fails.
				foreach (WorldObject o in made)
				{
					o.ReadyToDestroy = true;
					GameCore.WorldManager.AddWorldObject(o);
				}
			}
		});
	}

	[Fact]
	public void Pools_give_back_what_was_returned_reset_and_by_its_own_type_else_a_new_one()
	{
		var pools = new PoolManager();
		pools.AddPool<Collider>(2);
		// A pool of two still hands out a third Collider, newly made.
		Collider a = pools.Get<Collider>(), b = pools.Get<Collider>(), c = pools.Get<Collider>();
		Assert.Equal(3, new[] { a, b, c }.Distinct().Count());
		a.SetBounds(new BoundingSphere(Vector3.Zero, 1));
		pools.Return(a);
		Collider again = pools.Get<Collider>();
		Assert.Same(a, again);
		Assert.Equal(ColliderType.None, again.ColliderType); // reset on the way out

		// Pools are keyed by exact type. A BehaviorBipolar returned while typed as BehaviorCycle
		// goes back to the bipolar pool.
		pools.AddPool<BehaviorCycle>(0);
		pools.AddPool<BehaviorBipolar>(0);
		BehaviorCycle bipolar = new BehaviorBipolar();
		pools.Return(bipolar);
		Assert.NotSame(bipolar, pools.Get<BehaviorCycle>());
		Assert.Same(bipolar, pools.Get<BehaviorBipolar>());

		// An object with no pool of its own is not kept. Neither is a Collider returned after its
		// pool is removed.
		var jitter = new BehaviorJitter(); // no pool for it: dropped
		pools.Return(jitter);
		Assert.NotSame(jitter, pools.Get<BehaviorJitter>());
		pools.RemovePool<Collider>();
		pools.Return(b);
		Assert.NotSame(b, pools.Get<Collider>());
	}

	[Fact]
	public void Colliders_meet_box_and_sphere_either_way_and_never_when_unset()
	{
		// This makes a 10-unit cube centred at x on the X axis.
		Collider Box(float x)
		{
			var c = new Collider();
			c.SetBounds(new BoundingBox(new Vector3(x - 5, -5, -5), new Vector3(x + 5, 5, 5)));
			return c;
		}
		Collider Sphere(float x, float radius)
		{
			var c = new Collider();
			c.SetBounds(new BoundingSphere(new Vector3(x, 0, 0), radius));
			return c;
		}
		// Cubes at 0 and 9 overlap between x = 4 and x = 5; cubes at 0 and 11 leave a gap from 5
		// to 6. A sphere of radius 2.5 at x = 7 is 2 from the cube's face at x = 5, so it touches.
		// Spheres of radius 3 and 2.5 meet while their centres are less than 5.5 apart.
		var cases = new[]
		{
			(Box(0), Box(9), true), (Box(0), Box(11), false),
			(Box(0), Sphere(4.9f, 0), true), (Box(0), Sphere(5.1f, 0), false), // a shot's point in an enemy's box
			(Box(0), Sphere(7, 2.5f), true),
			(Sphere(0, 3), Sphere(5, 2.5f), true), (Sphere(0, 3), Sphere(6, 2.5f), false),
			(new Collider(), Box(0), false),
		};
		foreach (var (x, y, meet) in cases)
		{
			Assert.Equal(meet, x.Intersects(y));
			Assert.Equal(meet, y.Intersects(x));
		}
		Collider reset = Box(0);
		reset.Reset();
		Assert.False(reset.Intersects(Box(0)));
		Assert.False(Box(0).Intersects(null));
	}

	[Fact]
	public void The_cameras_map_window_pixels_onto_the_play_plane_and_pitch_by_the_angle_asked()
	{
		g.Run(() =>
		{
			// The plane is 230 units wide and 129.375 high, which is 230 × 720/1280. With the
			// camera at the origin, the window corners map to ±115 and ±64.6875.
			var camera = new OrthographicCamera(Camera.ViewportLocation.UpperLeft, 230, 129.375f, Vector3.Backward); // as in play
			Near(new Vector3(-115, 64.6875f, 0), camera.GetWorldPos(Vector2.Zero, 1));
			Near(new Vector3(115, -64.6875f, 0), camera.GetWorldPos(new Vector2(1280, 720), 1));
			// Depth d gives z = 1 − d, so depth 0.7 gives z = 0.3. The y value is 64.6875 −
			// 540/720 × 129.375 = −32.34375.
			Near(new Vector3(-57.5f, -32.34375f, 0.3f), camera.GetWorldPos(new Vector2(320, 540), 0.7f)); // where the weapons sit
			// Moving the centre to (10, −5) shifts every mapped point by that much: (0, 720) gives
			// (−115 + 10, −64.6875 − 5).
			camera.Center = new Vector2(10, -5);
			Near(new Vector3(10, -5, 0), camera.GetWorldPos(new Vector2(640, 360), 1));
			Near(new Vector3(-105, -69.6875f, 0), camera.GetWorldPos(new Vector2(0, 720), 1));
			var moved = new OrthographicCamera(Camera.ViewportLocation.UpperLeft, 230, 129.375f, new Vector3(10, -5, 1));
			Vector3 middle = moved.GetWorldPos(new Vector2(640, 360), 1);
			Near(new Vector3(10, -5, 0), middle);
			// Projecting the middle back through view and projection gives (0, 0), which is
			// mid-window, once z is dropped.
			Near(Vector3.Zero, Vector3.Transform(middle, moved.View * moved.Projection) * new Vector3(1, 1, 0)); // drawn mid-window
			var eye = new FPCamera(Camera.ViewportLocation.UpperLeft, Vector3.Zero, Vector3.Up, Vector3.Forward);
			// The two 30-degree pitches add up. The forward vector becomes (0, sin 60°, −cos 60°).
			eye.Rotate(0, MathHelper.ToRadians(30), 0);
			eye.Rotate(0, MathHelper.ToRadians(30), 0);
			Near(new Vector3(0, MathF.Sqrt(3) / 2, -0.5f), eye.Forward); // 60 degrees up
		});
	}

	[Fact]
	public void Draw_lists_sort_by_depth_with_equal_depths_equal_and_a_reset_skybox_draws_again()
	{
		g.Run(() =>
		{
			var alpha = (IComparer<RenderNode>)Field(GameCore.RenderManager, "alphaSort");
			var opaque = (IComparer<RenderNode>)Field(GameCore.RenderManager, "opaqueSort");
			RenderNode At(float z) => new CustomRectangle { WorldTransform = Matrix.CreateTranslation(0, 0, z) };
			RenderNode near = At(1), far = At(-1), level = At(1);
			// A positive result sorts the first node after the second. Alpha nodes therefore go
			// far to near, and opaque nodes near to far. Nodes at equal depth compare as 0 in
			// both.
			Assert.Equal((1, -1), (alpha.Compare(near, far), opaque.Compare(near, far)));
			Assert.Equal((0, 0, 0, 0), (alpha.Compare(near, level), opaque.Compare(level, near), alpha.Compare(far, far), opaque.Compare(far, far)));
			var sky = new SkyBox();
			// The sky box is initialised, reset and initialised again, and then drawing it must
			// not throw.
			sky.Initialize(null);
			sky.Reset();
			sky.Initialize(null);
			sky.Draw(new OrthographicCamera(Camera.ViewportLocation.UpperLeft, 230, 129.375f));
		});
	}

	[Fact]
	public void The_preloader_loads_what_is_appended_after_a_clear()
	{
		g.Run(() =>
		{
			var preloader = new ResourcePreloader(GameCore.Game.Content);
			// After the clear, the one appended asset is the whole list, so a single LoadNext
			// finishes it.
			preloader.ClearDefinitions();
			preloader.Append(new List<string> { "images/black" });
			Assert.True(preloader.LoadNext());
			Assert.Equal(1, preloader.Completion);
		});
	}

	/// <summary>
	/// This glow records each pass it sets up: the technique, the input textures and the render
	/// target bound at that moment. The target is null when the pass draws to the back buffer. The
	/// blur variant swaps in BlurV as its second technique.
	/// </summary>
	class Recorder : PostEffectGlow
	{
		/// <summary>
		/// Recorder instances share this list. Frame clears it before each run.
		/// </summary>
		public static readonly List<(Recorder by, string technique, Texture2D sample, Texture2D original, Texture2D output)> Passes = new();
		public override string Technique2 => blur ? "BlurV" : base.Technique2;
		readonly bool blur;
		public Recorder(bool blur) { this.blur = blur; }
		public override void SetEffectParams(Effect effect, Texture2D sample, Texture2D original, string technique)
		{
			base.SetEffectParams(effect, sample, original, technique);
			var targets = GameCore.Game.GraphicsDevice.GetRenderTargets();
			Passes.Add((this, technique, sample, original, targets.Length == 0 ? null : (Texture2D)targets[0].RenderTarget));
		}
	}

	[Fact]
	public void Post_effects_run_in_order_each_pass_reading_the_last_ones_output_and_the_last_drawing_to_the_screen()
	{
		g.Show(() => new MainMenuScreen());
		var glow = new Recorder(false);
		var blur = new Recorder(true);
		PostEffects effects = g.Run(() => GameCore.RenderManager.PostEffects);
		// Frame applies a change, clears the record and runs two frames. Take picks out the passes
		// of the first frame.
		List<(Recorder by, string technique, Texture2D sample, Texture2D original, Texture2D output)> Frame(Action change)
		{
			g.Run(() => { change(); Recorder.Passes.Clear(); });
			g.Frames(2);
			return g.Run(() => Recorder.Passes.ToList());
		}
		try
		{
			var passes = Frame(() => { effects.AddEffect("glow", glow); effects.AddEffect("blur", blur); }).Take(4).ToList();
			// Each effect runs two passes. The glow's second is BlurVAndBlend and the blur's
			// second is BlurV.
			Assert.Equal(new[] { "BlurH", "BlurVAndBlend", "BlurH", "BlurV" }, passes.Select(p => p.technique));
			Assert.Equal(new[] { glow, glow, blur, blur }, passes.Select(p => p.by));
			Assert.Same(passes[0].original, passes[0].sample); // the first pass reads the scene
			for (int i = 1; i < 4; i++)
			{
				Assert.Same(passes[i - 1].output, passes[i].sample);
				Assert.Same(passes[0].original, passes[i].original);
				Assert.NotNull(passes[i - 1].output);
				// No pass reads from the texture it is drawing into.
				Assert.NotSame(passes[i].sample, passes[i].output);
			}
			Assert.Null(passes[3].output); // the screen

			// Adding a name that is already present moves that effect to the end of the chain.
			passes = Frame(() => effects.AddEffect("glow", glow)).Take(4).ToList(); // added again: moves to the end
			Assert.Equal(new[] { blur, blur, glow, glow }, passes.Select(p => p.by));
			// With only the blur left there are two passes a frame. Take(3) reaches into the
			// second frame. The second pass, last of the first frame, draws to the screen.
			passes = Frame(() => effects.RemoveEffect("glow")).Take(3).ToList();
			Assert.Equal(new[] { "BlurH", "BlurV", "BlurH" }, passes.Select(p => p.technique));
			Assert.Null(passes[1].output);
			Assert.Same(blur, g.Run(() => effects.GetEffect("blur")));
		}
		finally
		{
			// Both recorders are removed even when an assertion fails, so later frames draw
			// without them.
			g.Run(() => { effects.RemoveEffect("glow"); effects.RemoveEffect("blur"); });
		}
	}

	[Fact]
	public void Ranges_keep_their_bounds_in_order_and_next_stays_within_them_or_never_comes()
	{
		// A maximum below the minimum is raised to it, so (5, 2) becomes (5, 5). A minimum outside
		// its allowed range becomes +∞: zero for PositiveRange, a negative for NonNegativeRange.
		Assert.Equal(new Vector2(5, 5), new PellaRen.Range(5, 2).ToVector2());
		Assert.Equal(new Vector2(float.PositiveInfinity, 3), new PositiveRange(0, 3).ToVector2());
		Assert.Equal(new Vector2(0, 3), new NonNegativeRange(0, 3).ToVector2());
		Assert.Equal(float.PositiveInfinity, new NonNegativeRange(-1, 3).min);
		g.Run(() =>
		{
			// Over 400 draws, the smallest and largest values both fall within 0.3 of the bounds 2
			// and 6.
			foreach (var values in new[]
			{
				Enumerable.Range(0, 400).Select(i => new PellaRen.Range(2, 6).Next()).ToList(),
				Enumerable.Range(0, 400).Select(i => new PositiveRange(2, 6).Next()).ToList(),
			})
			{
				Assert.InRange(values.Min(), 2, 2.3f);
				Assert.InRange(values.Max(), 5.7f, 6);
			}
			Assert.Equal(float.PositiveInfinity, new PositiveRange(-1, -1).Next()); // clear-screen levels never spawn more
		});
	}

	[Fact]
	public void Time_strings_show_whole_hours_minutes_and_seconds_and_rounding_goes_by_hundreds()
	{
		// Fractions of a second are dropped, so 59.99 shows 59. 3725.5 seconds is 1 hour, 2
		// minutes and 5 seconds. Hours are not wrapped at 24, so 93600 seconds shows 26 hours.
		Assert.Equal("00:00:59", Utils.MakeTimeString(59.99f));
		Assert.Equal("01:02:05", Utils.MakeTimeString(3725.5f));
		Assert.Equal("26:00:00", Utils.MakeTimeString(93600));
		// The second argument is a number of digits, so 2 rounds to hundreds and 1 to tens. For
		// example, RoundUp gives 1201 → 1300 and RoundDown gives 57 → 50. Exact multiples are
		// unchanged.
		Assert.Equal((1300, 1200, 0), (Utils.RoundUp(1201, 2), Utils.RoundUp(1200, 2), Utils.RoundUp(0, 2)));
		Assert.Equal((1200, 1200, 50), (Utils.RoundDown(1299.9f, 2), Utils.RoundDown(1200, 2), Utils.RoundDown(57, 1)));
	}
}
