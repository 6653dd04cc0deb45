/*
 * Runs frames made by Scene through HandEnhancements, and checks two things. A one-frame drop in
 * finger count is bridged, both in the hand handed back and in the gesture being recorded, while a
 * lasting change is accepted. Exponential smoothing moves the tips it finds and leaves missing
 * ones as they are.
 */
using System.Collections.Generic;
using SLA.KinectLibrary.DTWGestureRecognition;
using SLA.KinectLibrary.Enhancements;
using Xunit;

namespace SLA.KinectLibrary.Tests
{
	public class EnhancementsTests
	{
		[Fact]
		public void ShortFingerDropIsBridgedAndALongChangeIsKept()
		{
			GestureRecognition recognition = new GestureRecognition();
			HandEnhancements enhancements = new HandEnhancements(new Prediction(), recognition);
			Gesture recorded = null;
			recognition.GestureRecorded += g => recorded = g;
			recognition.StartRecording();

			List<Hand> hands = new List<Hand>();
			for (int i = 0; i < 40; i++)
			{
				// Only frame 31 has three fingers, so it lacks the tips that Scene.Frame puts at
				// hx + 10*i, hy - 30. With hx 300 and hy 250 these are (330,220) and (340,220).
				Frame frame = Scene.Frame(320, 150, 300, 250, i == 31 ? 3 : 5);
				enhancements.PreventHandIncosistency(frame.Hands[0], frame.Joints);
				hands.Add(frame.Hands[0]);
			}
			recognition.StopRecording();

			Assert.Equal(5, hands[31].FingerCount);
			Assert.Equal(new Vector(330, 220, 0), hands[31].Fingers[3].Position);
			Assert.Equal(new Vector(340, 220, 0), hands[31].Fingers[4].Position);
			Assert.Equal(5, recorded.Frames[31].Hands[0].FingerCount);

			// When three fingers are held, the test expects five for ten frames and three from the
			// eleventh on.
			for (int i = 0; i < 11; i++)
			{
				Frame frame = Scene.Frame(320, 150, 300, 250, 3);
				enhancements.PreventHandIncosistency(frame.Hands[0], frame.Joints);
				Assert.Equal(i < 10 ? 5 : 3, frame.Hands[0].FingerCount);
			}
		}

		[Fact]
		public void SmoothingMovesFoundTipsAndLeavesMissingOnes()
		{
			Hand previous = new Hand(new[] { new Fingertip { Position = new Vector(200, 100, 0) }, new Fingertip { Position = new Vector(50, 50, 0) } });
			Hand current = new Hand(new[] { new Fingertip { Position = new Vector(100, 100, 0) } });

			// With factor 0.5, x 100 and the previous 200 give 150. Slot 1 exists only in previous
			// and stays FingerNotFound, so the count remains 1.
			Smoothing.ExponentialSmoothing(current, previous, 0.5);

			Assert.Equal(new Vector(150, 100, 0), current.Fingers[0].Position);
			Assert.Equal(Hand.FingerNotFound, current.Fingers[1].Position);
			Assert.Equal(1, current.FingerCount);
		}
	}
}
