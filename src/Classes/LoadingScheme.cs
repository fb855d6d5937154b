/*
 * Describes one loading scheme: a height range, a scheme type, and a list of alternatives that
 * should all share the scheme's height. The height and type setters go through private methods,
 * and the type setter also pushes the new type to every alternative. Alternatives hold a back-link
 * to their scheme, which is set again after reading XML and after copying. Verify reports height
 * problems as text messages instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Collections;
using Calnoza.Utils;
using Calnoza.Utils.IO;
using Galmevo.Utils;
using Galmevo.Utils.UndoManager;

namespace Galmevo.CommonDesign.Classes
{
    [XSerializable]
    public class LoadingScheme : IXmlSerializable, ICloneable, IUndoDataObject
    {
        /// <summary>
        /// Lower height bound; LoadingRules compares hole or design length against scheme 0's
        /// value, and a hole must be longer to match.
        /// </summary>
        private double _MinHeight = 0;
        private double _Height = 0;
        /// <summary>
        /// Setting SchemeType through its property also sets it on each alternative, while ReadXml
        /// assigns this field directly.
        /// </summary>
        private LoadingSchemeType _SchemeType = LoadingSchemeType.Standard;

        public double MinHeight
        {
            get { return _MinHeight; }
            set { _MinHeight = value; }
        }
        public double Height
        {
            get
            {
                return _Height;
            }
            set
            {
                SetHeight(value);
            }
        }
        /// <summary>
        /// The list starts empty from the parameterless constructor. LoadingRules uses the last
        /// entry as a catch-all.
        /// </summary>
        public List<SchemeAlternative> Alternates { get; set; }
        public LoadingSchemeType SchemeType
        {
            get
            {
                return _SchemeType;
            }
            set
            {
                SetSchemeType(value);
            }
        }

        /// <summary>
        /// Always null; this class exposes its items through Alternates.
        /// </summary>
        public IList Collection
        {
            get { return null; }
        }
        /// <summary>
        /// Both default to 0 and are read back as 0 when missing from XML.
        /// </summary>
        public int Horizon { get; set; }
        public int FirstIntercept { get; set; }
        public LoadingScheme()
        {
            Alternates = new List<SchemeAlternative>();
        }

        /// <summary>
        /// SchemeType is set while Alternates is still empty, so its propagation loop does nothing.
        /// The single alternative gets the type from its own constructor arguments.
        /// </summary>
        public LoadingScheme(LoadingSchemeType type, double minHeight, double height, int horizon, int firstIntercept)
            : this()
        {
            SchemeType = type;
            _MinHeight = minHeight;

            _Height = height;
            SchemeAlternative alternate = new SchemeAlternative(type, minHeight, height, this, null, null);
            Alternates.Add(alternate);
            Horizon = horizon;
            FirstIntercept = firstIntercept;
        }

        /// <summary>
        /// The lower bound is kept at least 0.1 below Height. For example, Height 10 with a request
        /// of 9.95 becomes Round(9.9). The clamped value is pushed to every alternative before
        /// being stored.
        /// </summary>
        public void SetMinHeight(double depth)
        {
            if (depth > Height - 0.1)
                depth = SchemeAlternative.Round(Height - 0.1, UnitsMgr.IsMetric);
            foreach (var alt in Alternates)
            {
                alt.SetMinHeight(depth);
            }
            _MinHeight = depth;
        }

        /// <summary>
        /// Each alternative is set first, then the scheme's Height. The value is not checked
        /// against MinHeight.
        /// </summary>
        public void SetMaxHeight(double depth)
        {
            foreach (var alt in Alternates)
            {
                alt.SetMaxHeight(depth);
            }
            Height = depth;
        }

        /// <summary>
        /// Only the range's end point moves; this scheme's own fields are not touched.
        /// </summary>
        public void MoveRange(LoadingSchemeRange range, double depth)
        {
            range.MoveEndPoint(depth);
        }

        /// <summary>
        /// Every alternative is checked even after an earlier failure, so all messages are
        /// collected. Any failure makes the result false.
        /// </summary>
        public bool Verify(List<string> messages)
        {
            bool rtn = true;
            // Valid heights run from 0 to 1000 inclusive.
            if ((Height < 0) || (Height > 1000))
            {
                messages.Add(string.Format("LoadingScheme invalid height {0}", Height));
                rtn = false;
            }
            foreach (var alt in Alternates)
            {
                rtn &= alt.Verify(messages);
                // Each alternative's height must match the scheme height within 0.001.
                if (Math.Abs(alt.Height - Height) > 0.001)
                {
                    messages.Add(string.Format("LoadingScheme alternate height doesnt match scheme height {0}", Height));
                    rtn = false;
                }
            }
            return rtn;
        }

        private void SetHeight(double value)
        {
            _Height = value;
        }

        #region IXmlSerializable Members

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            XmlExtendedReader xr = reader as XmlExtendedReader;

            // The element order here must match the order in WriteXml. MinHeight, Horizon and
            // FirstIntercept are read last because they are written last.
            _Height = xr.ReadDouble("Height");
            // The field is set directly, so the alternatives keep the types they were read with.
            _SchemeType = (LoadingSchemeType)xr.ReadEnum("SchemeType", typeof(LoadingSchemeType));
            xr.ReadList("Alternates", Alternates);
            foreach (var alt in Alternates)
                alt.Scheme = this;    // inits parent link
            _MinHeight = xr.ReadDouble("MinHeight");
            Horizon = xr.ReadInt("Horizon", 0);
            FirstIntercept = xr.ReadInt("FirstIntercept", 0);
        }

        /// <summary>
        /// The element order written here must match the order ReadXml reads.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            XmlExtendedWriter xr = writer as XmlExtendedWriter;

            xr.WriteValue("Height", _Height);
            xr.WriteValue("SchemeType", SchemeType);
            xr.WriteList("Alternates", Alternates);
            xr.WriteValue("MinHeight", _MinHeight);
            xr.WriteValue("Horizon", Horizon);
            xr.WriteValue("FirstIntercept", FirstIntercept);
        }

        #endregion

        #region ICloneable Members

        public object Clone()
        {
            LoadingScheme ls = new LoadingScheme();
            ls.AssignData(this, AssignDataType.DeepCopy);
            return ls;
        }

        #endregion

        #region IDataAccess Members

        /// <summary>
        /// assignType is ignored: alternatives are always deep-cloned and relinked to this scheme.
        /// A null or non-LoadingScheme source throws ArgumentException.
        /// </summary>
        public void AssignData(object anObj, AssignDataType assignType)
        {
            LoadingScheme ls = anObj as LoadingScheme;
            if (ls == null)
                throw new ArgumentException("Attempted AssignData from non LoadingScheme object");

            _MinHeight = ls._MinHeight;
            _Height = ls.Height;
            // This setter runs before Alternates is replaced, so it updates the old list. The
            // cloned alternatives keep their copied types.
            SchemeType = ls.SchemeType;
            Alternates = ls.Alternates.DeepCloneList();
            foreach (var alt in Alternates)
                alt.Scheme = this;    // inits parent link
            Horizon = ls.Horizon;
            FirstIntercept = ls.FirstIntercept;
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
        public void Invalidate(UndoOperation.UndoOperationType utype)
        {
        }
        /// <summary>
        /// The undo hooks above do nothing, and the undo size is fixed at 1.
        /// </summary>
        public int UndoSize()
        {
            return 1;
        }

        #endregion

        /// <summary>
        /// Stores the type and copies it to every alternative currently in the list.
        /// </summary>
        private void SetSchemeType(LoadingSchemeType value)
        {
            _SchemeType = value;

            foreach (SchemeAlternative alt in Alternates)
                alt.SchemeType = value;
        }
    }
}
