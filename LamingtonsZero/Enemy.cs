/*
 * Controls one pooled enemy in the play area, from spawn through death. A static spawn step takes
 * an object from the pool, sets health, size, textures and optional behavior objects by type, and
 * builds a glow shape and a face shape, or for bipolar enemies lets the behavior build its own.
 * Each frame the enemy flies in from outside the area to its spawn point, then steers and drives
 * its behaviors until health reaches zero. It spends one frame in Dying, then sets ReadyToDestroy.
 * Projectile hits change health, freeze and hit-reaction timers, which the size, position and
 * appearance steps read back.
 */
using System;
using System.Linq;
using ObdaRix.Helper;
using ObdaRix.World;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using ObdaRix.Input;
using ObdaRix.Render;
using Microsoft.Xna.Framework.Graphics;
using ObdaRix.View;
using ObdaRix;
using Microsoft.Xna.Framework.Content;
using PellaRen;

namespace Lamingtons_Zero
{
    /// <summary>
    /// A world object whose movement, health and look follow the state enum below; all shared state
    /// sits in fields so pooled instances can be cleared in OnReset and reused.
    /// </summary>
    public class Enemy : WorldObject
    {
        /// <summary>
        /// Caps the starting speed in Initialize and also scales the centering, avoidance and
        /// jitter steering forces.
        /// </summary>
        private const float MAX_SPEED = 70;
        /// <summary>
        /// Speed used only while flying in from outside the area to the spawn point.
        /// </summary>
        private const float ENTERING_SPEED = 400;
        /// <summary>
        /// Lifecycle in order: EnteringWorld, then Normal, then one frame of Dying, then
        /// ReadyToDestroy.
        /// </summary>
        private enum State
        {
            EnteringWorld,
            Normal,
            Dying,
            ReadyToDestroy,
        }
        /// <summary>
        /// Seconds a hit changes the textures, size and vertical offset; UpdateAppearance also uses
        /// this value as the health fraction below which the enemy pulses.
        /// </summary>
        private const float HIT_REACTION_DURATION = 0.25f;
        private const float FREEZE_DURATION = 5;
        private const float DEFAULT_HIT_SIZE_MODIFIER = 1.3f;
        private const string SPAWN_CUE = "Enemy_Basic_Enter";

        private EnemyType enemyType;
        private Enemy.State state;
        /// <summary>
        /// Its length stays fixed while steering, because UpdatePosition rescales the steered
        /// vector back to the length it had at the start of the frame.
        /// </summary>
        private Vector3 velocity;
        /// <summary>
        /// Spawn point the enemy flies toward while entering; once there it becomes the base
        /// position.
        /// </summary>
        private Vector3 enteringDestination;
        /// <summary>
        /// The capped spawn velocity, held back while the enemy flies in at ENTERING_SPEED.
        /// </summary>
        private Vector3 velocityAfterEntering;
        private Vector2 worldSize;
        /// <summary>
        /// Position without the hit-reaction lift; steering and teleport work on this, and
        /// WorldTranslation is this plus any visual offset.
        /// </summary>
        private Vector3 baseTranslation;
        private DamageType weakness = DamageType.Both;
        private int maxHealth;
        private int currentHealth;
        /// <summary>
        /// Width range: min at zero health and max at full health.
        /// </summary>
        private PellaRen.Range size;
        private bool playHitReaction;
        private float hitReactionRemaining;
        private float freezeRemaining;
        /// <summary>
        /// Fraction of the sprite height the enemy is lifted while the hit reaction plays.
        /// </summary>
        private float hitSpriteVerticalModifier;
        private float hitSizeModifier = DEFAULT_HIT_SIZE_MODIFIER;
        /// <summary>
        /// Total seconds since spawn; it feeds the shader time parameters.
        /// </summary>
        private float effectTime;
        private BehaviorJitter behaviorJitter;
        private BehaviorCycle behaviorCycle;
        private BehaviorShoot behaviorShoot;
        private BehaviorTeleport behaviorTeleport;
        private BehaviorRegenerate behaviorRegenerate;
        private string texturePath;
        private Texture2D textureIdle;
        private Texture2D textureGlow;
        private Texture2D textureHit;
        private Texture2D textureHitGlow;
        private CustomRectangle renderBack;
        private CustomRectangle renderFront;
        private string trailEffectName = "";
        private ParticleEmitter trailEmitter;

        public Vector2 WorldSize { get { return worldSize; } }
        public DamageType Weakness { get { return weakness; } }
        public EnemyType EnemyType { get { return enemyType; } }
        public bool IsFrozen { get { return freezeRemaining > 0; } }
        /// <summary>
        /// Entering enemies count as alive even though they stay non-collidable until they reach
        /// their spawn point.
        /// </summary>
        public bool IsAlive { get { return state == Enemy.State.EnteringWorld || state == Enemy.State.Normal; } }
        public int CurrentHealth { get { return currentHealth; } }

        public Enemy()
        {
        }

        /// <summary>
        /// Public entry point; it always builds render nodes, either here or through the boss path.
        /// </summary>
        public static Enemy Spawn(Vector3 startPos, Vector3 startVelocity, EnemyType type, EnemyBossType bossType, DamageType weakness)
        {
            return Spawn(startPos, startVelocity, type, bossType, weakness, true);
        }

        /// <summary>
        /// initRenderNodes is false only when SpawnBoss calls in, so boss size and type are set
        /// before textures and shapes are built from them.
        /// </summary>
        private static Enemy Spawn(Vector3 startPos, Vector3 startVelocity, EnemyType type, EnemyBossType bossType, DamageType weakness, bool initRenderNodes)
        {
            if (type == EnemyType.Boss || type == EnemyType.FinalBoss)
            {
                // SpawnBoss calls back into this method with a non-boss type and
                // EnemyBossType.None, so the recursion stops after one level.
                return Enemy.SpawnBoss(startPos, startVelocity, bossType, weakness);
            }
            else
            {
                Enemy enemy = GameCore.PoolManager.Get<Enemy>();
                // Initialize uses whatever maxHealth the pooled object already holds, so each case
                // below sets the real health.
                enemy.Initialize(startPos, startVelocity, type, weakness);
                switch (type)
                {
                    case EnemyType.Basic:
                        // Only maxHealth is set here, so currentHealth keeps the value already on
                        // the object; OnReset sets both to 100.
                        enemy.maxHealth = 100;
                        enemy.size = new PellaRen.Range(10, 20);
                        enemy.trailEffectName = "particles/trailenemysmall";
                        break;
                    case EnemyType.Jitter:
                        enemy.SetGenericEnemyParams();
                        enemy.texturePath = "jitter/";
                        enemy.behaviorJitter = GameCore.PoolManager.Get<BehaviorJitter>();
                        enemy.behaviorJitter.Initialize(enemy);
                        break;
                    case EnemyType.Bipolar:
                        enemy.SetGenericEnemyParams();
                        enemy.texturePath = "bipolar/";
                        // The bipolar behavior is stored in the cycle slot; later code detects it
                        // with a type check and lets it draw the enemy.
                        BehaviorBipolar behaviorBipolar = GameCore.PoolManager.Get<BehaviorBipolar>();
                        behaviorBipolar.Initialize(enemy, weakness);
                        enemy.behaviorCycle = behaviorBipolar;
                        break;
                    case EnemyType.Shoot:
                        enemy.SetGenericEnemyParams();
                        enemy.texturePath = "shoot/";
                        enemy.behaviorShoot = GameCore.PoolManager.Get<BehaviorShoot>();
                        enemy.behaviorShoot.Initialize(enemy);
                        // Lifts the sprite by 6% of its height during the hit reaction.
                        enemy.hitSpriteVerticalModifier = 0.06f;
                        break;
                    case EnemyType.Regenerate:
                        enemy.SetGenericEnemyParams();
                        enemy.texturePath = "regenerate/";
                        enemy.behaviorRegenerate = GameCore.PoolManager.Get<BehaviorRegenerate>();
                        enemy.behaviorRegenerate.Initialize(enemy);
                        enemy.hitSpriteVerticalModifier = 0.06f;
                        // A smaller hit swell than the default 1.3.
                        enemy.hitSizeModifier = 1.15f;
                        break;
                    case EnemyType.Teleport:
                        enemy.SetGenericEnemyParams();
                        enemy.texturePath = "teleport/";
                        enemy.behaviorTeleport = GameCore.PoolManager.Get<BehaviorTeleport>();
                        enemy.behaviorTeleport.Initialize(enemy);
                        break;
                    default:
                        break;
                }
                if (initRenderNodes)
                {
                    enemy.InitializeRenderNodes();
                }
                return enemy;
            }
        }

        /// <summary>
        /// Builds an ordinary enemy of the matching kind and then overrides it with boss values,
        /// except the final boss, which is built here with the jitter, cycle, shoot and teleport
        /// behaviors together.
        /// </summary>
        private static Enemy SpawnBoss(Vector3 startPos, Vector3 startVelocity, EnemyBossType bossType, DamageType weakness)
        {
            Enemy enemyBoss = null;
            switch (bossType)
            {
                case EnemyBossType.Jitter:
                    enemyBoss = Enemy.Spawn(startPos, startVelocity, EnemyType.Jitter, EnemyBossType.None, weakness, false);
                    // Runs after the type setup so the boss health, size and trail replace the
                    // generic values.
                    enemyBoss.SetGenericBossParams();
                    break;
                case EnemyBossType.Bipolar:
                    enemyBoss = Enemy.Spawn(startPos, startVelocity, EnemyType.Bipolar, EnemyBossType.None, weakness, false);
                    enemyBoss.SetGenericBossParams();
                    break;
                case EnemyBossType.Shoot:
                    enemyBoss = Enemy.Spawn(startPos, startVelocity, EnemyType.Shoot, EnemyBossType.None, weakness, false);
                    enemyBoss.SetGenericBossParams();
                    break;
                case EnemyBossType.Regenerate:
                    enemyBoss = Enemy.Spawn(startPos, startVelocity, EnemyType.Regenerate, EnemyBossType.None, weakness, false);
                    enemyBoss.SetGenericBossParams();
                    break;
                case EnemyBossType.Teleport:
                    enemyBoss = Enemy.Spawn(startPos, startVelocity, EnemyType.Teleport, EnemyBossType.None, weakness, false);
                    enemyBoss.SetGenericBossParams();
                    break;
                case EnemyBossType.Final:
                    enemyBoss = GameCore.PoolManager.Get<Enemy>();
                    enemyBoss.Initialize(startPos, startVelocity, EnemyType.FinalBoss, weakness);
                    enemyBoss.behaviorJitter = GameCore.PoolManager.Get<BehaviorJitter>();
                    enemyBoss.behaviorJitter.Initialize(enemyBoss);
                    // A plain BehaviorCycle rather than the bipolar subclass, so the final boss
                    // uses the four-texture drawing path.
                    enemyBoss.behaviorCycle = GameCore.PoolManager.Get<BehaviorCycle>();
                    enemyBoss.behaviorCycle.Initialize(enemyBoss);
                    enemyBoss.behaviorShoot = GameCore.PoolManager.Get<BehaviorShoot>();
                    enemyBoss.behaviorShoot.Initialize(enemyBoss);
                    enemyBoss.behaviorTeleport = GameCore.PoolManager.Get<BehaviorTeleport>();
                    enemyBoss.behaviorTeleport.Initialize(enemyBoss);
                    enemyBoss.maxHealth = 2000;
                    // currentHealth is set explicitly because Initialize copied maxHealth before
                    // it was raised to 2000.
                    enemyBoss.currentHealth = enemyBoss.maxHealth;
                    enemyBoss.size = new PellaRen.Range(25, 50);
                    enemyBoss.texturePath = "final/";
                    enemyBoss.trailEffectName = "particles/trailenemyfinal";
                    break;
                default:
                    break;
            }
            // Runs after all boss overrides so UpdateSize and the choice of pulse shader see the
            // boss size and type.
            enemyBoss.InitializeRenderNodes();
            return enemyBoss;
        }

        private void SetGenericBossParams()
        {
            // Changing the type to Boss after spawning as a regular kind is what makes
            // InitializeRenderNodes add the PulseHighlight shader.
            this.enemyType = EnemyType.Boss;
            this.maxHealth = 1000;
            this.currentHealth = maxHealth;
            this.size = new PellaRen.Range(15, 35);
            this.trailEffectName = "particles/trailenemyboss";
        }

        private void SetGenericEnemyParams()
        {
            this.maxHealth = 200;
            this.currentHealth = maxHealth;
            this.size = new PellaRen.Range(15, 25);
            this.trailEffectName = "particles/trailenemysmall";
        }

        /// <summary>
        /// Gives each behavior this enemy took back to the pool; unused slots are null and skipped.
        /// </summary>
        public override void OnDestroy()
        {
            if (behaviorJitter != null)
            {
                GameCore.PoolManager.Return(behaviorJitter);
            }
            if (behaviorCycle != null)
            {
                GameCore.PoolManager.Return(behaviorCycle);
            }
            if (behaviorShoot != null)
            {
                GameCore.PoolManager.Return(behaviorShoot);
            }
            if (behaviorTeleport != null)
            {
                GameCore.PoolManager.Return(behaviorTeleport);
            }
            if (behaviorRegenerate != null)
            {
                GameCore.PoolManager.Return(behaviorRegenerate);
            }
        }

        /// <summary>
        /// Clears every field to its starting value so a pooled enemy carries nothing from its last
        /// life; the behavior references are dropped here, so OnDestroy must return them first.
        /// </summary>
        public override void OnReset()
        {
            enemyType = EnemyType.Basic;
            state = Enemy.State.EnteringWorld;
            velocity = Vector3.Zero;
            enteringDestination = Vector3.Zero;
            velocityAfterEntering = Vector3.Zero;
            worldSize = Vector2.Zero;
            baseTranslation = Vector3.Zero;
            maxHealth = 100;
            currentHealth = 100;
            size = new PellaRen.Range(10, 20);
            weakness = DamageType.Both;
            playHitReaction = false;
            hitReactionRemaining = 0;
            freezeRemaining = 0;
            hitSpriteVerticalModifier = 0;
            hitSizeModifier = DEFAULT_HIT_SIZE_MODIFIER;
            effectTime = 0;
            behaviorJitter = null;
            behaviorCycle = null;
            behaviorShoot = null;
            behaviorTeleport = null;
            behaviorRegenerate = null;
            texturePath = null;
            textureIdle = null;
            textureGlow = null;
            textureHit = null;
            textureHitGlow = null;
            renderBack = null;
            renderFront = null;
            trailEffectName = "";
            trailEmitter = null;
        }

        /// <summary>
        /// Sets up position, pooled collider, capped velocity, type and weakness, then moves the
        /// enemy outside the area so it can fly in.
        /// </summary>
        public void Initialize(Vector3 startPos, Vector3 startVelocity, EnemyType type, DamageType _weakness)
        {
            WorldTranslation = startPos;
            baseTranslation = startPos;
            // Stays off until UpdateEnteringWorld reaches the destination, so the enemy cannot be
            // hit while flying in.
            IsCollidable = false;
            Collider = GameCore.PoolManager.Get<Collider>();
            // Keeps the direction but caps the speed; a start velocity of length 100 becomes
            // length 70, and one of length 40 stays 40.
            float speed = Math.Min(MAX_SPEED, startVelocity.Length());
            velocity = startVelocity.GetNormalized() * speed;
            currentHealth = maxHealth;
            enemyType = type;
            weakness = _weakness;
            texturePath = "basic/";
            GameCore.SoundManager.PlayCue(SPAWN_CUE);
            // Must run last because it reads the capped velocity and WorldTranslation set above.
            SetEnteringPosition();
        }

        /// <summary>
        /// Runs once, when entry finishes, so the trail is not drawn while the enemy flies in.
        /// </summary>
        private void InitializeTrail()
        {
            if (trailEffectName != "")
            {
                trailEmitter = GameCore.PoolManager.Get<ParticleEmitter>();
                trailEmitter.WorldTranslation = new Vector3(0, 0, -0.01f);
                // Passes this enemy into the emitter's Initialize together with the effect name.
                trailEmitter.Initialize(trailEffectName, true, this);
                GameCore.WorldManager.AddWorldObject(trailEmitter);
            }
        }

        /// <summary>
        /// Builds the drawing tree and loads textures; UpdateSize needs textureIdle loaded, so it
        /// is called only after the load.
        /// </summary>
        private void InitializeRenderNodes()
        {
            ContentManager content = GameCore.Game.Content;
            MultiShape multiShape = GameCore.PoolManager.Get<MultiShape>();
            multiShape.UseAlphaBlending = true;
            // Depth 0.1 for the whole enemy; the shoot shake in UpdateAppearance keeps this same
            // depth.
            multiShape.LocalTransform = Matrix.CreateTranslation(0, 0, 0.1f);
            SetRenderNode(multiShape);
            // Bipolar enemies load one texture just for sizing and let the behavior create shapes,
            // so renderBack and renderFront stay null; UpdateAppearance uses the same type check
            // and never touches them in that case.
            if ((behaviorCycle != null) && (behaviorCycle is BehaviorBipolar))
            {
                textureIdle = content.Load<Texture2D>("images/enemies/bipolar/idle_happy");
                UpdateSize();
                ((BehaviorBipolar)behaviorCycle).InitializeRenderNodes();
            }
            else
            {
                textureIdle = content.Load<Texture2D>("images/enemies/" + texturePath + "idle");
                textureGlow = content.Load<Texture2D>("images/enemies/" + texturePath + "glow");
                textureHit = content.Load<Texture2D>("images/enemies/" + texturePath + "hit");
                textureHitGlow = content.Load<Texture2D>("images/enemies/" + texturePath + "hitGlow");
                UpdateSize();
                renderBack = GameCore.PoolManager.Get<CustomRectangle>();
                renderBack.Initialize(null, worldSize.X, worldSize.Y);
                // The glow is drawn 5% larger than the face so it shows around the edges.
                renderBack.LocalTransform = Matrix.CreateScale(1.05f);
                renderBack.RelativeToParent = true;
                renderBack.Texture = textureGlow;
                renderBack.SetEffect("effects/TextureRipple", "TextureRipple");
                // The shader reads this enemy's effectTime each draw through this callback.
                renderBack.SetEffectParams += SetBackEffectParams;
                renderFront = GameCore.PoolManager.Get<CustomRectangle>();
                renderFront.Initialize(null, worldSize.X, worldSize.Y);
                renderFront.RelativeToParent = true;
                renderFront.Texture = textureIdle;
                // Only bosses get the pulsing front shader; other enemies draw the front texture
                // unchanged.
                if ((enemyType == EnemyType.Boss) || (enemyType == EnemyType.FinalBoss))
                {
                    renderFront.SetEffect("effects/PulseHighlight", "PulseHighlight");
                    renderFront.SetEffectParams += SetFrontEffectParams;
                }
                multiShape.AddShape(renderBack);
                multiShape.AddShape(renderFront);
            }
            if (behaviorRegenerate != null)
            {
                behaviorRegenerate.InitializeRenderNodes();
            }
        }

		/// <summary>
		/// Fills the ripple shader parameters; time runs at eight times effectTime, so the glow
		/// ripples twice as fast as the boss pulse.
		/// </summary>
		internal void SetBackEffectParams(Effect effect, CustomRectangle shape, ObdaRix.View.Camera camera)
        {
            effect.Parameters["xWorldViewProjection"].SetValue(shape.FullTransform * camera.View * camera.Projection);
            effect.Parameters["xSampleTexture"].SetValue(shape.Texture);
            effect.Parameters["xTime"].SetValue(effectTime * 8);
            effect.Parameters["xDistortionScale"].SetValue(0.009f);
            effect.Parameters["xRippleSize"].SetValue(50f);
        }

		/// <summary>
		/// Fills the pulse shader parameters with time at four times effectTime.
		/// </summary>
		internal void SetFrontEffectParams(Effect effect, CustomRectangle shape, ObdaRix.View.Camera camera)
        {
            effect.Parameters["xWorldViewProjection"].SetValue(shape.FullTransform * camera.View * camera.Projection);
            effect.Parameters["xSampleTexture"].SetValue(shape.Texture);
            effect.Parameters["xTime"].SetValue(effectTime * 4);
        }

        /// <summary>
        /// Keeps the requested position as the destination and moves the enemy just outside the
        /// edge it is nearest to, aiming the entry velocity at the destination.
        /// </summary>
        private void SetEnteringPosition()
        {
            enteringDestination = WorldTranslation;
            Vector3 areaMax = MyGameCore.GameManager.GameArea.AreaMax;
            Vector3 areaMin = MyGameCore.GameManager.GameArea.AreaMin;
            Vector3 newStartPos = WorldTranslation;
            // Right when X is positive and larger than |Y|. For a target at (50, 20), X 50 beats
            // 20, so the start becomes 1.1 × AreaMax.X with a random Y between −0.5 and +0.5 of
            // AreaMax.Y.
            if ((newStartPos.X > 0) && (newStartPos.X > Math.Abs(newStartPos.Y))) // Right.
            {
                newStartPos = new Vector3(areaMax.X * 1.1f, (float)(GameCore.Random.NextDouble() * areaMax.Y - areaMax.Y * 0.5f), 0);
            }
            else if ((newStartPos.X < 0) && (-newStartPos.X > Math.Abs(newStartPos.Y))) // Left.
            {
                newStartPos = new Vector3(areaMin.X * 1.1f, (float)(GameCore.Random.NextDouble() * areaMax.Y - areaMax.Y * 0.5f), 0);
            }
            else if (newStartPos.Y > 0) // Up.
            {
                // Top and bottom starts use a random X between −0.5 and +0.5 of AreaMax.X, at 1.1
                // times the top or bottom bound.
                newStartPos = new Vector3((float)(GameCore.Random.NextDouble() * areaMax.X - areaMax.X * 0.5f), areaMax.Y * 1.1f, 0);
            }
            else // Down.
            {
                newStartPos = new Vector3((float)(GameCore.Random.NextDouble() * areaMax.X - areaMax.X * 0.5f), areaMin.Y * 1.1f, 0);
            }
            velocityAfterEntering = velocity;
            // Normalizing needs the start and destination to differ, which the 1.1 scaling on one
            // axis provides whenever that area bound is non-zero.
            velocity = Vector3.Normalize(enteringDestination - newStartPos) * ENTERING_SPEED;
            WorldTranslation = newStartPos;
        }

        /// <summary>
        /// Runs the step for the current state; effectTime advances in every state so shaders keep
        /// animating.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            switch (state)
            {
                case Enemy.State.EnteringWorld:
                    UpdateEnteringWorld(gameTime);
                    break;
                case Enemy.State.Normal:
                    UpdateNormal(gameTime);
                    break;
                case Enemy.State.Dying:
                    // Dying lasts exactly one update; the flag set next tells the world the object
                    // can be removed.
                    state = Enemy.State.ReadyToDestroy;
                    ReadyToDestroy = true;
                    break;
                case Enemy.State.ReadyToDestroy:
                    break;
                default:
                    break;
            }
            effectTime += gameTime.GetElapsedSeconds();
        }

        /// <summary>
        /// Moves at entry speed and snaps to the destination when this frame's step would reach or
        /// pass it. At 400 units/s and 0.016 s the step is 6.4, so with 5 units left it snaps
        /// rather than overshooting.
        /// </summary>
        public void UpdateEnteringWorld(GameTime gameTime)
        {
            Vector3 newTranslation = velocity * gameTime.GetElapsedSeconds();
            if (newTranslation.LengthSquared() > (enteringDestination - WorldTranslation).LengthSquared())
            {
                WorldTranslation = enteringDestination;
                baseTranslation = enteringDestination;
                // Restores the capped spawn velocity for normal movement.
                velocity = velocityAfterEntering;
                state = Enemy.State.Normal;
                IsCollidable = true;
                InitializeTrail();
            }
            else
            {
                WorldTranslation += newTranslation;
            }
            UpdateAppearance(gameTime);
        }

        /// <summary>
        /// Runs one normal frame: hit timer, then size, position, appearance and each behavior,
        /// then the death check.
        /// </summary>
        public void UpdateNormal(GameTime gameTime)
        {
            hitReactionRemaining -= gameTime.GetElapsedSeconds();
            // The hit timer runs down before the level-ending check, so a hit reaction still ends
            // while everything else is paused.
            playHitReaction = (hitReactionRemaining > 0);
            if (MyGameCore.GameManager.GameplayScreen.LevelEnding)
            {
                return;
            }
            UpdateSize();
            UpdatePosition(gameTime);
            UpdateAppearance(gameTime);
            if (behaviorCycle != null)
            {
                // Passed by reference so the cycle behavior can change which damage type hurts
                // this enemy.
                behaviorCycle.UpdateWeakness(gameTime, ref weakness);
            }
            if (behaviorShoot != null)
            {
                behaviorShoot.UpdateShooting(gameTime, WorldTranslation);
            }
            if (behaviorJitter != null)
            {
                behaviorJitter.UpdateJitter(gameTime);
            }
            if (behaviorTeleport != null)
            {
                // Teleport moves the base position, which UpdatePosition steers from next frame.
                behaviorTeleport.UpdateTeleport(gameTime, ref baseTranslation);
            }
            if (behaviorRegenerate != null)
            {
                behaviorRegenerate.UpdateHealth(gameTime, maxHealth, ref currentHealth);
            }
            // Health is lowered in OnCollision or by behaviors, but death starts only here during
            // a normal update.
            if (currentHealth <= 0)
            {
                StartDying();
            }
        }

        /// <summary>
        /// Switches to Dying once, reports the kill, and spawns death effects; repeated calls
        /// return early.
        /// </summary>
        public void StartDying()
        {
            if (state == Enemy.State.Dying)
            {
                return;
            }
            state = Enemy.State.Dying;
            IsCollidable = false;
            MyGameCore.GameManager.GameplayScreen.EnemyKilled(this);
            // Splat size is the larger sprite side clamped to 1..30; a 35-wide boss gives 30.
            float deathSplatSize = Math.Min(30, Math.Max(1, Math.Max(worldSize.X, worldSize.Y)));
            // A frozen enemy splats in place; otherwise the splat drifts at half the enemy
            // velocity.
            MyGameCore.GameManager.GameplayScreen.HUD.DoDeathSplat(WorldTranslation, IsFrozen ? Vector3.Zero : (velocity * 0.5f), deathSplatSize);
            if (enemyType == EnemyType.FinalBoss)
            {
                MyGameCore.GameManager.GameplayScreen.HUD.DoMultiDeathSplats(WorldTranslation, 50, 50, 2.5f, 6);
                ParticleEmitter emitter = GameCore.PoolManager.Get<ParticleEmitter>();
                emitter.WorldTranslation = WorldTranslation;
                emitter.Initialize("particles/finalexplosion", true, null);
                GameCore.WorldManager.AddWorldObject(emitter);
            }
        }

        /// <summary>
        /// Width shrinks with health: a generic enemy (15..25) at 100 of 200 health is 20 wide, and
        /// WorldScale becomes 20/25 = 0.8. Height follows the idle texture's aspect ratio. During a
        /// hit reaction the size is multiplied first, so 20 becomes 26 and the scale 1.04.
        /// </summary>
        public void UpdateSize()
        {
            worldSize.X = MathHelper.Lerp(size.min, size.max, (float)currentHealth / maxHealth);
            worldSize.Y = worldSize.X * ((float)textureIdle.Height / textureIdle.Width);
            if (playHitReaction)
            {
                worldSize *= hitSizeModifier;
            }
            WorldScale = worldSize.X / size.max;
        }

        /// <summary>
        /// Steers and moves the base position, then sets WorldTranslation with any hit lift; a
        /// frozen enemy keeps its position and velocity until the freeze timer runs out.
        /// </summary>
        public virtual void UpdatePosition(GameTime gameTime)
        {
            freezeRemaining -= gameTime.GetElapsedSeconds();
            if (freezeRemaining > 0)
            {
                return;
            }
            // Resets to the base position first so last frame's hit lift does not add up and the
            // force checks use the real position.
            WorldTranslation = baseTranslation;
            float speed = velocity.Length();
            // The following forces affect the velocity we input back to the enemy to aim for.
            Vector3 centeringForce = CalculateCenteringForce(gameTime);
            velocity += centeringForce * gameTime.GetElapsedSeconds() * 4.0f;
			LocalPlayer localPlayer = GameCore.WorldManager.LocalPlayer as LocalPlayer;
            Vector3 areaMax = MyGameCore.GameManager.GameArea.AreaMax;
            Vector3 areaMin = MyGameCore.GameManager.GameArea.AreaMin;
            Vector3 avoidLineStart = new Vector3(areaMin.X, areaMin.Y, 0);
            // A ray from the area's bottom-left corner through the left crosshair; the enemy is
            // pushed away from that line.
            Ray avoidLine = new Ray(avoidLineStart, localPlayer.LeftCrosshairPos - avoidLineStart);
            Vector3 avoidanceForceLeft = CalculateAvoidingForce(gameTime, avoidLine);
            velocity += avoidanceForceLeft * gameTime.GetElapsedSeconds();
            avoidLineStart = new Vector3(areaMax.X, areaMin.Y, 0);
            avoidLine = new Ray(avoidLineStart, localPlayer.RightCrosshairPos - avoidLineStart);
            Vector3 avoidanceForceRight = CalculateAvoidingForce(gameTime, avoidLine);
            velocity += avoidanceForceRight * gameTime.GetElapsedSeconds();
            // The forces change only the direction: the result is scaled back to the speed
            // measured before steering.
            velocity = Vector3.Normalize(velocity) * speed;
            // Translation and clamp to within the working area.
            Vector3 newTranslation = baseTranslation + velocity * gameTime.GetElapsedSeconds();
            // Clamping the base position keeps the enemy inside the area's ellipse no matter what
            // the forces do.
            newTranslation = MyGameCore.GameManager.GameArea.ClampToAreaEllipse(newTranslation);
            baseTranslation = newTranslation;
            if (playHitReaction)
            {
                // The lift is only visual and is added after the base position is stored.
                newTranslation.Y += worldSize.Y * hitSpriteVerticalModifier;
            }
            WorldTranslation = newTranslation;
        }

        /// <summary>
        /// Uses the squared elliptical distance, where 1 is the area edge. Below 0.6 there is no
        /// force; beyond it the pull toward the center grows. At X = 0.9 × AreaMax.X, Y = 0 the
        /// distance is 0.81, giving (0.81 − 0.6) / 0.4 = 0.525, so a force of 36.75 toward the
        /// origin.
        /// </summary>
        private Vector3 CalculateCenteringForce(GameTime gameTime)
        {
            Vector3 areaMax = MyGameCore.GameManager.GameArea.AreaMax;
            float distFromCenter = WorldTranslation.X * WorldTranslation.X / (areaMax.X * areaMax.X) + WorldTranslation.Y * WorldTranslation.Y / (areaMax.Y * areaMax.Y);
            float deadZone = 0.6f;
            if (distFromCenter > deadZone)
            {
                distFromCenter = (distFromCenter - deadZone) / (1 - deadZone); // Normalize remaining width.
                // Only reached above the dead zone, so the position is not the origin and
                // Normalize has a non-zero vector.
                Vector3 translationDir = Vector3.Normalize(WorldTranslation);
                return -translationDir * MAX_SPEED * distFromCenter;
            }
            return Vector3.Zero;
        }

        /// <summary>
        /// Measures the elliptical squared distance to the nearest point on the line; strength is 1
        /// minus it and only values above 0.5 push. An offset of half AreaMax.X gives distance 0.25
        /// and strength 0.75, which rescales to 0.5 and a force of 35 away from the line.
        /// </summary>
        private Vector3 CalculateAvoidingForce(GameTime gameTime, Ray avoidLine)
        {
            Vector3 closestPoint = avoidLine.GetClosestPoint(WorldTranslation);
            Vector3 closestPointOffset = closestPoint - WorldTranslation;
            Vector3 areaMax = MyGameCore.GameManager.GameArea.AreaMax;
            float distFromCenter = closestPointOffset.X * closestPointOffset.X / (areaMax.X * areaMax.X) + closestPointOffset.Y * closestPointOffset.Y / (areaMax.Y * areaMax.Y);
            float avoidanceStrength = MathHelper.Clamp(1 - distFromCenter, 0, 1);
            float deadZone = 0.5f;
            if (avoidanceStrength > deadZone)
            {
                avoidanceStrength = (avoidanceStrength - deadZone) / (1 - deadZone); // Normalize remaining width.
                Vector3 avoidDir = -closestPointOffset;
                // The safe normalize falls back to zero when the enemy sits on the line, so no
                // direction is forced.
                return avoidDir.GetNormalizedSafe(Vector3.Zero) * MAX_SPEED * avoidanceStrength;
            }
            return Vector3.Zero;
        }

        /// <summary>
        /// Works out face and glow colors and lets behaviors adjust them, then applies them and the
        /// hit textures to the shapes.
        /// </summary>
        private void UpdateAppearance(GameTime gameTime)
        {
            // Opacity pulses once health is at or below a quarter of max; for example 40 of 200 is
            // 0.2. Above that it stays at 1.
            float lerpPoint = CurrentHealth / (float)maxHealth <= HIT_REACTION_DURATION ? Utils.GetPulseInterpolation(1.0f, gameTime, HIT_REACTION_DURATION, 1.0f) : 1;
            Color glow = GetGlow(lerpPoint);
            Color idle = new Color(Color.White, lerpPoint);
            if ((behaviorShoot != null) && behaviorShoot.DoShoot && !IsFrozen &&
                !MyGameCore.GameManager.GameplayScreen.LevelEnding && GameCore.PauseState == PauseState.InGame)
            {
                // This is a random shake of up to one unit on X and Y, shown while the enemy is
                // charging a shot. The shapes keep their forward depth.
                Vector3 randomOffset = new Vector3((float)GameCore.Random.NextDouble(), (float)GameCore.Random.NextDouble(), 0.1f);
                // This replaces the 0.1 depth translation set in InitializeRenderNodes; the else
                // branch restores it when the shake stops.
                RenderNode.LocalTransform = Matrix.CreateTranslation(randomOffset);
            }
            else if (behaviorShoot != null)
            {
                RenderNode.LocalTransform = Matrix.CreateTranslation(0, 0, 0.1f);
            }
            if (behaviorRegenerate != null)
            {
                behaviorRegenerate.UpdateAppearance(gameTime, lerpPoint);
            }
            if (behaviorTeleport != null)
            {
                // Teleport can change both colors by reference before they are applied below.
                behaviorTeleport.UpdateAppearance(gameTime, ref glow, ref idle);
            }
            if ((behaviorCycle != null) && (behaviorCycle is BehaviorBipolar))
            {
                ((BehaviorBipolar)behaviorCycle).UpdateAppearance(glow, idle, playHitReaction);
            }
            else
            {
                // renderBack and renderFront exist only on the non-bipolar path, which this else
                // branch matches.
                renderBack.Texture = playHitReaction ? textureHitGlow : textureGlow;
                renderBack.SetColor(glow);
                renderFront.Texture = playHitReaction ? textureHit : textureIdle;
                renderFront.SetColor(idle);
                if (behaviorJitter != null)
                {
                    // Jitter's flip flag mirrors both shapes horizontally so the sprite faces its
                    // movement.
                    renderBack.FlipTexture(behaviorJitter.Flip, false);
                    renderFront.FlipTexture(behaviorJitter.Flip, false);
                }
            }
        }

        /// <summary>
        /// Picks the glow color in priority order: darkened final boss while other enemies live,
        /// frozen, then the weakness color. Plain white means no glow and gets alpha 0; any other
        /// color gets the given alpha scaled to 0..255.
        /// </summary>
        public Color GetGlow(float alpha)
        {
            Color glow = Color.White;
            if ((enemyType == EnemyType.FinalBoss) && (MyGameCore.GameManager.GameplayScreen.AliveEnemies > 1))
            {
                // The byte casts select the 0–255 color constructor.
                glow = new Color((byte)30, (byte)30, (byte)30);
            }
            else if (IsFrozen)
            {
                glow = Color.Snow;
            }
            else if (weakness == DamageType.Blue)
            {
                glow = MyGameCore.GameManager.Blue;
            }
            else if (weakness == DamageType.Red)
            {
                glow = MyGameCore.GameManager.Red;
            }
            glow.A = (glow == Color.White) ? (byte)0 : (byte)(alpha * 255);
            return glow;
        }

        public override void UpdateBounds(GameTime gameTime)
        {
            base.UpdateBounds(gameTime);
            // The box is centered on WorldTranslation, which includes any hit lift, and is sized
            // to the sprite with a fixed depth of 10.
            Collider.SetBounds(new BoundingBox(new Vector3(worldSize.X, worldSize.Y, 10) * -0.5f + WorldTranslation,
                                               new Vector3(worldSize.X, worldSize.Y, 10) * 0.5f + WorldTranslation));
        }

        /// <summary>
        /// Applies projectile damage only while Normal and only when the damage can hurt this
        /// enemy. Death is left to the next UpdateNormal, which sees health at zero.
        /// </summary>
        public override void OnCollision(WorldObject collidingObject, string hitCue)
        {
            Projectile projectile = collidingObject as Projectile;
            if (projectile != null)
            {
                if (((weakness == DamageType.Both) || (projectile.DamageType == weakness)) || (projectile.WeaponType == FireMode.Freeze) || IsFrozen) // Only take damage if the projectile matches the weakness, is a freeze shot, or the enemy is frozen.
                {
                    if (state == Enemy.State.Normal)
                    {
                        if (behaviorShoot != null)
                        {
                            // Any accepted hit cancels a charging shot and restarts regeneration,
                            // even when the final boss below ignores the damage.
                            behaviorShoot.CancelShot();
                        }
                        if (behaviorRegenerate != null)
                        {
                            behaviorRegenerate.Restart();
                        }
                        if ((enemyType == EnemyType.FinalBoss) && (MyGameCore.GameManager.GameplayScreen.AliveEnemies > 1))
                        {
                            // The final boss takes no damage and plays no hit sound while other
                            // enemies are alive, matching its dark glow in GetGlow.
                            return;
                        }
                        // Health never goes below zero; 30 health hit for 50 becomes 0.
                        currentHealth = Math.Max(0, currentHealth - projectile.Damage);
                        // A frozen enemy gets no hit reaction, so it neither swells nor lifts.
                        hitReactionRemaining = IsFrozen ? 0 : HIT_REACTION_DURATION;
                        if (currentHealth > 0)
                        {
                            // A freeze hit that survives sets the freeze back to the full 5
                            // seconds; a killing freeze hit does not freeze.
                            if (projectile.WeaponType == FireMode.Freeze)
                            {
                                freezeRemaining = FREEZE_DURATION;
                            }
                            if (behaviorJitter != null)
                            {
                                // Jitter gets the velocity by reference to pick a new heading
                                // capped at MAX_SPEED.
                                behaviorJitter.ChangeDirection(MAX_SPEED, WorldTranslation, ref velocity);
                            }
                            if (behaviorTeleport != null)
                            {
                                behaviorTeleport.PrepareForTeleport();
                            }
                        }
                        // Plays the caller's cue on every accepted hit, killing hits included.
                        GameCore.SoundManager.PlayCue(hitCue);
                    }
                }
            }
        }
    }
}
