/*
 * Picks high-curvature points and their neighbour vectors out of contour points.
 */
using System.Collections.Generic;

namespace SLA.KinectLibrary.Curves
{
	public interface ICurveDetection
	{
		IEnumerable<CurvePoint> FindCurves(IEnumerable<Vector> contourPoints);
	}
}
