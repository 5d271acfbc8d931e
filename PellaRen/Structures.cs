/*
 * Defines min–max value pairs for floats, colours and 3D vectors. The float ranges order their
 * ends when constructed and can pack them into a Vector2, while the colour and vector ranges store
 * both ends as given.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace PellaRen
{
	public struct Range
	{
		public float min;
		public float max;

		public Range(float _min, float _max)
		{
			min = _min;
			// Max is raised to at least min, so Range(5, 2) gives min 5 and max 5.
			max = Math.Max(_min, _max);
		}

		public Vector2 ToVector2()
		{
			return new Vector2(min, max);
		}

		public bool IsZero()
		{
			return (min == 0.0f && max == 0.0f);
		}
	}

	public struct PositiveRange
	{
		public float min;
		public float max;

		public PositiveRange(float _min, float _max)
		{
			// A min of zero or less becomes positive infinity, while max still uses the raw
			// arguments: (0, 3) gives min infinity and max 3.
			min = (_min <= 0.0f) ? float.PositiveInfinity : _min;
			max = Math.Max(_min, _max);
		}

		public Vector2 ToVector2()
		{
			return new Vector2(min, max);
		}

		public bool IsZero()
		{
			return (min == 0.0f && max == 0.0f);
		}
	}

	public struct NonNegativeRange
	{
		public float min;
		public float max;

		public NonNegativeRange(float _min, float _max)
		{
			min = (_min < 0.0f) ? float.PositiveInfinity : _min;
			max = Math.Max(_min, _max);
		}

		public Vector2 ToVector2()
		{
			return new Vector2(min, max);
		}

		public bool IsZero()
		{
			return (min == 0.0f && max == 0.0f);
		}
	}

	public struct ColorRange
	{
		public Color min;
		public Color max;

		public ColorRange(Color _min, Color _max)
		{
			min = _min;
			max = _max;
		}
	}

	public struct Vector3Range
	{
		public Vector3 min;
		public Vector3 max;

		public Vector3Range(Vector3 _min, Vector3 _max)
		{
			min = _min;
			max = _max;
		}
	}
}
