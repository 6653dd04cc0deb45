using System.Collections.Generic;
using Xunit;

namespace SLA.KinectLibrary.Tests
{
	/// <summary>
	/// The autoscan as MainWindow runs it: one call per frame, the window handed back each time,
	/// starting at 800 to 950 with the sensor range 800 to 4000.
	/// </summary>
	public class DistanceScannerTests
	{
		private static List<DistanceThreshold> Scan(DistanceScanner scanner, System.Func<DistanceThreshold, int> fingersSeen)
		{
			DistanceThreshold window = new DistanceThreshold { MinDistance = 800, MaxDistance = 950 };
			List<DistanceThreshold> windows = new List<DistanceThreshold> { window };
			bool finished = false;
			while (!finished && windows.Count < 100)
			{
				DistanceThreshold next;
				finished = scanner.TwoHandScan(fingersSeen(window), window, out next);
				window = next;
				windows.Add(window);
			}
			Assert.True(finished);
			return windows;
		}

		/// <summary>
		/// Five fingers for each hand whose depth lies inside the window.
		/// </summary>
		private static System.Func<DistanceThreshold, int> Hands(params int[] depths)
		{
			return w =>
			{
				int fingers = 0;
				foreach (int depth in depths)
					if (w.MinDistance < depth && depth < w.MaxDistance)
						fingers += 5;
				return fingers;
			};
		}

		[Fact]
		public void TwoHandsAtDifferentDepthsGiveOneWindowHoldingBoth()
		{
			DistanceScanner scanner = new DistanceScanner(new DistanceThreshold { MinDistance = 800, MaxDistance = 4000 });
			List<DistanceThreshold> windows = Scan(scanner, Hands(1000, 1400));
			DistanceThreshold result = windows[windows.Count - 1];

			Assert.Equal(875, result.MinDistance);
			Assert.Equal(1475, result.MaxDistance);
			Assert.Equal(150, windows[1].MaxDistance - windows[1].MinDistance);
			Assert.Equal(875, windows[1].MinDistance);

			// Both hands within one window finish there; a new scan starts from the nearer window.
			windows = Scan(scanner, Hands(1000, 1050));
			Assert.Equal(875, windows[windows.Count - 1].MinDistance);
			Assert.Equal(1100, windows[windows.Count - 1].MaxDistance);
		}

		[Fact]
		public void NoHandsFinishWithTheDefaultWindowPastTheRange()
		{
			DistanceScanner scanner = new DistanceScanner(new DistanceThreshold { MinDistance = 800, MaxDistance = 4000 });
			List<DistanceThreshold> windows = Scan(scanner, Hands(5000));
			DistanceThreshold result = windows[windows.Count - 1];

			Assert.True(windows[windows.Count - 2].MaxDistance <= 4000);
			Assert.Equal(800, result.MinDistance);
			Assert.Equal(950, result.MaxDistance);
		}
	}
}
