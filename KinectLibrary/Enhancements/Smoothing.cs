namespace SLA.KinectLibrary.Enhancements
{
	public static class Smoothing
	{
		/// <summary>
		/// Moves each fingertip of current toward the same slot of previous, in place: position =
		/// previous + factor * (current - previous). Slots missing in either hand are left alone.
		/// </summary>
		public static Hand ExponentialSmoothing(Hand current, Hand previous, double factor)
		{
			for (int i = 0; i < current.Fingers.Count && i < previous.Fingers.Count; i++)
			{
				Fingertip finger = current.Fingers[i];
				Vector last = previous.Fingers[i].Position;
				if (!Hand.IsMissing(finger) && !Hand.IsMissing(previous.Fingers[i]))
					finger.Position = new Vector(last.X + factor * (finger.Position.X - last.X), last.Y + factor * (finger.Position.Y - last.Y), last.Z + factor * (finger.Position.Z - last.Z));
			}
			return current;
		}
	}
}
