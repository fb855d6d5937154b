/*
 * Defines serializable data types for rule-driven hole design. It provides typed
 * measurement-history classes and plain carriers for per-charge and per-initiation-point values.
 * It also defines three rule classes (loading, profile and initiation), each holding a list of
 * HoleLoadingRuleTest conditions. Each rule class adds conditions, removes them by index or by
 * data type, and reads and writes XML through casts to XmlExtendedReader and XmlExtendedWriter.
 * Clone builds an empty instance and then calls AssignData, which replaces the condition list with
 * one from CalnozaUtils.DeepCloneList. HoleLoadingRuleTest turns its stored type, relation and
 * string value into a localized display text, and ProfileAlternate pairs an explosive with a value
 * and a relation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using System.Xml;
using System.Collections;

using Calnoza.Utils.IO;
using Calnoza.Utils;

using Galmevo.RMLibrary;
using Galmevo.Utils;
using Galmevo.Utils.UndoManager;
using Galmevo.Tabulator;

namespace Galmevo.CommonDesign
{
  #region MeasureHistory
  /// <summary>
  /// Classes to store and retrieve a history of measurement values.
  /// </summary>

  [XSerializable(true)]
  public class MeasureHistoryInteger : MeasureHistory<int>
  {
    /// <summary>
    /// Each of these subclasses closes MeasureHistory over one value type, giving a named
    /// non-generic class marked XSerializable(true); the empty public constructor gives a
    /// parameterless way to create one.
    /// </summary>
    public MeasureHistoryInteger()
    {
    }
  };

  [XSerializable(true)]
  public class MeasureHistoryDouble : MeasureHistory<double>
  {
    public MeasureHistoryDouble()
    {
    }
  };

  [XSerializable(true)]
  public class MeasureHistoryString : MeasureHistory<string>
  {
    public MeasureHistoryString()
    {
    }
  };

  [XSerializable(true)]
  public class MeasureHistoryWetState : MeasureHistory<WetStateType>
  {
    public MeasureHistoryWetState()
    {
    }
  };

  [XSerializable(true)]
  public class MeasureHistoryLoading : MeasureHistory<HoleLoading>
  {
    public MeasureHistoryLoading()
    {
    }
  };

  [XSerializable(true)]
  public class MeasureHistoryLoadingTrans : MeasureHistory<DeckTransType>
  {
    public MeasureHistoryLoadingTrans()
    {
    }
  };

  [XSerializable(true)]
  public class MeasureHistoryIntersects : MeasureHistory<IntersectTransType>
  {
    public MeasureHistoryIntersects()
    {
    }
  };
  #endregion
  #region ChargeInfo Class
  /// <summary>
  /// Plain property bag describing one charge: its initiation point range, depths, locations,
  /// explosive weight, timing statistics and sequence data; it has no behaviour beyond its
  /// constructors.
  /// </summary>
  public class ChargeInfo
  {
    public int FirstInitPt { get; set; }
    public int LastInitPt { get; set; }
    public double StartDepth { get; set; }
    public double MidDepth { get; set; }
    public double EndDepth { get; set; }
    public double InitiationDepth { get; set; }
    public double TopLocation { get; set; }
    public double MidLocation { get; set; }
    public double BottomLocation { get; set; }
    public double ExplWeight { get; set; }
    public double NomInholeTime { get; set; }
    public double MeanInholeTime { get; set; }
    public double VarianceInholeTime { get; set; }
    public double NomTime { get; set; }
    public double MeanTime { get; set; }
    public double VarianceTime { get; set; }
    public bool EBS { get; set; }
    public bool CordInit { get; set; }
    public int Sequence { get; set; }
    public string DelayNum { get; set; }
    public int Horizon { get; set; }

    public ChargeInfo()
    {

    }

    /// <summary>
    /// The nom, mean and variance arguments fill the in-hole time properties (NomInholeTime,
    /// MeanInholeTime, VarianceInholeTime); the ChargeInfo parameters start, mid and end map to
    /// StartDepth, MidDepth and EndDepth, while depth maps to InitiationDepth.
    /// </summary>
    public ChargeInfo(int firstPt, int lastPt, double start, double mid, double end, double depth, double topLoc, double midLoc, double botLoc, double explWeight, double nom, double mean, double variance, bool ebs, bool cordInit, int seq, string delayNum, int horizon)
    {
      this.FirstInitPt = firstPt;
      this.LastInitPt = lastPt;
      this.StartDepth = start;
      this.MidDepth = mid;
      this.EndDepth = end;
      this.InitiationDepth = depth;
      this.TopLocation = topLoc;
      this.MidLocation = midLoc;
      this.BottomLocation = botLoc;
      this.ExplWeight = explWeight;
      this.NomInholeTime = nom;
      this.MeanInholeTime = mean;
      this.VarianceInholeTime = variance;
      this.EBS = ebs;
      this.CordInit = cordInit;
      this.Sequence = seq;
      this.DelayNum = delayNum;
      this.Horizon = horizon;
    }

    /// <summary>
    /// Member-by-member copy of the properties listed below; DelayNum is a string, so sharing its
    /// reference is harmless because strings are immutable.
    /// </summary>
    public ChargeInfo(ChargeInfo copy)
    {
      this.FirstInitPt = copy.FirstInitPt;
      this.LastInitPt = copy.LastInitPt;
      this.StartDepth = copy.StartDepth;
      this.MidDepth = copy.MidDepth;
      this.EndDepth = copy.EndDepth;
      this.InitiationDepth = copy.InitiationDepth;
      this.TopLocation = copy.TopLocation;
      this.MidLocation = copy.MidLocation;
      this.BottomLocation = copy.BottomLocation;
      this.ExplWeight = copy.ExplWeight;
      this.NomInholeTime = copy.NomInholeTime;
      this.MeanInholeTime = copy.MeanInholeTime;
      this.VarianceInholeTime = copy.VarianceInholeTime;
      this.EBS = copy.EBS;
      this.CordInit = copy.CordInit;
      this.Sequence = copy.Sequence;
      this.DelayNum = copy.DelayNum;
      this.Horizon = copy.Horizon;
    }
  }
  #endregion
  #region InitPointInfo
  /// <summary>
  /// Plain property bag for one initiation point; ChargeIndex ties it to a charge, and InitPt keeps
  /// a reference to the InitiationPoint object itself rather than a copy.
  /// </summary>
  public class InitPointInfo
  {
    public double NomTime { get; set; }
    public double MeanTime { get; set; }
    public double Variance { get; set; }
    public UInt64 IkonID { get; set; }
    public bool Safety { get; set; }
    public bool EBS { get; set; }
    public bool CordInit { get; set; }
    public double Depth { get; set; }
    public double PrimerWeight { get; set; }
    public int ChargeIndex { get; set; }
    public string DelayNum { get; set; }
    public bool AutoTime { get; set; }
    public InitiationPoint InitPt { get; set; }

    public InitPointInfo()
    {

    }

    /// <summary>
    /// Stores the passed InitiationPoint reference as is, so later changes to that object show
    /// through InitPt.
    /// </summary>
    public InitPointInfo(double nom, double mean, double variance, UInt64 id, bool safety, bool ebs, bool cordinit, double depth, double primer, int index, string delayNum, bool autoTime, InitiationPoint initPt)
    {
      this.NomTime = nom;
      this.MeanTime = mean;
      this.Variance = variance;
      this.IkonID = id;
      this.Safety = safety;
      this.EBS = ebs;
      this.CordInit = cordinit;
      this.Depth = depth;
      this.PrimerWeight = primer;
      this.ChargeIndex = index;
      this.DelayNum = delayNum;
      this.AutoTime = autoTime;
      this.InitPt = initPt;
    }
  }
  #endregion
  #region HoleLoadingRule Class
  /// <summary>
  /// Stores the hole loading rules.
  /// </summary>
  [XSerializable(true)]
  public class HoleLoadingRule : IXmlSerializable, ICloneable, IUndoDataObject
  {
    /// <summary>
    /// Rule pairing a list of conditions with a HoleLoading template; every path that sets _Loading
    /// (both constructors and ReadXml) forces its LoadingType to Template.
    /// </summary>
    string _Description;
    public string Description
    {
      get { return _Description; }
      set { _Description = value; }
    }
    HoleLoading _Loading;
    public HoleLoading Loading { get { return _Loading; } }

    List<HoleLoadingRuleTest> _Conditions;
    public List<HoleLoadingRuleTest> Conditions { get { return _Conditions; } }

    #region Constructors
    /// <summary>
    /// Starts with an empty description, a new template loading and no conditions; a plain new
    /// HoleLoadingRule() call binds here rather than to the all-optional overload below.
    /// </summary>
    public HoleLoadingRule()
    {
      _Description = "";
      _Loading = new HoleLoading();
      _Loading.LoadingType = HoleLoadingType.Template;
      _Conditions = new List<HoleLoadingRuleTest>();
    }

    /// <summary>
    /// A supplied loading object is used directly, so the caller's HoleLoading has its LoadingType
    /// changed to Template; a supplied condition sequence is copied into a new list, so adding to
    /// or removing from the caller's collection later does not affect this rule, though the test
    /// objects themselves are shared.
    /// </summary>
    public HoleLoadingRule(string description = null,
      IEnumerable<HoleLoadingRuleTest> conditions = null,
      HoleLoading loading = null)
    {
      _Description = description ?? string.Empty;
      _Loading = loading ?? new HoleLoading();
      _Loading.LoadingType = HoleLoadingType.Template;

      _Conditions = (conditions != null) ? conditions.ToList() : new List<HoleLoadingRuleTest>();
    }
    #endregion

    /// <summary>
    /// Builds the test from the three arguments, appends it after any existing conditions, and
    /// returns it so the caller can edit it further.
    /// </summary>
    public HoleLoadingRuleTest AddCondition(RuleDataValue dataParam, RuleCondition condition, string dataValue)
    {
      HoleLoadingRuleTest newTest = new HoleLoadingRuleTest(dataParam, condition, dataValue);
      _Conditions.Add(newTest);
      return newTest;
    }

    /// <summary>
    /// Returns false instead of throwing when the index is negative or past the end, leaving the
    /// list unchanged.
    /// </summary>
    public bool DeleteCondition(int iCondition)
    {
      if (iCondition < 0 || iCondition >= _Conditions.Count)
        return false;

      _Conditions.RemoveAt(iCondition);
      return true;
    }

    /// <summary>
    /// Walks from the end so that RemoveAt does not shift entries not yet visited; for conditions
    /// typed [A, B, A] and type A, index 2 is removed, index 1 kept and index 0 removed, leaving
    /// [B] and returning true. Returns false if nothing matched, including on an empty list.
    /// </summary>
    public bool DeleteConditionType(RuleDataValue conditionType)
    {
      bool update = false;
      for (int i = _Conditions.Count - 1; i > -1; i--)
      {
        if (_Conditions[i].DataValueType == conditionType)
        {
          _Conditions.RemoveAt(i);
          update = true;
        }
      }
      return update;
    }

    /// <summary>
    /// Uses the runtime type name, so for a rule described as Main with three tests this gives
    /// "HoleLoadingRule Main 3 conditions".
    /// </summary>
    public override string ToString()
    {
      return string.Format("{0} {1} {2} conditions", GetType().Name, _Description, _Conditions.Count);
    }

    #region Serialisation

    public System.Xml.Schema.XmlSchema GetSchema()
    {
      return null;
    }

    /// <summary>
    /// The reader is expected to be an XmlExtendedReader; the as cast yields null for any other
    /// reader. Conditions are appended through ReadList into the existing list, which the
    /// constructor left empty, and element names must match those written by WriteXml.
    /// </summary>
    public void ReadXml(XmlReader reader)
    {
      XmlExtendedReader r = reader as XmlExtendedReader;
      _Description = r.ReadString("Description");
      _Loading = (HoleLoading)r.ReadObjectValue("Loading");
      _Loading.LoadingType = HoleLoadingType.Template;
      r.ReadList("Conditions", _Conditions);
    }

    /// <summary>
    /// Writes Description, Loading and Conditions under the same element names that ReadXml reads;
    /// the writer is expected to be an XmlExtendedWriter.
    /// </summary>
    public void WriteXml(XmlWriter writer)
    {
      XmlExtendedWriter w = writer as XmlExtendedWriter;
      w.WriteValue("Description", _Description);
      w.WriteValue("Loading", _Loading);
      w.WriteList("Conditions", _Conditions);
    }
    #endregion

    #region ICloneable

    /// <summary>
    /// Builds a default rule and copies this one into it through AssignData, so cloning and undo
    /// copying share one code path.
    /// </summary>
    public object Clone()
    {
      HoleLoadingRule newLoad = new HoleLoadingRule();
      newLoad.AssignData(this, AssignDataType.CloneObject);
      return newLoad;
    }
    #endregion

    #region IUndoDataObject Implementation
    /// <summary>
    /// Exposes no owning collection: the getter always returns null and the setter discards its
    /// value.
    /// </summary>
    public System.Collections.IList Collection
    {
      get { return null; }
      set { }
    }

    /// <summary>
    /// Throws ArgumentException for anything that is not a HoleLoadingRule; assignType is not used.
    /// The loading is copied into this rule's own HoleLoading through its AssignData instead of
    /// taking the source's reference, and the condition list is replaced by one from DeepCloneList
    /// rather than appended to.
    /// </summary>
    public void AssignData(object anObj, AssignDataType assignType)
    {
      HoleLoadingRule hlr = anObj as HoleLoadingRule;
      if (hlr == null)
        throw new ArgumentException("Attempted AssignData from non HoleLoadingRule object");

      _Description = hlr._Description;
      _Loading.AssignData(hlr._Loading);
      _Conditions = CalnozaUtils.DeepCloneList<HoleLoadingRuleTest>(hlr._Conditions);
    }

    /// <summary>
    /// Link, Unlink, MarkEdit and Invalidate are empty for this class, so undo operations on it
    /// only go through AssignData.
    /// </summary>
    public void Link()
    {
    }

    public void Unlink()
    {
    }

    public void MarkEdit()
    {
    }

    public void Invalidate(UndoOperation.UndoOperationType uType)
    {
    }

    /// <summary>
    /// Reports a fixed size of 1 whatever the number of conditions.
    /// </summary>
    public int UndoSize()
    {
      return 1;
    }

    #endregion
  }
  #endregion
  #region HoleProfileRule
  /// <summary>
  /// Rule pairing conditions with an explosive, an extension and a threshold, using the same
  /// condition handling, Clone and AssignData pattern as HoleLoadingRule.
  /// </summary>
  [XSerializable(true)]
  public class HoleProfileRule : IXmlSerializable, ICloneable, IUndoDataObject
  {
    string _Description;
    public string Description
    {
      get { return _Description; }
      set { _Description = value; }
    }
    List<HoleLoadingRuleTest> _Conditions;
    public List<HoleLoadingRuleTest> Conditions { get { return _Conditions; } }
    double _Extension;
    public double Extension
    {
      get { return _Extension; }
      set { _Extension = value; }
    }
    double _Threshold;
    public double Threshold
    {
      get { return _Threshold; }
      set { _Threshold = value; }
    }
    ExplResource _Explosive;
    public ExplResource Explosive
    {
      get { return _Explosive; }
      set { _Explosive = value; }
    }
    #region Constructors
    /// <summary>
    /// Leaves Explosive null and Extension and Threshold at 0 until they are set or read from XML.
    /// </summary>
    public HoleProfileRule()
    {
      _Description = "";
      _Conditions = new List<HoleLoadingRuleTest>();
    }
    public HoleLoadingRuleTest AddCondition(RuleDataValue dataParam, RuleCondition condition, string dataValue)
    {
      HoleLoadingRuleTest newTest = new HoleLoadingRuleTest(dataParam, condition, dataValue);
      _Conditions.Add(newTest);
      return newTest;
    }

    /// <summary>
    /// Returns false for an out-of-range index and leaves the list untouched.
    /// </summary>
    public bool DeleteCondition(int iCondition)
    {
      if (iCondition < 0 || iCondition >= _Conditions.Count)
        return false;

      _Conditions.RemoveAt(iCondition);
      return true;
    }

    /// <summary>
    /// Backward scan so removals do not skip entries; returns whether at least one condition of the
    /// given type was removed.
    /// </summary>
    public bool DeleteConditionType(RuleDataValue conditionType)
    {
      bool update = false;
      for (int i = _Conditions.Count - 1; i > -1; i--)
      {
        if (_Conditions[i].DataValueType == conditionType)
        {
          _Conditions.RemoveAt(i);
          update = true;
        }
      }
      return update;
    }

    #endregion

    #region Utilities
    public override string ToString()
    {
      return string.Format("{0} {1} {2} conditions", GetType().Name, _Description, _Conditions.Count);
    }
    #endregion

    #region Serialisation

    public System.Xml.Schema.XmlSchema GetSchema()
    {
      return null;
    }

    /// <summary>
    /// When no explosive is stored, falls back to the air resource from BlastContext.Context, so
    /// BlastContext.Context and its Resources must be available here. AddRef is then called on
    /// whichever resource was chosen, and Extension and Threshold default to 0 when absent.
    /// </summary>
    public void ReadXml(XmlReader reader)
    {
      XmlExtendedReader r = reader as XmlExtendedReader;
      _Description = r.ReadString("Description");
      _Explosive = (ExplResource)r.ReadObjectValue("Expl");
      if (_Explosive == null)
        _Explosive = BlastContext.Context.Resources.GetAirResource();
      BaseResource.AddRef(_Explosive);
      _Extension = r.ReadDouble("Extension", 0);
      _Threshold = r.ReadDouble("Threshold", 0);
      r.ReadList("Conditions", _Conditions);
    }

    /// <summary>
    /// The explosive is written as an object reference under "Expl", matching the ReadObjectValue
    /// call in ReadXml.
    /// </summary>
    public void WriteXml(XmlWriter writer)
    {
      XmlExtendedWriter w = writer as XmlExtendedWriter;
      w.WriteValue("Description", _Description);
      w.WriteObjectRef("Expl", _Explosive);
      w.WriteValue("Extension", _Extension);
      w.WriteValue("Threshold", _Threshold);
      w.WriteList("Conditions", _Conditions);
    }
    #endregion

    #region ICloneable

    public object Clone()
    {
      HoleProfileRule newLoad = new HoleProfileRule();
      newLoad.AssignData(this, AssignDataType.CloneObject);
      return newLoad;
    }
    #endregion

    #region IUndoDataObject Implementation
    public System.Collections.IList Collection
    {
      get { return null; }
      set { }
    }

    /// <summary>
    /// Throws ArgumentException on a non-HoleProfileRule source. Explosive is copied by reference,
    /// so both rules point at the same ExplResource, while the condition list is rebuilt through
    /// DeepCloneList.
    /// </summary>
    public void AssignData(object anObj, AssignDataType assignType)
    {
      HoleProfileRule hlr = anObj as HoleProfileRule;
      if (hlr == null)
        throw new ArgumentException("Attempted AssignData from non HoleProfileRule object");

      _Description = hlr._Description;
      _Explosive = hlr._Explosive;
      _Extension = hlr._Extension;
      _Threshold = hlr._Threshold;
      _Conditions = CalnozaUtils.DeepCloneList<HoleLoadingRuleTest>(hlr._Conditions);
    }

    public void Link()
    {
    }

    public void Unlink()
    {
    }

    public void MarkEdit()
    {
    }

    public void Invalidate(UndoOperation.UndoOperationType uType)
    {
    }

    /// <summary>
    /// Fixed undo size of 1.
    /// </summary>
    public int UndoSize()
    {
      return 1;
    }

    #endregion
  }
  #endregion
  #region HoleInitiationRule
  /// <summary>
  /// Rule pairing conditions with initiation settings: a selector, a primer and its count, three
  /// offsets and a position.
  /// </summary>
  [XSerializable(true)]
  public class HoleInitiationRule : IXmlSerializable, ICloneable, IUndoDataObject
  {
    string _Description;
    public string Description
    {
      get { return _Description; }
      set { _Description = value; }
    }
    List<HoleLoadingRuleTest> _Conditions;
    public List<HoleLoadingRuleTest> Conditions { get { return _Conditions; } }
    RMISSelector _Selector;
    public RMISSelector Selector
    {
      get { return _Selector; }
      set { _Selector = value; }
    }
    ExplResource _Primer;
    public ExplResource Primer
    {
      get { return _Primer; }
      set { _Primer = value; }
    }
    int _PrimerCount;
    public int PrimerCount
    {
      get { return _PrimerCount; }
      set { _PrimerCount = value; }
    }

    double _InDeckOffset;
    double _DeckOffset;
    double _DepthOffset;

    InitPointPosition _Position;

    public double InDeckOffset
    {
      get { return _InDeckOffset; }
      set { _InDeckOffset = value; }
    }
    public double DeckOffset
    {
      get { return _DeckOffset; }
      set { _DeckOffset = value; }
    }
    public double DepthOffset
    {
      get { return _DepthOffset; }
      set { _DepthOffset = value; }
    }
    public InitPointPosition Position
    {
      get { return _Position; }
      set { _Position = value; }
    }

    #region Constructors
    /// <summary>
    /// Only the description and an empty condition list are set; the other fields keep their
    /// default values.
    /// </summary>
    public HoleInitiationRule()
    {
      _Description = "";
      _Conditions = new List<HoleLoadingRuleTest>();
    }
    public HoleLoadingRuleTest AddCondition(RuleDataValue dataParam, RuleCondition condition, string dataValue)
    {
      HoleLoadingRuleTest newTest = new HoleLoadingRuleTest(dataParam, condition, dataValue);
      _Conditions.Add(newTest);
      return newTest;
    }

    /// <summary>
    /// Same bounds rule as the other rule classes: false for an out-of-range index, with no
    /// exception thrown.
    /// </summary>
    public bool DeleteCondition(int iCondition)
    {
      if (iCondition < 0 || iCondition >= _Conditions.Count)
        return false;

      _Conditions.RemoveAt(iCondition);
      return true;
    }

    /// <summary>
    /// Removes every condition of the given type, scanning backwards so indices stay valid.
    /// </summary>
    public bool DeleteConditionType(RuleDataValue conditionType)
    {
      bool update = false;
      for (int i = _Conditions.Count - 1; i > -1; i--)
      {
        if (_Conditions[i].DataValueType == conditionType)
        {
          _Conditions.RemoveAt(i);
          update = true;
        }
      }
      return update;
    }

    #endregion

    #region Utilities
    public override string ToString()
    {
      return string.Format("{0} {1} {2} conditions", GetType().Name, _Description, _Conditions.Count);
    }
    #endregion

    #region Serialisation

    public System.Xml.Schema.XmlSchema GetSchema()
    {
      return null;
    }

    /// <summary>
    /// Reads only Description and Conditions, appending conditions to the existing list through
    /// ReadList.
    /// </summary>
    public void ReadXml(XmlReader reader)
    {
      XmlExtendedReader r = reader as XmlExtendedReader;
      _Description = r.ReadString("Description");
      r.ReadList("Conditions", _Conditions);
    }

    /// <summary>
    /// Writes Description and Conditions under the element names ReadXml expects.
    /// </summary>
    public void WriteXml(XmlWriter writer)
    {
      XmlExtendedWriter w = writer as XmlExtendedWriter;
      w.WriteValue("Description", _Description);
      w.WriteList("Conditions", _Conditions);
    }
    #endregion

    #region ICloneable

    public object Clone()
    {
      HoleInitiationRule newLoad = new HoleInitiationRule();
      newLoad.AssignData(this, AssignDataType.CloneObject);
      return newLoad;
    }
    #endregion

    #region IUndoDataObject Implementation
    public System.Collections.IList Collection
    {
      get { return null; }
      set { }
    }

    /// <summary>
    /// Throws ArgumentException for other types. Every field is copied; Selector and Primer are
    /// assigned rather than cloned, and the conditions come from DeepCloneList.
    /// </summary>
    public void AssignData(object anObj, AssignDataType assignType)
    {
      HoleInitiationRule hlr = anObj as HoleInitiationRule;
      if (hlr == null)
        throw new ArgumentException("Attempted AssignData from non HoleInitiationRule object");

      _Description = hlr._Description;
      _Conditions = CalnozaUtils.DeepCloneList<HoleLoadingRuleTest>(hlr._Conditions);
      _Selector = hlr._Selector;
      _Primer = hlr._Primer;
      _PrimerCount = hlr._PrimerCount;
      _InDeckOffset = hlr._InDeckOffset;
      _DeckOffset = hlr._DeckOffset;
      _DepthOffset = hlr._DepthOffset;
      _Position = hlr._Position;
    }

    public void Link()
    {
    }

    public void Unlink()
    {
    }

    public void MarkEdit()
    {
    }

    public void Invalidate(UndoOperation.UndoOperationType uType)
    {
    }

    /// <summary>
    /// Fixed undo size of 1.
    /// </summary>
    public int UndoSize()
    {
      return 1;
    }

    #endregion
  }
  #endregion

  #region HoleLoadingRuleTest Class
  /// <summary>
  /// Single test within a HoleLoadingRule Class, tests the DataValueType against a value using the relation in ConditionType
  /// </summary>
  [XSerializable(true)]
  public class HoleLoadingRuleTest : IXmlSerializable, ICloneable, IUndoDataObject
  {
    /// <summary>
    /// The three fields hold the tested quantity, the relation and the comparison value; the value
    /// stays a string and is parsed only when a display text is built.
    /// </summary>
    RuleDataValue _DataValueType;
    RuleCondition _ConditionType;
    string _Value;
    public RuleDataValue DataValueType
    {
      get { return _DataValueType; }
      set { _DataValueType = value; }
    }
    public RuleCondition ConditionType
    {
      get { return _ConditionType; }
      set { _ConditionType = value; }
    }
    public string Value
    {
      get { return _Value; }
      set { _Value = value; }
    }

    /// <summary>
    /// Recomputed on every read, so it follows the current units settings and BlastContext state.
    /// </summary>
    public string DisplayCondition
    {
      get { return GetDisplayStr(); }
    }

    #region Constructors
    /// <summary>
    /// Default test is hole length greater than "10".
    /// </summary>
    public HoleLoadingRuleTest()
    {
      _DataValueType = RuleDataValue.HoleLength;
      _ConditionType = RuleCondition.rcGreaterThan;
      _Value = "10";
    }

    public HoleLoadingRuleTest(RuleDataValue dataParam, RuleCondition condition, string dataValue)
    {
      _DataValueType = dataParam;
      _ConditionType = condition;
      _Value = dataValue;
    }
    #endregion

    #region Utilities
    /// <summary>
    /// Builds "type condition value" from localized names. IsDry and IsWet show only the type name,
    /// and HoleID shows the raw value. All other types parse the value into num, which starts at 0,
    /// and then format it by type.
    /// </summary>
    string GetDisplayStr()
    {
      string valueStr = _Value;
      string typeStr = _DataValueType.GetLocalizedName();
      string conditionStr = _ConditionType.GetLocalizedName();
      if (_DataValueType == RuleDataValue.IsDry || _DataValueType == RuleDataValue.IsWet)
        return typeStr;

      if (_DataValueType != RuleDataValue.HoleID)
      {
        double num = 0;
        CalnozaUtils.TryParseDoubleAU(_Value, ref num);
        switch (_DataValueType)
        {
          // With SPDefaultValues available, the value indexes the material type names; without
          // them, the index is shown one-based, so a stored "2" displays as "3".
          case RuleDataValue.MaterialType:
            if (BlastContext.Context != null && BlastContext.Context.SPDefaultValues != null)
              valueStr = BlastContext.Context.SPDefaultValues.MaterialTypes[Convert.ToInt32(_Value)];
            else
              valueStr = (Convert.ToInt32(num) + 1).ToString();

            break;
          // Uses the hole type name list when a context with design data exists; otherwise shows
          // the one-based index, as for material types.
          case RuleDataValue.HoleType:
            if (BlastContext.Context != null 
              && BlastContext.Context.SPDesignData != null)
            {
              valueStr = BlastContext.Context.HoleTypeNames[Convert.ToInt32(_Value)];
            }
            else
              valueStr = (Convert.ToInt32(num) + 1).ToString();

            break;
          case RuleDataValue.FirstIntercept:
            {
              int firstIntercept = Convert.ToInt32(num);
              switch (firstIntercept)
              {
                // A value of 0 means no intercept and shows the localized none text, while values
                // outside 0 to 12 show an empty value.
                case 0:
                  // No Intercept
                  valueStr = Properties.StrResources.stNone;
                  break;

                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                case 9:
                case 10:
                case 11:
                case 12:
                  // Maps 1 to 12 onto letters: 1 gives "A", 2 gives "B" and 12 gives "L". num was
                  // parsed from _Value, and the switch on its rounded value keeps the offset inside
                  // A to L.
                  valueStr = ((char)('A' + num - 1)).ToString();
                  break;

                default:
                  valueStr = "";
                  break;
              }
            }
            break;
          case RuleDataValue.RowNumber:
          case RuleDataValue.RevRowNumber:
            valueStr = _Value;
            break;

          // The stored angle is in degrees: it is turned into radians and passed to
          // UnitsMgr.Convert as UnitType.Rad, so 90 becomes about 1.5708 before conversion to the
          // display angle unit. Less-than and greater-than are shown with the inclined wording
          // instead of the plain relation.
          case RuleDataValue.HoleAngle:
            num = UnitsMgr.Convert(((num / 180) * Math.PI), UnitType.Rad);
            valueStr = num.ToString("F1");
            if (_ConditionType == RuleCondition.rcLessThan)
              conditionStr = Properties.StrResources.stInclindedLess;
            else if (_ConditionType == RuleCondition.rcGreaterThan)
              conditionStr = Properties.StrResources.stInclindedMore;
            break;
          // Area, diameter, temperature and specific energy each convert with their own unit type
          // and show one decimal, so 12.345 in the display unit prints as 12.3.
          case RuleDataValue.HoleArea:
            num = UnitsMgr.Convert(num, UnitType.Area);
            valueStr = num.ToString("F1");
            break;
          case RuleDataValue.HoleDiameter:
            num = UnitsMgr.Convert(num, UnitType.Diameter);
            valueStr = num.ToString("F1");
            break;
          case RuleDataValue.Temperature:
            num = UnitsMgr.Convert(num, UnitType.Temperature);
            valueStr = num.ToString("F1");
            break;
          case RuleDataValue.SpecificEnergy:
            num = UnitsMgr.Convert(num, UnitType.SpecificEnergy);
            valueStr = num.ToString("F1");
            break;
          // Any other data type is treated as a length.
          default:
            num = UnitsMgr.Convert(num, UnitType.Length);
            valueStr = num.ToString("F1");
            break;
        }
      }

      // Trim drops trailing spaces when valueStr is empty, for example for an out-of-range first
      // intercept.
      return string.Format("{0} {1} {2}", typeStr, conditionStr, valueStr).Trim();
    }

    /// <summary>
    /// Prefixes the display text with the class name, for example "HoleLoadingRuleTest" followed by
    /// the type, relation and value.
    /// </summary>
    public override string ToString()
    {
      return (this.GetType().Name + " " + this.GetDisplayStr()).Trim();
    }

    #endregion

    #region Serialisation
    public System.Xml.Schema.XmlSchema GetSchema()
    {
      return null;
    }

    /// <summary>
    /// Element names are DataType, TestType and ValueStr rather than the property names, and they
    /// must stay in step with WriteXml. The enums are read through ReadEnum with their types.
    /// </summary>
    public void ReadXml(XmlReader reader)
    {
      XmlExtendedReader r = reader as XmlExtendedReader;
      _DataValueType = (RuleDataValue)r.ReadEnum("DataType", typeof(RuleDataValue));
      _ConditionType = (RuleCondition)r.ReadEnum("TestType", typeof(RuleCondition));
      _Value = r.ReadString("ValueStr");
    }

    public void WriteXml(XmlWriter writer)
    {
      XmlExtendedWriter w = writer as XmlExtendedWriter;
      w.WriteValue("DataType", _DataValueType);
      w.WriteValue("TestType", _ConditionType);
      w.WriteValue("ValueStr", _Value);
    }

    #endregion

    #region ICloneable

    /// <summary>
    /// Clone goes through AssignData, so the copy gets the same type, relation and value.
    /// </summary>
    public object Clone()
    {
      HoleLoadingRuleTest newTest = new HoleLoadingRuleTest();
      newTest.AssignData(this, AssignDataType.CloneObject);
      return newTest;
    }
    #endregion

    #region IUndoDataObject Implementation
    public System.Collections.IList Collection
    {
      get { return null; }
      set { }
    }

    /// <summary>
    /// Throws ArgumentException for other types; all three fields are copied, and the value string
    /// can be shared because strings are immutable.
    /// </summary>
    public void AssignData(object anObj, AssignDataType assignType)
    {
      HoleLoadingRuleTest hlrt = anObj as HoleLoadingRuleTest;
      if (hlrt == null)
        throw new ArgumentException("Attempted AssignData from non HoleLoadingRuleTest object");

      _Value = hlrt._Value;
      _ConditionType = hlrt._ConditionType;
      _DataValueType = hlrt._DataValueType;
    }

    public void Link()
    {
    }

    public void Unlink()
    {
    }

    public void MarkEdit()
    {
    }

    public void Invalidate(UndoOperation.UndoOperationType uType)
    {
    }

    public int UndoSize()
    {
      return 1;
    }

    #endregion
  }
  #endregion
}
namespace Galmevo.CommonDesign
{
  /// <summary>
  /// Alternative explosive for a profile: it pairs an ExplResource with a numeric value and a
  /// relation, plus display helpers for the relation and the explosive name.
  /// </summary>
  [XSerializable(true)]
  public class ProfileAlternate : IXmlSerializable, ICloneable
  {
    public ExplResource Explosive { get; set; }
    public double ProfileValue { get; set; }
    public RuleCondition Condition { get; set; }

    public string ConditionStr
    {
      get { return GetConditionStr(); }
    }

    public string ExplosiveName
    {
      get { return GetExplosiveName(); }
    }
    #region Constructors
    public ProfileAlternate()
    {
    }

    #endregion
    #region Utilities
    /// <summary>
    /// Only rcGreaterThan shows the greater-than text; every other relation, including rcLessThan,
    /// shows the less-than-or-equal text.
    /// </summary>
    string GetConditionStr()
    {
      if (Condition == RuleCondition.rcGreaterThan)
        return Properties.StrResources.stGreaterThan;

      return Properties.StrResources.stLessThanOrEqual;
    }

    /// <summary>
    /// Returns an empty string when no explosive is set, so list displays do not need a null check.
    /// </summary>
    string GetExplosiveName()
    {
      if (Explosive != null)
        return Explosive.GetEditStr();
      return "";
    }

    /// <summary>
    /// Starts with a profile value of 5 and the less-than relation for the given explosive.
    /// </summary>
    public ProfileAlternate(ExplResource expl)
    {
      Explosive = expl;
      ProfileValue = 5;
      Condition = RuleCondition.rcLessThan;
    }
    #endregion

    #region Serialisation

    public System.Xml.Schema.XmlSchema GetSchema()
    {
      return null;
    }

    /// <summary>
    /// ProfileValue falls back to its current value when the element is missing. AddRef is applied
    /// to the explosive that was read.
    /// </summary>
    public void ReadXml(XmlReader reader)
    {
      XmlExtendedReader r = reader as XmlExtendedReader;
      Explosive = (ExplResource)r.ReadObjectValue("Expl");
      Galmevo.RMLibrary.BaseResource.AddRef(Explosive);
      ProfileValue = r.ReadDouble("Value", ProfileValue);
      Condition = (RuleCondition)r.ReadEnum("Condition", typeof(RuleCondition));
    }

    /// <summary>
    /// Unlike HoleProfileRule, the explosive is written with WriteValue under "Expl"; ReadXml reads
    /// it back with ReadObjectValue.
    /// </summary>
    public void WriteXml(XmlWriter writer)
    {
      XmlExtendedWriter w = writer as XmlExtendedWriter;
      w.WriteValue("Expl", Explosive);
      w.WriteValue("Value", ProfileValue);
      w.WriteValue("Condition", Condition);
    }
    #endregion

    #region ICloneable

    /// <summary>
    /// Shallow copy: the new alternate shares the same ExplResource object and copies the value and
    /// relation.
    /// </summary>
    public object Clone()
    {
      ProfileAlternate newAlternate = new ProfileAlternate();
      newAlternate.Explosive = Explosive;
      newAlternate.ProfileValue = ProfileValue;
      newAlternate.Condition = Condition;
      return newAlternate;
    }
    #endregion
  }
}
