/*
 * Depth-window mask value; OutOfRange is the default a new array holds.
 */
namespace SLA.KinectLibrary
{
	public enum Pixel
	{
		OutOfRange,
		InRange
	}
}
