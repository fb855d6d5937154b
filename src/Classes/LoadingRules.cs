/*
 * Holds two sorted lists of hole loading rules, general rules and strata rules, and builds a
 * hole's deck loading from the first rule whose conditions match that hole. ApplyLoadingRules
 * tries the strata rules only when the hole has a usable intercept. If none of them applies, it
 * tries the general rules. On a match it writes the decks, records the rule name and runs the
 * shared finishing steps. Each rule holds a back-reference to the list that owns it, so every path
 * that fills or replaces a list resets that link. Files and streams hold a selector manager
 * followed by the rules, and loading merges that manager into the caller's manager before the
 * rules are copied in.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.IO;
using Calnoza.Utils;
using Calnoza.Utils.IO;
using Calnoza.WinForms;
using Galmevo.CommonDesign.Interfaces;
using Galmevo.RMLibrary;
using Galmevo.Utils;
using Galmevo.Utils.UndoManager;

namespace Galmevo.CommonDesign.Classes
{
    // Applies a set of Loading Rules to a hole
    // supply a list of rules with conditions
    [XSerializable]
    public class LoadingRules : IXmlSerializable, ICloneable, IUndoDataObject
    {
        /// <summary>
        /// General rules, kept sorted; ApplyLoadingRules tries them in this order and uses the
        /// first match.
        /// </summary>
        List<HoleLoadingRule2> _Rules = new List<HoleLoadingRule2>();
        /// <summary>
        /// Strata rules, tried before the general rules and matched against the hole's intercept
        /// indexes.
        /// </summary>
        List<HoleLoadingRule2> _StrataRules = new List<HoleLoadingRule2>();
        /// <summary>
        /// Written to XML, read back and copied by AssignData; ApplyLoadingRules does not read it.
        /// </summary>
        private bool _EnableStrataLoading = false;

        public List<HoleLoadingRule2> Rules { get { return _Rules; } }
        public List<HoleLoadingRule2> StrataRules { get { return _StrataRules; } }

        /// <summary>
        /// Always returns null, and assignments are ignored; the rule lists are reached through
        /// Rules and StrataRules instead.
        /// </summary>
        public IList Collection
        {
            get { return null; }
            set { }
        }

        public LoadingRules()
        {
            _Rules = new List<HoleLoadingRule2>();
            _StrataRules = new List<HoleLoadingRule2>();
        }

        public void Clear(bool strata)
        {
            if (strata)
                _StrataRules.Clear();
            else
                _Rules.Clear();
        }

        //list would be sorted automatically.
        public bool AddRule(HoleLoadingRule2 newRule)
        {
            // Contains uses the rule's equality, so a rule that compares equal to one already
            // listed is refused and false is returned.
            if (_Rules.Contains(newRule))
                return false;

            _Rules.Add(newRule);
            // Each rule points back at its owning list; the list is then re-sorted, so indexes
            // taken before the call may no longer refer to the same rule.
            newRule.Rules = this.Rules;
            _Rules.Sort();

            return true;
        }

        /// <summary>
        /// Same as AddRule but for the strata list, and the back-reference points at StrataRules.
        /// </summary>
        public bool AddStrataRule(HoleLoadingRule2 newRule)
        {
            if (_StrataRules.Contains(newRule))
                return false;

            _StrataRules.Add(newRule);
            newRule.Rules = this.StrataRules;
            _StrataRules.Sort();

            return true;
        }

        /// <summary>
        /// Takes an index into the sorted list; an index outside 0..Count-1 returns false and
        /// changes nothing.
        /// </summary>
        public bool DeleteRule(int iRule)
        {
            if (iRule < 0 || iRule > Rules.Count - 1)
                return false;

            _Rules.RemoveAt(iRule);
            return true;
        }

        /// <summary>
        /// Index-based like DeleteRule, but it acts on the strata list.
        /// </summary>
        public bool DeleteStrataRule(int iRule)
        {
            if (iRule < 0 || iRule > StrataRules.Count - 1)
                return false;

            _StrataRules.RemoveAt(iRule);
            return true;
        }

        //for certainty, list would be sorted as well
        public void Sort()
        {
            _Rules.Sort();
            _StrataRules.Sort();
        }

        /// <summary>
        /// The target resource is looked up once, and a selector is resolved only when that
        /// resource is an ISResource; otherwise null is passed on. With irule in range, one rule of
        /// the list chosen by strata is changed. With irule -1, every rule in both lists is changed
        /// and strata is ignored. Any other index does nothing.
        /// </summary>
        public void SwapProducts(string fromRID, string toRID, int irule, bool strata)
        {
            RMResourceMgr mgr = (RMResourceMgr)BlastContext.Context.Resources;
            BaseResource resource = mgr.GetResource(toRID);
            RMISSelector selector = null;
            if (resource is ISResource)
                selector = BlastContext.Context.Resources.GetSelector(toRID, true);

            if (irule > -1 && irule < (strata ? _StrataRules : _Rules).Count)
            {
                if (!strata)
                    _Rules[irule].SwapProducts(fromRID, resource, selector);
                else
                    _StrataRules[irule].SwapProducts(fromRID, resource, selector);
            }
            else if (irule == -1)
            {
                foreach (HoleLoadingRule2 rule in _Rules)
                {
                    rule.SwapProducts(fromRID, resource, selector);
                }

                foreach (HoleLoadingRule2 rule in _StrataRules)
                {
                    rule.SwapProducts(fromRID, resource, selector);
                }
            }
        }

        /// <summary>
        /// Forwards the depth to every rule in both lists.
        /// </summary>
        public void SetMaxDepth(double depth)
        {
            foreach (HoleLoadingRule2 irule in _Rules)
            {
                irule.SetMaxDepth(depth);
            }

            foreach (HoleLoadingRule2 irule in _StrataRules)
            {
                irule.SetMaxDepth(depth);
            }
        }

        /// <summary>
        /// FileMode.Create overwrites an existing file. Any exception is passed to IOExceptionCheck
        /// instead of reaching the caller directly.
        /// </summary>
        public void SaveToFile(string fileName, RMSelectorMgr mgr)
        {
            try
            {
                using (Stream fs = new FileStream(fileName, FileMode.Create))
                {
                    SaveToStream(fs, mgr);
                    fs.Close();
                }
            }
            catch (Exception e)
            {
                IOExceptionCheck.CheckWritingException(e, fileName);
            }
        }

        /// <summary>
        /// Read errors, including a missing file, go to IOExceptionCheck.CheckReadingException.
        /// </summary>
        public void LoadFromFile(string fileName, RMSelectorMgr mgr)
        {
            try
            {
                using (Stream fs = new FileStream(fileName, FileMode.Open))
                {
                    LoadFromStream(fs, mgr);
                    fs.Close();
                }
            }
            catch (Exception e)
            {
                IOExceptionCheck.CheckReadingException(e, fileName);
            }
        }

        /// <summary>
        /// Only the general rules are checked. Strata rules with WaterState 0 do not count.
        /// </summary>
        public bool HasWaterCondition()
        {
            return Rules.Any(x => x.WaterState == 0);
        }

        #region IXmlSerializable Members

        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// The reader must be an XmlExtendedReader. Elements are read in the same order WriteXml
        /// writes them: general rules, StrataMode, then strata rules.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            XmlExtendedReader xr = reader as XmlExtendedReader;

            xr.ReadList("Rules", _Rules);
            // Deserialized rules carry no owner link, so each one is pointed back at the list it
            // was read into.
            Rules.ForEach(x => x.Rules = Rules);
            // A missing StrataMode element reads as false.
            _EnableStrataLoading = xr.ReadBool("StrataMode", false);
            xr.ReadList("StrataRules", _StrataRules);
            StrataRules.ForEach(x => x.Rules = StrataRules);

        }

        /// <summary>
        /// The writer must be an XmlExtendedWriter, and the order written here is the order ReadXml
        /// expects.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            XmlExtendedWriter xr = writer as XmlExtendedWriter;

            xr.WriteList("Rules", _Rules);
            xr.WriteValue("StrataMode", _EnableStrataLoading);
            xr.WriteList("StrataRules", _StrataRules);
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// Builds an empty instance and fills it through AssignData, so a clone has its own rule
        /// objects.
        /// </summary>
        public object Clone()
        {
            LoadingRules lr = new LoadingRules();
            lr.AssignData(this, AssignDataType.DeepCopy);
            return lr;
        }

        #endregion

        #region IDataAccess Members

        /// <summary>
        /// assignType is not consulted: both lists are always deep-cloned, and the back-references
        /// are re-pointed to the new lists. A null or non-LoadingRules source throws
        /// ArgumentException.
        /// </summary>
        public void AssignData(object anObj, AssignDataType assignType)
        {
            LoadingRules lr = anObj as LoadingRules;
            if (lr == null)
                throw new ArgumentException("Attempted AssignData from non InitiationRules object");

            _Rules = lr._Rules.DeepCloneList();
            Rules.ForEach(x => x.Rules = Rules);
            _EnableStrataLoading = lr._EnableStrataLoading;
            _StrataRules = lr._StrataRules.DeepCloneList();
            StrataRules.ForEach(x => x.Rules = StrataRules);
        }

        /// <summary>
        /// The undo hooks below do nothing, and UndoSize reports a fixed size of 1.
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
        public void Invalidate(Galmevo.Utils.UndoOperation.UndoOperationType utype)
        {
        }
        public int UndoSize()
        {
            return 1;
        }

        #endregion

        /// <summary>
        /// Re-points every rule in both lists to the given manager; LoadFromStream calls this after
        /// merging the resources it loaded.
        /// </summary>
        private void SetNewManager(RMSelectorMgr mgr)
        {
            foreach (var rule in _Rules)
            {
                rule.SetNewManager(mgr);
            }
            foreach (var rule in _StrataRules)
            {
                rule.SetNewManager(mgr);
            }
        }
        /// <summary>
        /// The manager is written before the rules, which is the order LoadFromStream reads them
        /// back. The stream is flushed but left open for the caller.
        /// </summary>
        public void SaveToStream(Stream s, RMSelectorMgr mgr)
        {
            XmlExtendedWriter xw = new XmlExtendedWriter(s, Encoding.UTF8);
            xw.XmlRootName = "LoadingRules";
            xw.Description = "Loading rules";
            xw.BeginDoc();
            xw.WriteValue("Resources", mgr);
            xw.WriteValue("Rules", this);
            xw.EndDoc();
            xw.Flush();

        }

        public void LoadFromStream(Stream s, RMSelectorMgr mgr)
        {
            XmlExtendedReader xr = new XmlExtendedReader(s);
            // Types from this assembly and from the resource manager's assembly are registered
            // with the reader before any object is read.
            xr.AddDefaultClasses(this.GetType().Assembly);
            xr.AddDefaultClasses(typeof(RMResourceMgr).Assembly);

            xr.XmlRootName = "LoadingRules";
            xr.BeginDoc();
            // The file's own manager and rule set are read into new objects first, so this
            // instance is untouched until the final AssignData.
            RMSelectorMgr newMgr = (RMSelectorMgr)xr.ReadObjectValue("Resources");
            LoadingRules rules = (LoadingRules)xr.ReadObjectValue("Rules");
            xr.EndDoc();
            // Packs the loaded manager, then merges it into the caller's manager. The rules are
            // switched to that manager before being deep-copied into this instance.
            newMgr.Pack();

            mgr.MergeSelectorsAndResources(newMgr);
            rules.SetNewManager(mgr);
            this.AssignData(rules, AssignDataType.DeepCopy);
        }

        /// <summary>
        /// Returns true when a rule loaded the hole, or when no rule matched but the hole has
        /// backfill and only backfill was added. It returns false when nothing matched and there is
        /// no backfill. Strata rules get the first chance, and the first matching rule in list
        /// order wins.
        /// </summary>
        public bool ApplyLoadingRules(ILoadingRulesHoleData hole, HoleLoading loading, string backFillRID, MwdProfileAlternative profileRule)
        {
            // Intercept indexes are 1-based, and 0 means not found. firstValid records the first
            // intercept that lies below the hole bottom.
            int firstRuleInterceptFound = 0;
            int lastRuleInterceptFound = 0;
            int firstValid = 0;
            // Example: hole length 12 with intercepts 3, 7 and 15 gives first 1, last 2 and
            // firstValid 3. Intercepts of 0 or less count as neither case.
            for (int i = 0; i < CDDefinitions.MAX_INTERCEPTS; i++)
            {
                double intercept = hole.GetIntercept(i + 1);
                if (intercept > 0 && intercept <= hole.Length)
                {
                    if (firstRuleInterceptFound == 0)
                        firstRuleInterceptFound = i + 1;
                    lastRuleInterceptFound = i + 1;
                }
                if (intercept > hole.Length && firstValid == 0)
                    firstValid = i + 1;
            }

            // When no intercept lies inside the hole but one lies below it, that one is used as
            // both first and last. For example, intercepts 20 and 25 on a 12 m hole give 1 and 1.
            if (firstRuleInterceptFound == 0 && firstValid > 0)
            {
                firstRuleInterceptFound = firstValid;
                lastRuleInterceptFound = firstValid;
            }

            double tolerance = hole.GetDesignData().WetStateTolerance;

            // Strata rules are skipped entirely when no intercept was found inside or below the
            // hole.
            if (firstRuleInterceptFound > 0)
            {
                foreach (HoleLoadingRule2 rule in StrataRules)
                {
                    // MaxDiameter is inclusive: the rule is skipped only when the hole is wider.
                    if (rule.MaxDiameter != null && rule.MaxDiameter < hole.Diameter)
                        continue;

                    // With no MaxDiameter, MinDiameter acts as an exact diameter within 0.1. For
                    // example, 115 matches holes from 114.9 to 115.1. With a MaxDiameter set, the
                    // hole must be strictly wider than MinDiameter.
                    if (rule.MinDiameter != null && (rule.MaxDiameter == null && Math.Abs((double)rule.MinDiameter - hole.Diameter) > 0.1 || rule.MaxDiameter != null && rule.MinDiameter >= hole.Diameter))
                        continue;

                    // The maximum temperature is inclusive and the minimum is exclusive, so a hole
                    // exactly at MinTemperature is rejected.
                    if (rule.MaxTemperature != null && (double)rule.MaxTemperature < hole.Temperature)
                        continue;
                    if (rule.MinTemperature != null && (double)rule.MinTemperature >= hole.Temperature)
                        continue;

                    // ANY in HoleType, MaterialType or WaterState makes that condition match any
                    // hole.
                    if (rule.HoleType != HoleLoadingRule2.ANY && rule.HoleType != hole.HoleType)
                        continue;

                    if (rule.MaterialType != HoleLoadingRule2.ANY && rule.MaterialType != hole.MaterialType)
                        continue;

                    // For strata rules, WaterState 1 needs a wet hole and 0 needs a dry one. Any
                    // other value is not filtered here.
                    if (rule.WaterState != HoleLoadingRule2.ANY && ((rule.WaterState == 1 && !hole.IsWet) || (rule.WaterState == 0 && hole.IsWet)))
                        continue;

                    // The rule's FirstIntercept must equal the first found index. LastIntercept is
                    // compared only when more than one intercept was found.
                    if (rule.FirstIntercept != firstRuleInterceptFound)
                        continue;

                    if (firstRuleInterceptFound != lastRuleInterceptFound && rule.LastIntercept != lastRuleInterceptFound)
                        continue;

                    // A rule that gets this far is used and the method returns, so extending the
                    // last index here cannot affect later rules. When the found range did not come
                    // from the below-hole fallback, the range grows by one. It grows only if the
                    // last index is under 23 and the next intercept reads below 999.9.
                    if (firstRuleInterceptFound != firstValid && lastRuleInterceptFound < 23 && hole.GetIntercept(lastRuleInterceptFound + 1) < 999.9)
                        lastRuleInterceptFound++;

                    // The existing loading is emptied before this rule's segments are built.
                    // ruleDesc collects the names of the chosen alternates.
                    loading.Length = 0;
                    loading.Clear();
                    double startOffset = 0;
                    List<string> ruleDesc = new List<string>();
                    // Each pass loads one segment, from intercept i (0 at the collar) down to
                    // intercept i+1 (hole length on the final pass). startOffset carries each
                    // segment's bottom to the next pass.
                    for (int i = firstRuleInterceptFound - 1; i <= lastRuleInterceptFound; i++)
                    {
                        double testIntercept = 0;
                        double testLimit = hole.Length;
                        if (i > 0)
                            testIntercept = hole.GetIntercept(i);
                        if (i < lastRuleInterceptFound)
                            testLimit = hole.GetIntercept(i + 1);

                        // Segments map to schemes in order, and the final pass always uses the
                        // rule's last scheme. For example, with first 1 and last 3, i=0..2 use
                        // schemes 0..2 and i=3 uses the last scheme.
                        int ischeme = i - firstRuleInterceptFound + 1;
                        if (i == lastRuleInterceptFound)
                            //last scheme
                            ischeme = rule.Schemes.Count - 1;
                        //assume scheme 0 matches all but last intercept
                        int ialt = rule.Schemes[ischeme].Alternates.Count - 1; // [ialt] is a catch all alternate - alternates imply specific rules
                        // The last alternate is the default and is never tested. The first other
                        // alternate that passes both distance checks replaces it, and only such
                        // named alternates are added to ruleDesc.
                        for (int ia = 0; ia < rule.Schemes[ischeme].Alternates.Count - 1; ia++)
                        {
                            // MinAbove is skipped on the first segment. Otherwise the alternate is
                            // rejected when the segment top is deeper than MinAbove; for example,
                            // MinAbove 2 with the top at 3 fails.
                            if (i != firstRuleInterceptFound - 1 && rule.Schemes[ischeme].Alternates[ia].MinAbove != null && testIntercept > (double)rule.Schemes[ischeme].Alternates[ia].MinAbove)
                                continue;
                            // MinBelow is skipped on the last segment. Otherwise the alternate is
                            // rejected when the distance from the segment bottom to the hole
                            // bottom exceeds MinBelow.
                            if (i != lastRuleInterceptFound && rule.Schemes[ischeme].Alternates[ia].MinBelow != null && hole.Length - testLimit > (double)rule.Schemes[ischeme].Alternates[ia].MinBelow)
                                continue;
                            ialt = ia;
                            ruleDesc.Add(rule.Schemes[ischeme].Alternates[ia].AlternateName);
                            break;
                        }
                        // Scheme 0 is loaded with a final argument of 0, and later segments pass
                        // their intercept index i.
                        if (ischeme == 0)
                        {
                            rule.Schemes[ischeme].Alternates[ialt].SetLoading(loading, startOffset, testLimit, 0);
                        }
                        else if (i != lastRuleInterceptFound || testLimit > hole.Length - hole.Backfill)
                        {
                            rule.Schemes[ischeme].Alternates[ialt].SetLoading(loading, startOffset, testLimit, i);
                        }
                        else
                        {
                            // Final segment whose limit does not exceed the backfill top: the load
                            // ends at hole length minus backfill.
                            rule.Schemes[ischeme].Alternates[ialt].SetLoading(loading, startOffset, hole.Length - hole.Backfill, i);
                        }

                        startOffset = testLimit;
                    }

                    // Any loading that reaches into the backfill zone is cut back to its top
                    // before the backfill deck is added.
                    if (loading.Length > hole.Length - hole.Backfill)
                        loading.Truncate(hole.Length - hole.Backfill);

                    loading.AddBackfill(hole.Backfill, backFillRID);

                    // FirstIntercept comes from the first deck with a positive Strata value,
                    // falling back to 1.
                    HoleLoadingDeck deck = loading.Decks.FirstOrDefault(x => x.Strata > 0);
                    if (deck != null)
                        loading.FirstIntercept = deck.Strata;
                    else
                        loading.FirstIntercept = 1;
                    loading.LoadingType = HoleLoadingType.Design;
                    loading.MwdRulesApplied = false;
                    loading.SdobRulesApplied = false;
                    loading.TemplateName = rule.RuleName;
                    loading.AltTemplateName = "";
                    // AltTemplateName lists the chosen alternate names, each followed by a bar.
                    // For example, two picks give "A|B|", and a rule with no named picks leaves it
                    // empty.
                    ruleDesc.ForEach(a => loading.AltTemplateName += a + "|");
                    loading.NonCosmosRuleApplied = true;
                    hole.RuleApplied();
                    // The strata path passes on the caller's profileRule unchanged, while the
                    // general path replaces it with the rule's own ProfileAlternative.
                    ApplyFinishingRules(loading, hole, profileRule);
                    return true;
                }
            }

            // General rules are reached only when no strata rule returned.
            foreach (HoleLoadingRule2 rule in Rules)
            {
                // With backfill present, the design length must be known and must exceed scheme
                // 0's MinHeight. Without backfill, the hole length is checked instead.
                if (hole.Backfill > 0)
                {
                    if (!hole.DesignLength.HasValue)
                        continue;
                    if (hole.DesignLength <= rule.Schemes[0].MinHeight)
                        continue;
                }
                else if (hole.Length <= rule.Schemes[0].MinHeight)
                {
                    continue;
                }

                // The diameter, temperature and type filters work the same way as for strata
                // rules.
                if (rule.MaxDiameter != null && rule.MaxDiameter < hole.Diameter)
                    continue;

                if (rule.MinDiameter != null && (rule.MaxDiameter == null && Math.Abs((double)rule.MinDiameter - hole.Diameter) > 0.1 || rule.MaxDiameter != null && rule.MinDiameter >= hole.Diameter))
                    continue;

                if (rule.MaxTemperature != null && (double)rule.MaxTemperature < hole.Temperature)
                    continue;
                if (rule.MinTemperature != null && (double)rule.MinTemperature >= hole.Temperature)
                    continue;

                if (rule.HoleType != HoleLoadingRule2.ANY && rule.HoleType != hole.HoleType)
                    continue;

                if (rule.MaterialType != HoleLoadingRule2.ANY && rule.MaterialType != hole.MaterialType)
                    continue;

                double wetSides = hole.WetSides ?? 0.0;
                double amtWater = hole.AmtWater ?? 0.0;

                // Cases for a general rule with a set WaterState. State 1 matches any dry hole,
                // and it matches a wet hole only under the wet-sides condition: wet sides above
                // tolerance, water at or below it, and UseWetSideLoading set. State 0 matches a
                // wet hole only when AmtWater exceeds the tolerance. Every other combination,
                // including any other state value, is skipped.
                if (rule.WaterState != HoleLoadingRule2.ANY)
                {
                    if (!(rule.WaterState == 1 && !hole.IsWet))
                    {
                        if (!(rule.WaterState == 0 && hole.IsWet && hole.AmtWater > tolerance))
                        {
                            if (rule.WaterState != 1 || !(wetSides > tolerance && amtWater <= tolerance && rule.UseWetSideLoading))
                                continue;
                        }
                    }
                }

                // The rule applies only when the hole is no longer than scheme 0's Height plus
                // 0.05. For example, Height 12 accepts a 12.04 hole and rejects 12.1; a rejected
                // rule lets the search continue.
                if (!(rule.Schemes[0].Height + 0.05 < hole.Length))
                {
                    profileRule = rule.ProfileAlternative;
                    // General rules always use scheme 0's first alternate. This overload is given
                    // the hole length and backfill directly.
                    rule.Schemes[0].Alternates[0].SetLoading(loading, hole.Length, hole.Backfill, backFillRID);
                    loading.LoadingType = HoleLoadingType.Design;
                    string templateName = rule.RuleName;

                    if (rule.WaterState == 1 && wetSides > tolerance && amtWater <= tolerance && rule.UseWetSideLoading)
                    {
                        //Check if wetsides is g.t. somewhere
                        //Edit loading to apply rule within wet side distances
                        // x is the depth where the wet-side zone begins, pulled upward by the dry
                        // buffer. For example, a 12 m loading with 3 m wet sides and a 0.5 m
                        // buffer gives x = 8.5.
                        double x = loading.Length - wetSides - rule.DryBufferDistance;//Wetside distance from the surface
                        // The deck loop runs only when wet sides plus buffer is positive. It walks
                        // from the bottom deck upward and stops before deck 0, so the top deck is
                        // never changed. Walking downward-indexed keeps inserts at i+1 from
                        // shifting decks not yet visited.
                        if (x < loading.Length)
                        {
                            for (int i = loading.NumDecks - 1; i > 0; i--)
                            {
                                if (loading.Decks[i].IsNonExplosive)
                                    continue;
                                // Depths grow downward, so a deck ending above x lies wholly in
                                // the dry zone and keeps its product.
                                if (loading.Decks[i].DeckEnd < x)
                                    continue;
                                if (loading.Decks[i].DeckEnd > x && loading.Decks[i].DeckStart < x)
                                {
                                    // A deck that crosses x is split only when at least 0.01 of it
                                    // lies below x. Smaller overlaps leave the deck unchanged.
                                    if (loading.Decks[i].DeckEnd - x >= 0.01)
                                    {
                                        double currentValue = loading.Decks[i].DeckStart;
                                        // The new deck is inserted just below the crossing deck
                                        // and takes the part under x with the wet product. The
                                        // original deck is shortened to end at x.
                                        var stemDeck = loading.AddDeck(i + 1, HoleDeckType.Standard);
                                        // The points at the bottom of the split deck go with its lower part.
                                        loading.InitPoints.Where(p => p.DeckInx == i && p.Position == InitPointPosition.Bottom).ToList().ForEach(p => p.DeckInx = i + 1);
                                        stemDeck.LengthSetter = loading.Decks[i].DeckEnd - x;
                                        stemDeck.Explosive = rule.WetProduct;
                                        // Weights and item counts are recomputed for both halves
                                        // after their lengths change.
                                        loading.Decks[i].LengthSetter = x - currentValue;
                                        stemDeck.UpdateDeckWeightNitems();
                                        loading.Decks[i].UpdateDeckWeightNitems();
                                    }
                                }
                                else
                                {
                                    // Explosive decks that do not cross x get the wet product.
                                    loading.Decks[i].Explosive = rule.WetProduct;
                                }
                            }
                        }
                        // Positions are recomputed after the splits, and the template name is
                        // tagged with the wet-sides text.
                        loading.UpdatePositions();
                        templateName += "(" + Properties.StrResources.stWetSides2 + ")";
                        if (!BlastContext.Context.SPDefaultValues.EnableWetSidesLoading)
                        {
                            loading.NonCosmosRuleApplied = true;
                        }
                    }

                    // Decks are merged with the flag true here. ApplyFinishingRules merges again
                    // with false.
                    loading.ConcatenateDecks(true);
                    // Any temperature condition on the rule sets NonCosmosRuleApplied.
                    if (rule.MinTemperature != null || rule.MaxTemperature != null)
                        loading.NonCosmosRuleApplied = true;
                    HoleLoadingDeck deck = loading.Decks.FirstOrDefault(x => x.Strata > 0);
                    if (deck != null)
                        loading.FirstIntercept = deck.Strata;
                    else
                        loading.FirstIntercept = 1;
                    loading.MwdRulesApplied = false;
                    loading.SdobRulesApplied = false;
                    loading.TemplateName = templateName;
                    // The wet-sides minimum is applied only when the general minimum deck length
                    // is effectively zero. When that minimum is positive, ApplyFinishingRules
                    // removes short decks itself.
                    if (BlastContext.Context.SPDesignData.MinWetSidesDeckLength > 0 && BlastContext.Context.SPDesignData.MinDeckLength < 0.001)
                    {
                        loading.RemoveShortDecks(BlastContext.Context.SPDesignData.MinWetSidesDeckLength);
                    }

                    hole.RuleApplied();
                    ApplyFinishingRules(loading, hole, profileRule);

                    return true;
                }
            }
            // No rule matched, so the hole is emptied. With backfill, the backfill is still added
            // and counted as applied, and true is returned.
            loading.EmptyHole();
            if (hole.Backfill > 0)
            {
                if (loading.Length > hole.Length - hole.Backfill)
                    loading.Truncate(hole.Length - hole.Backfill);

                loading.AddBackfill(hole.Backfill, backFillRID);
                hole.RuleApplied();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Runs after a rule has built the loading. Profile-based deck rules and stemming
        /// adjustment run only when the MWD feature is on; the deck clean-up that follows runs on
        /// every call.
        /// </summary>
        private void ApplyFinishingRules(HoleLoading loading, ILoadingRulesHoleData dataSource, MwdProfileAlternative profileRule)
        {
            if (SPFeatures.UseMWD)
            {
                if (profileRule != null && profileRule.InUse && dataSource.ProfileAvailable)
                {
                    string templateName = loading.TemplateName;
                    // Loops over a copy of the deck list, so the loop is unaffected if
                    // ApplyMWDRules changes loading.Decks. Stemming decks are skipped.
                    List<HoleLoadingDeck> decks = new List<HoleLoadingDeck>(loading.Decks);
                    foreach (var deck in decks)
                    {
                        if (deck.IsStemming)
                            continue;
                        loading.ApplyMWDRules(profileRule, dataSource, deck, BlastContext.Context.SPDesignData.MinProfileDeckLength);
                    }
                    // The template name saved before the MWD calls is restored, so any name they
                    // set does not persist.
                    loading.TemplateName = templateName;
                    loading.MwdRulesApplied = true;
                }

                // Runs only when the top deck is stemming and the second deck exists and is not
                // stemming.
                if (profileRule != null && profileRule.SetStemmingFromSdob && dataSource.ProfileAvailable
                        && loading.Decks[0].IsStemming
                        && loading.Decks.Count > 1 && !loading.Decks[1].IsStemming)
                {
                    string templateName = loading.TemplateName;
                    // The combined length of the first two decks stays fixed; only the boundary
                    // between them moves. For example, 4 + 6 with a solved top of 5 becomes 5 and
                    // 5.
                    double stemLength = loading.Decks[0].Length + loading.Decks[1].Length;
                    double stemTop;
                    // Density comes from the first explosive deck. If SolveScaledDepth fails, the
                    // lengths stay as they were, but the loading is still updated and marked as
                    // having had the rules applied.
                    if (HoleLoading.SolveScaledDepth(stemLength, profileRule.SdobTarget, loading.Diameter,
                        loading.Decks.First(x => !x.IsNonExplosive).Density, out stemTop))
                    {
                        loading.Decks[0].LengthSetter = stemTop;
                        loading.Decks[1].LengthSetter = stemLength - stemTop;
                    }

                    loading.UpdateLoading();
                    loading.TemplateName = templateName;
                    loading.SdobRulesApplied = true;
                }
            }

            // Short decks are removed only when a positive minimum length is set. The top deck's
            // Strata is then reset to 0 before limits are confirmed.
            loading.SetIsStrataLoading();
            loading.ConcatenateDecks(false);

            if (BlastContext.Context.SPDesignData.MinDeckLength > 0)
            {
                loading.RemoveShortDecks(BlastContext.Context.SPDesignData.MinDeckLength);
            }
            loading.Decks[0].Strata = 0;
            loading.ConfirmLimits();
            // Decks are merged again after ConfirmLimits.
            loading.ConcatenateDecks(false);
        }
    }
}
