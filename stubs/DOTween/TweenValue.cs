// Stand-in helper (not a DOTween type): the values a tweener moves, each read at the tween's start and set from its progress.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	internal abstract class TweenValue
	{
		// Reads the start value.
		public abstract void Capture();

		// Sets the value at a progress: 0 is the start, 1 the end (exactly), n + f in the n-th incremental loop.
		public abstract void Apply(double progress);
	}

	// A value moved straight from its start to its end (the game never asks for snapping).
	internal sealed class LerpValue<T> : TweenValue
	{
		readonly Func<T> get;
		readonly Action<T> set;
		readonly T end;
		readonly Func<T, T, float, T> lerp;
		T start;

		public LerpValue(Func<T> get, Action<T> set, T end, Func<T, T, float, T> lerp)
		{
			this.get = get;
			this.set = set;
			this.end = end;
			this.lerp = lerp;
		}

		public override void Capture()
		{
			start = get();
		}

		public override void Apply(double progress)
		{
			set(progress == 1 ? end : lerp(start, end, (float)progress));
		}
	}

	internal static class Lerp
	{
		public static TweenValue Float(Func<float> get, Action<float> set, float end)
		{
			return new LerpValue<float>(get, set, end, (a, b, t) => a + (b - a) * t);
		}

		public static TweenValue Vector3(Func<Vector3> get, Action<Vector3> set, Vector3 end)
		{
			return new LerpValue<Vector3>(get, set, end, (a, b, t) => a + (b - a) * t);
		}

		public static TweenValue Color(Func<Color> get, Action<Color> set, Color end)
		{
			return new LerpValue<Color>(get, set, end, (a, b, t) => a + (b - a) * t);
		}
	}

	// A rotation given as a quaternion, along the shorter way.
	internal sealed class QuaternionValue : TweenValue
	{
		readonly Func<Quaternion> get;
		readonly Action<Quaternion> set;
		readonly Quaternion end;
		Quaternion start;

		public QuaternionValue(Func<Quaternion> get, Action<Quaternion> set, Quaternion end)
		{
			this.get = get;
			this.set = set;
			this.end = end;
		}

		public override void Capture()
		{
			start = get();
		}

		public override void Apply(double progress)
		{
			if (progress == 1)
			{
				set(end);
				return;
			}
			double sign = start.x * end.x + start.y * end.y + start.z * end.z + start.w * end.w < 0 ? -1 : 1;
			double x = start.x + (sign * end.x - start.x) * progress;
			double y = start.y + (sign * end.y - start.y) * progress;
			double z = start.z + (sign * end.z - start.z) * progress;
			double w = start.w + (sign * end.w - start.w) * progress;
			double length = Math.Sqrt(x * x + y * y + z * z + w * w);
			if (length == 0)
			{
				set(end);
				return;
			}
			set(new Quaternion((float)(x / length), (float)(y / length), (float)(z / length), (float)(w / length)));
		}
	}

	// A rotation given as euler angles; RotateMode.Fast turns each axis the shorter way.
	internal sealed class EulerValue : TweenValue
	{
		readonly Func<Vector3> get;
		readonly Action<Vector3> set;
		readonly Vector3 end;
		Vector3 start;
		Vector3 change;

		public EulerValue(Func<Vector3> get, Action<Vector3> set, Vector3 end)
		{
			this.get = get;
			this.set = set;
			this.end = end;
		}

		public override void Capture()
		{
			start = get();
			change = new Vector3(Shorter(end.x - start.x), Shorter(end.y - start.y), Shorter(end.z - start.z));
		}

		public override void Apply(double progress)
		{
			set(start + change * (float)progress);
		}

		static float Shorter(float degrees)
		{
			degrees %= 360f;
			if (degrees > 180f)
			{
				degrees -= 360f;
			}
			else if (degrees <= -180f)
			{
				degrees += 360f;
			}
			return degrees;
		}
	}

	// A shake away from the start value and back: vibrato half-swings that die out, the backward ones scaled by elasticity.
	internal sealed class PunchValue : TweenValue
	{
		readonly Func<Vector3> get;
		readonly Action<Vector3> set;
		readonly Vector3 punch;
		readonly int vibrato;
		readonly float elasticity;
		Vector3 start;

		public PunchValue(Func<Vector3> get, Action<Vector3> set, Vector3 punch, int vibrato, float elasticity)
		{
			this.get = get;
			this.set = set;
			this.punch = punch;
			this.vibrato = Math.Max(1, vibrato);
			this.elasticity = elasticity;
		}

		public override void Capture()
		{
			start = get();
		}

		public override void Apply(double progress)
		{
			if (progress == 0 || progress >= 1)
			{
				set(start);
				return;
			}
			// Here a sine swing; DOTween instead runs straight segments, vibrato times duration of
			// them.
			double swing = Math.Sin(Math.PI * vibrato * progress);
			if (swing < 0)
			{
				swing *= elasticity;
			}
			if (vibrato > 1)
			{
				swing *= 1 - progress;
			}
			set(start + punch * (float)swing);
		}
	}

	// A way through points in straight lines from the start position, at an even speed.
	internal sealed class PathValue : TweenValue
	{
		readonly Func<Vector3> get;
		readonly Action<Vector3> set;
		readonly Vector3[] waypoints;
		readonly List<Vector3> points = new List<Vector3>();
		readonly List<double> distances = new List<double>();

		public PathValue(Func<Vector3> get, Action<Vector3> set, Vector3[] waypoints)
		{
			this.get = get;
			this.set = set;
			this.waypoints = waypoints;
		}

		public override void Capture()
		{
			points.Clear();
			distances.Clear();
			points.Add(get());
			distances.Add(0);
			foreach (Vector3 point in waypoints)
			{
				distances.Add(distances[distances.Count - 1] + Vector3.Distance(points[points.Count - 1], point));
				points.Add(point);
			}
		}

		public override void Apply(double progress)
		{
			if (progress >= 1 || points.Count == 1)
			{
				set(points[points.Count - 1]);
				return;
			}
			double total = distances[distances.Count - 1];
			double along = Math.Max(progress, 0) * total;
			for (int i = 1; i < points.Count; i++)
			{
				if (along <= distances[i])
				{
					double length = distances[i] - distances[i - 1];
					double part = length > 0 ? (along - distances[i - 1]) / length : 1;
					set(points[i - 1] + (points[i] - points[i - 1]) * (float)part);
					return;
				}
			}
			set(points[points.Count - 1]);
		}
	}
}
