using System;
using System.Xml;
using Calnoza.Utils.IO;
using Galmevo.Utils.UndoManager;

namespace Galmevo.CommonDesign
{
    [XSerializable]
    public class InitDesignTransType : InitTransType, ICloneable, IDesignTransType
    {
        /// <summary>
        /// Design file version in use when this change was loaded.
        /// </summary>
        protected int _LoadingDesignVersion;

        public int LoadingDesignVersion
        {
            get { return _LoadingDesignVersion; }
            set { _LoadingDesignVersion = value; }
        }

        /// <summary>
        /// default constructor
        /// </summary>
        public InitDesignTransType()
            : base()
        {
        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="loadingDesignVersion"></param>
        /// <param name="deck">zero-based</param>
        /// <param name="iInit">zero-based</param>
        /// <param name="propertyName"></param>
        /// <param name="properyValue"></param>
        public InitDesignTransType(int loadingDesignVersion, int deck, int iInit, string propertyName, string properyValue)
            : base(deck, iInit, propertyName, properyValue)
        {
            _LoadingDesignVersion = loadingDesignVersion;
        }

        /// <summary>
        /// assign data passed object into this
        /// </summary>
        /// <param name="anObj"></param>
        /// <param name="assignType"></param>
        public override void AssignData(object anObj, AssignDataType assignType)
        {
            InitDesignTransType aTT = anObj as InitDesignTransType;
            // A null argument or one of any other type is rejected here, before anything is
            // copied, so this object is left unchanged.
            if (aTT == null)
            {
                throw new System.ArgumentException("InitDesignTransType.AssignData() argument is not a InitDesignTransType object");
            }
            // The base copy runs first, then the version is copied; the version is always copied
            // whatever assignType is.
            base.AssignData(aTT, assignType);
            _LoadingDesignVersion = aTT._LoadingDesignVersion;
        }

        /// <summary>
        /// read this in using xml
        /// </summary>
        /// <param name="reader"></param>
        public override void ReadXml(XmlReader reader)
        {
            // Base data is read first, matching the order WriteXml writes it, so
            // LoadingDesignVersion follows the inherited fields.
            base.ReadXml(reader);
            XmlExtendedReader xr = reader as XmlExtendedReader;
            _LoadingDesignVersion = xr.ReadInt("LoadingDesignVersion");
        }

        /// <summary>
        /// write this out using xml
        /// </summary>
        /// <param name="writer"></param>
        public override void WriteXml(XmlWriter writer)
        {
            base.WriteXml(writer);
            XmlExtendedWriter xw = writer as XmlExtendedWriter;
            // Base fields are written before LoadingDesignVersion; ReadXml reads in the same
            // order, so any change to one method's order must be made in the other.
            xw.WriteValue("LoadingDesignVersion", _LoadingDesignVersion);
        }

        #region ICloneable Members

        /// <summary>
        /// create a clone of this object
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // The new object is filled through AssignData with All, so the clone carries the
            // inherited data and the loading version.
            InitDesignTransType aInitTT = new InitDesignTransType();
            aInitTT.AssignData(this, AssignDataType.All);
            return aInitTT;
        }

        #endregion
    }
}
