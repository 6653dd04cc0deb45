/*
 * Finds fingertips among curve points, using the width-by-height pixel mask.
 */
using System.Collections.Generic;

namespace SLA.KinectLibrary.Fingers
{
	public interface IFingerRecognition
	{
		event FingertipPoints FingertipLocationsReady;

		IEnumerable<Fingertip> FindFingertipLocations(IEnumerable<CurvePoint> curvePoints, Pixel[] pixels, int width, int height);
	}
}
