// Stand-in for the Calnoza.WinForms settings-screen framework: how a module offers its
// settings pages to the host program's options dialog (IModuleAppSettings), the page
// contract the dialog calls (IModuleAppSettingsPage), the translation-check views, and the
// manager that remembers a form's size in the user preferences.
using System.Windows.Forms;

namespace Calnoza.WinForms
{
	public class ModuleAppSettingsItem
	{
		public string PageName { get; set; }
		/// <summary>What the page edits; the dialog hands it to the page's SetDataContainer.</summary>
		public object DataContainer { get; set; }
	}

	public interface IModuleAppSettings
	{
		IModuleAppSettingsPage CreateSettingsPage(string name);
		ModuleAppSettingsItem[] GetSettingPageNames();
	}

	public interface IModuleAppSettingsPage
	{
		string GetSettingsCaption();
		/// <summary>Null or a program-wide container means the page edits the user's preferences.</summary>
		void SetDataContainer(object dataContainer);
		bool AcceptChanges(ref bool restartRequired);
		bool ProgramOnly();
		void CopyFromProgramSettings();
	}

	public interface IucTranslationCheck
	{
		int GetNumTranslationViews();
		void ShowTranslationView(int view);
	}

	public interface IFormTranslationCheck
	{
		int GetNumTranslationViews();
		void ShowTranslationView(int view);
	}

	public enum UIPrefsFormResize { None, Width, Height, Both }

	/// <summary>Keeps a form's size under "UIPrefs/{form name}/Width" and ".../Height".</summary>
	public class UserInterfacePrefsMgr
	{
		private readonly Form _form;
		private UIPrefsFormResize _resize;

		public UserInterfacePrefsMgr(Form form)
		{
			_form = form;
		}

		private string Key(string name) => "UIPrefs/" + _form.Name + "/" + name;

		/// <summary>Gives the form the size it had when last saved, in the directions it may be resized.</summary>
		public void RememberForm(UIPrefsFormResize resize)
		{
			_resize = resize;
			int width = AppUtils.UserData.asInteger(Key("Width"), _form.Width);
			int height = AppUtils.UserData.asInteger(Key("Height"), _form.Height);
			if (resize == UIPrefsFormResize.Width || resize == UIPrefsFormResize.Both) {
				_form.Width = width;
			}
			if (resize == UIPrefsFormResize.Height || resize == UIPrefsFormResize.Both) {
				_form.Height = height;
			}
		}

		public void Save()
		{
			if (_resize != UIPrefsFormResize.None) {
				AppUtils.UserData.SetInteger(Key("Width"), _form.Width);
				AppUtils.UserData.SetInteger(Key("Height"), _form.Height);
			}
		}
	}
}
