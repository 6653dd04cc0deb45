/*
 * Plays raw depth frames through Kinect, RangeFinder, ContourTracking, CurveDetection and
 * FingerRecognition, joined by their events. The fingertips found are checked against the tips
 * that Scene draws, for an open hand, a fist, two hands and a hand outside the window.
 */
using System.Collections.Generic;
using System.Linq;
using SLA.KinectLibrary.Contour;
using SLA.KinectLibrary.Curves;
using SLA.KinectLibrary.Fingers;
using Xunit;

namespace SLA.KinectLibrary.Tests
{
	/// <summary>
	/// Depth frames through the parts as MainWindow joins them, in the 800 to 950 window.
	/// </summary>
	public class FingertipTests
	{
		/// <summary>
		/// Width and height are kept from the depth event for the later contour call. Both the list
		/// that FindFingertipLocations returns and the one given to FingertipLocationsReady are
		/// captured.
		/// </summary>
		private List<Fingertip> Play(short[] raw)
		{
			Kinect kinect = new Kinect();
			RangeFinder rangeFinder = new RangeFinder();
			ContourTracking contourTracking = new ContourTracking();
			CurveDetection curveDetection = new CurveDetection();
			FingerRecognition fingerRecognition = new FingerRecognition(rangeFinder);
			int width = 0, height = 0;
			List<Fingertip> ready = null, returned = null;

			kinect.DepthDistanceUpdated += (depth, w, h) =>
			{
				width = w;
				height = h;
				contourTracking.StartTracking(rangeFinder.PixelsInRange(depth, 800, 950), w, h);
			};
			contourTracking.ContourDataReady += (contour, pixels) =>
				returned = fingerRecognition.FindFingertipLocations(curveDetection.FindCurves(contour), pixels, width, height).ToList();
			fingerRecognition.FingertipLocationsReady += points => ready = points.ToList();

			// The frame arrives without a Start call, so the Kinect constructor leaves the sensor
			// running. The handlers run inside this call, so both lists are set before Stop.
			kinect.Sensor.PlayDepthFrame(raw);
			kinect.Stop();
			// The event must carry the same positions as the return value.
			Assert.Equal(returned.Select(f => f.Position), ready.Select(f => f.Position));
			return ready;
		}

		private static void AssertTipsNear(List<double[]> drawn, List<Fingertip> found)
		{
			// Counts must match exactly, and each drawn tip needs a found tip within 8 px.
			// OpenHand places tips 75 px from the centre, 7 px past the capsule end at 68.
			Assert.Equal(drawn.Count, found.Count);
			foreach (double[] tip in drawn)
				Assert.Contains(found, f => MathHelper.GetDistance(f.Position.X, tip[0], f.Position.Y, tip[1]) < 8);
		}

		[Fact]
		public void OpenHandGivesItsFiveFingertips()
		{
			List<double[]> tips = new List<double[]>();
			List<Fingertip> found = Play(Scene.Depth(900, Scene.OpenHand(320, 300, tips, -75, -30, -5, 20, 45)));
			AssertTipsNear(tips, found);
		}

		[Fact]
		public void FistGivesNoFingertips()
		{
			// A disc of radius 40 overlapped by a capsule of radius 30, with no thin protrusion.
			Assert.Empty(Play(Scene.Depth(900, new double[] { 320, 300, 320, 300, 40 }, new double[] { 300, 280, 345, 285, 30 })));
		}

		[Fact]
		public void TwoHandsGiveTipsOnBoth()
		{
			List<double[]> tips = new List<double[]>();
			double[][] left = Scene.OpenHand(170, 300, tips, -45, -15, 15, 45);
			double[][] right = Scene.OpenHand(470, 300, tips, -45, -15, 15, 45);
			AssertTipsNear(tips, Play(Scene.Depth(900, left.Concat(right).ToArray())));
		}

		[Fact]
		public void HandOutsideTheWindowIsNotSeen()
		{
			// Drawn at 1200 mm, past the 950 upper bound that Play passes to PixelsInRange.
			Assert.Empty(Play(Scene.Depth(1200, Scene.OpenHand(320, 300, new List<double[]>(), -30, 0, 30))));
		}
	}
}
