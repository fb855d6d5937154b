/*
 * Runs the density_functions_net ChargeCalculator for a whole hole or a single deck and reports
 * average density, charge and critical-density results. FromBaseHole and FromDeck build the
 * calculator's Hole from the product's calculated density data, multiplying densities by 1000 and
 * deriving a radius from the diameter. CalculateMetrics and AverageDensity pass that Hole with the
 * geometry to ChargeCalculator.Calculate and divide the returned average density by 1000. Both
 * skip the calculator when variable density is off or the product has no critical densities.
 */
using Galmevo.RMLibrary;
using density_functions_net.Lib;

namespace Galmevo.CommonDesign.Classes
{
    public class DensityFunctionWrapper
    {
        /// <summary>
        /// Used as ChargeLength for the Hole built by FromBaseHole. Because it is public and
        /// static, a change affects every later call.
        /// </summary>
        public static double MaxHoleLength = 50;
        /// <summary>
        /// Segment count given to every Hole built in this class.
        /// </summary>
        public static int SegmentCount = 51;

        public static double AtmosPress => BlastContext.Context.SPDefaultValues.VariableDensitySettings.AtmosPressure;
        public static double InitTemp => BlastContext.Context.SPDefaultValues.VariableDensitySettings.EmulsionTemp;
        public static double FinalTemp => BlastContext.Context.SPDefaultValues.VariableDensitySettings.FinalTemp;

        /// <summary>
        /// Uses only the last deck, so the hole needs at least one deck. Returns false with every
        /// out zeroed when variable density is off, the product has no critical densities, or the
        /// calculator yields no result. True means the outs come from the ResultSet.
        /// </summary>
        public static bool CalculateMetrics(BaseHole spHole, double unchargedCollar, out double averageDensity, out double ungassedCharge,
                                            out double chargeWeight, out double expansionFactor, out bool exceedsCritical)
        {
            HoleLoadingDeck deck = spHole.Loading.Decks[spHole.Loading.Decks.Count - 1];
            ExplResource deckProduct = deck.Explosive;

            if (!BlastContext.Context.SPDefaultValues.VariableDensitySettings.EnableVariableDensity
                || (deckProduct.CalculatedDensityData?.CriticalDensities.Count ?? 0) == 0)
            {
                averageDensity = 0;
                ungassedCharge = 0;
                chargeWeight = 0;
                expansionFactor = 0;
                exceedsCritical = false;
                return false;
            }

            var hole = FromBaseHole(spHole);
            ResultSet result;

            // The cup density passed is the Hole's, already multiplied by 1000. The angle goes in
            // unchanged, unlike the degree conversion in DensityCosmosWrapper.
            ChargeCalculator.Calculate(
                hole,
                hole.CupDensity,
                spHole.Diameter / 1000.0,
                spHole.Angle,
                spHole.Length,
                unchargedCollar,
                out result);

            if (result == null)
            {
                averageDensity = 0;
                ungassedCharge = 0;
                chargeWeight = 0;
                expansionFactor = 0;
                exceedsCritical = false;
                return false;
            }

            // Undoes the ×1000 scaling, so 1150 becomes 1.15. The other results pass through
            // unscaled.
            averageDensity = result.averageDensity / 1000;
            ungassedCharge = result.ungassedCharge;
            chargeWeight = result.finalChargeMass;
            expansionFactor = result.expansionFactor;
            exceedsCritical = result.exceedsCritical;

            return true;
        }

        /// <summary>
        /// Outcome of AverageDensity: NotVariable for the fixed-density fallback, otherwise Ok,
        /// Invalid or Critical.
        /// </summary>
        public enum VariableDensityCalcResult
        {
            NotVariable,
            Ok,
            Critical,
            Invalid
        }

        public static double AverageDensity(HoleLoadingDeck deck, double holeAngle,
                                            out double ungassedDensity, out VariableDensityCalcResult result)
        {
            ExplResource deckProduct = deck.Explosive;

            ungassedDensity = deckProduct.Density;
            result = VariableDensityCalcResult.NotVariable;

            if (!BlastContext.Context.SPDefaultValues.VariableDensitySettings.EnableVariableDensity
                || (deckProduct.CalculatedDensityData?.CriticalDensities.Count ?? 0) == 0)
            {
                return deckProduct.Density;
            }

            result = VariableDensityCalcResult.Ok;

            // Here the deck's own length is the charge length, and the uncharged collar passed to
            // the calculator is 0.
            var hole = FromDeck(deck, holeAngle);
            ResultSet resultSet;

            ChargeCalculator.Calculate(
                hole,
                hole.CupDensity,
                deck.Loading.Diameter / 1000.0,
                holeAngle,
                deck.Length,
                0,
                out resultSet);

            // Invalid is set first and Critical after, so a result over the critical density
            // reports Critical even when ungassedCollar is negative. A null result set leaves
            // ungassedDensity as the product density and returns 0.
            if ((resultSet == null) || (resultSet.ungassedCollar < 0))
            {
                result = VariableDensityCalcResult.Invalid;
            }

            if (resultSet?.exceedsCritical == true)
            {
                result = VariableDensityCalcResult.Critical;
            }

            if (resultSet != null)
            {
                // When there is a result, the out density becomes the product's loaded density
                // rather than its plain density.
                ungassedDensity = deckProduct.CalculatedDensityData.LoadedDensity;
            }

            if (resultSet == null)
            {
                return 0;
            }

            return resultSet.averageDensity / 1000.0;
        }

        /// <summary>
        /// Radius is the diameter divided by 2000, so 102 gives 0.051. Densities are multiplied by
        /// 1000, while YieldStress and the temperatures pass unscaled. CriticalDensity is the value
        /// returned for this hole's diameter.
        /// </summary>
        private static Hole FromBaseHole(BaseHole hole)
        {
            HoleLoadingDeck deck = hole.Loading.Decks[hole.Loading.Decks.Count - 1];
            ExplResource deckProduct = deck.Explosive;

            return new Hole()
            {
                Angle = hole.Angle,
                AtmosPrsr = AtmosPress,
                ChargeLength = MaxHoleLength,
                CriticalDensity = deckProduct.CalculatedDensityData.CriticalDensity(hole.Diameter) * 1000,
                CupDensity = deckProduct.CalculatedDensityData.TargetCupDensity * 1000,
                FinalTemp = FinalTemp,
                InitTemp = InitTemp,
                LoadedDensity = deckProduct.CalculatedDensityData.LoadedDensity * 1000,
                MaxDensity = deckProduct.CalculatedDensityData.MaxDensity * 1000,
                Radius = hole.Diameter / 2000.0,
                SegmentCount = SegmentCount,
                YieldStress = deckProduct.CalculatedDensityData.YieldStress
            };
        }

        /// <summary>
        /// Same mapping as FromBaseHole but for one deck: geometry comes from deck.Loading and the
        /// angle comes from the caller.
        /// </summary>
        private static Hole FromDeck(HoleLoadingDeck deck, double holeAngle)
        {
            ExplResource deckProduct = deck.Explosive;

            return new Hole()
            {
                Angle = holeAngle,
                AtmosPrsr = AtmosPress,
                ChargeLength = deck.Length,
                CriticalDensity = deckProduct.CalculatedDensityData.CriticalDensity(deck.Loading.Diameter) * 1000,
                CupDensity = deckProduct.CalculatedDensityData.TargetCupDensity * 1000,
                FinalTemp = FinalTemp,
                InitTemp = InitTemp,
                LoadedDensity = deckProduct.CalculatedDensityData.LoadedDensity * 1000,
                MaxDensity = deckProduct.CalculatedDensityData.MaxDensity * 1000,
                Radius = deck.Loading.Diameter / 2000.0,
                SegmentCount = SegmentCount,
                YieldStress = deckProduct.CalculatedDensityData.YieldStress
            };
        }
    }

}
