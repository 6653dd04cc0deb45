using System.Collections.Generic;

namespace SLA.KinectLibrary
{
	public class Frame
	{
		/// <summary>
		/// For the serializer, which fills the lists itself.
		/// </summary>
		public Frame()
		{
			Hands = new List<Hand>();
			Joints = new List<Articulation>();
		}

		public Frame(List<Hand> hands, List<Articulation> joints)
		{
			Hands = hands;
			Joints = joints;
		}

		public List<Hand> Hands { get; set; }
		public List<Articulation> Joints { get; set; }
	}
}
