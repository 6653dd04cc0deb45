using System.Linq;
using Microsoft.Kinect;

namespace SLA.KinectLibrary
{
	/// <summary>
	/// Wraps the first connected sensor. Without one, the constructor throws
	/// ArgumentOutOfRangeException. Events are raised on the thread that delivers the frame.
	/// </summary>
	public class Kinect : IKinect
	{
		private readonly KinectSensor sensor;

		public Kinect()
		{
			sensor = KinectSensor.KinectSensors[0];
			sensor.DepthStream.Enable(DepthImageFormat.Resolution640x480Fps30);
			sensor.SkeletonStream.Enable();
			sensor.DepthFrameReady += sensor_DepthFrameReady;
			sensor.SkeletonFrameReady += sensor_SkeletonFrameReady;
			sensor.Start();
		}

		public event DepthDistanceEventHandler DepthDistanceUpdated = delegate { };
		public event SkeletonEventHandler SkeletonReady = delegate { };

		public KinectSensor Sensor
		{
			get { return sensor; }
		}

		public void Stop()
		{
			sensor.Stop();
		}

		/// <summary>
		/// Hands on the depth of each pixel in millimetres.
		/// </summary>
		private void sensor_DepthFrameReady(object sender, DepthImageFrameReadyEventArgs e)
		{
			using (DepthImageFrame frame = e.OpenDepthImageFrame())
			{
				if (frame == null)
					return;

				short[] depth = new short[frame.PixelDataLength];
				frame.CopyPixelDataTo(depth);
				for (int i = 0; i < depth.Length; i++)
					depth[i] = (short)(depth[i] >> DepthImageFrame.PlayerIndexBitmaskWidth);

				DepthDistanceUpdated(depth, frame.Width, frame.Height);
			}
		}

		/// <summary>
		/// Hands on the first tracked skeleton, or null when none is tracked.
		/// </summary>
		private void sensor_SkeletonFrameReady(object sender, SkeletonFrameReadyEventArgs e)
		{
			using (SkeletonFrame frame = e.OpenSkeletonFrame())
			{
				if (frame == null)
					return;

				Skeleton[] skeletons = new Skeleton[frame.SkeletonArrayLength];
				frame.CopySkeletonDataTo(skeletons);
				SkeletonReady(skeletons.FirstOrDefault(s => s != null && s.TrackingState == SkeletonTrackingState.Tracked));
			}
		}
	}
}
