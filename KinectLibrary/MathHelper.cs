using System;

namespace SLA.KinectLibrary
{
	public static class MathHelper
	{
		/// <summary>
		/// Euclidean distance between (x1, y1) and (x2, y2); note the order of the arguments.
		/// </summary>
		public static double GetDistance(double x1, double x2, double y1, double y2)
		{
			return Math.Sqrt((x1 - x2) * (x1 - x2) + (y1 - y2) * (y1 - y2));
		}
	}
}
