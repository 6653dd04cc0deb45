using System.Collections.Generic;

namespace SLA.KinectLibrary.Contour
{
	/// <summary>
	/// Traces the outlines of up to Hand.MaxHands separate in-range regions by Moore-neighbour
	/// tracing. Rows are scanned upwards from 20% above the bottom edge: the first region is the
	/// one met from the left, the second the first other region met from the right. The outlines
	/// are handed on one after the other, synchronously, on the caller's thread.
	/// </summary>
	public class ContourTracking : IContourTracking
	{
		private const int MaxContourPoints = 700;

		// The eight neighbours clockwise on screen (y grows downwards), starting west.
		private static readonly int[] dx = { -1, -1, 0, 1, 1, 1, 0, -1 };
		private static readonly int[] dy = { 0, -1, -1, -1, 0, 1, 1, 1 };

		public event ContourReady ContourDataReady = delegate { };

		public void StartTracking(Pixel[] pixels, int width, int height)
		{
			List<Vector> contour = new List<Vector>();
			bool[] firstRegion = null;
			int startRow = (int)(height * 0.8);

			for (int side = 0; side < Hand.MaxHands; side++)
			{
				int start = FindStart(pixels, width, startRow, side == 1, firstRegion);
				if (start < 0)
					break;

				// The pixel beside the start on the scanning side is out of range.
				contour.AddRange(Trace(pixels, width, height, start % width, start / width, side == 0 ? 0 : 4));
				if (side == 0)
					firstRegion = Fill(pixels, width, height, start);
			}

			ContourDataReady(contour, pixels);
		}

		private static int FindStart(Pixel[] pixels, int width, int startRow, bool fromRight, bool[] exclude)
		{
			for (int y = startRow; y >= 0; y--)
			{
				for (int i = 0; i < width; i++)
				{
					int index = y * width + (fromRight ? width - 1 - i : i);
					if (pixels[index] == Pixel.InRange && (exclude == null || !exclude[index]))
						return index;
				}
			}
			return -1;
		}

		private static bool InRange(Pixel[] pixels, int width, int height, int x, int y)
		{
			return x >= 0 && y >= 0 && x < width && y < height && pixels[y * width + x] == Pixel.InRange;
		}

		/// <summary>
		/// Follows the boundary clockwise from the start until it is about to repeat its first
		/// step, or the outline holds MaxContourPoints points.
		/// </summary>
		private static List<Vector> Trace(Pixel[] pixels, int width, int height, int x, int y, int back)
		{
			List<Vector> points = new List<Vector>();
			int startX = x, startY = y, firstStep = -1;

			while (points.Count < MaxContourPoints)
			{
				int step = -1;
				for (int i = 1; i <= 8 && step < 0; i++)
				{
					int dir = (back + i) % 8;
					if (InRange(pixels, width, height, x + dx[dir], y + dy[dir]))
						step = dir;
				}

				if (points.Count > 0 && x == startX && y == startY && step == firstStep)
					break;
				points.Add(new Vector(x, y, 0));
				if (step < 0)
					break;
				if (firstStep < 0)
					firstStep = step;

				// The neighbour checked just before the step is out of range and adjoins the next
				// pixel: it is where the search around that pixel starts.
				int outX = x + dx[(step + 7) % 8], outY = y + dy[(step + 7) % 8];
				x += dx[step];
				y += dy[step];
				back = 0;
				while (dx[back] != outX - x || dy[back] != outY - y)
					back++;
			}
			return points;
		}

		/// <summary>
		/// The 8-connected in-range region that holds the start pixel.
		/// </summary>
		private static bool[] Fill(Pixel[] pixels, int width, int height, int start)
		{
			bool[] region = new bool[pixels.Length];
			Stack<int> open = new Stack<int>();
			region[start] = true;
			open.Push(start);
			while (open.Count > 0)
			{
				int index = open.Pop();
				for (int dir = 0; dir < 8; dir++)
				{
					int x = index % width + dx[dir], y = index / width + dy[dir];
					if (InRange(pixels, width, height, x, y) && !region[y * width + x])
					{
						region[y * width + x] = true;
						open.Push(y * width + x);
					}
				}
			}
			return region;
		}
	}
}
