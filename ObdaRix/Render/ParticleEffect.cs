/*
 * Keeps one emitter's particles and draws them. AddParticle rolls each particle's random start
 * values once from the ParticleSettings. Advance then only raises ages and drops expired
 * particles. Draw works out position, colour, size and rotation from age alone, and rebuilds the
 * vertex array on every frame. Initialize must run before AddParticle or Draw, because both read
 * settings. Every instance shares one BasicEffect and a cache of blend states keyed by the
 * settings object.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ObdaRix.View;
using PellaRen;

namespace ObdaRix.Render
{
    /// <summary>
    /// The particles of one emitter, simulated on the CPU and drawn as camera-facing textured quads.
    /// Particles live in world space; the node's own transform only places it in the draw order.
    /// </summary>
    public class ParticleEffect : RenderNode
    {
        /// <summary>
        /// What happens to the particles when their emitter stops early.
        /// </summary>
        public enum StoppingBehavior
        {
            /// <summary>
            /// Spawning stops and the live particles play out.
            /// </summary>
            StopSpawning,
            /// <summary>
            /// All particles are removed at once.
            /// </summary>
            ForceBufferFlush
        }

        /// <summary>
        /// A value type holding only start values and age, so the list of particles needs no
        /// per-frame position updates.
        /// </summary>
        private struct Particle
        {
            public Vector3 position;
            public Vector3 velocity;
            public Color startColor;
            public Color endColor;
            public float startRotation;
            public float rotateSpeed;
            public float startSize;
            public float endSize;
            public float age;
            /// <summary>
            /// Seconds; Advance removes a particle once age reaches duration, so normalizedAge in
            /// Draw stays below 1.
            /// </summary>
            public float duration;
        }

        /// <summary>
        /// Static and created lazily on the first Draw, because it needs the game's GraphicsDevice.
        /// </summary>
        private static BasicEffect basicEffect;
        private static Dictionary<ParticleSettings, BlendState> blendStates = new Dictionary<ParticleSettings, BlendState>();

        private ParticleSettings settings;
        private Texture2D texture;
        private List<Particle> particles = new List<Particle>();
        private VertexPositionColorTexture[] vertices = new VertexPositionColorTexture[0];
        /// <summary>
        /// Start empty so the first Draw that has particles allocates them; they grow only there
        /// and survive OnReset for reuse.
        /// </summary>
        private short[] indices = new short[0];

        public int ActiveCount
        {
            get { return particles.Count; }
        }

        public ParticleEffect()
        {
        }

        public override void OnReset()
        {
            settings = null;
            texture = null;
            particles.Clear();
        }

        public void Initialize(ParticleSettings _settings)
        {
            settings = _settings;
            // With no texture name, Draw turns texturing off and the quads show vertex colour
            // only.
            texture = (settings.TextureName != null) ? GameCore.Game.Content.Load<Texture2D>(settings.TextureName) : null;
        }

        /// <summary>
        /// Adds one particle at position with the emitter's velocity (already scaled by
        /// EmitterVelocitySensitivity) added to a random velocity from the settings.
        /// </summary>
        public void AddParticle(Vector3 position, Vector3 emitterVelocity)
        {
            Random random = GameCore.Random;
            Particle particle;
            // Position is an offset range around the spawn point, not an absolute place.
            particle.position = position + Lerp(settings.Position, random);
            particle.velocity = emitterVelocity + Lerp(settings.Velocity, random);
            particle.startColor = Color.Lerp(settings.DiffuseColor.min, settings.DiffuseColor.max, (float)random.NextDouble());
            particle.endColor = Color.Lerp(settings.EndDiffuseColor.min, settings.EndDiffuseColor.max, (float)random.NextDouble());
            particle.startRotation = settings.RandomStartRotation ? (float)random.NextDouble() * MathHelper.TwoPi : 0.0f;
            particle.rotateSpeed = MathHelper.Lerp(settings.RotateSpeed.min, settings.RotateSpeed.max, (float)random.NextDouble());
            particle.startSize = MathHelper.Lerp(settings.StartSize.min, settings.StartSize.max, (float)random.NextDouble());
            particle.endSize = MathHelper.Lerp(settings.EndSize.min, settings.EndSize.max, (float)random.NextDouble());
            particle.age = 0.0f;
            // As in the XNA particle sample, randomness shortens the life: up to 1 + randomness
            // times faster.
            particle.duration = settings.ParticleDuration / (1.0f + settings.DurationRandomness * (float)random.NextDouble());
            particles.Add(particle);
        }

        private static Vector3 Lerp(Vector3Range range, Random random)
        {
            // Each axis rolls its own value, so the result can be anywhere in the box between min
            // and max, not only on the line joining them.
            return new Vector3(MathHelper.Lerp(range.min.X, range.max.X, (float)random.NextDouble()),
                MathHelper.Lerp(range.min.Y, range.max.Y, (float)random.NextDouble()),
                MathHelper.Lerp(range.min.Z, range.max.Z, (float)random.NextDouble()));
        }

        /// <summary>
        /// Ages every particle and removes the ones past their duration.
        /// </summary>
        public void Advance(float elapsedSeconds)
        {
            // Runs backwards so RemoveAt does not shift the particles still to be visited.
            for (int i = particles.Count - 1; i >= 0; i--)
            {
                Particle particle = particles[i];
                particle.age += elapsedSeconds;
                if (particle.age >= particle.duration)
                {
                    particles.RemoveAt(i);
                }
                else
                {
                    // Particle is a struct, so the aged copy must be written back into the list.
                    particles[i] = particle;
                }
            }
        }

        public void Stop(StoppingBehavior behavior)
        {
            // StopSpawning needs nothing here; the emitter stops calling AddParticle and the live
            // particles age out through Advance.
            if (behavior == StoppingBehavior.ForceBufferFlush)
            {
                particles.Clear();
            }
        }

        public override void Draw(Camera camera)
        {
            if (particles.Count == 0)
            {
                // Also avoids allocating buffers and issuing a draw with zero primitives.
                return;
            }
            GraphicsDevice device = GameCore.Game.GraphicsDevice;
            if (basicEffect == null)
            {
                basicEffect = new BasicEffect(device);
                basicEffect.VertexColorEnabled = true;
            }
            // Grows to room for twice the current count, so a slowly rising count does not
            // reallocate every frame; for example, 10 particles give 80 vertices and 120 indices,
            // enough for 20 quads.
            if (vertices.Length < particles.Count * 4)
            {
                vertices = new VertexPositionColorTexture[particles.Count * 8];
                indices = new short[particles.Count * 12];
                for (int i = 0; i < particles.Count * 2; i++)
                {
                    // Quad vertices are top-left, top-right, bottom-left, bottom-right; the
                    // triangles are (0,1,2) and (1,3,2). The index pattern depends only on the
                    // quad number, so it is filled once per growth.
                    indices[i * 6] = (short)(i * 4);
                    indices[i * 6 + 1] = (short)(i * 4 + 1);
                    indices[i * 6 + 2] = (short)(i * 4 + 2);
                    indices[i * 6 + 3] = (short)(i * 4 + 1);
                    indices[i * 6 + 4] = (short)(i * 4 + 3);
                    indices[i * 6 + 5] = (short)(i * 4 + 2);
                }
            }
            for (int i = 0; i < particles.Count; i++)
            {
                Particle particle = particles[i];
                // For example, with EndVelocityModifier 0 a particle at the end of its life has
                // moved v × duration × (1 − 0.5), half the distance at constant speed. Gravity
                // adds the usual ½·g·t² term.
                float normalizedAge = particle.age / particle.duration;
                // Speed changes linearly from the start velocity to EndVelocityModifier times it;
                // this is the distance integral of that speed over the particle's age.
                Vector3 position = particle.position + particle.velocity * particle.duration *
                    (normalizedAge + (settings.EndVelocityModifier - 1.0f) * normalizedAge * normalizedAge * 0.5f) +
                    settings.Gravity * (0.5f * particle.age * particle.age);
                Color color = Color.Lerp(particle.startColor, particle.endColor, normalizedAge);
                if (settings.UseFadeCurve)
                {
                    // Fades in quickly and out slowly, peaking at about 1 a third into the life.
                    color.A = (byte)(color.A * MathHelper.Clamp(normalizedAge * (1 - normalizedAge) * (1 - normalizedAge) * 6.7f, 0, 1));
                }
                float rotation = particle.startRotation + particle.rotateSpeed * particle.age;
                float halfSize = MathHelper.Lerp(particle.startSize, particle.endSize, normalizedAge) * 0.5f;
                // The camera's right and up vectors are turned by rotation within the view plane
                // and scaled by half the size. The quad therefore always faces the camera, and its
                // side equals the full size.
                Vector3 right = (camera.Right * (float)Math.Cos(rotation) + camera.Up * (float)Math.Sin(rotation)) * halfSize;
                Vector3 up = (camera.Up * (float)Math.Cos(rotation) - camera.Right * (float)Math.Sin(rotation)) * halfSize;
                // Texture coordinates run from (0,0) top-left to (1,1) bottom-right, matching the
                // corner order used by the indices.
                vertices[i * 4] = new VertexPositionColorTexture(position - right + up, color, new Vector2(0, 0));
                vertices[i * 4 + 1] = new VertexPositionColorTexture(position + right + up, color, new Vector2(1, 0));
                vertices[i * 4 + 2] = new VertexPositionColorTexture(position - right - up, color, new Vector2(0, 1));
                vertices[i * 4 + 3] = new VertexPositionColorTexture(position + right - up, color, new Vector2(1, 1));
            }
            BlendState blendState;
            // Built the first time these settings are drawn; colour and alpha use the same source
            // and destination factors.
            if (!blendStates.TryGetValue(settings, out blendState))
            {
                blendState = new BlendState();
                blendState.ColorSourceBlend = blendState.AlphaSourceBlend = settings.SourceBlend;
                blendState.ColorDestinationBlend = blendState.AlphaDestinationBlend = settings.DestinationBlend;
                blendStates.Add(settings, blendState);
            }
            device.BlendState = blendState;
            // Identity, because vertex positions are already in world space.
            basicEffect.World = Matrix.Identity;
            basicEffect.View = camera.View;
            basicEffect.Projection = camera.Projection;
            basicEffect.TextureEnabled = (texture != null);
            basicEffect.Texture = texture;
            foreach (EffectPass pass in basicEffect.CurrentTechnique.Passes)
            {
                pass.Apply();
                // Only the first count × 4 vertices and count × 2 triangles are drawn; the spare
                // room in the grown arrays is ignored.
                device.DrawUserIndexedPrimitives(PrimitiveType.TriangleList, vertices, 0, particles.Count * 4, indices, 0, particles.Count * 2);
            }
        }
    }
}
