namespace SLA.KinectLibrary
{
	/// <summary>
	/// A depth window in millimetres.
	/// </summary>
	public class DistanceThreshold
	{
		public int MinDistance { get; set; }
		public int MaxDistance { get; set; }
	}
}
