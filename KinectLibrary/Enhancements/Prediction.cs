using System.Collections.Generic;

namespace SLA.KinectLibrary.Enhancements
{
	public class Prediction : IPrediction
	{
		/// <summary>
		/// Slot by slot, over the hands of history where the slot holds a finger: 2 * latest -
		/// EMA, the exponential moving average with the given weight on each newer hand. A slot
		/// that never held a finger stays missing.
		/// </summary>
		public Hand PredictedHandState(List<Hand> history, double weight)
		{
			List<Fingertip> fingers = new List<Fingertip>();
			for (int i = 0; i < Hand.MaxFingers; i++)
			{
				Vector? latest = null, average = null;
				foreach (Hand hand in history)
				{
					if (i >= hand.Fingers.Count || Hand.IsMissing(hand.Fingers[i]))
						continue;
					Vector p = hand.Fingers[i].Position;
					average = average.HasValue ? new Vector(weight * p.X + (1 - weight) * average.Value.X, weight * p.Y + (1 - weight) * average.Value.Y, weight * p.Z + (1 - weight) * average.Value.Z) : p;
					latest = p;
				}

				fingers.Add(new Fingertip { Position = latest.HasValue ? new Vector(2 * latest.Value.X - average.Value.X, 2 * latest.Value.Y - average.Value.Y, 2 * latest.Value.Z - average.Value.Z) : Hand.FingerNotFound });
			}
			return new Hand(fingers);
		}
	}
}
