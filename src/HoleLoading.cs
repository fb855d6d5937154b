using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

using Calnoza.Utils.IO;
using Galmevo.RMLibrary;

namespace Galmevo.CommonDesign
{
	/// <summary>
	/// The charge loading of a hole: its decks from the collar down, each with its product, and
	/// the initiation points in them. Depths are in metres from the collar, the diameter in mm.
	/// </summary>
	[XSerializable]
	public class HoleLoading : IXmlSerializable, ICloneable
	{
		private List<HoleLoadingDeck> _Decks = new List<HoleLoadingDeck>();
		private List<InitiationPoint> _InitPoints = new List<InitiationPoint>();
		private double _Length;

		/// <summary>A new loading holds one deck of air over its whole length.</summary>
		public HoleLoading()
		{
			_Decks.Add(new HoleLoadingDeck(this));
		}

		public List<HoleLoadingDeck> Decks => _Decks;
		public int NumDecks => _Decks.Count;
		public List<InitiationPoint> InitPoints => _InitPoints;

		public double Diameter { get; set; }
		/// <summary>The depth of grade (the floor) along the hole.</summary>
		public double Grade { get; set; }
		public double? GradeRL { get; set; }
		public HoleLoadingType LoadingType { get; set; }
		public string TemplateName { get; set; }
		public string AltTemplateName { get; set; }
		public int FirstIntercept { get; set; }
		public bool MwdRulesApplied { get; set; }
		public bool SdobRulesApplied { get; set; }
		public bool NonCosmosRuleApplied { get; set; }
		/// <summary>True when the decks do not agree with the hole they were loaded into.</summary>
		public bool Inconsistent { get; set; }
		/// <summary>The cord traced up the hole from its uplines, or null when there is none.</summary>
		public RMISSelector CordTracing { get; set; }

		/// <summary>True when the decks were loaded for the strata the hole crosses.</summary>
		public bool IsStrataLoading { get; private set; }

		/// <summary>
		/// The loaded length. Setting it lengthens the bottom deck, or shortens the decks from
		/// the bottom up.
		/// </summary>
		public double Length
		{
			get { return _Length; }
			set {
				if (_Decks.Count == 0) {
					_Decks.Add(new HoleLoadingDeck(this));
				}
				double diff = value - _Decks.Sum(d => d.LengthValue);
				if (diff >= 0) {
					_Decks[_Decks.Count - 1].LengthValue += diff;
				} else {
					for (int i = _Decks.Count - 1; i >= 0 && diff < 0; i--) {
						double take = Math.Min(_Decks[i].LengthValue, -diff);
						_Decks[i].LengthValue -= take;
						diff += take;
					}
				}
				UpdatePositions();
			}
		}

		/// <summary>Inserts a new, empty deck of air at index and returns it.</summary>
		public HoleLoadingDeck AddDeck(int index, HoleDeckType deckType)
		{
			var deck = new HoleLoadingDeck(this);
			_Decks.Insert(index, deck);
			foreach (var pt in _InitPoints.Where(p => p.DeckInx >= index)) {
				pt.DeckInx++;
			}
			UpdatePositions();
			return deck;
		}

		public void AddInitPt(InitiationPoint point, int deckIndex)
		{
			point.Loading = this;
			point.DeckInx = deckIndex;
			_InitPoints.Add(point);
		}

		public IEnumerable<InitiationPoint> InitPointsByDepth()
		{
			return _InitPoints.OrderBy(p => p.Depth).ToList();
		}

		/// <summary>Lays the decks end to end from the collar; the loaded length is where the last one ends.</summary>
		public void UpdatePositions()
		{
			double depth = 0;
			foreach (var deck in _Decks) {
				deck.Loading = this;
				deck.DeckStart = depth;
				depth += deck.LengthValue;
			}
			_Length = depth;
		}

		/// <summary>Updates the positions, then every deck's weight and item count.</summary>
		public void UpdateLoading()
		{
			UpdatePositions();
			foreach (var deck in _Decks) {
				deck.UpdateDeckWeightNitems();
			}
		}

		/// <summary>Removes every deck and initiation point; the loading is then 0 long.</summary>
		public void Clear()
		{
			_Decks.Clear();
			_InitPoints.Clear();
			_Length = 0;
		}

		/// <summary>Leaves one deck of air over the whole length.</summary>
		public void EmptyHole()
		{
			double length = _Length;
			Clear();
			_Decks.Add(new HoleLoadingDeck(this) { LengthValue = length });
			UpdateLoading();
		}

		/// <summary>Cuts the loading off at a depth: decks below go with their initiation points.</summary>
		public void Truncate(double length)
		{
			UpdatePositions();
			int keep = _Decks.FindIndex(d => d.DeckEnd >= length - 1e-9) + 1;
			if (keep <= 0) {
				return;
			}
			_Decks.RemoveRange(keep, _Decks.Count - keep);
			_InitPoints.RemoveAll(p => p.DeckInx >= keep);
			_Decks[keep - 1].LengthValue = Math.Max(0, length - _Decks[keep - 1].DeckStart);
			UpdateLoading();
		}

		/// <summary>Adds a deck of the backfill product (by RID) below the loading.</summary>
		public void AddBackfill(double length, string backfillRID)
		{
			if (length <= 0) {
				return;
			}
			var deck = new HoleLoadingDeck(this) { LengthValue = length };
			deck.Explosive = BlastContext.Context?.Resources.GetResource(backfillRID) as ExplResource;
			_Decks.Add(deck);
			UpdateLoading();
		}

		/// <summary>
		/// Joins neighbouring decks of the same product (and, unless ignoreStrata, the same
		/// stratum) into one.
		/// </summary>
		public void ConcatenateDecks(bool ignoreStrata)
		{
			for (int i = _Decks.Count - 1; i > 0; i--) {
				HoleLoadingDeck upper = _Decks[i - 1], lower = _Decks[i];
				if (upper.Explosive.RID == lower.Explosive.RID && (ignoreStrata || upper.Strata == lower.Strata)) {
					JoinDeck(i, i - 1);
				}
			}
			UpdateLoading();
		}

		/// <summary>Gives decks shorter than the minimum to the deck above (the top one to the deck below).</summary>
		public void RemoveShortDecks(double minLength)
		{
			for (int i = _Decks.Count - 1; i >= 0 && _Decks.Count > 1; i--) {
				if (_Decks[i].LengthValue < minLength) {
					JoinDeck(i, i == 0 ? 1 : i - 1);
				}
			}
			UpdateLoading();
		}

		/// <summary>Adds deck index's length to deck into and removes it; its initiation points follow.</summary>
		private void JoinDeck(int index, int into)
		{
			_Decks[into].LengthValue += _Decks[index].LengthValue;
			_Decks.RemoveAt(index);
			foreach (var pt in _InitPoints) {
				if (pt.DeckInx == index) {
					pt.DeckInx = into > index ? into - 1 : into;
				} else if (pt.DeckInx > index) {
					pt.DeckInx--;
				}
			}
		}

		/// <summary>Marks the loading inconsistent when a deck is outside its fixed length limits.</summary>
		public void ConfirmLimits()
		{
			Inconsistent = _Decks.Any(d => d.MinLimit > 0 && d.LengthValue < d.MinLimit - 1e-6 || d.MaxLimit > 0 && d.LengthValue > d.MaxLimit + 1e-6);
		}

		public void SetIsStrataLoading()
		{
			IsStrataLoading = _Decks.Any(d => d.Strata > 0);
		}

		/// <summary>
		/// Splits a deck by the hole's drilling profile: along the deck, the profile value picks
		/// the alternative whose range it falls in (from its value up to the next one's; below
		/// the lowest, the lowest if its condition is less-than, else the deck's own product).
		/// A change of pick must last the set's TriggerDist, and each new deck the longer of the
		/// set's MinDeckLength and minDeckLength, or it stays with the deck above. A non-explosive
		/// deck is left as it is.
		/// </summary>
		public void ApplyMWDRules(Classes.MwdProfileAlternative profileRule, ILoadingRulesHoleData dataSource, HoleLoadingDeck deck, double minDeckLength)
		{
			const double step = 0.01;
			profileRule.Reorder();
			List<Classes.ProfileAlternate> alternates = profileRule.AlternateRuleLoadings;
			if (alternates.Count == 0 || deck.Length <= 0 || deck.IsNonExplosive) {
				return;
			}

			ExplResource Pick(double value)
			{
				Classes.ProfileAlternate pick = alternates.LastOrDefault(a => value >= a.ProfileValue);
				if (pick == null && alternates[0].Condition == RuleCondition.rcLessThan) {
					pick = alternates[0];
				}
				return pick?.Explosive ?? deck.Explosive;
			}

			// Runs of one pick along the deck, as [start, end, product].
			var runs = new List<Tuple<double, double, ExplResource>>();
			for (double depth = deck.DeckStart; depth < deck.DeckEnd - 1e-9; depth += step) {
				double end = Math.Min(depth + step, deck.DeckEnd);
				ExplResource product = Pick(dataSource.GetProfile((depth + end) / 2));
				if (runs.Count > 0 && runs[runs.Count - 1].Item3 == product) {
					runs[runs.Count - 1] = Tuple.Create(runs[runs.Count - 1].Item1, end, product);
				} else {
					runs.Add(Tuple.Create(depth, end, product));
				}
			}

			void MergeShort(double shortest)
			{
				for (int i = 0; i < runs.Count && runs.Count > 1; i++) {
					if (runs[i].Item2 - runs[i].Item1 < shortest - 1e-9) {
						int into = i == 0 ? 1 : i - 1;
						double start = Math.Min(runs[i].Item1, runs[into].Item1), end = Math.Max(runs[i].Item2, runs[into].Item2);
						runs[into] = Tuple.Create(start, end, runs[into].Item3);
						runs.RemoveAt(i);
						for (int j = runs.Count - 1; j > 0; j--) {
							if (runs[j].Item3 == runs[j - 1].Item3) {
								runs[j - 1] = Tuple.Create(runs[j - 1].Item1, runs[j].Item2, runs[j].Item3);
								runs.RemoveAt(j);
							}
						}
						i = -1;
					}
				}
			}
			MergeShort(profileRule.TriggerDist);
			MergeShort(Math.Max(profileRule.MinDeckLength, minDeckLength));

			int index = _Decks.IndexOf(deck);
			// The points are moved while the split deck still stands, so each one's depth is read from it.
			foreach (var pt in _InitPoints) {
				if (pt.DeckInx > index) {
					pt.DeckInx += runs.Count - 1;
				} else if (pt.DeckInx == index) {
					double depth = pt.Depth;
					int run = runs.FindIndex(r => depth <= r.Item2 + 1e-9);
					pt.DeckInx = index + (run < 0 ? runs.Count - 1 : run);
				}
			}
			_Decks.RemoveAt(index);
			_Decks.InsertRange(index, runs.Select(r => {
				HoleLoadingDeck part = deck.Copy(this);
				part.Explosive = r.Item3;
				part.LengthValue = r.Item2 - r.Item1;
				return part;
			}));
			UpdateLoading();
		}

		/// <summary>
		/// Finds the stemming length over a column of that diameter (mm) and density (g/cc) at
		/// which the scaled depth of burial of its top ten charge diameters,
		/// (stemming + 5 diameters) / (their mass)^(1/3), equals the target. False when that
		/// length lies outside 0 to stemLength.
		/// </summary>
		public static bool SolveScaledDepth(double stemLength, double sdobTarget, double diameter, double density, out double stemTop)
		{
			double d = diameter / 1000.0;
			double mass = Math.PI * d * d / 4 * (10 * d) * density * 1000;
			stemTop = sdobTarget * Math.Pow(mass, 1.0 / 3.0) - 5 * d;
			return mass > 0 && stemTop >= 0 && stemTop <= stemLength;
		}

		/// <summary>Makes this loading a copy of another: its own decks and points, sharing the resources.</summary>
		public void AssignData(HoleLoading source)
		{
			_Decks = source._Decks.Select(d => d.Copy(this)).ToList();
			_InitPoints = source._InitPoints.Select(p => p.Copy(this)).ToList();
			Diameter = source.Diameter;
			Grade = source.Grade;
			GradeRL = source.GradeRL;
			LoadingType = source.LoadingType;
			TemplateName = source.TemplateName;
			AltTemplateName = source.AltTemplateName;
			FirstIntercept = source.FirstIntercept;
			MwdRulesApplied = source.MwdRulesApplied;
			SdobRulesApplied = source.SdobRulesApplied;
			NonCosmosRuleApplied = source.NonCosmosRuleApplied;
			Inconsistent = source.Inconsistent;
			CordTracing = source.CordTracing;
			UpdateLoading();
		}

		public object Clone()
		{
			var clone = new HoleLoading();
			clone.AssignData(this);
			return clone;
		}

		/// <summary>Points the products and selectors at those of another resource manager.</summary>
		public void SetNewManager(RMSelectorMgr mgr)
		{
			foreach (var deck in _Decks) {
				deck.Explosive = (ExplResource)mgr.GetResource(deck.Explosive) ?? deck.Explosive;
			}
			foreach (var pt in _InitPoints) {
				if (pt.Selector != null) {
					pt.Selector = mgr.GetSelector(pt.Selector.RID, true);
				}
				pt.Primer = (ExplResource)mgr.GetResource(pt.Primer) ?? pt.Primer;
			}
			if (CordTracing != null) {
				CordTracing = mgr.GetSelector(CordTracing.RID, true);
			}
		}

		#region IXmlSerializable Members
		public XmlSchema GetSchema()
		{
			return null;
		}

		public void ReadXml(XmlReader reader)
		{
			var xr = (XmlExtendedReader)reader;
			Diameter = xr.ReadDouble("Diameter", 0);
			Grade = xr.ReadDouble("Grade", 0);
			GradeRL = xr.ReadNullableDouble("GradeRL");
			LoadingType = (HoleLoadingType)xr.ReadEnum("LoadingType", typeof(HoleLoadingType));
			TemplateName = xr.ReadString("TemplateName", null);
			AltTemplateName = xr.ReadString("AltTemplateName", null);
			FirstIntercept = xr.ReadInt("FirstIntercept", 0);
			MwdRulesApplied = xr.ReadBool("MwdRulesApplied", false);
			SdobRulesApplied = xr.ReadBool("SdobRulesApplied", false);
			NonCosmosRuleApplied = xr.ReadBool("NonCosmosRuleApplied", false);
			Inconsistent = xr.ReadBool("Inconsistent", false);
			CordTracing = (RMISSelector)xr.ReadObjectValue("CordTracing");
			_Decks.Clear();
			xr.ReadList("Decks", _Decks);
			if (_Decks.Count == 0) {
				_Decks.Add(new HoleLoadingDeck(this));
			}
			_InitPoints.Clear();
			xr.ReadList("InitPoints", _InitPoints);
			_InitPoints.ForEach(p => p.Loading = this);
			UpdateLoading();
		}

		public void WriteXml(XmlWriter writer)
		{
			var xw = (XmlExtendedWriter)writer;
			xw.WriteValue("Diameter", Diameter);
			xw.WriteValue("Grade", Grade);
			xw.WriteValue("GradeRL", GradeRL);
			xw.WriteValue("LoadingType", LoadingType);
			xw.WriteValue("TemplateName", TemplateName);
			xw.WriteValue("AltTemplateName", AltTemplateName);
			xw.WriteValue("FirstIntercept", FirstIntercept);
			xw.WriteValue("MwdRulesApplied", MwdRulesApplied);
			xw.WriteValue("SdobRulesApplied", SdobRulesApplied);
			xw.WriteValue("NonCosmosRuleApplied", NonCosmosRuleApplied);
			xw.WriteValue("Inconsistent", Inconsistent);
			xw.WriteObjectRef("CordTracing", CordTracing);
			xw.WriteList("Decks", _Decks);
			xw.WriteList("InitPoints", _InitPoints);
		}
		#endregion
	}

	/// <summary>One deck of a loading: a length of one product.</summary>
	[XSerializable]
	public class HoleLoadingDeck : IXmlSerializable
	{
		private ExplResource _Explosive;

		/// <summary>For the XML reader; the loading sets itself as owner.</summary>
		private HoleLoadingDeck()
		{
			_Explosive = AirResource();
		}

		public HoleLoadingDeck(HoleLoading loading) : this()
		{
			Loading = loading;
		}

		private static ExplResource AirResource()
		{
			return BlastContext.Context?.Resources.GetAirResource() ?? new ExplResource { RID = ExplResource.RID_AIR, Name = "Air", Abbrev = "Air" };
		}

		public HoleLoading Loading { get; internal set; }

		/// <summary>The deck's product; never null, a deck given none holds air.</summary>
		public ExplResource Explosive
		{
			get { return _Explosive; }
			set { _Explosive = value ?? AirResource(); }
		}

		internal double LengthValue { get; set; }

		/// <summary>
		/// Setting the length keeps the loading's total: the bottom deck (or, for the bottom
		/// deck itself, the one above) gives or takes the difference.
		/// </summary>
		public double Length
		{
			get { return LengthValue; }
			set {
				int index = Loading.Decks.IndexOf(this);
				int other = index == Loading.NumDecks - 1 ? index - 1 : Loading.NumDecks - 1;
				if (other >= 0) {
					HoleLoadingDeck absorber = Loading.Decks[other];
					value = Math.Max(0, Math.Min(value, LengthValue + absorber.LengthValue));
					absorber.LengthValue += LengthValue - value;
				}
				LengthValue = value;
				Loading.UpdatePositions();
			}
		}

		/// <summary>Sets this deck's length alone; the caller updates the positions.</summary>
		public double LengthSetter
		{
			set { LengthValue = value; }
		}

		public double DeckStart { get; internal set; }
		public double DeckEnd => DeckStart + LengthValue;
		public double DeckCentre => DeckStart + LengthValue / 2;

		/// <summary>A template deck that stretches or shrinks to fit the hole.</summary>
		public bool Variable { get; set; }
		/// <summary>True when the limits were set automatically, not by the user.</summary>
		public bool AutoLimit { get; set; }
		/// <summary>True when the deck's length was adjusted to reach its target powder factor.</summary>
		public bool PFAdjusted { get; set; }
		public double TargetPF { get; set; }
		/// <summary>The product is loaded decoupled (smaller than the hole) in this deck.</summary>
		public bool Decoupled { get; set; }
		/// <summary>A gas bag or similar separator between two decks of the same product.</summary>
		public bool IsPillow { get; set; }
		/// <summary>The traced cord runs up through this deck.</summary>
		public bool Upline { get; set; }
		/// <summary>For an actual loading, the properties whose values were entered.</summary>
		public DeckProperties ActualsEnteredForProperties { get; set; }
		/// <summary>For an actual loading, true when the deck was loaded by the measuring system but not measured.</summary>
		public bool? CosmosLoadedNotMeasured { get; set; }

		/// <summary>The stratum (1-based intercept) the deck was loaded for.</summary>
		public int Strata { get; set; }

		public double Density => _Explosive.Density;
		public double Weight { get; private set; }
		public int RoundedNItems { get; private set; }
		/// <summary>The length of the column before its gassing expands it.</summary>
		public double UngassedLength { get; set; }

		/// <summary>Limit codes: above 0 a length, -1 none, -2 the deck length, -3 a percentage.</summary>
		public double MinLimit { get; set; } = -1;
		public double MaxLimit { get; set; } = -1;
		public double MinLimitPC { get; set; }
		public double MaxLimitPC { get; set; }

		public bool IsStemming => _Explosive.Stemming;
		public bool IsNonExplosive => _Explosive.Stemming || _Explosive.RID == ExplResource.RID_AIR;

		/// <summary>
		/// Weight of bulk product is pi * d^2 * rho / 4000 per metre (d in mm, rho in g/cc);
		/// packaged product comes in whole items of its pack weight.
		/// </summary>
		public void UpdateDeckWeightNitems()
		{
			double bulk = Math.PI * Math.Pow(Loading.Diameter, 2) * Density / 4000 * LengthValue;
			if (_Explosive.Packaged && _Explosive.PackWght > 0) {
				RoundedNItems = (int)Math.Round(bulk / _Explosive.PackWght);
				Weight = RoundedNItems * _Explosive.PackWght;
			} else {
				RoundedNItems = 0;
				Weight = bulk;
			}
		}

		internal HoleLoadingDeck Copy(HoleLoading owner)
		{
			var copy = (HoleLoadingDeck)MemberwiseClone();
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
			Explosive = (ExplResource)xr.ReadObjectValue("Expl");
			LengthValue = xr.ReadDouble("Length", 0);
			Strata = xr.ReadInt("Strata", 0);
			Variable = xr.ReadBool("Variable", false);
			AutoLimit = xr.ReadBool("AutoLimit", false);
			PFAdjusted = xr.ReadBool("PFAdjusted", false);
			TargetPF = xr.ReadDouble("TargetPF", 0);
			Decoupled = xr.ReadBool("Decoupled", false);
			IsPillow = xr.ReadBool("IsPillow", false);
			Upline = xr.ReadBool("Upline", false);
			UngassedLength = xr.ReadDouble("UngassedLength", 0);
			MinLimit = xr.ReadDouble("MinLimit", -1);
			MaxLimit = xr.ReadDouble("MaxLimit", -1);
			MinLimitPC = xr.ReadDouble("MinLimitPC", 0);
			MaxLimitPC = xr.ReadDouble("MaxLimitPC", 0);
		}

		public void WriteXml(XmlWriter writer)
		{
			var xw = (XmlExtendedWriter)writer;
			xw.WriteObjectRef("Expl", _Explosive);
			xw.WriteValue("Length", LengthValue);
			xw.WriteValue("Strata", Strata);
			xw.WriteValue("Variable", Variable);
			xw.WriteValue("AutoLimit", AutoLimit);
			xw.WriteValue("PFAdjusted", PFAdjusted);
			xw.WriteValue("TargetPF", TargetPF);
			xw.WriteValue("Decoupled", Decoupled);
			xw.WriteValue("IsPillow", IsPillow);
			xw.WriteValue("Upline", Upline);
			xw.WriteValue("UngassedLength", UngassedLength);
			xw.WriteValue("MinLimit", MinLimit);
			xw.WriteValue("MaxLimit", MaxLimit);
			xw.WriteValue("MinLimitPC", MinLimitPC);
			xw.WriteValue("MaxLimitPC", MaxLimitPC);
		}
		#endregion
	}
}
