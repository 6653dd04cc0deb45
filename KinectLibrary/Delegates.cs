/*
 * Event signatures for the path from depth and skeleton data through contours and fingertips to
 * gestures.
 */
using System.Collections.Generic;
using Microsoft.Kinect;
using SLA.KinectLibrary.DTWGestureRecognition;

namespace SLA.KinectLibrary
{
	/// <summary>
	/// depthDistanceData holds one depth per pixel, row by row, for width by height pixels.
	/// </summary>
	public delegate void DepthDistanceEventHandler(short[] depthDistanceData, int width, int height);

	public delegate void SkeletonEventHandler(Skeleton skeleton);

	public delegate void ContourReady(IEnumerable<Vector> contourPoints, Pixel[] pixels);

	public delegate void FingertipPoints(IEnumerable<Fingertip> points);

	public delegate void GestureReady(Gesture gesture);

	public delegate void GestureRecorded(Gesture gesture);

	public delegate void GestureNotFound();
}
