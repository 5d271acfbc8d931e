/*
 * Moves a fired shot in a straight line at fireSpeed toward its destination, and applies its hit
 * to world collidables. Initialize sets its heading, sprite and colour, and takes an optional
 * trail emitter and muzzle-flash emitter from the pool. Each Update moves the shot, destroys it
 * once it is outside 1.3 times the area bounds or the level is ending, and otherwise tests
 * collisions. With no damage radius, only the first object hit takes the hit. With a radius,
 * everything inside it takes the hit, except powerups other than the one struck. Explosive shots
 * that hit something also trigger the HUD explosion and a particle effect.
 */
using System;
using System.Collections.Generic;

using ObdaRix;
using ObdaRix.World;
using ObdaRix.Render;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ObdaRix.Helper;

namespace Lamingtons_Zero
{
    public class Projectile : WorldObject
    {
        private ProjectileParams projectileParams;
        private FireMode type;
        private Vector3 destinationPos;
        private Vector3 velocity;
        private float angle;

        private DamageType damageType = DamageType.Both;
        private Projectile facingObject;

        private ParticleEmitter trailEmitter;
        private ParticleEmitter muzzleFlashEmitter;

        public Projectile()
        {          
        }       

        /// <summary>
        /// Initializes this projectile.
        /// </summary>
        public void Initialize(FireMode _type, Vector3 _startPos, Vector3 _destinationPos, DamageType _damageType, ProjectileParams _projectileParams, Projectile _facingObject)
        {
            WorldTranslation = _startPos;

            // The shot is not itself collidable; it looks for hits against others in
            // TestCollision.
            IsCollidable = false;
            Collider = GameCore.PoolManager.Get<Collider>();

            type = _type;
            destinationPos = _destinationPos;
            projectileParams = _projectileParams;
            damageType = _damageType;

            facingObject = _facingObject;

            // work out the angle of travel            
            Vector3 dir = Vector3.Normalize(destinationPos - WorldTranslation);
            // Normalizing makes the speed equal fireSpeed whatever the distance to the
            // destination.
            velocity = dir * projectileParams.fireSpeed;

            // A beam aims its sprite at the live facing object's current position, but the
            // velocity above still heads for destinationPos.
            if (type == FireMode.Beam && facingObject != null && !facingObject.ReadyToDestroy)
            {
                Vector3 beamDestinationPos = facingObject.WorldTranslation;
                angle = (float)Math.Atan2(beamDestinationPos.Y - _startPos.Y, beamDestinationPos.X - _startPos.X);
            }
            else
            {
                angle = (float)Math.Atan2(destinationPos.Y - _startPos.Y, destinationPos.X - _startPos.X);
            }

            // Rotating about the Z axis by angle lines the sprite's X axis up with the heading.
            WorldRotation = Quaternion.CreateFromAxisAngle(Vector3.Backward, angle);

            // create and initialize the render data          
            Color color = Color.Gray;
            if (type == FireMode.Beam)
            {
                // Beams are blue only for Blue damage; Red and Both both give red.
                color = damageType == DamageType.Blue ? MyGameCore.GameManager.Blue : MyGameCore.GameManager.Red;
            }
            else if (type == FireMode.Freeze)
            {
                color = Color.White;
            }

            ShapeRectangle rectangle = GameCore.PoolManager.Get<ShapeRectangle>();
            rectangle.Initialize(projectileParams.textureName, projectileParams.size.X, projectileParams.size.Y, color);
            rectangle.UseAlphaBlending = true;
            SetRenderNode(rectangle);

            InitializeTrail();
            InitializeMuzzleFlash();

            // Moves the shot forward by half its length so its rear edge starts at the firing
            // point (size.X 2 moves it 1 unit); the emitters above were placed before this shift.
            WorldTranslation += dir * projectileParams.size.X * 0.5f;
        }

        private void InitializeTrail()
        {
            // An empty effect name means no emitter, and the field stays null.
            if (projectileParams.trailEffectName != "")
            {
                trailEmitter = GameCore.PoolManager.Get<ParticleEmitter>();
                // Passes the projectile itself, unlike the muzzle flash, which gets a fixed
                // position and the direction of travel.
                trailEmitter.Initialize(projectileParams.trailEffectName, true, this);
                GameCore.WorldManager.AddWorldObject(trailEmitter);
            }
        }

        private void InitializeMuzzleFlash()
        {
            if (projectileParams.muzzleFlashEffectName != "")
            {
                muzzleFlashEmitter = GameCore.PoolManager.Get<ParticleEmitter>();
                muzzleFlashEmitter.WorldTranslation = WorldTranslation;
                muzzleFlashEmitter.Initialize(projectileParams.muzzleFlashEffectName, true, velocity.GetNormalized());
                GameCore.WorldManager.AddWorldObject(muzzleFlashEmitter);
            }
        }

        public override void OnReset()
        {
            projectileParams.Reset();
            type = FireMode.Single;
            destinationPos = Vector3.Zero;
            velocity = Vector3.Zero;
            angle = 0.0f;
            damageType = DamageType.Both;
            facingObject = null;
            trailEmitter = null;
            muzzleFlashEmitter = null;
        }

        public DamageType DamageType
        {
            get { return damageType; }
        }

        public int Damage
        {
            get { return projectileParams.damage; }
        }

        public FireMode WeaponType
        {
            get { return type; }
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            // For example, fireSpeed 20 over a 0.016 s frame moves the shot 0.32 units.
            Vector3 update = velocity * gameTime.GetElapsedSeconds();
            WorldTranslation += update;

            // With AreaMax.X at 100, the shot is dropped beyond |X| = 130; in that frame no
            // collision test runs, so it can't explode.
            if (Math.Abs(WorldTranslation.X) > MyGameCore.GameManager.GameArea.AreaMax.X * 1.3f ||
                Math.Abs(WorldTranslation.Y) > MyGameCore.GameManager.GameArea.AreaMax.Y * 1.3f ||
                MyGameCore.GameManager.GameplayScreen.LevelEnding)
            {
                ReadyToDestroy = true;
            }
            else
            {
                TestCollision();
            }

            if (type == FireMode.Explosive || type == FireMode.Freeze)
            {
                // Explosive and freeze shots spin one full turn per second, with the angle wrapped
                // to stay below 2π.
                angle = (angle + MathHelper.TwoPi * gameTime.GetElapsedSeconds()) % MathHelper.TwoPi;
                WorldRotation = Quaternion.CreateFromAxisAngle(Vector3.Backward, angle);
            }
        }

        public void TestCollision()
        {
            List<WorldObject> collidables = GameCore.WorldManager.GetCollidableObjects();

            // A zero-radius sphere makes the first pass a test of the shot's centre point.
            Collider.SetBounds(new BoundingSphere(WorldTranslation, 0.0f));

            WorldObject firstHit = null;
            bool hitSomething = false;
            foreach (WorldObject collidable in collidables)
            {
                if (collidable.Intersects(Collider))
                {
                    firstHit = collidable;

                    // With no damage radius, the first intersecting object in list order takes the
                    // hit and the scan stops.
                    if (projectileParams.damageRadius <= 0.0f)
                    {
                        collidable.OnCollision(this, projectileParams.hitCue);
                        ReadyToDestroy = true;
                        break;
                    }
                    else
                    {
                        // With a radius the scan doesn't stop, so firstHit ends up as the last
                        // object the centre point touched.
                        hitSomething = true;
                    }
                }
            }

            if (hitSomething) // only true if our damage radius is greater than 0
            {
                Collider.SetBounds(new BoundingSphere(WorldTranslation, projectileParams.damageRadius));

                foreach (WorldObject collidable in collidables)
                {
                    if (collidable.Intersects(Collider))
                    {
                        // Powerups take the blast only if the centre point struck them, so area
                        // damage never hits other powerups.
                        if (collidable == firstHit || collidable is Powerup == false)
                        {
                            collidable.OnCollision(this, projectileParams.hitCue);
                        }
                    }
                }

                ReadyToDestroy = true;
            }

            // Only reached through a hit in this method, so shots removed for leaving the area or
            // at level end never explode.
            if (ReadyToDestroy && type == FireMode.Explosive)
            {
                MyGameCore.GameManager.GameplayScreen.HUD.DoExplosion(WorldTranslation, projectileParams.damageRadius);
                MakeExplosionEffect();
            }
        }

        private void MakeExplosionEffect()
        {
            ParticleEmitter emitter = GameCore.PoolManager.Get<ParticleEmitter>();
            // The effect is lifted 0.4 units on Z above the shot's position.
            emitter.WorldTranslation = WorldTranslation + new Vector3(0.0f, 0.0f, 0.4f);
            emitter.Initialize("particles/explosion", true, velocity);
            GameCore.WorldManager.AddWorldObject(emitter);
        }
    }
}
