namespace SLA.KinectLibrary
{
	/// <summary>
	/// A point or direction; fingertips and joints are in 640x480 pixels.
	/// </summary>
	public struct Vector
	{
		public Vector(double x, double y, double z)
		{
			X = x;
			Y = y;
			Z = z;
		}

		public double X { get; set; }
		public double Y { get; set; }
		public double Z { get; set; }
	}
}
