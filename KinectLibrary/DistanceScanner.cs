namespace SLA.KinectLibrary
{
	/// <summary>
	/// Finds a depth window that holds both hands: a WindowWidth window steps Step millimetres
	/// outwards per frame from the sensor range's minimum. Its minimum is kept where the first
	/// hand shows, and the scan finishes when the second hand shows.
	/// </summary>
	public class DistanceScanner
	{
		private const int WindowWidth = 150;
		private const int Step = 75;
		private const int FingersPerHand = 4;

		private readonly DistanceThreshold sensorRange;
		private int lastMinDistance = int.MaxValue;
		private int? firstHandMinDistance;
		private bool firstHandLeft;

		public DistanceScanner(DistanceThreshold sensorRange)
		{
			this.sensorRange = sensorRange;
		}

		/// <summary>
		/// Takes the fingers found in the current window and gives the window for the next frame.
		/// Returns true when the scan is finished; past the sensor range it finishes with the
		/// default window. A window nearer than the last one starts a new scan.
		/// </summary>
		public bool TwoHandScan(int fingerCount, DistanceThreshold current, out DistanceThreshold next)
		{
			if (current.MinDistance < lastMinDistance)
				Reset();
			lastMinDistance = current.MinDistance;

			int hands = fingerCount >= 2 * FingersPerHand ? 2 : (fingerCount >= FingersPerHand ? 1 : 0);
			if (hands > 0 && !firstHandMinDistance.HasValue)
				firstHandMinDistance = current.MinDistance;
			else if (hands == 0 && firstHandMinDistance.HasValue)
				firstHandLeft = true;

			if (hands == 2 || (hands == 1 && firstHandLeft))
			{
				next = new DistanceThreshold { MinDistance = firstHandMinDistance.Value, MaxDistance = current.MaxDistance };
				Reset();
				return true;
			}

			int minDistance = current.MinDistance + Step;
			if (minDistance + WindowWidth > sensorRange.MaxDistance)
			{
				next = new DistanceThreshold { MinDistance = sensorRange.MinDistance, MaxDistance = sensorRange.MinDistance + WindowWidth };
				Reset();
				return true;
			}

			next = new DistanceThreshold { MinDistance = minDistance, MaxDistance = minDistance + WindowWidth };
			return false;
		}

		private void Reset()
		{
			lastMinDistance = int.MaxValue;
			firstHandMinDistance = null;
			firstHandLeft = false;
		}
	}
}
