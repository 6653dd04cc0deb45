using System;
using System.Collections.Generic;

namespace SLA.KinectLibrary.Fingers
{
	/// <summary>
	/// Consecutive curve points that lie close together form a run; the middle point of a run is
	/// a fingertip when the point ProbeDistance beyond it, away from its k-neighbours, is outside
	/// the hand. A valley between two fingers fails that probe because it falls in the palm.
	/// </summary>
	public class FingerRecognition : IFingerRecognition
	{
		private const double RunDistance = 5;
		private const double ProbeDistance = 25;

		private readonly RangeFinder rangeFinder;

		public FingerRecognition(RangeFinder rangeFinder)
		{
			this.rangeFinder = rangeFinder;
		}

		public event FingertipPoints FingertipLocationsReady = delegate { };

		public IEnumerable<Fingertip> FindFingertipLocations(IEnumerable<CurvePoint> curvePoints, Pixel[] pixels, int width, int height)
		{
			List<Fingertip> fingertips = new List<Fingertip>();
			List<CurvePoint> run = new List<CurvePoint>();

			foreach (CurvePoint point in curvePoints)
			{
				if (run.Count > 0)
				{
					Vector last = run[run.Count - 1].Point;
					if (Math.Abs(point.Point.X - last.X) >= RunDistance || Math.Abs(point.Point.Y - last.Y) >= RunDistance)
					{
						AddFingertip(run, pixels, width, height, fingertips);
						run.Clear();
					}
				}
				run.Add(point);
			}
			AddFingertip(run, pixels, width, height, fingertips);

			FingertipLocationsReady(fingertips);
			return fingertips;
		}

		private void AddFingertip(List<CurvePoint> run, Pixel[] pixels, int width, int height, List<Fingertip> fingertips)
		{
			if (run.Count == 0)
				return;

			CurvePoint middle = run[run.Count / 2];
			double previousLength = MathHelper.GetDistance(middle.PreviousVector.X, 0, middle.PreviousVector.Y, 0);
			double nextLength = MathHelper.GetDistance(middle.NextVector.X, 0, middle.NextVector.Y, 0);
			double bisectorX = middle.PreviousVector.X / previousLength + middle.NextVector.X / nextLength;
			double bisectorY = middle.PreviousVector.Y / previousLength + middle.NextVector.Y / nextLength;
			double bisectorLength = MathHelper.GetDistance(bisectorX, 0, bisectorY, 0);

			Vector probe = new Vector(middle.Point.X - ProbeDistance * bisectorX / bisectorLength, middle.Point.Y - ProbeDistance * bisectorY / bisectorLength, 0);
			if (!rangeFinder.PixelInRange(probe, width, height, pixels))
				fingertips.Add(new Fingertip { Position = middle.Point });
		}
	}
}
