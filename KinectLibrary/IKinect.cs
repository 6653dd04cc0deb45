/*
 * Raises depth and skeleton events, exposes the sensor, and Stop halts it.
 */
using Microsoft.Kinect;

namespace SLA.KinectLibrary
{
	public interface IKinect
	{
		event DepthDistanceEventHandler DepthDistanceUpdated;
		event SkeletonEventHandler SkeletonReady;

		KinectSensor Sensor { get; }

		void Stop();
	}
}
