/*
 * A pooled world object for a weapon powerup that drifts at a fixed velocity, shows a card with a
 * mode icon and a sparkle emitter, and hands its fire mode to a weapon when shot. Initialize sets
 * position, velocity and mode, turns on collision with a pooled collider, builds the render node
 * and sparkles, and plays the spawn cue. OnReset clears those fields for reuse. Update moves the
 * powerup and flags it for destruction once it leaves the play area or the level ends, and
 * UpdateBounds keeps the collider box on its position.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using ObdaRix;
using ObdaRix.World;
using ObdaRix.Helper;
using ObdaRix.Render;
using ObdaRix.View;

namespace Lamingtons_Zero
{
    public class Powerup : WorldObject
    {
        const int SIZE = 10;
        const string spawnCue = "Powerup_Enter";
        const string pickupCue = "Powerup_Grab";

        Vector3 size;
        Vector3 velocity;

        FireMode powerupType;

        ParticleEmitter sparkleEmitter;

        float effectTime;

        public FireMode PowerupType
        {
            get { return powerupType; }
        }

        public Powerup()
        {
            
        }

        public void Initialize(Vector3 startPos, Vector3 _velocity, FireMode _powerupType)
        {
            WorldTranslation = startPos;
            IsCollidable = true;
            Collider = GameCore.PoolManager.Get<Collider>();

            velocity = _velocity;
            powerupType = _powerupType;
            // Single is replaced with Rapid, so a powerup never grants Single.
            if (powerupType == FireMode.Single)
                powerupType = FireMode.Rapid;

            size = new Vector3(SIZE, SIZE, SIZE);

            InitializeRenderNode();
            InitializeSparkles();

            GameCore.SoundManager.PlayCue(spawnCue);
        }

        void InitializeRenderNode()
        {
            MultiShape multiShape = GameCore.PoolManager.Get<MultiShape>();
            multiShape.UseAlphaBlending = true;
            // The shapes are offset to z 0.2, while the sparkle emitter in InitializeSparkles sits
            // at 0.19.
            multiShape.LocalTransform = Matrix.CreateTranslation(0, 0, 0.2f);

            CustomRectangle backcard = GameCore.PoolManager.Get<CustomRectangle>();
            backcard.Initialize("images/powerups/powerup", size.X, size.Y);
            backcard.RelativeToParent = true;

            String shapeName = null;
            // Any mode without a case here leaves shapeName null for the icon; Initialize has
            // already replaced Single.
            switch (powerupType)
            {
                case FireMode.Rapid:
                    shapeName = "images/powerups/powerup_rapid";
                    break;
                case FireMode.Cluster:
                    shapeName = "images/powerups/powerup_cluster";
                    break;
                case FireMode.Beam:
                    shapeName = "images/powerups/powerup_beam";
                    break;
                case FireMode.Explosive:
                    shapeName = "images/powerups/powerup_explosive";
                    break;
                case FireMode.Freeze:
                    shapeName = "images/powerups/powerup_freeze";
                    break;
            }
            CustomRectangle icon = GameCore.PoolManager.Get<CustomRectangle>();
            icon.Initialize(shapeName, size.X, size.Y);
            icon.RelativeToParent = true;
            icon.SetEffect("effects/highlight", "Highlight");
            // The icon's highlight effect takes its parameters from SetEffectParams through this
            // event.
            icon.SetEffectParams += SetEffectParams;

            multiShape.AddShape(backcard);
            multiShape.AddShape(icon);
            SetRenderNode(multiShape);
        }

        void InitializeSparkles()
        {
            sparkleEmitter = GameCore.PoolManager.Get<ParticleEmitter>();
            sparkleEmitter.WorldTranslation = new Vector3(0, 0, 0.19f);
            sparkleEmitter.Initialize("particles/sparkles", true, this);
            // The emitter is attached to this powerup and set to flush its buffer when the powerup
            // is destroyed.
            sparkleEmitter.ActionWhenAttachedToIsDestroyed = ParticleEffect.StoppingBehavior.ForceBufferFlush;
            GameCore.WorldManager.AddWorldObject(sparkleEmitter);
        }

        public void SetEffectParams(Effect effect, CustomRectangle shape, Camera camera)
        {
            effect.Parameters["xWorldViewProjection"].SetValue(shape.FullTransform * camera.View * camera.Projection);
            effect.Parameters["xSampleTexture"].SetValue(shape.Texture);
            // xTime runs three times faster than the powerup's lifetime, so after 2 s it is 6.
            effect.Parameters["xTime"].SetValue(effectTime * 3.0f);
        }

        public override void OnReset()
        {
            size = Vector3.Zero;
            velocity = Vector3.Zero;

            powerupType = FireMode.Single;

            sparkleEmitter = null;

            effectTime = 0;
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            effectTime += gameTime.GetElapsedSeconds();

            Vector3 deltaPos = velocity * gameTime.GetElapsedSeconds();
            WorldTranslation += deltaPos;

            // The powerup is removed once it passes 1.3 times the area's maximum on either axis.
            // Absolute values make both sides count: with AreaMax.X at 100, it goes beyond X 130
            // or below -130.
            if(Math.Abs(WorldTranslation.X) > MyGameCore.GameManager.GameArea.AreaMax.X*1.3f
                || Math.Abs(WorldTranslation.Y) > MyGameCore.GameManager.GameArea.AreaMax.Y*1.3f
                || MyGameCore.GameManager.GameplayScreen.LevelEnding)
            {
                ReadyToDestroy = true;
            }
        }

        public override void UpdateBounds(GameTime gameTime)
        {
 	        base.UpdateBounds(gameTime);
            // The box is a cube with an edge of SIZE centred on the position, so with SIZE 10 it
            // spans 5 units each way.
            Collider.SetBounds(new BoundingBox(size * -0.5f + WorldTranslation,
                                               size * 0.5f + WorldTranslation));
        }

        public override void OnCollision(WorldObject collidingObject, string hitCue)
        {
            // Only projectiles collect the powerup; other colliding objects are ignored.
            Projectile shot = collidingObject as Projectile;
            if (shot != null)
            {
                LocalPlayer localPlayer = GameCore.WorldManager.LocalPlayer as LocalPlayer;
                // Blue shots give the mode to the left weapon, and any other damage type gives it
                // to the right weapon.
                if (shot.DamageType == DamageType.Blue)
                    localPlayer.LeftWeapon.FireMode = powerupType;
                else
                    localPlayer.RightWeapon.FireMode = powerupType;

                GameCore.SoundManager.PlayCue(pickupCue);

                ReadyToDestroy = true;
            }
        }
    }
}
