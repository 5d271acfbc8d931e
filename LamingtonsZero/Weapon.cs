/*
 * A player weapon that aims from its world position toward a crosshair, fires projectiles of its
 * side's damage type and tracks ammo per fire mode. Fire modes come from a content list loaded
 * once into a static table that every Weapon shares, indexed by the FireMode value, so the data's
 * order must match the enum. Initialize must run before Update. Each Update then fires if the
 * trigger is held and the interval has passed, recomputes the aim and launch point, and refreshes
 * the rotation and the fire-mode overlay.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using ObdaRix;
using ObdaRix.Helper;
using ObdaRix.Input;
using ObdaRix.Render;
using ObdaRix.View;
using ObdaRix.World;

namespace Lamingtons_Zero
{
    public class Weapon : WorldObject
    {
        const string FIREMODE_DATA = "firemodes";
        /// <summary>
        /// Static: filled by the first Initialize and reused by later instances; OnReset leaves it
        /// alone.
        /// </summary>
        static List<FireModeParams> fireModes;

        WeaponSide side;
        Vector3 crosshairPos;
        FireMode fireMode;
        float weaponAngle;
        Vector3 launchPos;
        Vector2 worldSize;
        const string GRAB_CUE = "Powerup_Grab";

        private Texture2D textureBarrel;
        private Texture2D textureBody;
        private ShapeRectangle renderBarrel;
        private ShapeRectangle renderBody;
        private ShapeRectangle renderFireMode;

        private float lastFireTime;
        private bool firing;
        private int currentAmmo;
        /// <summary>
        /// The most recent projectile of the current burst, passed to the next projectile's
        /// Initialize. It is cleared on stop, on a mode change, or when that projectile is
        /// destroyed.
        /// </summary>
        private Projectile lastProjectile;

        public Vector3 CrosshairPos { get { return crosshairPos; } set { crosshairPos = value; } }

        public FireMode FireMode
        {
            get { return fireMode; }
            set 
            { 
                fireMode = value;
                // Setting lastFireTime to the full interval lets the next UpdateFiring with any
                // elapsed time pass its strictly-greater check, so a held trigger fires at once
                // after a switch. Ammo refills to the mode's count and the projectile chain
                // restarts.
                lastFireTime = fireModes[((int)fireMode)].fireRate;
                currentAmmo = fireModes[((int)fireMode)].ammo;
                lastProjectile = null;
            }
        }

        private struct FireModeParams
        {
            public Texture2D weaponTexture;
            public string fireCue;
            public float fireRate;
            public int projectilesPerShot;
            public int ammo;
            public ProjectileParams projectileParams;

            public FireModeParams(float _fireRate, int _projectilesPerShot, int _ammo, string _fireCue,
                Texture2D _weaponTexture, ProjectileParams _projectileParams)
            {
                weaponTexture = _weaponTexture;
                fireRate = _fireRate;
                ammo = _ammo;
                fireCue = _fireCue;
                projectilesPerShot = _projectilesPerShot;
                projectileParams = _projectileParams;
            }
        }

        public int AmmoRemaining { get { return currentAmmo; } set { currentAmmo = value; } }
        public int MaxAmmo { get { return fireModes[(int)fireMode].ammo; } }

        public Weapon()
        {
        }

        public override void OnReset()
        {
            launchPos = Vector3.Zero;
            crosshairPos = Vector3.Zero;
            weaponAngle = 0;
            worldSize = Vector2.Zero;
            lastFireTime = 0;
            firing = false;
            currentAmmo = 0;
            lastProjectile = null;

            textureBarrel = null;
            textureBody = null;
            renderBarrel = null;
            renderBody = null;
            renderFireMode = null;

            IsCollidable = false;
        }

        public void Initialize(Vector3 worldPos, Vector3 _crosshairPos, WeaponSide _side)
        {
            this.WorldTranslation = worldPos;
            side = _side;
            crosshairPos = _crosshairPos;

            ContentManager content = GameCore.Game.Content;
            textureBarrel = content.Load<Texture2D>("images/weapons/weapon_barrel");
            textureBody = content.Load<Texture2D>("images/weapons/weapon_body");

            // The table must be loaded before the FireMode assignment below, which indexes it.
            if (fireModes == null)
            {
                // Initialize once per game session.
                InitializeFireModes();
            }
            FireMode = FireMode.Single;
            // Weapon length is 30% of the area half-width, truncated: (int)(0.3 × 100) = 30.
            // Height keeps the barrel texture's proportions, e.g. a 256×64 barrel gives 30 × 64 /
            // 256 = 7.5; the product is a float, so no integer division occurs.
            this.worldSize.X = (int)(0.3f * MyGameCore.GameManager.GameArea.AreaMax.X);
            this.worldSize.Y = this.worldSize.X * textureBarrel.Height / textureBarrel.Width;

            InitializeRenderNodes();
        }

        private void InitializeFireModes()
        {
            fireModes = new List<FireModeParams>();
            ContentManager content = GameCore.Game.Content;
            List<Lamingtons_Zero_Data.FireModeDefinition> fireModeDefs = content.Load<List<Lamingtons_Zero_Data.FireModeDefinition>>(FIREMODE_DATA);
            // A null load leaves the table empty, and every later lookup by fire mode then fails.
            if (fireModeDefs != null)
            {
                foreach (Lamingtons_Zero_Data.FireModeDefinition f in fireModeDefs)
                {
                    Lamingtons_Zero_Data.ProjectileDefinition pd = f.projectileDefinition;
                    ProjectileParams pp = new ProjectileParams(pd.fireSpeed, pd.damage, pd.damageRadius, pd.size, pd.hitCue,
                        pd.textureName, pd.trailEffectName, pd.muzzleFlashEffectName);
                    fireModes.Add(new FireModeParams(f.fireRate, f.projectilesPerShot, f.ammo, f.fireCue, 
                        content.Load<Texture2D>(f.textureName), pp));
                }
            }
        }

        private void InitializeRenderNodes()
        {
            MultiShape render = GameCore.PoolManager.Get<MultiShape>();
            // The rectangles are shifted half a weapon length along local X, and the WorldRotation
            // set from weaponAngle turns this offset with the aim.
            render.LocalTransform = Matrix.CreateTranslation(this.worldSize.X * 0.5f, 0, 0.3f); // orientation offsets the rendering.
            render.UseAlphaBlending = true;

            renderBarrel = GameCore.PoolManager.Get<ShapeRectangle>();
            renderBarrel.Initialize(null, this.worldSize.X, this.worldSize.Y);
            renderBarrel.RelativeToParent = true;
            renderBarrel.Texture = textureBarrel;
            if (this.side == WeaponSide.Right) renderBarrel.FlipTexture(false, true);

            renderBody = GameCore.PoolManager.Get<ShapeRectangle>();
            // The body tint matches the side's damage type in LaunchProjectile: Blue for left, Red
            // for right.
            renderBody.Initialize(null, this.worldSize.X, this.worldSize.Y, this.side == WeaponSide.Left ? MyGameCore.GameManager.Blue : MyGameCore.GameManager.Red);
            renderBody.RelativeToParent = true;
            renderBody.Texture = textureBody;
            if (this.side == WeaponSide.Right) renderBody.FlipTexture(false, true);

            renderFireMode = GameCore.PoolManager.Get<ShapeRectangle>();
            renderFireMode.Initialize(null, this.worldSize.X, this.worldSize.Y);
            renderFireMode.RelativeToParent = true;

            // Insertion order is draw order: barrel, then tinted body, then the fire-mode overlay
            // last.
            render.AddShape(renderBarrel);
            render.AddShape(renderBody);
            render.AddShape(renderFireMode);

            SetRenderNode(render);
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            // Firing runs before UpdatePosition, so a shot leaves from the launch point computed
            // in the previous update.
            UpdateFiring(gameTime);
            UpdatePosition();
            UpdateAppearance();
        }

        public void UpdatePosition()
        {
            // Calculate weapon orientation angle and position.
            weaponAngle = (float)Math.Atan2(crosshairPos.Y - WorldTranslation.Y, crosshairPos.X - WorldTranslation.X);
            // The launch point sits one weapon length from the weapon along the aim; e.g. at the
            // origin aiming at (10, 10) with length 30 it is about (21.2, 21.2). Z is not changed.
            launchPos.X = (float)Math.Cos(weaponAngle) * this.worldSize.X + WorldTranslation.X;
            launchPos.Y = (float)Math.Sin(weaponAngle) * this.worldSize.X + WorldTranslation.Y;
        }

        public void UpdateAppearance()
        {
            renderFireMode.Texture = fireModes[(int)fireMode].weaponTexture;
            // Vector3.Backward is +Z, so this is an in-plane rotation by the aim angle.
            this.WorldRotation = Quaternion.CreateFromAxisAngle(Vector3.Backward, weaponAngle);
        }

        public void StartFiring()
        {
            firing = true;
        }

        public void StopFiring()
        {
            firing = false;
            // Clearing the last projectile makes the next burst start a new chain.
            lastProjectile = null;
        }

        public void UpdateFiring(GameTime gameTime)
        {
            lastFireTime += gameTime.GetElapsedSeconds();
            // The check is strictly greater and any surplus time is dropped on reset, so shots are
            // at least fireRate apart and at most one fires per update.
            if (firing && lastFireTime > fireModes[(int)fireMode].fireRate)
            {
                lastFireTime = 0;
                Shoot();
            }
        }

        private void LaunchProjectile(Vector3 destination)
        {
            DamageType damageType = (side == WeaponSide.Left ? DamageType.Blue : DamageType.Red);

            Projectile projectile = GameCore.PoolManager.Get<Projectile>();
            // The projectile is in the world before Initialize runs, and its AboutToDestroy hook
            // clears lastProjectile if it is destroyed first.
            GameCore.WorldManager.AddWorldObject(projectile);
            projectile.Initialize(this.fireMode, this.launchPos, destination, damageType, fireModes[(int)this.fireMode].projectileParams, lastProjectile);
            projectile.AboutToDestroy += AboutToDestroyProjectile;
            lastProjectile = projectile;
            // Beam plays its cue through PlayUniqueCue; every other mode plays its cue once per
            // projectile.
            if (fireMode == FireMode.Beam)
                GameCore.SoundManager.PlayUniqueCue(fireModes[(int)fireMode].fireCue, false);
            else
                GameCore.SoundManager.PlayCue(fireModes[(int)fireMode].fireCue);
        }

        public virtual void AboutToDestroyProjectile(object sender, EventArgs e)
        {
            if (lastProjectile == sender) lastProjectile = null;
        }

        private void Shoot()
        {
            int numProjectiles = fireModes[(int)fireMode].projectilesPerShot;

            if (numProjectiles == 1)
            {
                LaunchProjectile(crosshairPos);
            }
            else
            {
                // Launch in a fan pattern.
                float fov = Utils.Deg2Rad(15);
                // A fan of n projectiles spans 15°: each slice is fov/(n+1), and the first angle
                // is aim + fov/2 minus one slice. For n = 3 the slices are 3.75°, giving angles
                // aim + 3.75°, aim and aim − 3.75°, each at the crosshair's distance.
                float angleSlice = fov / (numProjectiles + 1);
                Vector3 delta = crosshairPos - this.launchPos;

                float distance = delta.Length();
                float aspectRatio = MyGameCore.GameManager.GameArea.AreaAspectRatio;
                delta.Normalize();
                float angle = (float)Math.Atan2(delta.Y, delta.X) + fov * 0.5f;
                for (int i = 0; i < numProjectiles; i++)
                {
                    angle -= angleSlice;
                    Vector3 destination = new Vector3(distance * (float)Math.Cos(angle) + this.launchPos.X, distance * (float)Math.Sin(angle) + this.launchPos.Y, 0);
                    LaunchProjectile(destination);
                }
            }

            // An ammo value of -1 is never decremented. Reaching 0 falls back to Single through
            // the setter; e.g. ammo 3 ends after the third shot.
            if (currentAmmo != -1) currentAmmo--;
            if (currentAmmo == 0)
            {
                FireMode = (FireMode.Single);
                // Overrides the setter's full interval, so the fallback mode waits a whole
                // fireRate before its first shot.
                lastFireTime = 0;
                GameCore.SoundManager.PlayCue(GRAB_CUE);
            }
        }

        public void CycleFireMode()
        {
            // Order is Single, Rapid, Cluster, Beam, Explosive, Freeze, then back to Single. Each
            // step goes through the setter and so refills ammo; other values are left unchanged.
            switch (fireMode)
            {
                case (FireMode.Single):
                    {
                        FireMode = (FireMode.Rapid);
                    } break;
                case (FireMode.Rapid):
                    {
                        FireMode = (FireMode.Cluster);
                    } break;
                case (FireMode.Cluster):
                    {
                        FireMode = (FireMode.Beam);
                    } break;
                case (FireMode.Beam):
                    {
                        FireMode = (FireMode.Explosive);
                    } break;
                case (FireMode.Explosive):
                    {
                        FireMode = (FireMode.Freeze);
                    } break;
                case (FireMode.Freeze):
                    {
                        FireMode = (FireMode.Single);
                    } break;
                default: break;
            }
        }
    }
}
