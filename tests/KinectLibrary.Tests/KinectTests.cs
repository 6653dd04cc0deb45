/*
 * Plays frames into the wrapped sensor. Raw depth comes out as millimetres with the 640x480 size,
 * and each skeleton frame gives the tracked skeleton or null, with nothing raised after Stop.
 */
using System.Linq;
using Microsoft.Kinect;
using Xunit;

namespace SLA.KinectLibrary.Tests
{
	public class KinectTests
	{
		[Fact]
		public void DepthFrameArrivesInMillimetresWithItsSize()
		{
			Kinect kinect = new Kinect();
			short[] depth = null;
			int width = 0, height = 0;
			kinect.DepthDistanceUpdated += (d, w, h) => { depth = d; width = w; height = h; };

			kinect.Sensor.PlayDepthFrame(Scene.Depth(900, new double[] { 100, 100, 100, 100, 5 }));
			kinect.Stop();

			Assert.Equal(640, width);
			Assert.Equal(480, height);
			// Scene.Depth stores 900 shifted left by 3 bits, so 900 here shows that the shift is
			// undone. Pixel 0 lies outside the radius-5 disc at (100,100).
			Assert.Equal(900, depth[100 * 640 + 100]);
			Assert.Equal(0, depth[0]);
		}

		[Fact]
		public void SkeletonFrameGivesTheTrackedSkeletonOrNull()
		{
			Kinect kinect = new Kinect();
			Skeleton received = new Skeleton();
			int frames = 0;
			kinect.SkeletonReady += s => { received = s; frames++; };

			Skeleton tracked = Scene.Skeleton(2);
			kinect.Sensor.PlaySkeletonFrame(new[] { new Skeleton(), tracked });
			Assert.Same(tracked, received);

			kinect.Sensor.PlaySkeletonFrame(new[] { new Skeleton(), new Skeleton { TrackingState = SkeletonTrackingState.PositionOnly } });
			// Null reaches the handler when only untracked and PositionOnly skeletons are present.
			Assert.Null(received);

			kinect.Stop();
			kinect.Sensor.PlaySkeletonFrame(new[] { tracked });
			// The frame played after Stop raises nothing.
			Assert.Equal(2, frames);
		}
	}
}
