namespace SLA.KinectLibrary
{
	/// <summary>
	/// A contour point of high curvature, with the vectors from it to its k-th neighbours before
	/// and after it on the contour.
	/// </summary>
	public class CurvePoint
	{
		public Vector Point { get; set; }
		public Vector PreviousVector { get; set; }
		public Vector NextVector { get; set; }
	}
}
