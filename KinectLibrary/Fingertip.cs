/*
 * One fingertip position; a missing finger holds Hand.FingerNotFound.
 */
namespace SLA.KinectLibrary
{
	public class Fingertip
	{
		public Vector Position { get; set; }
	}
}
