// Stand-in for the Kinect toolkit's WPF controls (Microsoft.Kinect.Toolkit.Controls). Only what
// SLA's windows use: KinectRegion holds the sensor, KinectTileButton is a plain button whose Label
// is shown when it has no content. Hand cursors and press gestures are not rebuilt.
using System.Windows.Controls;
using System.Windows.Markup;
using Microsoft.Kinect;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/kinect/2013", "Microsoft.Kinect.Toolkit.Controls")]

namespace Microsoft.Kinect.Toolkit.Controls
{
	public class KinectRegion : ContentControl
	{
		public KinectSensor KinectSensor { get; set; }
	}

	public class KinectTileButton : Button
	{
		private object label;

		public object Label
		{
			get { return label; }
			set
			{
				label = value;
				if (Content == null)
					Content = value;
			}
		}
	}
}
