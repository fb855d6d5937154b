using System.IO;
using System.Text;
using Calnoza.Utils.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Galmevo.CommonDesign.Tests
{
	/// <summary>Writes an object into a document as the host program's files hold it, and reads it back.</summary>
	internal static class TestXml
	{
		public static T RoundTrip<T>(T value)
		{
			var stream = new MemoryStream();
			var writer = new XmlExtendedWriter(stream, Encoding.UTF8);
			writer.BeginDoc();
			writer.WriteValue("Value", value);
			writer.EndDoc();
			writer.Flush();
			stream.Position = 0;
			var reader = new XmlExtendedReader(stream);
			reader.AddDefaultClasses(typeof(T).Assembly);
			reader.AddDefaultClasses(typeof(Galmevo.RMLibrary.ExplResource).Assembly);
			reader.BeginDoc();
			var result = (T)reader.ReadObjectValue("Value");
			reader.EndDoc();
			return result;
		}
	}
}
