using System;
using System.Collections.Generic;

namespace SLA.KinectLibrary.Curves
{
	/// <summary>
	/// k-curvature on each closed outline: point i is kept when the angle between P[i-k]-P[i] and
	/// P[i+k]-P[i] is between MinAngle and MaxAngle degrees.
	/// </summary>
	public class CurveDetection : ICurveDetection
	{
		private const int K = 20;
		private const double MinAngle = 25;
		private const double MaxAngle = 55;
		/// <summary>
		/// A larger jump between consecutive contour points starts the next outline.
		/// </summary>
		private const double MaxStep = 2;

		public IEnumerable<CurvePoint> FindCurves(IEnumerable<Vector> contourPoints)
		{
			List<CurvePoint> curves = new List<CurvePoint>();
			List<Vector> outline = new List<Vector>();

			foreach (Vector point in contourPoints)
			{
				Vector last = outline.Count > 0 ? outline[outline.Count - 1] : point;
				if (MathHelper.GetDistance(point.X, last.X, point.Y, last.Y) > MaxStep)
				{
					FindCurves(outline, curves);
					outline = new List<Vector>();
				}
				outline.Add(point);
			}
			FindCurves(outline, curves);

			return curves;
		}

		private static void FindCurves(List<Vector> outline, List<CurvePoint> curves)
		{
			int n = outline.Count;
			if (n <= 2 * K)
				return;

			for (int i = 0; i < n; i++)
			{
				Vector point = outline[i];
				Vector previous = new Vector(outline[(i - K + n) % n].X - point.X, outline[(i - K + n) % n].Y - point.Y, 0);
				Vector next = new Vector(outline[(i + K) % n].X - point.X, outline[(i + K) % n].Y - point.Y, 0);

				double cosine = (previous.X * next.X + previous.Y * next.Y) / (MathHelper.GetDistance(previous.X, 0, previous.Y, 0) * MathHelper.GetDistance(next.X, 0, next.Y, 0));
				double angle = Math.Acos(Math.Max(-1, Math.Min(1, cosine))) * 180 / Math.PI;
				if (angle >= MinAngle && angle <= MaxAngle)
					curves.Add(new CurvePoint { Point = point, PreviousVector = previous, NextVector = next });
			}
		}
	}
}
