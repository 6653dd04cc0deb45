namespace SLA.KinectLibrary
{
	public class RangeFinder
	{
		/// <summary>
		/// Marks each pixel whose depth lies strictly between min and max, in millimetres.
		/// </summary>
		public Pixel[] PixelsInRange(short[] depthDistanceData, int minDistance, int maxDistance)
		{
			Pixel[] pixels = new Pixel[depthDistanceData.Length];
			for (int i = 0; i < depthDistanceData.Length; i++)
			{
				if (depthDistanceData[i] > minDistance && depthDistanceData[i] < maxDistance)
					pixels[i] = Pixel.InRange;
			}
			return pixels;
		}

		/// <summary>
		/// A position outside the image is not in range.
		/// </summary>
		public bool PixelInRange(Vector position, int width, int height, Pixel[] pixels)
		{
			int x = (int)System.Math.Round(position.X);
			int y = (int)System.Math.Round(position.Y);
			return x >= 0 && y >= 0 && x < width && y < height && pixels[y * width + x] == Pixel.InRange;
		}
	}
}
