using System;
using Microsoft.Xna.Framework;
using ObdaRix.Helper;
using ObdaRix.World;
using PellaRen;

namespace ObdaRix.Render
{
    /// <summary>
    /// A pooled world object that spawns particles into its own ParticleEffect for the settings'
    /// SpawnDuration, either following an attached object or standing still with a fixed velocity.
    /// It destroys itself once spawning has ended and no particle is left.
    /// </summary>
    public class ParticleEmitter : WorldObject
    {
        private ParticleSettings settings;
        private ParticleEffect particleEffect;
        private WorldObject attachedTo;
        private Vector3 offset;
        private Vector3 velocity;
        private bool destroyWhenFinished;
        private bool spawning;
        private float spawnTime;
        private float timeLeftOver;

        public ParticleEffect.StoppingBehavior ActionWhenAttachedToIsDestroyed { get; set; }

        public ParticleEmitter()
        {
        }

        public override void OnReset()
        {
            settings = null;
            particleEffect = null;
            attachedTo = null;
            offset = Vector3.Zero;
            velocity = Vector3.Zero;
            spawning = false;
            spawnTime = 0.0f;
            timeLeftOver = 0.0f;
            ActionWhenAttachedToIsDestroyed = ParticleEffect.StoppingBehavior.StopSpawning;
        }

        /// <summary>
        /// Follows attachTo: the WorldTranslation set before this call becomes the offset from it.
        /// A null attachTo leaves the emitter where it is.
        /// </summary>
        public void Initialize(string settingsName, bool _destroyWhenFinished, WorldObject attachTo)
        {
            offset = WorldTranslation;
            attachedTo = attachTo;
            if (attachedTo != null)
            {
                WorldTranslation = attachedTo.WorldTranslation + offset;
                attachedTo.AboutToDestroy += OnAttachedToDestroyed;
            }
            Initialize(settingsName, _destroyWhenFinished);
        }

        /// <summary>
        /// Stands still at WorldTranslation; particles inherit the given velocity.
        /// </summary>
        public void Initialize(string settingsName, bool _destroyWhenFinished, Vector3 emitterVelocity)
        {
            velocity = emitterVelocity;
            Initialize(settingsName, _destroyWhenFinished);
        }

        private void Initialize(string settingsName, bool _destroyWhenFinished)
        {
            destroyWhenFinished = _destroyWhenFinished;
            settings = GameCore.Game.Content.Load<ParticleSettings>(settingsName);
            spawning = true;
            particleEffect = GameCore.PoolManager.Get<ParticleEffect>();
            particleEffect.Initialize(settings);
            SetRenderNode(particleEffect);
        }

        private void OnAttachedToDestroyed(object sender, EventArgs e)
        {
            attachedTo = null;
            spawning = false;
            particleEffect.Stop(ActionWhenAttachedToIsDestroyed);
        }

        public override void OnDestroy()
        {
            if (attachedTo != null)
            {
                attachedTo.AboutToDestroy -= OnAttachedToDestroyed;
            }
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            float elapsed = gameTime.GetElapsedSeconds();
            Vector3 previousPosition = WorldTranslation;
            if (attachedTo != null)
            {
                WorldTranslation = attachedTo.WorldTranslation + offset;
                if (elapsed > 0.0f)
                {
                    velocity = (WorldTranslation - previousPosition) / elapsed;
                }
            }
            particleEffect.Advance(elapsed);
            if (spawning)
            {
                spawnTime += elapsed;
                spawning = spawnTime < settings.SpawnDuration;
                // As in the XNA particle sample: particles are spaced evenly in time and placed
                // along the path the emitter moved this frame.
                float timeBetweenParticles = 1.0f / settings.ParticlesPerSecond;
                float timeToSpend = timeLeftOver + elapsed;
                float currentTime = -timeLeftOver;
                while (timeToSpend > timeBetweenParticles)
                {
                    currentTime += timeBetweenParticles;
                    timeToSpend -= timeBetweenParticles;
                    particleEffect.AddParticle(Vector3.Lerp(previousPosition, WorldTranslation, currentTime / elapsed),
                        velocity * settings.EmitterVelocitySensitivity);
                }
                timeLeftOver = timeToSpend;
            }
            else if (destroyWhenFinished && particleEffect.ActiveCount == 0)
            {
                ReadyToDestroy = true;
            }
        }
    }
}
