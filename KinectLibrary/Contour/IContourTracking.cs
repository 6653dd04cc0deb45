/*
 * StartTracking takes a width-by-height pixel mask, and ContourDataReady delivers the outline
 * points.
 */
namespace SLA.KinectLibrary.Contour
{
	public interface IContourTracking
	{
		event ContourReady ContourDataReady;

		void StartTracking(Pixel[] pixels, int width, int height);
	}
}
