using System.Collections.Generic;
using SLA.KinectLibrary.DTWGestureRecognition;

namespace SLA.KinectLibrary.Enhancements
{
	/// <summary>
	/// Bridges short changes of the finger count with predicted fingertips, and hands one frame
	/// per call to the recognizer while it records or recognizes.
	/// </summary>
	public class HandEnhancements
	{
		private const int HistoryLength = 40;
		/// <summary>
		/// Hands are fixed only once the history holds more than this many.
		/// </summary>
		private const int MinHistory = 30;
		/// <summary>
		/// A change of the finger count that lasts longer is accepted as real.
		/// </summary>
		private const int MaxFixedFrames = 10;
		private const double PredictionWeight = 0.8;

		private readonly IPrediction prediction;
		private readonly IGestureRecognition gestureRecognition;
		private readonly List<Hand> history = new List<Hand>();
		private int fixedFrames;

		public HandEnhancements(IPrediction prediction, IGestureRecognition gestureRecognition)
		{
			this.prediction = prediction;
			this.gestureRecognition = gestureRecognition;
		}

		/// <summary>
		/// Changes hand in place: when its finger count differs from the previous hand's, its
		/// missing slots are filled from the prediction, for at most MaxFixedFrames frames in a row.
		/// </summary>
		public void PreventHandIncosistency(Hand hand, List<Articulation> skeleton)
		{
			if (history.Count > MinHistory && hand.FingerCount != history[history.Count - 1].FingerCount && fixedFrames < MaxFixedFrames)
			{
				fixedFrames++;
				Hand predicted = prediction.PredictedHandState(history, PredictionWeight);
				for (int i = 0; i < hand.Fingers.Count && i < predicted.Fingers.Count; i++)
				{
					if (Hand.IsMissing(hand.Fingers[i]))
						hand.Fingers[i].Position = predicted.Fingers[i].Position;
				}
			}
			else
			{
				fixedFrames = 0;
			}

			history.Add(hand);
			if (history.Count > HistoryLength)
				history.RemoveAt(0);

			if (gestureRecognition.Recognizing || gestureRecognition.Recording)
				gestureRecognition.AnalyzeFrame(new Frame(new List<Hand>(Hand.MaxHands) { ObjectCopier.Clone(hand) }, ObjectCopier.Clone(skeleton)));
		}
	}
}
