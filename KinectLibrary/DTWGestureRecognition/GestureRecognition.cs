using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Microsoft.Kinect;
using SLA.KinectLibrary.Debug;

namespace SLA.KinectLibrary.DTWGestureRecognition
{
	/// <summary>
	/// Records gestures of GestureLength frames, and while recognizing compares the last
	/// GestureLength frames with every stored gesture by dynamic time warping.
	/// </summary>
	public class GestureRecognition : IGestureRecognition
	{
		private const int GestureLength = 40;
		/// <summary>
		/// Pixels added to a frame distance for each finger of difference.
		/// </summary>
		private const double FingerDistance = 10;

		private readonly List<Frame> stream = new List<Frame>();
		private readonly List<Gesture> gestures = new List<Gesture>();

		public GestureRecognition()
		{
			RecognitionFactor = 20;
		}

		public event GestureReady GestureRecognized = delegate { };
		public event GestureNotFound GestureNotFound = delegate { };
		public event GestureRecorded GestureRecorded = delegate { };

		public bool Recording { get; private set; }
		public bool Recognizing { get; private set; }

		public List<Gesture> Gestures
		{
			get { return gestures; }
		}

		/// <summary>
		/// The highest path cost, in pixels, that is still recognised.
		/// </summary>
		public int RecognitionFactor { get; set; }

		public void StartRecording()
		{
			Recognizing = false;
			stream.Clear();
			Recording = true;
		}

		/// <summary>
		/// Raises GestureRecorded only with the full GestureLength frames.
		/// </summary>
		public void StopRecording()
		{
			Recording = false;
			if (stream.Count == GestureLength)
				GestureRecorded(new Gesture { Frames = new List<Frame>(stream) });
			stream.Clear();
		}

		public void AnalyzeFrame(Frame frame)
		{
			stream.Add(frame);
			if (stream.Count > GestureLength)
				stream.RemoveAt(0);

			if (Recognizing && stream.Count == GestureLength)
				Recognize();
		}

		public void StoreGesture(Gesture gesture)
		{
			gestures.Add(gesture);
		}

		public void StartRecognizer()
		{
			Recognizing = true;
		}

		public void StopRecognizer()
		{
			Recognizing = false;
		}

		public void SaveGesturesToFile(string path)
		{
			using (StreamWriter writer = new StreamWriter(path))
				new XmlSerializer(typeof(List<Gesture>)).Serialize(writer, gestures);
		}

		/// <summary>
		/// Replaces the gestures with the file's. A file that cannot be read throws and leaves
		/// them as they were.
		/// </summary>
		public void LoadGesturesFromFile(string path)
		{
			List<Gesture> loaded;
			using (StreamReader reader = new StreamReader(path))
				loaded = (List<Gesture>)new XmlSerializer(typeof(List<Gesture>)).Deserialize(reader);

			gestures.Clear();
			gestures.AddRange(loaded);
		}

		/// <summary>
		/// The cheapest gesture is recognised when its cost is at most RecognitionFactor; the
		/// stream is then cleared, so one performance is recognised once.
		/// </summary>
		private void Recognize()
		{
			Gesture best = null;
			double bestCost = double.PositiveInfinity;
			foreach (Gesture gesture in gestures)
			{
				double cost = PathCost(stream, gesture.Frames);
				if (cost < bestCost)
				{
					bestCost = cost;
					best = gesture;
				}
			}

			if (best != null)
				LogDebugValues(best, bestCost);

			if (best != null && bestCost <= RecognitionFactor)
			{
				stream.Clear();
				GestureRecognized(best);
			}
			else
			{
				GestureNotFound();
			}
		}

		/// <summary>
		/// Dynamic time warping: the accumulated distance at the end of the cheapest path divided
		/// by the path's length.
		/// </summary>
		private static double PathCost(List<Frame> first, List<Frame> second)
		{
			int n = first.Count, m = second.Count;
			if (m == 0)
				return double.PositiveInfinity;

			double[,] cost = new double[n + 1, m + 1];
			int[,] length = new int[n + 1, m + 1];
			for (int i = 1; i <= n; i++)
				cost[i, 0] = double.PositiveInfinity;
			for (int j = 1; j <= m; j++)
				cost[0, j] = double.PositiveInfinity;

			for (int i = 1; i <= n; i++)
			{
				for (int j = 1; j <= m; j++)
				{
					int pi = i - 1, pj = j - 1;
					if (cost[i - 1, j] < cost[pi, pj])
						pj = j;
					if (cost[i, j - 1] < cost[pi, pj])
					{
						pi = i;
						pj = j - 1;
					}
					cost[i, j] = cost[pi, pj] + FrameDistance(first[i - 1], second[j - 1]);
					length[i, j] = length[pi, pj] + 1;
				}
			}
			return cost[n, m] / length[n, m];
		}

		/// <summary>
		/// The mean distance between joints of the same type, each frame taken relative to its own
		/// ShoulderCenter, plus FingerDistance for each finger of difference.
		/// </summary>
		private static double FrameDistance(Frame first, Frame second)
		{
			Vector firstOrigin = ShoulderCenter(first);
			Vector secondOrigin = ShoulderCenter(second);
			double total = 0;
			int count = 0;

			foreach (Articulation joint in first.Joints)
			{
				Articulation other = second.Joints.FirstOrDefault(j => j.JointType == joint.JointType);
				if (other != null)
				{
					total += MathHelper.GetDistance(joint.Position.X - firstOrigin.X, other.Position.X - secondOrigin.X, joint.Position.Y - firstOrigin.Y, other.Position.Y - secondOrigin.Y);
					count++;
				}
			}

			double fingers = Math.Abs(first.Hands.Sum(h => h.FingerCount) - second.Hands.Sum(h => h.FingerCount));
			return (count > 0 ? total / count : 0) + FingerDistance * fingers;
		}

		private static Vector ShoulderCenter(Frame frame)
		{
			Articulation shoulder = frame.Joints.FirstOrDefault(j => j.JointType == JointType.ShoulderCenter);
			return shoulder != null ? shoulder.Position : new Vector();
		}

		/// <summary>
		/// The cheapest gesture's cost, and the offset of the ShoulderCenter between the stream's
		/// first frame and the gesture's.
		/// </summary>
		private void LogDebugValues(Gesture gesture, double cost)
		{
			if (DebugInfo.DebugCost)
				Logger.Log("cost#" + cost);

			Vector streamShoulder = ShoulderCenter(stream[0]);
			Vector gestureShoulder = ShoulderCenter(gesture.Frames[0]);

			if (DebugInfo.DebugHorizontal)
				Logger.Log("horizontal#" + (streamShoulder.X - gestureShoulder.X));
			if (DebugInfo.DebugVertical)
				Logger.Log("vertical#" + (streamShoulder.Y - gestureShoulder.Y));
			if (DebugInfo.DebugMovement)
				Logger.Log("movement#" + MathHelper.GetDistance(streamShoulder.X, gestureShoulder.X, streamShoulder.Y, gestureShoulder.Y));
		}
	}
}
