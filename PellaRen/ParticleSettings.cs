/*
 * Bundles the tunable parameters of a particle effect as public fields with defaults. These cover
 * blending and texture output, emitter timing and rate, and per-particle motion, colour, rotation
 * and size. Many of them are min–max ranges. The class holds no logic, so a caller sets the fields
 * after construction.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace PellaRen
{
	public class ParticleSettings
	{
		// Output

		public string TextureName;
		/// <summary>
		/// Source alpha with inverse source alpha is standard non-premultiplied alpha blending.
		/// </summary>
		public Blend SourceBlend = Blend.SourceAlpha;
		public Blend DestinationBlend = Blend.InverseSourceAlpha;
		public float BaseDistance = 10.0f;

		// Emitter

		public float SpawnDuration = 10.0f;
		public float DurationRandomness;
		public float EmitterVelocitySensitivity = 1.0f;
		public int ParticlesPerSecond = 30;

		// Particle

		public float ParticleDuration = 1.0f;
		public Vector3Range Position = new Vector3Range( Vector3.Zero, Vector3.Zero );
		public Vector3Range Velocity = new Vector3Range( Vector3.Zero, Vector3.Zero );
		public Vector3 Gravity = Vector3.Zero;
		public float EndVelocityModifier = 1.0f;
		public ColorRange DiffuseColor = new ColorRange( Color.White, Color.White );
		public ColorRange EndDiffuseColor = new ColorRange( Color.White, Color.White );
		public bool UseFadeCurve = true;
		public Range RotateSpeed = new Range( 0.0f, 0.0f );
		public bool RandomStartRotation;
		public Range StartSize = new Range( 100.0f, 100.0f );
		public Range EndSize = new Range( 100.0f, 100.0f );
	}
}
