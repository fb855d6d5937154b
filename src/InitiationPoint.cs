using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

using Calnoza.Utils.IO;
using Galmevo.RMLibrary;

namespace Galmevo.CommonDesign
{
	/// <summary>An initiator (with an optional primer) at the top, middle or bottom of a deck.</summary>
	[XSerializable]
	public class InitiationPoint : IXmlSerializable
	{
		private InitiationPoint()
		{
		}

		public InitiationPoint(RMISSelector selector, InitPointPosition position)
		{
			Selector = selector;
			Position = position;
		}

		public HoleLoading Loading { get; internal set; }
		public RMISSelector Selector { get; set; }
		public InitPointPosition Position { get; set; }
		public ExplResource Primer { get; set; }
		public int PrimerCount { get; set; }
		public int DeckInx { get; set; }
		/// <summary>The index of the lead length chosen from the selector's lengths, -1 for none.</summary>
		public int ISLengthInx { get; set; } = -1;
		/// <summary>The programmed delay of an electronic initiator, in ms.</summary>
		public double ProgramTime { get; set; } = ISResource.EBS_UNDEF_TIME;

		/// <summary>The depth of the point, from its deck and its position in it.</summary>
		public double Depth
		{
			get {
				HoleLoadingDeck deck = Loading.Decks[DeckInx];
				switch (Position) {
					case InitPointPosition.Top: return deck.DeckStart;
					case InitPointPosition.Middle: return deck.DeckCentre;
					default: return deck.DeckEnd;
				}
			}
		}

		/// <summary>The bottom of the nearest upline deck above the point, or 0 when there is none.</summary>
		public double GetNearestUpline()
		{
			HoleLoadingDeck upline = Loading.Decks.Take(DeckInx).LastOrDefault(d => d.Upline);
			return upline?.DeckEnd ?? 0;
		}

		internal InitiationPoint Copy(HoleLoading owner)
		{
			var copy = (InitiationPoint)MemberwiseClone();
			copy.Loading = owner;
			return copy;
		}

		#region IXmlSerializable Members
		public XmlSchema GetSchema()
		{
			return null;
		}

		public void ReadXml(XmlReader reader)
		{
			var xr = (XmlExtendedReader)reader;
			Selector = (RMISSelector)xr.ReadObjectValue("Selector");
			Position = (InitPointPosition)xr.ReadEnum("Position", typeof(InitPointPosition));
			DeckInx = xr.ReadInt("DeckInx", 0);
			Primer = (ExplResource)xr.ReadObjectValue("Primer");
			PrimerCount = xr.ReadInt("PrimerCount", 0);
			ISLengthInx = xr.ReadInt("ISLengthInx", -1);
			ProgramTime = xr.ReadDouble("ProgramTime", ISResource.EBS_UNDEF_TIME);
		}

		public void WriteXml(XmlWriter writer)
		{
			var xw = (XmlExtendedWriter)writer;
			xw.WriteObjectRef("Selector", Selector);
			xw.WriteValue("Position", Position);
			xw.WriteValue("DeckInx", DeckInx);
			xw.WriteObjectRef("Primer", Primer);
			xw.WriteValue("PrimerCount", PrimerCount);
			xw.WriteValue("ISLengthInx", ISLengthInx);
			xw.WriteValue("ProgramTime", ProgramTime);
		}
		#endregion
	}
}
