// Stand-in for the Kinect for Windows SDK 1.x device assembly (Microsoft.Kinect). The sensor is a
// device and is not rebuilt here: this file holds only the members that SLA and its KinectLibrary
// call. The device's own input side is replaced by PlayDepthFrame and PlaySkeletonFrame, which
// raise the frame events with the data they are given while the sensor is started.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.Kinect
{
	public enum DepthImageFormat
	{
		Undefined,
		Resolution640x480Fps30
	}

	public enum ColorImageFormat
	{
		Undefined,
		RgbResolution640x480Fps30
	}

	public enum SkeletonTrackingState
	{
		NotTracked,
		PositionOnly,
		Tracked
	}

	public enum JointType
	{
		HipCenter, Spine, ShoulderCenter, Head,
		ShoulderLeft, ElbowLeft, WristLeft, HandLeft,
		ShoulderRight, ElbowRight, WristRight, HandRight,
		HipLeft, KneeLeft, AnkleLeft, FootLeft,
		HipRight, KneeRight, AnkleRight, FootRight
	}

	/// <summary>
	/// A point in metres: X to the right, Y up, Z away from the sensor.
	/// </summary>
	public struct SkeletonPoint
	{
		public float X { get; set; }
		public float Y { get; set; }
		public float Z { get; set; }
	}

	public struct ColorImagePoint
	{
		public int X { get; set; }
		public int Y { get; set; }
	}

	public struct Joint
	{
		public JointType JointType { get; internal set; }
		public SkeletonPoint Position { get; set; }
	}

	/// <summary>
	/// Always holds the 20 joints, one per JointType.
	/// </summary>
	public class JointCollection : IEnumerable<Joint>
	{
		private readonly Joint[] joints = new Joint[20];

		public JointCollection()
		{
			for (int i = 0; i < joints.Length; i++)
				joints[i].JointType = (JointType)i;
		}

		public Joint this[JointType jointType]
		{
			get { return joints[(int)jointType]; }
			set { value.JointType = jointType; joints[(int)jointType] = value; }
		}

		public IEnumerator<Joint> GetEnumerator()
		{
			return ((IEnumerable<Joint>)joints).GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	public class Skeleton
	{
		public Skeleton()
		{
			Joints = new JointCollection();
		}

		public SkeletonTrackingState TrackingState { get; set; }
		public SkeletonPoint Position { get; set; }
		public JointCollection Joints { get; set; }
	}

	public class DepthImageFrame : IDisposable
	{
		/// <summary>
		/// Each raw pixel holds the depth in millimetres shifted left by this many bits, over the
		/// player index.
		/// </summary>
		public const int PlayerIndexBitmaskWidth = 3;

		private readonly short[] pixelData;

		internal DepthImageFrame(short[] pixelData, int width, int height)
		{
			this.pixelData = pixelData;
			Width = width;
			Height = height;
		}

		public int Width { get; private set; }
		public int Height { get; private set; }
		public int PixelDataLength { get { return pixelData.Length; } }

		public void CopyPixelDataTo(short[] pixelData)
		{
			Array.Copy(this.pixelData, pixelData, this.pixelData.Length);
		}

		public void Dispose() { }
	}

	public class SkeletonFrame : IDisposable
	{
		private readonly Skeleton[] skeletons;

		internal SkeletonFrame(Skeleton[] skeletons)
		{
			this.skeletons = skeletons;
		}

		public int SkeletonArrayLength { get { return skeletons.Length; } }

		public void CopySkeletonDataTo(Skeleton[] skeletonData)
		{
			Array.Copy(skeletons, skeletonData, skeletons.Length);
		}

		public void Dispose() { }
	}

	public class DepthImageFrameReadyEventArgs : EventArgs
	{
		private readonly DepthImageFrame frame;

		internal DepthImageFrameReadyEventArgs(DepthImageFrame frame)
		{
			this.frame = frame;
		}

		public DepthImageFrame OpenDepthImageFrame()
		{
			return frame;
		}
	}

	public class SkeletonFrameReadyEventArgs : EventArgs
	{
		private readonly SkeletonFrame frame;

		internal SkeletonFrameReadyEventArgs(SkeletonFrame frame)
		{
			this.frame = frame;
		}

		public SkeletonFrame OpenSkeletonFrame()
		{
			return frame;
		}
	}

	public class DepthImageStream
	{
		/// <summary>
		/// The stand-in plays 640x480 frames, the only format the program enables.
		/// </summary>
		public void Enable(DepthImageFormat format)
		{
		}
	}

	public class SkeletonStream
	{
		public bool IsEnabled { get; private set; }

		public void Enable()
		{
			IsEnabled = true;
		}
	}

	public class KinectSensor
	{
		private static readonly ReadOnlyCollection<KinectSensor> sensors = new ReadOnlyCollection<KinectSensor>(new List<KinectSensor> { new KinectSensor() });
		private int elevationAngle;

		private KinectSensor()
		{
			DepthStream = new DepthImageStream();
			SkeletonStream = new SkeletonStream();
		}

		/// <summary>
		/// The connected sensors. Indexing past the end throws ArgumentOutOfRangeException.
		/// </summary>
		public static ReadOnlyCollection<KinectSensor> KinectSensors
		{
			get { return sensors; }
		}

		public event EventHandler<DepthImageFrameReadyEventArgs> DepthFrameReady;
		public event EventHandler<SkeletonFrameReadyEventArgs> SkeletonFrameReady;

		public DepthImageStream DepthStream { get; private set; }
		public SkeletonStream SkeletonStream { get; private set; }
		public bool IsRunning { get; private set; }
		public int MinElevationAngle { get { return -27; } }
		public int MaxElevationAngle { get { return 27; } }

		public int ElevationAngle
		{
			get { return elevationAngle; }
			set { elevationAngle = Math.Max(MinElevationAngle, Math.Min(MaxElevationAngle, value)); }
		}

		public void Start()
		{
			IsRunning = true;
		}

		public void Stop()
		{
			IsRunning = false;
		}

		public ColorImagePoint MapSkeletonPointToColor(SkeletonPoint skeletonPoint, ColorImageFormat colorImageFormat)
		{
			int x, y;
			Project(skeletonPoint, 531.15, 640, 480, out x, out y);
			return new ColorImagePoint { X = x, Y = y };
		}

		/// <summary>
		/// Pinhole projection with the centre at half the frame size; image y grows downwards.
		/// </summary>
		private static void Project(SkeletonPoint point, double focalLength, int width, int height, out int x, out int y)
		{
			x = (int)Math.Round(width / 2.0 + focalLength * point.X / point.Z);
			y = (int)Math.Round(height / 2.0 - focalLength * point.Y / point.Z);
		}

		/// <summary>
		/// Input side of the stand-in: raises DepthFrameReady with raw pixels (millimetres shifted
		/// left by PlayerIndexBitmaskWidth) at 640x480, only while started.
		/// </summary>
		public void PlayDepthFrame(short[] rawPixels)
		{
			if (!IsRunning || DepthFrameReady == null)
				return;
			DepthImageFrame frame = new DepthImageFrame(rawPixels, 640, 480);
			DepthFrameReady(this, new DepthImageFrameReadyEventArgs(frame));
		}

		/// <summary>
		/// Input side of the stand-in: raises SkeletonFrameReady with the given skeletons, only
		/// while started.
		/// </summary>
		public void PlaySkeletonFrame(Skeleton[] skeletons)
		{
			if (IsRunning && SkeletonFrameReady != null)
				SkeletonFrameReady(this, new SkeletonFrameReadyEventArgs(new SkeletonFrame(skeletons)));
		}
	}
}
