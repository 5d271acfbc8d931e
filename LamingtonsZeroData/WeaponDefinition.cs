/*
 * Plain data holders with no logic: a fire-mode definition describes how a weapon fires and refers
 * to the projectile definition it launches.
 */
using Microsoft.Xna.Framework;

namespace Lamingtons_Zero_Data
{
    public class ProjectileDefinition
    {
        public string textureName;
        public string trailEffectName;
        public string muzzleFlashEffectName;
        public string hitCue;
        public float fireSpeed;
        public int damage;
        public float damageRadius;
        public Vector2 size;
    }

    public class FireModeDefinition
    {
        /// <summary>
        /// A reference rather than a copy, so several fire modes can point at one projectile
        /// definition.
        /// </summary>
        public ProjectileDefinition projectileDefinition;
        public string textureName;
        public string fireCue;
        public float fireRate;
        public int projectilesPerShot;
        public int ammo;
    }
}
