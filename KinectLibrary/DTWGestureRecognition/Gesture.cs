/*
 * A named sequence of frames, compared by dynamic time warping and saved as XML.
 */
using System.Collections.Generic;

namespace SLA.KinectLibrary.DTWGestureRecognition
{
	public class Gesture
	{
		public Gesture()
		{
			Frames = new List<Frame>();
		}

		public string Name { get; set; }
		public string Speech { get; set; }
		public List<Frame> Frames { get; set; }
	}
}
