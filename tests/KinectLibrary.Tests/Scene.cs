using System;
using System.Collections.Generic;
using Microsoft.Kinect;
using SLA.KinectLibrary;
using SLA.KinectLibrary.DTWGestureRecognition;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SLA.KinectLibrary.Tests
{
	/// <summary>
	/// Frames made for the tests: raw 640x480 depth images of discs and capsules, skeletons and
	/// recorded frames.
	/// </summary>
	public static class Scene
	{
		public const int Width = 640, Height = 480;

		public static short[] Depth(int depth, params double[][] shapes)
		{
			short[] raw = new short[Width * Height];
			for (int y = 0; y < Height; y++)
			{
				for (int x = 0; x < Width; x++)
				{
					foreach (double[] s in shapes)
					{
						// A capsule from (s[0], s[1]) to (s[2], s[3]) with radius s[4]; a disc when both ends meet.
						double dx = s[2] - s[0], dy = s[3] - s[1];
						double t = dx == 0 && dy == 0 ? 0 : Math.Max(0, Math.Min(1, ((x - s[0]) * dx + (y - s[1]) * dy) / (dx * dx + dy * dy)));
						if (MathHelper.GetDistance(x, s[0] + t * dx, y, s[1] + t * dy) <= s[4])
							raw[y * Width + x] = (short)(depth << DepthImageFrame.PlayerIndexBitmaskWidth);
					}
				}
			}
			return raw;
		}

		/// <summary>
		/// A palm of radius 30 at (cx, cy) and a finger of radius 7 every angle given (degrees from
		/// up, clockwise), reaching 75 px from the centre. Tips lists where the fingertips are.
		/// </summary>
		public static double[][] OpenHand(double cx, double cy, List<double[]> tips, params double[] angles)
		{
			List<double[]> shapes = new List<double[]> { new[] { cx, cy, cx, cy, 30 } };
			foreach (double angle in angles)
			{
				double ux = Math.Sin(angle * Math.PI / 180), uy = -Math.Cos(angle * Math.PI / 180);
				shapes.Add(new[] { cx, cy, cx + 68 * ux, cy + 68 * uy, 7 });
				tips.Add(new[] { cx + 75 * ux, cy + 75 * uy });
			}
			return shapes.ToArray();
		}

		public static Skeleton Skeleton(float z)
		{
			return new Skeleton { TrackingState = SkeletonTrackingState.Tracked, Position = new SkeletonPoint { Z = z } };
		}

		/// <summary>
		/// A frame as MainWindow makes them: the shoulder centre at (sx, sy), the right hand at
		/// (hx, hy), and fingers tips at the hand.
		/// </summary>
		public static Frame Frame(double sx, double sy, double hx, double hy, int fingers)
		{
			List<Fingertip> tips = new List<Fingertip>();
			for (int i = 0; i < fingers; i++)
				tips.Add(new Fingertip { Position = new Vector(hx + 10 * i, hy - 30, 0) });
			List<Articulation> joints = new List<Articulation>
			{
				new Articulation { JointType = JointType.ShoulderCenter, Position = new Vector(sx, sy, 0) },
				new Articulation { JointType = JointType.Head, Position = new Vector(sx, sy - 60, 0) },
				new Articulation { JointType = JointType.HandRight, Position = new Vector(hx, hy, 0) },
				new Articulation { JointType = JointType.HandLeft, Position = new Vector(sx - 80, sy + 150, 0) }
			};
			return new Frame(new List<Hand> { new Hand(tips) }, joints);
		}

		/// <summary>
		/// 40 frames of the right hand moving along a path; offsetX moves the whole person.
		/// </summary>
		public static List<Frame> Movement(Func<int, double> handX, Func<int, double> handY, double offsetX, int fingers)
		{
			List<Frame> frames = new List<Frame>();
			for (int i = 0; i < 40; i++)
				frames.Add(Frame(320 + offsetX, 150, handX(i) + offsetX, handY(i), fingers));
			return frames;
		}
	}
}
