using System.IO;
using System.Xml.Serialization;

namespace SLA.KinectLibrary
{
	public static class ObjectCopier
	{
		/// <summary>
		/// Deep copy through XmlSerializer, which both .NET Framework and .NET have.
		/// </summary>
		public static T Clone<T>(T source)
		{
			XmlSerializer serializer = new XmlSerializer(typeof(T));
			using (MemoryStream stream = new MemoryStream())
			{
				serializer.Serialize(stream, source);
				stream.Position = 0;
				return (T)serializer.Deserialize(stream);
			}
		}
	}
}
