#region
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using ObdaRix;
using ObdaRix.Helper;
using ObdaRix.Input;
using ObdaRix.Render;
using ObdaRix.Screen;
using ObdaRix.View;
using ObdaRix.World;
#endregion

namespace Lamingtons_Zero
{

    /// <summary>
    /// The battle screen
    /// </summary>
    public class GameplayScreen : GameScreen
    {

        private enum LevelState
        {
            Loading,
            ShowingTutorial,
            Playing,
            Finishing
        }

        /// <summary>
        /// Seconds an end condition must keep holding before the result is decided. A final boss
        /// kill sets the timer to -4, so that level waits 5.5 seconds instead.
        /// </summary>
        private const float LEVEL_END_TIME = 1.5f;
        /// <summary>
        /// Fraction of an enemy's current health that counts toward takeover per minute. At least
        /// 20 per minute always applies, so at 0.4 any enemy under 50 health adds 20 per minute.
        /// </summary>
        private const float TAKEOVER_HEALTH_MODIFIER = 0.4f;

        public HUD HUD { get { return hud; } }
        public float TakeoverAmount { get { return takeoverAmount; } }
        public bool LevelEnding { get { return levelEnding; } }
        public bool BossDefeated { get { return bossDefeated; } }
        public int EnemiesRemaining { get { return enemiesRemaining; } }
        public int AliveEnemies { get { return aliveEnemies.Count; } }
        public Level CurrentLevel { get { return MyGameCore.GameManager.CurrentLevel; } }

        private LevelState levelState;
        private HUD hud;
        private int currentTutorial;
        private float nextEnemySpawnTime;
        private float nextPowerupSpawnTime;
        private float takeoverAmount;
        private int enemiesRemaining;
        private List<Enemy> aliveEnemies;
        private float levelDuration;
        private float levelEndTime;
        private bool levelEnding;
        private bool bossDefeated;
        private ShapeRectangle background;

        /// <summary>
        /// Sets up the gameplay screen with fading in
        /// </summary>
        public GameplayScreen()
            : base(ScreenType.Gameplay, ScreenAlphaType.Opaque)
        {
        }

        /// <summary>
        /// Called once when the screen is created
        /// </summary>
        public override void Initialize()
        {

            hud = new HUD(this);
            aliveEnemies = new List<Enemy>(32);
            levelState = LevelState.Loading;
            // Removed again in OnDestroy so this screen does not keep receiving pause events once
            // it has ended.
            GameCore.PauseStateChange += OnPauseStateChange;

            // Create GameObjects
            CreateObjectPools();
        }

        /// <summary>
        /// Initializes the object pools
        /// </summary>
        private void CreateObjectPools()
        {

            // World Objects
            GameCore.PoolManager.AddPool<Enemy>(32);
            GameCore.PoolManager.AddPool<BehaviorJitter>(16);
            GameCore.PoolManager.AddPool<BehaviorBipolar>(16);
            GameCore.PoolManager.AddPool<BehaviorCycle>(4);
            GameCore.PoolManager.AddPool<BehaviorShoot>(16);
            GameCore.PoolManager.AddPool<BehaviorRegenerate>(16);
            GameCore.PoolManager.AddPool<BehaviorTeleport>(16);
            GameCore.PoolManager.AddPool<Powerup>(8);
            GameCore.PoolManager.AddPool<Projectile>(64);
            GameCore.PoolManager.AddPool<Weapon>(2);
            GameCore.PoolManager.AddPool<LocalPlayer>(1);
            
            // Render Nodes
            GameCore.PoolManager.AddPool<MultiShape>(64);
            GameCore.PoolManager.AddPool<ShapeRectangle>(64);
            GameCore.PoolManager.AddPool<CustomRectangle>(64);
            GameCore.PoolManager.AddPool<ParticleEffect>(64);

            // Misc
            GameCore.PoolManager.AddPool<ParticleEmitter>(64);
            GameCore.PoolManager.AddPool<Collider>(128);
        }

        private void RemoveObjectPools()
        {

            // World Objects
            GameCore.PoolManager.RemovePool<Enemy>();
            GameCore.PoolManager.RemovePool<BehaviorJitter>();
            GameCore.PoolManager.RemovePool<BehaviorBipolar>();
            GameCore.PoolManager.RemovePool<BehaviorCycle>();
            GameCore.PoolManager.RemovePool<BehaviorShoot>();
            GameCore.PoolManager.RemovePool<BehaviorRegenerate>();
            GameCore.PoolManager.RemovePool<BehaviorTeleport>();
            GameCore.PoolManager.RemovePool<Powerup>();
            GameCore.PoolManager.RemovePool<Projectile>();
            GameCore.PoolManager.RemovePool<Weapon>();
            GameCore.PoolManager.RemovePool<LocalPlayer>();

            // Render Nodes
            GameCore.PoolManager.RemovePool<MultiShape>();
            GameCore.PoolManager.RemovePool<ShapeRectangle>();
            GameCore.PoolManager.RemovePool<CustomRectangle>();
            GameCore.PoolManager.RemovePool<ParticleEffect>();

            // Misc
            GameCore.PoolManager.RemovePool<ParticleEmitter>();
            GameCore.PoolManager.RemovePool<Collider>();
        }

        /// <summary>
        /// Called when this screen becomes the active screen and the transition has finished.
        /// </summary>
        public override void LoadContent()
        {

            // Saves before the first level starts, so stats already on disk match memory before
            // any level changes them.
            MyGameCore.GameManager.GameStats.SaveData();

            // Load it, reset it and update it
            StartCurrentLevel();
            // An empty GameTime gives zero elapsed time, so the HUD takes in the new level's state
            // without advancing anything.
            hud.Update(new GameTime());
        }

        /// <summary>
        /// Called when this screen is no longer the active screen.
        /// </summary>
        public override void UnloadContent()
        {
        }

        /// <summary>
        /// Starts the next level
        /// </summary>
        public void StartNextLevel()
        {
            // Clamped to LevelCount, so calling this on the last level restarts that level rather
            // than going past the end.
            MyGameCore.GameManager.CurrentLevelNumber = Math.Min(MyGameCore.GameManager.CurrentLevelNumber + 1, MyGameCore.LevelManager.LevelCount);
            StartCurrentLevel();
        }

        /// <summary>
        /// Restarts the current level
        /// </summary>
        public void StartCurrentLevel()
        {
            // Loads nothing when the level number is above LevelCount.
            if (MyGameCore.GameManager.CurrentLevelNumber <= MyGameCore.LevelManager.LevelCount)
            {
                LoadLevel(CurrentLevel);
            }
        }

        /// <summary>
        /// Called when the pause state changes so pause/unpause game object
        /// </summary>
        public void OnPauseStateChange(object sender, EventArgs e)
        {
            if(GameCore.PauseState == PauseState.InGame)
            {
                GameCore.WorldManager.IsCurrentWorldActive = true;
            }
            else
            {
                // Only the "default" world is deactivated on pause, so any other current world
                // keeps running while paused.
                if (GameCore.WorldManager.CurrentWorldName == "default")
                {
                    GameCore.WorldManager.IsCurrentWorldActive = false;
                }
            }
        }

        /// <summary>
        /// Updates the gameplay
        /// </summary>
        /// <param name="gameTime">gametime</param>
        public override void Update(GameTime gameTime, ScreenState bestAvailableState)
        {

            // Update world objects
            base.Update(gameTime, bestAvailableState);

            // Only update the game if we don't have a more important screen currently being shown
            if (GameCore.PauseState != PauseState.InGame || bestAvailableState != ScreenState.VisibleAndActive)
            {
                // While paused or covered by another screen, the level timers, spawning and
                // takeover all stand still.
                return;
            }

            // Update HUD
            hud.Update(gameTime);

            // If we are playing the game update all other necessary parts
            if (levelState == LevelState.Playing)
            {
                levelDuration += gameTime.GetElapsedSeconds();
                UpdateObjectSpawning(gameTime);
                UpdateTakeoverAmount(gameTime);
                // Runs after spawning and takeover so the end check sees this frame's enemy count
                // and takeover amount.
                UpdateGameResult(gameTime);

                // Finish the level if game is won or lost
                if (MyGameCore.GameManager.GameResult != GameResult.InProgress)
                {
                    // FinishLevel moves levelState out of Playing, so it runs only once per level.
                    FinishLevel();
                }
            }
        }

        /// <summary>
        /// Updates the result of the game
        /// </summary>
        private void UpdateGameResult(GameTime gameTime)
        {
            if (MyGameCore.GameManager.GameResult == GameResult.InProgress)
            {
                if (IsLevelEndCondition())
                {
                    // Set as soon as an end condition holds and not cleared until the next level
                    // load, so spawning and further kills stop counting during the end delay.
                    levelEnding = true;
                    levelEndTime += gameTime.GetElapsedSeconds();
                    if (levelEndTime >= LEVEL_END_TIME)
                    {
                        // Tested only after the delay, so an enemy killed during the delay cannot
                        // change the outcome, because EnemyKilled returns early once levelEnding
                        // is set.
                        if (IsLevelLoseCondition())
                        {
                            MyGameCore.GameManager.GameResult = GameResult.LevelLost;
                        }
                        else if (MyGameCore.GameManager.GameStats.CurrentLevelNumber == MyGameCore.LevelManager.LevelCount)
                        {
                            MyGameCore.GameManager.GameResult = GameResult.GameWon;
                        }
                        else
                        {
                            MyGameCore.GameManager.GameResult = GameResult.LevelWon;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks whether a level end condition has been met
        /// </summary>
        private bool IsLevelEndCondition()
        {
            // Any one of these ends the level. A TakeoverThreshold of zero or less turns off the
            // threshold check. On clear-screen levels an empty field also ends it.
            return enemiesRemaining == 0 || bossDefeated
                || (CurrentLevel.CompletionCondition == LevelCompletionCondition.ClearScreen && aliveEnemies.Count == 0)
                || (CurrentLevel.TakeoverThreshold > 0 && takeoverAmount >= CurrentLevel.TakeoverThreshold);
        }

        /// <summary>
        /// Checks whether the game should be lost
        /// </summary>
        private bool IsLevelLoseCondition()
        {
            // Losing means enemies are still alive, or on a takeover level some are still left to
            // spawn. A defeated boss always counts as a win.
            return levelEnding && !bossDefeated && (aliveEnemies.Count > 0 ||
                (CurrentLevel.CompletionCondition == LevelCompletionCondition.Takeover && enemiesRemaining > 0));
        }

        /// <summary>
        /// Finishes the current level, starts the LevelOverScreen
        /// </summary>
        private void FinishLevel()
        {
            levelState = LevelState.Finishing;
            GameResult gameResult = MyGameCore.GameManager.GameResult;
            GameStats gameStats = MyGameCore.GameManager.GameStats;
            Score score = MyGameCore.GameManager.Score;

            if (gameResult != GameResult.LevelLost)
            {
                // Unlocks the following area when the next level belongs to a new one. It is
                // checked before the stats are written, so the unlock is saved together with them.
                if (MyGameCore.LevelManager.IsNextLevelNewArea(gameStats.CurrentLevelNumber))
                {
                    gameStats.UnlockArea(CurrentLevel.Area.areaNumber + 1);
                }
                gameStats.SetLevelStats(gameStats.CurrentLevelNumber, score.TotalScore, levelDuration, score.KillStats);
                if (gameResult == GameResult.GameWon)
                {
                    gameStats.SetGameCompletedStats();
                }
            }
            else
            {
                // A lost level keeps no score, but its play time still adds to the game's total.
                gameStats.AddTimeToCurrentGame(levelDuration);
            }
            gameStats.SaveData();

            hud.Reset();
            // Cleared before the LevelOverScreen is added, so no enemies or projectiles keep
            // acting behind it.
            GameCore.WorldManager.ClearWorld();
            GameCore.ScreenManager.AddScreen(new LevelOverScreen());
        }

        /// <summary>
        /// Called when a tutorial is finished
        /// </summary>
        private void OnTutorialFinished(object sender, EventArgs e)
        {
            UpdateTutorial();
        }

        /// <summary>
        /// Updates the tutorial screen to show the next tutorial
        /// </summary>
        private void UpdateTutorial()
        {

            {
                Level.Tutorial tutorial = null;
                // Moves to the next tutorial that fits the play mode. Both fits every mode, Single
                // is skipped in two-player, and TwoPlayer is skipped in single-player. Any other
                // type is shown. It stops with null once past the end of the list.
                while (true)
                {
                    currentTutorial++;
                    tutorial = currentTutorial < CurrentLevel.Tutorials.Count ? CurrentLevel.Tutorials[currentTutorial] : null;

                    if (tutorial == null || tutorial.type == Level.TutorialType.Both)
                    {
                        break;
                    }

                    if (tutorial.type == Level.TutorialType.OnePlayer && MyGameCore.GameManager.PlayMode == PlayMode.TwoPlayer)
                    {
                        continue;
                    }

                    if (tutorial.type != Level.TutorialType.TwoPlayer || MyGameCore.GameManager.PlayMode != PlayMode.OnePlayer)
                    {
                        break;
                    }
                }

                if (tutorial != null)
                {
                    var screen = new TutorialScreen(tutorial);
                    screen.OnTutorialFinished += OnTutorialFinished;
                    GameCore.ScreenManager.AddScreen(screen);
                    // Returns so play only starts when the last shown tutorial finishes, because
                    // OnTutorialFinished calls back into this method.
                    return;
                }
            }

            // FinishLevelLoad also sets Playing.
            levelState = LevelState.Playing;
            FinishLevelLoad();
        }

        /// <summary>
        /// Updates the takeover amount from the enemies that are alive and not frozen
        /// </summary>
        private void UpdateTakeoverAmount(GameTime gameTime)
        {
            foreach (var enemy in aliveEnemies)
            {
                if (!enemy.IsFrozen)
                {
                    // Adds per minute of elapsed time, so an enemy at 100 health adds 40 per
                    // minute, about 0.011 at 60 frames per second. Frozen enemies add nothing.
                    takeoverAmount += Math.Max(20.0f, enemy.CurrentHealth * TAKEOVER_HEALTH_MODIFIER) * (float)gameTime.ElapsedGameTime.TotalMinutes;
                }
            }
        }

        /// <summary>
        /// Called when an enemy is killed, sets <see cref="GameplayScreen.BossDefeated"/> when boss is defeated
        /// </summary>
        public void EnemyKilled(Enemy enemy)
        {
            // Kills after the level has started ending or after the boss died do not score and do
            // not change the counts.
            if (LevelEnding || bossDefeated)
            {
                return;
            }

            aliveEnemies.Remove(enemy);
            MyGameCore.GameManager.Score.EnemyKilled(enemy.EnemyType, enemy.Weakness != DamageType.Both);

            if (CurrentLevel.CompletionCondition == LevelCompletionCondition.Takeover)
            {
                // enemiesRemaining only counts down on takeover levels. On other levels it stays
                // at the value set when the level loads.
                enemiesRemaining = Math.Max(0, enemiesRemaining - 1);
            }

            if (enemy.EnemyType == EnemyType.FinalBoss || enemy.EnemyType == EnemyType.Boss)
            {
                bossDefeated = true;
                if(enemy.EnemyType == EnemyType.FinalBoss)
                {
                    // A negative start adds 4 seconds to the end delay after a final boss kill.
                    levelEndTime = -4.0f;
                }
                // Killing a boss ends every other enemy too. The list is cleared afterwards so the
                // count drops to zero for the result checks.
                foreach (var otherEnemy in aliveEnemies)
                {
                    otherEnemy.StartDying();
                }
                aliveEnemies.Clear();
            }

            // see if the game should end
            UpdateGameResult(GameCore.GameTime);
        }

        /// <summary>
        /// Handles input for this screen
        /// </summary>
        public override void HandleInput()
        {
            InputManager input = GameCore.InputManager;

            // If pause is pressed add PauseScreen on top of gamescreen
            if (input.PauseGame)
            {
                GameCore.ScreenManager.AddScreen(new PauseScreen());
            }
        }

        /// <summary>
        /// Called whenever the screen needs to be drawn
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            if (levelState == LevelState.Playing)
            {
                hud.Draw(gameTime);
            }
        }

        /// <summary>
        /// Called once after a screen has ended
        /// </summary>
        public override void OnDestroy()
        {
            // The background is created once and reused between levels, so it is only released
            // when the screen ends.
            if (background != null)
            {
                background.ReadyToDestroy = true;
            }

            // Removes the effect that LoadLevel adds under the same name.
            GameCore.RenderManager.PostEffects.RemoveEffect("glow");
            GameCore.WorldManager.ClearWorld();
            GameCore.SoundManager.StopAll();
            MyGameCore.GameManager.Reset();
            GameCore.PauseStateChange -= OnPauseStateChange;
        }

        #region Level

        /// <summary>
        /// Loads the level and sets up between level transitioning
        /// </summary>
        private void LoadLevel(Level level)
        {
            levelState = LevelState.Loading;
            ResetLevelFields();

            // New game world for the current level
            CreateBackgroundObject(level.BackgroundTexture);

            // Added on every level load under the same name "glow", and removed in OnDestroy.
            GameCore.RenderManager.PostEffects.AddEffect("glow", new PostEffectGlow(0.02f, 0.02f, 0.6f));

            // Play music
            GameCore.SoundManager.PlayMusic(level.Music);

            // Reset and load HUD
            hud.LoadObjects();

            if (level.Tutorials.Count > 0)
            {
                currentTutorial = -1;
                levelState = LevelState.ShowingTutorial;
                // currentTutorial is -1 because UpdateTutorial increments it before reading the
                // list, so the first tutorial is index 0.
                UpdateTutorial();
            }
            else
            {
                FinishLevelLoad();
            }
        }

        /// <summary>
        /// Creates the background object
        /// </summary>
        private void CreateBackgroundObject(string textureName)
        {
            if (background == null)
            {
                float levelWidth = (GameCore.ViewManager.Camera1 as OrthographicCamera).Width;
                float levelHeight = (GameCore.ViewManager.Camera1 as OrthographicCamera).Height;
                background = GameCore.PoolManager.Get<ShapeRectangle>();
                background.Initialize(textureName, levelWidth, levelHeight);
                background.WorldTransform = Matrix.CreateTranslation(new Vector3(0.0f, 0.0f, -1.0f));

                GameCore.RenderManager.AddRenderNode(background);
            }
            else
            {
                background.SetTexture(textureName);
            }
        }

        /// <summary>
        /// Resets all the fields having to do with the level
        /// </summary>
        private void ResetLevelFields()
        {
            // The camera covers 2.3 times AreaMax on each axis. With AreaMax.X = 100 the view is
            // 230 units wide.
            Vector3 worldSize = MyGameCore.GameManager.GameArea.AreaMax * 2.3f;
            GameCore.ViewManager.Camera1 = new OrthographicCamera(Camera.ViewportLocation.UpperLeft,
                worldSize.X, worldSize.Y, Vector3.Backward);
            GameCore.ViewManager.Camera1.FarPlane = 5.0f;

            GameCore.WorldManager.ClearWorld();
            GameCore.WorldManager.CreateLocalPlayer();
            // The world stays inactive while tutorials show, and FinishLevelLoad switches it back
            // on.
            GameCore.WorldManager.IsCurrentWorldActive = false;

            levelEnding = false;
            levelEndTime = 0.0f;
            levelDuration = 0.0f;
            takeoverAmount = 0.0f;
            bossDefeated = false;
            aliveEnemies.Clear();
            MyGameCore.GameManager.GameResult = GameResult.InProgress;
            MyGameCore.GameManager.NewScore();
        }

        /// <summary>
        /// Called when the level is ready to be played
        /// </summary>
        private void FinishLevelLoad()
        {
            levelState = LevelState.Playing;
            GameCore.WorldManager.IsCurrentWorldActive = true;

            // Set enemies remaining
            enemiesRemaining = Math.Max(1, CurrentLevel.TotalEnemies);

            // Set up enemy and powerups
            for (int i = 0; i < CurrentLevel.StartingEnemies; i++)
            {
                SpawnEnemy();
            }

            if (CurrentLevel.Boss != EnemyBossType.None)
            {
                // The boss goes into aliveEnemies like any other enemy, so it counts toward
                // takeover and the lose check.
                SpawnBoss(CurrentLevel.Boss);
            }

            for (int i = 0; i < CurrentLevel.StartingPowerups; i++)
            {
                SpawnPowerup();
            }

            CalculateNextEnemySpawnTime();
            CalculateNextPowerupSpawnTime();

            // Play may be drawn before its next update, so the HUD takes in the new level's state
            // now, with zero elapsed time.
            hud.Update(new GameTime());
        }

        /// <summary>
        /// Calculates the next enemy spawn time and sets the variable
        /// </summary>
        private void CalculateNextEnemySpawnTime()
        {
            nextEnemySpawnTime = CurrentLevel.EnemySpawnTime.Next();
            // On takeover levels with two or fewer enemies alive, the wait is longer by the range
            // maximum. With a range of 2 to 5 seconds the wait becomes 7 to 10.
            if (aliveEnemies.Count <= 2 && CurrentLevel.CompletionCondition == LevelCompletionCondition.Takeover)
            {
                nextEnemySpawnTime += CurrentLevel.EnemySpawnTime.max;
            }
        }

        /// <summary>
        /// Calculates the next powerup spawn time and sets the variable
        /// </summary>
        private void CalculateNextPowerupSpawnTime()
        {
            nextPowerupSpawnTime = CurrentLevel.PowerupSpawnTime.Next();
        }

        /// <summary>
        /// Updates the object spawning timers and spawns an object of the type when needed
        /// </summary>
        private void UpdateObjectSpawning(GameTime gameTime)
        {
            if (levelEnding || bossDefeated)
            {
                return;
            }

            // An empty field on a takeover level spawns on this frame instead of waiting out the
            // timer.
            if (aliveEnemies.Count == 0 && CurrentLevel.CompletionCondition == LevelCompletionCondition.Takeover)
            {
                nextEnemySpawnTime = 0;
            }

            nextEnemySpawnTime -= gameTime.GetElapsedSeconds();

            if (nextEnemySpawnTime <= 0)
            {
                int spawnWaveAmount = 1;
                if (CurrentLevel.CompletionCondition == LevelCompletionCondition.Takeover)
                {
                    // On takeover levels nothing spawns once every remaining enemy is already on
                    // the field. With one or none alive, a whole wave spawns, limited by the
                    // number still remaining. With enemiesRemaining 5, one alive and WaveSize 3,
                    // three spawn.
                    if (aliveEnemies.Count >= enemiesRemaining)
                    {
                        spawnWaveAmount = 0;
                    }
                    else if (aliveEnemies.Count <= 1)
                    {
                        spawnWaveAmount = Math.Min(enemiesRemaining - aliveEnemies.Count, CurrentLevel.WaveSize);
                    }
                }

                for (int i = 0; i < spawnWaveAmount; ++i)
                    {
                    SpawnEnemy();
                }
                CalculateNextEnemySpawnTime();
            }

            nextPowerupSpawnTime -= gameTime.GetElapsedSeconds();

            if (nextPowerupSpawnTime <= 0)
            {
                SpawnPowerup();
                CalculateNextPowerupSpawnTime();
            }
        }

        /// <summary>
        /// Spawns an enemy of a type chosen from the level's spawn chances
        /// </summary>
        private void SpawnEnemy()
        {

            // Damage type
            DamageType damageType = DamageType.Both;
            // colored is compared against a value in [0,1), so it acts as a probability. Colored
            // enemies are weak to Blue or Red only, chosen with equal odds.
            if (GameCore.Random.NextDouble() < CurrentLevel.EnemyChance.colored)
            {
                var options = new[] { DamageType.Blue, DamageType.Red };
                damageType = options[GameCore.Random.Next(0, options.Length)];
            }

            // Position
            const int spawnRadius = 80;
            float spawnRotation = (float)GameCore.Random.NextDouble() * MathHelper.TwoPi;
            float spawnRange = (float)GameCore.Random.NextDouble() * spawnRadius;
            var screenAspectRatio = MyGameCore.GameManager.GameArea.AreaAspectRatio;
            // The y offset is scaled by the area's aspect ratio, so spawns fall in an ellipse that
            // matches the play area.
            Vector3 position = new Vector3(spawnRange * (float)Math.Cos(spawnRotation), spawnRange * screenAspectRatio * (float)Math.Sin(spawnRotation), 0);

            // Velocity
            spawnRotation = (float)GameCore.Random.NextDouble() * MathHelper.TwoPi;
            float speed = CurrentLevel.EnemySpeed.Next();
            var velocity = new Vector3(speed * (float)Math.Cos(spawnRotation), speed * (float)Math.Sin(spawnRotation), 0);

            // Select which type of enemy to spawn based on their spawn chance
            var chance = CurrentLevel.EnemyChance;
            // Weighted pick. choice lies in [0,total) and each type takes a band as wide as its
            // weight. With basic 3 and jitter 1, choices 0 to 2 give Basic and 3 gives Jitter.
            int total = chance.basic + chance.jitter + chance.bipolar + chance.shoot + chance.regenerate + chance.teleport;
            int choice = GameCore.Random.Next(0, total);
            EnemyType enemyType;
            if (choice < chance.basic)
            {
                enemyType = EnemyType.Basic;
            }
            else if (choice < chance.basic + chance.jitter)
            {
                enemyType = EnemyType.Jitter;
            }
            else if (choice < chance.basic + chance.jitter + chance.bipolar)
            {
                enemyType = EnemyType.Bipolar;
            }
            else if (choice < chance.basic + chance.jitter + chance.bipolar + chance.shoot)
            {
                enemyType = EnemyType.Shoot;
            }
            else if (choice < chance.basic + chance.jitter + chance.bipolar + chance.shoot + chance.regenerate)
            {
                enemyType = EnemyType.Regenerate;
            }
            else
            {
                enemyType = EnemyType.Teleport;
            }

            Enemy enemy = Enemy.Spawn(position, velocity, enemyType, EnemyBossType.None, damageType);
            // Spawn can return null, and nothing is added or counted then.
            if (enemy != null)
            {
                GameCore.WorldManager.AddWorldObject(enemy);
                aliveEnemies.Add(enemy);
            }
        }

        /// <summary>
        /// Spawns a boss
        /// </summary>
        private void SpawnBoss(EnemyBossType type)
        {
            // Position
            const int spawnRadius = 50;
            float spawnRotation = (float)GameCore.Random.NextDouble() * MathHelper.TwoPi;
            float spawnRange = (float)GameCore.Random.NextDouble() * spawnRadius;
            var screenAspectRatio = MyGameCore.GameManager.GameArea.AreaAspectRatio;
            Vector3 position = new Vector3(spawnRange * (float)Math.Cos(spawnRotation), spawnRange * screenAspectRatio * (float)Math.Sin(spawnRotation), 0);

            // Velocity
            spawnRotation = (float)GameCore.Random.NextDouble() * MathHelper.TwoPi;
            float speed = 25;
            var velocity = new Vector3(speed * (float)Math.Cos(spawnRotation), speed * (float)Math.Sin(spawnRotation), 0);

            Enemy enemy = Enemy.Spawn(position, velocity, type == EnemyBossType.Final ? EnemyType.FinalBoss : EnemyType.Boss, type, DamageType.Both);
            if (enemy != null)
            {
                GameCore.WorldManager.AddWorldObject(enemy);
                aliveEnemies.Add(enemy);
            }
        }

        /// <summary>
        /// Spawns a powerup of a type chosen from the level's spawn chances
        /// </summary>
        private void SpawnPowerup()
        {
            var maxSize = MyGameCore.GameManager.GameArea.AreaMax;
            // Powerups start past one edge of the area at 1.2 times AreaMax.Y, within 60% of the
            // width, and move along y at between half and all of PowerupSpeed.
            Vector3 position = new Vector3(GameCore.Random.Next((int)(-maxSize.X * 0.6f), (int)(maxSize.X * 0.6f)), -maxSize.Y * 1.2f, 0);
            float speed = CurrentLevel.PowerupSpeed * 0.5f + (float)GameCore.Random.NextDouble() * CurrentLevel.PowerupSpeed * 0.5f;
            Vector3 velocity = new Vector3(0, speed, 0);

            var chance = CurrentLevel.PowerupChance;
            // The same weighted banding as enemy types, here with the fire mode weights.
            int total = chance.rapid + chance.cluster + chance.beam + chance.explosive + chance.freeze;
            int choice = GameCore.Random.Next(0, total);
            FireMode type;
            if (choice < chance.rapid)
            {
                type = FireMode.Rapid;
            }
            else if (choice < chance.rapid + chance.cluster)
            {
                type = FireMode.Cluster;
            }
            else if (choice < chance.rapid + chance.cluster + chance.beam)
            {
                type = FireMode.Beam;
            }
            else if (choice < chance.rapid + chance.cluster + chance.beam + chance.explosive)
            {
                type = FireMode.Explosive;
            }
            else
            {
                type = FireMode.Freeze;
            }

            // Get new powerup and add it to the screen
            Powerup powerup = GameCore.PoolManager.Get<Powerup>();
            powerup.Initialize(position, velocity, type);
            GameCore.WorldManager.AddWorldObject(powerup);
        }


        #endregion
        
    }
}
