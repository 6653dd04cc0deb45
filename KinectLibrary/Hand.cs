using System.Collections.Generic;
using System.Linq;

namespace SLA.KinectLibrary
{
	/// <summary>
	/// The fingertips of both hands, always MaxFingers slots; an empty slot holds FingerNotFound.
	/// </summary>
	public class Hand
	{
		public const int MaxFingers = 10;
		public const int MaxHands = 2;
		public static readonly Vector FingerNotFound = new Vector(1000, 1000, 0);

		/// <summary>
		/// For the serializer, which fills Fingers itself.
		/// </summary>
		public Hand()
		{
			Fingers = new List<Fingertip>();
		}

		public Hand(IEnumerable<Fingertip> fingers)
		{
			Fingers = new List<Fingertip>(fingers);
			while (Fingers.Count < MaxFingers)
				Fingers.Add(new Fingertip { Position = FingerNotFound });
		}

		public List<Fingertip> Fingers { get; set; }

		public int FingerCount
		{
			get { return Fingers.Count(f => !IsMissing(f)); }
		}

		public static bool IsMissing(Fingertip finger)
		{
			return finger.Position.X == FingerNotFound.X;
		}
	}
}
