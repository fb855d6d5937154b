// The strongly typed class over StrResources.resx, as the resource designer writes it.
namespace Galmevo.CommonDesign.Properties
{
	internal class StrResources
	{
		private static System.Resources.ResourceManager resourceMan;

		internal static System.Resources.ResourceManager ResourceManager =>
			resourceMan ?? (resourceMan = new System.Resources.ResourceManager("Galmevo.CommonDesign.Properties.StrResources", typeof(StrResources).Assembly));

		internal static System.Globalization.CultureInfo Culture { get; set; }

		internal static string stGreaterThan => ResourceManager.GetString("stGreaterThan", Culture);

		internal static string stLessThanOrEqual => ResourceManager.GetString("stLessThanOrEqual", Culture);

		internal static string stInvalidName => ResourceManager.GetString("stInvalidName", Culture);

		internal static string stMustPickExpl => ResourceManager.GetString("stMustPickExpl", Culture);

		internal static string stNone => ResourceManager.GetString("stNone", Culture);

		internal static string stNotDefined => ResourceManager.GetString("stNotDefined", Culture);

		internal static string stInclindedLess => ResourceManager.GetString("stInclindedLess", Culture);

		internal static string stInclindedMore => ResourceManager.GetString("stInclindedMore", Culture);

		internal static string stWetSides2 => ResourceManager.GetString("stWetSides2", Culture);

		internal static string stInconsistentDecks => ResourceManager.GetString("stInconsistentDecks", Culture);

		internal static string stInferredValueLoadingChart => ResourceManager.GetString("stInferredValueLoadingChart", Culture);

		internal static string stInferredValuePlaceholder => ResourceManager.GetString("stInferredValuePlaceholder", Culture);

		internal static string stPFtarget => ResourceManager.GetString("stPFtarget", Culture);

		internal static string stPotentialMisfire => ResourceManager.GetString("stPotentialMisfire", Culture);

		internal static string stlcItems => ResourceManager.GetString("stlcItems", Culture);

		internal static string MinInvalidError => ResourceManager.GetString("MinInvalidError", Culture);

		internal static string stForNewBlasts => ResourceManager.GetString("stForNewBlasts", Culture);

		internal static string stLoadingVisualisationNotCosmos => ResourceManager.GetString("stLoadingVisualisationNotCosmos", Culture);

		internal static string stLoadingVisualisationOptions => ResourceManager.GetString("stLoadingVisualisationOptions", Culture);

		internal static string stVariableDensity => ResourceManager.GetString("stVariableDensity", Culture);
	}
}
