using Microsoft.Kinect;

namespace SLA.KinectLibrary
{
	/// <summary>
	/// A skeleton joint as kept in frames and gesture files.
	/// </summary>
	public class Articulation
	{
		public JointType JointType { get; set; }
		public Vector Position { get; set; }

		public static Articulation ConvertFromJoint(Joint joint)
		{
			return new Articulation { JointType = joint.JointType, Position = new Vector(joint.Position.X, joint.Position.Y, joint.Position.Z) };
		}
	}
}
