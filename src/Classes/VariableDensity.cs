/*
 * Estimates a deck's average density by passing the deck's length, diameter and angle, the
 * explosive's calculated density data and the global variable density settings to the
 * density_functions_net hole model. When the explosive has no density data, or the profile
 * calculation reports failure, the explosive's fixed Density is returned instead.
 */
using DnsLib = density_functions_net.Lib;
using Galmevo.RMLibrary;
using Galmevo.Utils;
using Galmevo.CommonDesign.Forms;

namespace Galmevo.CommonDesign.Classes
{
	public class VariableDensity
	{
		/// <summary>
		/// Returns the deck's variable density, or its standard density if variable density is
		/// not possible in this case.
		/// </summary>
		/// <param name="deck">A loaded deck to evaluate</param>
		/// <returns></returns>
		public static double GetDensity(HoleLoadingDeck deck)
		{
			var explActive = deck.Explosive;
			if (explActive.CalculatedDensityData == null ||
				explActive.CalculatedDensityData.CriticalDensities.Count == 0)
				return explActive.Density;

			VariableDensitySettings vds = BlastContext.Context.SPDefaultValues.VariableDensitySettings;
			DnsLib.Hole h = new DnsLib.Hole();
			h.SegmentCount = 51;
			h.ChargeLength = deck.Length;
			// Halves the diameter and divides by 1000, so a diameter of 102 gives a radius of
			// 0.051.
			h.Radius = deck.Diameter / 2000;
			h.Angle = deck.Loading.Angle;
			h.InitTemp = vds.EmulsionTemp;
			h.FinalTemp = vds.FinalTemp;
			h.AtmosPrsr = vds.AtmosPressure;
			h.LoadedDensity = 0;
			// The explosive's densities are multiplied by 1000 for the model, so a target cup
			// density of 1.0 is passed as 1000.
			h.CupDensity = explActive.CalculatedDensityData.TargetCupDensity * 1000.0;
			h.MaxDensity = explActive.CalculatedDensityData.MaxDensity * 1000.0;
			h.CriticalDensity = explActive.CalculatedDensityData.CriticalDensity(deck.Diameter) * 1000.0;
			h.YieldStress = explActive.CalculatedDensityData.YieldStress;

			DnsLib.Segment s;
			if (DnsLib.Density.ProfileWithoutStemming(h, out s))
			{
				return s.AverageDensity;
			}
			else
			{
				return explActive.Density;
			}
		}
	}

}
