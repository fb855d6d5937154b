/*
 * Holds the user's variable density options: an enable flag, atmospheric pressure, emulsion and
 * final temperatures, and whether loading rules use charge weight or charge length. A new instance
 * loads each value from the user preference store and falls back to the DEF_ constants. The same
 * values round-trip through XML and are copied field by field for cloning and undo. One settings
 * page is offered, and it edits this very instance.
 */
using Calnoza.Utils.IO;
using Calnoza.WinForms;
using Galmevo.CommonDesign.Forms;
using Galmevo.Utils;
using Galmevo.Utils.UndoManager;
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace Galmevo.CommonDesign.Classes
{
	[XSerializable]
	public class VariableDensitySettings : IModuleAppSettings, IXmlSerializable, ICloneable, IUndoDataObject
	{
		#region Interface implementation (IModuleAppSettings)
		public const string OPTION_PAGE_VARIABLEDENSITY = "VariableDensity";

		public IModuleAppSettingsPage CreateSettingsPage(string name)
		{
			// Any other page name gives null.
			if (name == OPTION_PAGE_VARIABLEDENSITY) {
				return new ucVariableDensityPrefs();
			}
			return null;
		}

		public ModuleAppSettingsItem[] GetSettingPageNames()
		{
			// The page's DataContainer is this object, so edits made on the page change these
			// settings directly.
			ModuleAppSettingsItem[] pageItems = new ModuleAppSettingsItem[] {
				new ModuleAppSettingsItem {PageName = OPTION_PAGE_VARIABLEDENSITY, DataContainer = this }
			};
			return pageItems;
		}
		#endregion

		#region Constants and Fields

		public const string PREF_NODENAME = "VariableDensity";
		public const string PREF_ATMOS_PRESSURE = "AtmosPressure";
		public const string PREF_FINAL_TEMP = "FinalTemp";
		public const string PREF_EMULSION_TEMP = "EmulsionTemp";
		public const string PREF_LOADING_RULES_USE = "LoadingRulesUse";
		public const string PREF_ENABLE_VARIABLE_DENSITY = "EnableVariableDensity";

		public const bool DEF_EnableVariableDensity = false;
		public const double DEF_ATMOS_PRESSURE = 101325;
		public const double DEF_EMULSION_TEMP = 40;
		public const double DEF_FINAL_TEMP = 20;
		public const VariableDensitySettings.LoadingRulesUseType DEF_LOADING_RULES_USE = VariableDensitySettings.LoadingRulesUseType.ChargeWeight;

		/// <summary>
		/// Stored in preferences as an integer, so ChargeWeight is 0 and ChargeLength is 1.
		/// </summary>
		public enum LoadingRulesUseType {
			ChargeWeight,
			ChargeLength
		}

		private bool _EnableVariableDensity;
		private LoadingRulesUseType _LoadingRulesUse;
		/// <summary>
		/// These initial values are overwritten by the constructor's preference reads.
		/// </summary>
		private double _AtmosPressure = DEF_ATMOS_PRESSURE;
		private double _EmulsionTemp = DEF_EMULSION_TEMP;
		private double _FinalTemp = DEF_FINAL_TEMP;

		#endregion

		public VariableDensitySettings() {
			// Each preference key is the page name, a slash and the setting name, such as
			// VariableDensity/FinalTemp; a missing value takes its DEF_ constant.
			_EnableVariableDensity = PreferenceMgr.UserData.asBool(string.Format(@"{0}/{1}", OPTION_PAGE_VARIABLEDENSITY, PREF_ENABLE_VARIABLE_DENSITY), DEF_EnableVariableDensity);
			_AtmosPressure = PreferenceMgr.UserData.asDouble(string.Format(@"{0}/{1}", OPTION_PAGE_VARIABLEDENSITY, PREF_ATMOS_PRESSURE), DEF_ATMOS_PRESSURE);
			_EmulsionTemp = PreferenceMgr.UserData.asDouble(string.Format(@"{0}/{1}", OPTION_PAGE_VARIABLEDENSITY, PREF_EMULSION_TEMP), DEF_EMULSION_TEMP);
			_FinalTemp = PreferenceMgr.UserData.asDouble(string.Format(@"{0}/{1}", OPTION_PAGE_VARIABLEDENSITY, PREF_FINAL_TEMP), DEF_FINAL_TEMP);
			_LoadingRulesUse = (LoadingRulesUseType)PreferenceMgr.UserData.asInteger(string.Format(@"{0}/{1}", OPTION_PAGE_VARIABLEDENSITY, PREF_LOADING_RULES_USE), (int)DEF_LOADING_RULES_USE);
		}

		#region Properties

		public bool EnableVariableDensity {
			get { return _EnableVariableDensity; }
			set { _EnableVariableDensity = value; }
		}

		public double AtmosPressure {
			get { return _AtmosPressure; }
			set { _AtmosPressure = value; }
		}

		public double EmulsionTemp {
			get { return _EmulsionTemp; }
			set { _EmulsionTemp = value; }
		}

		public double FinalTemp {
			get { return _FinalTemp; }
			set { _FinalTemp = value; }
		}

		public LoadingRulesUseType LoadingRulesUse {
			get { return _LoadingRulesUse; }
			set { _LoadingRulesUse = value; }
		}

		#endregion

		#region IXmlSerializable Members

		/// <summary>
		/// XML serializer support
		/// </summary>
		public System.Xml.Schema.XmlSchema GetSchema()
		{
			return null;
		}


		/// <summary>
		/// XML deserializer
		/// </summary>
		public void ReadXml(XmlReader reader)
		{
			// Expects an XmlExtendedReader, since rd is null for any other reader type.
			XmlExtendedReader rd = reader as XmlExtendedReader;

			// Each read falls back to the value already held, except LoadingRulesUse, which is
			// given no fallback value.
			_AtmosPressure = rd.ReadDouble(PREF_ATMOS_PRESSURE, _AtmosPressure);
			_EmulsionTemp = rd.ReadDouble(PREF_EMULSION_TEMP, _EmulsionTemp);
			_FinalTemp = rd.ReadDouble(PREF_FINAL_TEMP, _FinalTemp);
			_LoadingRulesUse = (LoadingRulesUseType)rd.ReadEnum(PREF_LOADING_RULES_USE, typeof(LoadingRulesUseType));
			_EnableVariableDensity = rd.ReadBool(PREF_ENABLE_VARIABLE_DENSITY, _EnableVariableDensity);
		}


		/// <summary>
		/// XML serializer
		/// </summary>
		public void WriteXml(XmlWriter writer)
		{
			XmlExtendedWriter wr = writer as XmlExtendedWriter;

			// Writes the values in the same order that ReadXml reads them.
			wr.WriteValue(PREF_ATMOS_PRESSURE, _AtmosPressure);
			wr.WriteValue(PREF_EMULSION_TEMP, _EmulsionTemp);
			wr.WriteValue(PREF_FINAL_TEMP, _FinalTemp);
			wr.WriteValue(PREF_LOADING_RULES_USE, _LoadingRulesUse);
			wr.WriteValue(PREF_ENABLE_VARIABLE_DENSITY, _EnableVariableDensity);
		}

		#endregion

		#region ICloneable Members

		public object Clone()
		{
			// The new instance first reads preferences, then AssignData overwrites all five fields
			// with this object's values.
			VariableDensitySettings copy = new VariableDensitySettings();
			copy.AssignData(this, AssignDataType.atCopy);
			return copy;
		}

		#endregion

		#region IUndoDataObject Members

		public System.Collections.IList Collection
		{
			get { return null; }
		}

		public void AssignData(object anObj, AssignDataType assignType)
		{
			// Throws for any other type, including null; assignType does not change what is
			// copied.
			if (!(anObj is VariableDensitySettings))
				throw new ArgumentException("VariableDensitySettings.AssignData() argument is not a VariableDensitySettings object");

			VariableDensitySettings src = anObj as VariableDensitySettings;
			_EnableVariableDensity = src._EnableVariableDensity;
			_AtmosPressure = src._AtmosPressure;
			_EmulsionTemp = src._EmulsionTemp;
			_FinalTemp = src._FinalTemp;
			_LoadingRulesUse = src._LoadingRulesUse;
		}

		/// <summary>
		/// Link, Unlink, MarkEdit and Invalidate have empty bodies.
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

		public void Invalidate(UndoOperation.UndoOperationType utype)
		{
		}

		/// <summary>
		/// Reports a fixed size of 1, whatever the values.
		/// </summary>
		public int UndoSize()
		{
			return 1;
		}
		#endregion

	}
}
