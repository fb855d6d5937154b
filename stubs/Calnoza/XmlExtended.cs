// Stand-in for the Calnoza.Utils.IO XML serialisation library (XSerializable,
// XmlExtendedWriter, XmlExtendedReader). Real XML on System.Xml: each value is an element in
// order, objects carry their class name and an id, a reference names an object written
// earlier in the same document, and an absent element reads as the caller's default.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace Calnoza.Utils.IO
{
	/// <summary>Marks a class that the reader may rebuild by its name.</summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class XSerializableAttribute : Attribute
	{
		public XSerializableAttribute() { }
		public XSerializableAttribute(bool inherited) { Inherited = inherited; }
		public bool Inherited { get; }
	}

	public class XmlExtendedWriter : XmlWriter
	{
		private readonly XmlWriter _inner;
		private readonly Dictionary<object, int> _ids = new Dictionary<object, int>(ReferenceComparer.Instance);

		public XmlExtendedWriter(Stream stream, Encoding encoding)
		{
			_inner = XmlWriter.Create(stream, new XmlWriterSettings { Encoding = encoding, Indent = true, CloseOutput = false });
		}

		public string XmlRootName { get; set; } = "Root";
		public string Description { get; set; }

		public void BeginDoc()
		{
			_inner.WriteStartDocument();
			_inner.WriteStartElement(XmlRootName);
			if (Description != null) {
				_inner.WriteAttributeString("description", Description);
			}
		}

		public void EndDoc()
		{
			_inner.WriteEndElement();
			_inner.WriteEndDocument();
		}

		/// <summary>Writes one object as the whole document, its class on the root element.</summary>
		public void WriteRoot(IXmlSerializable obj)
		{
			_inner.WriteStartDocument();
			WriteObject(XmlRootName, obj);
			_inner.WriteEndDocument();
			_inner.Flush();
		}

		public void WriteValue(string name, object value)
		{
			if (value is IXmlSerializable obj) {
				WriteObject(name, obj);
				return;
			}
			_inner.WriteStartElement(name);
			switch (value) {
				case null:
					_inner.WriteAttributeString("null", "1");
					break;
				case Enum e:
					_inner.WriteString(e.ToString());
					break;
				case IFormattable f:
					_inner.WriteString(value is double d ? d.ToString("R", CultureInfo.InvariantCulture) : f.ToString(null, CultureInfo.InvariantCulture));
					break;
				case bool b:
					_inner.WriteString(b ? "true" : "false");
					break;
				default:
					_inner.WriteString(value.ToString());
					break;
			}
			_inner.WriteEndElement();
		}

		/// <summary>A reference to an object written earlier; an object not yet written is written whole.</summary>
		public void WriteObjectRef(string name, object value)
		{
			if (value != null && _ids.TryGetValue(value, out int id)) {
				_inner.WriteStartElement(name);
				_inner.WriteAttributeString("ref", id.ToString(CultureInfo.InvariantCulture));
				_inner.WriteEndElement();
			} else {
				WriteValue(name, value);
			}
		}

		public void WriteList(string name, IEnumerable list)
		{
			_inner.WriteStartElement(name);
			foreach (object item in list) {
				WriteValue("Item", item);
			}
			_inner.WriteEndElement();
		}

		private void WriteObject(string name, IXmlSerializable obj)
		{
			int id = _ids.Count + 1;
			_ids[obj] = id;
			_inner.WriteStartElement(name);
			_inner.WriteAttributeString("class", obj.GetType().FullName);
			_inner.WriteAttributeString("id", id.ToString(CultureInfo.InvariantCulture));
			obj.WriteXml(this);
			_inner.WriteEndElement();
		}

		private class ReferenceComparer : IEqualityComparer<object>
		{
			public static readonly ReferenceComparer Instance = new ReferenceComparer();
			public new bool Equals(object x, object y) => ReferenceEquals(x, y);
			public int GetHashCode(object obj) => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(obj);
		}

		#region XmlWriter members, handed to the underlying writer
		public override WriteState WriteState => _inner.WriteState;
		public override void Flush() => _inner.Flush();
		public override string LookupPrefix(string ns) => _inner.LookupPrefix(ns);
		public override void WriteBase64(byte[] buffer, int index, int count) => _inner.WriteBase64(buffer, index, count);
		public override void WriteCData(string text) => _inner.WriteCData(text);
		public override void WriteCharEntity(char ch) => _inner.WriteCharEntity(ch);
		public override void WriteChars(char[] buffer, int index, int count) => _inner.WriteChars(buffer, index, count);
		public override void WriteComment(string text) => _inner.WriteComment(text);
		public override void WriteDocType(string name, string pubid, string sysid, string subset) => _inner.WriteDocType(name, pubid, sysid, subset);
		public override void WriteEndAttribute() => _inner.WriteEndAttribute();
		public override void WriteEndDocument() => _inner.WriteEndDocument();
		public override void WriteEndElement() => _inner.WriteEndElement();
		public override void WriteEntityRef(string name) => _inner.WriteEntityRef(name);
		public override void WriteFullEndElement() => _inner.WriteFullEndElement();
		public override void WriteProcessingInstruction(string name, string text) => _inner.WriteProcessingInstruction(name, text);
		public override void WriteRaw(char[] buffer, int index, int count) => _inner.WriteRaw(buffer, index, count);
		public override void WriteRaw(string data) => _inner.WriteRaw(data);
		public override void WriteStartAttribute(string prefix, string localName, string ns) => _inner.WriteStartAttribute(prefix, localName, ns);
		public override void WriteStartDocument() => _inner.WriteStartDocument();
		public override void WriteStartDocument(bool standalone) => _inner.WriteStartDocument(standalone);
		public override void WriteStartElement(string prefix, string localName, string ns) => _inner.WriteStartElement(prefix, localName, ns);
		public override void WriteString(string text) => _inner.WriteString(text);
		public override void WriteSurrogateCharEntity(char lowChar, char highChar) => _inner.WriteSurrogateCharEntity(lowChar, highChar);
		public override void WriteWhitespace(string ws) => _inner.WriteWhitespace(ws);
		#endregion
	}

	public class XmlExtendedReader : XmlReader
	{
		private readonly XDocument _doc;
		private readonly XmlReader _inner;
		private readonly Dictionary<string, Type> _classes = new Dictionary<string, Type>();
		private readonly Dictionary<string, object> _objects = new Dictionary<string, object>();
		// The element whose children are being read, and the next child to look at.
		private readonly Stack<Tuple<XElement, int>> _levels = new Stack<Tuple<XElement, int>>();

		public XmlExtendedReader(Stream stream)
		{
			_doc = XDocument.Load(stream);
			_inner = _doc.CreateReader();
		}

		public string XmlRootName { get; set; } = "Root";

		public void AddDefaultClasses(Assembly assembly)
		{
			Type[] types;
			try {
				types = assembly.GetTypes();
			} catch (ReflectionTypeLoadException e) {
				types = e.Types.Where(t => t != null).ToArray();
			}
			foreach (Type t in types.Where(t => t.GetCustomAttributes(typeof(XSerializableAttribute), true).Length > 0)) {
				_classes[t.FullName] = t;
			}
		}

		public void AddDefaultClasses(Func<Assembly, bool> predicate)
		{
			foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies().Where(predicate)) {
				AddDefaultClasses(asm);
			}
		}

		public void BeginDoc()
		{
			CheckRoot();
			_levels.Push(Tuple.Create(_doc.Root, 0));
		}

		public void EndDoc()
		{
			_levels.Pop();
		}

		/// <summary>Reads a document written by WriteRoot.</summary>
		public object ReadRoot()
		{
			CheckRoot();
			return Build(_doc.Root);
		}

		private void CheckRoot()
		{
			if (_doc.Root == null || _doc.Root.Name.LocalName != XmlRootName) {
				throw new XmlException($"Expected document root '{XmlRootName}', found '{_doc.Root?.Name.LocalName}'");
			}
		}

		/// <summary>The next element of that name at the current level, or null when there is none.</summary>
		private XElement Next(string name)
		{
			var level = _levels.Peek();
			List<XElement> children = level.Item1.Elements().ToList();
			for (int i = level.Item2; i < children.Count; i++) {
				if (children[i].Name.LocalName == name) {
					_levels.Pop();
					_levels.Push(Tuple.Create(level.Item1, i + 1));
					return children[i];
				}
			}
			return null;
		}

		private string Text(string name) => ReadString(name, null);

		public string ReadString(string name) => ReadString(name, null);
		public string ReadString(string name, string defValue)
		{
			XElement e = Next(name);
			if (e == null) {
				return defValue;
			}
			return e.Attribute("null") != null ? null : e.Value;
		}

		public double ReadDouble(string name) => ReadDouble(name, 0.0);
		public double ReadDouble(string name, double defValue) => ReadNullableDouble(name) ?? defValue;

		public double? ReadNullableDouble(string name)
		{
			string s = Text(name);
			return s == null ? (double?)null : double.Parse(s, CultureInfo.InvariantCulture);
		}

		public int ReadInt(string name) => ReadInt(name, 0);
		public int ReadInt(string name, int defValue)
		{
			string s = Text(name);
			return s == null ? defValue : int.Parse(s, CultureInfo.InvariantCulture);
		}

		public bool ReadBool(string name, bool defValue)
		{
			string s = Text(name);
			return s == null ? defValue : XmlConvert.ToBoolean(s);
		}

		/// <summary>An absent element gives the enum's zero value.</summary>
		public object ReadEnum(string name, Type enumType)
		{
			string s = Text(name);
			return s == null ? Enum.ToObject(enumType, 0) : Enum.Parse(enumType, s);
		}

		public object ReadObjectValue(string name)
		{
			XElement e = Next(name);
			return e == null ? null : Build(e);
		}

		/// <summary>Adds the list's items to the given list.</summary>
		public void ReadList(string name, IList list)
		{
			XElement e = Next(name);
			if (e == null) {
				return;
			}
			foreach (XElement item in e.Elements()) {
				list.Add(Build(item));
			}
		}

		private object Build(XElement e)
		{
			if (e.Attribute("null") != null) {
				return null;
			}
			XAttribute reference = e.Attribute("ref");
			if (reference != null) {
				if (!_objects.TryGetValue(reference.Value, out object known)) {
					throw new XmlException($"Element '{e.Name}' refers to object {reference.Value}, which the document has not read");
				}
				return known;
			}
			string className = (string)e.Attribute("class");
			if (className == null) {
				return e.Value;
			}
			if (!_classes.TryGetValue(className, out Type type)) {
				throw new XmlException($"Class '{className}' is not registered with the reader");
			}
			var obj = (IXmlSerializable)Activator.CreateInstance(type, true);
			_objects[(string)e.Attribute("id")] = obj;
			_levels.Push(Tuple.Create(e, 0));
			try {
				obj.ReadXml(this);
			} finally {
				_levels.Pop();
			}
			return obj;
		}

		#region XmlReader members, handed to a reader over the loaded document
		public override int AttributeCount => _inner.AttributeCount;
		public override string BaseURI => _inner.BaseURI;
		public override int Depth => _inner.Depth;
		public override bool EOF => _inner.EOF;
		public override bool IsEmptyElement => _inner.IsEmptyElement;
		public override string LocalName => _inner.LocalName;
		public override string NamespaceURI => _inner.NamespaceURI;
		public override XmlNameTable NameTable => _inner.NameTable;
		public override XmlNodeType NodeType => _inner.NodeType;
		public override string Prefix => _inner.Prefix;
		public override ReadState ReadState => _inner.ReadState;
		public override string Value => _inner.Value;
		public override string GetAttribute(int i) => _inner.GetAttribute(i);
		public override string GetAttribute(string name) => _inner.GetAttribute(name);
		public override string GetAttribute(string name, string namespaceURI) => _inner.GetAttribute(name, namespaceURI);
		public override string LookupNamespace(string prefix) => _inner.LookupNamespace(prefix);
		public override bool MoveToAttribute(string name) => _inner.MoveToAttribute(name);
		public override bool MoveToAttribute(string name, string ns) => _inner.MoveToAttribute(name, ns);
		public override bool MoveToElement() => _inner.MoveToElement();
		public override bool MoveToFirstAttribute() => _inner.MoveToFirstAttribute();
		public override bool MoveToNextAttribute() => _inner.MoveToNextAttribute();
		public override bool Read() => _inner.Read();
		public override bool ReadAttributeValue() => _inner.ReadAttributeValue();
		public override void ResolveEntity() => _inner.ResolveEntity();
		#endregion
	}
}
