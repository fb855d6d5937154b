/*
 * Computes a deck's average explosive density and its critical-density flag with the Cosmos
 * density calculator, using the current blast's variable density settings. Both public methods
 * apply the same guard. They convert the loaded product into Cosmos types through FromResource and
 * FromCalculatedDensityData, then call ProductDensityCalculator.CalculateDensity with the deck's
 * diameter, angle and length as decimals. When the guard fails they fall back to the product's
 * fixed density or to null.
 */
using System;
using System.Linq;
using Cosmos.HoleLogic.Abstractions;
using Cosmos.HoleLogic.Calculators;
using Galmevo.RMLibrary;

namespace Galmevo.CommonDesign.Classes
{
    public class DensityCosmosWrapper
    {
        /// <summary>
        /// Read from BlastContext.Context on every access, so a settings change takes effect on the
        /// next calculation because nothing is cached.
        /// </summary>
        public static double AtmosPress => BlastContext.Context.SPDefaultValues.VariableDensitySettings.AtmosPressure;
        public static double InitTemp => BlastContext.Context.SPDefaultValues.VariableDensitySettings.EmulsionTemp;
        public static double FinalTemp => BlastContext.Context.SPDefaultValues.VariableDensitySettings.FinalTemp;

        public static double AverageDensity(HoleLoadingDeck deck, double holeAngle, out double ungassedDensity)
        {
            var deckProduct = deck.Explosive;

            ungassedDensity = deckProduct.Density;

            // Falls back when variable density is switched off or the product has no critical
            // densities. A null CalculatedDensityData counts as zero, which also keeps
            // FromResource from dereferencing it.
            if (!BlastContext.Context.SPDefaultValues.VariableDensitySettings.EnableVariableDensity
                || (deckProduct.CalculatedDensityData?.CriticalDensities.Count ?? 0) == 0)
            {
                return deckProduct.Density;
            }

            var calculator = new ProductDensityCalculator();
            var cosmosProduct = FromResource(deckProduct);

            // The diameter is divided by 1000 (102 becomes 0.102) and the angle is turned from
            // radians to degrees (π/4 becomes 45).
            var (density, exceedsCritical) = calculator.CalculateDensity(cosmosProduct, (decimal)(deck.Loading.Diameter / 1000.0),
                                                                         (decimal)(holeAngle * 180.0 / Math.PI), (decimal)deck.Length);

            // On the calculated path the out value is 0, so callers get the product density back
            // only from the fallback branch.
            ungassedDensity = 0;
            return (double)density;
        }

        /// <summary>
        /// Returns null when variable density does not apply, so callers can tell "not calculated"
        /// apart from a real false.
        /// </summary>
        public static bool? ExceedsCriticalDensity(HoleLoadingDeck deck, double holeAngle)
        {
            var deckProduct = deck.Explosive;

            if (!BlastContext.Context.SPDefaultValues.VariableDensitySettings.EnableVariableDensity
                || (deckProduct.CalculatedDensityData?.CriticalDensities.Count ?? 0) == 0)
            {
                return null;
            }

            var calculator = new ProductDensityCalculator();
            var cosmosProduct = FromResource(deckProduct);

            // The angle is converted from radians to degrees, as in AverageDensity.
            var (density, exceedsCritical) = calculator.CalculateDensity(cosmosProduct, (decimal)(deck.Loading.Diameter / 1000.0),
                                                                         (decimal)(holeAngle * 180.0 / Math.PI), (decimal)deck.Length);

            return exceedsCritical;
        }

        /// <summary>
        /// Expects CalculatedDensityData to be non-null. Pressure and both temperatures come from
        /// the shared settings, not from the product.
        /// </summary>
        private static DeckProduct FromResource(ExplResource expl)
        {
            return new DeckProduct
            {
                Density = (decimal)expl.Density,
                DensityMode = DensityMode.VariableDensityProducts,
                Type = DeckProductType.Emulsion,

                CalculatedDensity = new CalculatedDensity
                {
                    AtmosphericPressure = (decimal)AtmosPress,
                    FinalTemperature = (decimal)FinalTemp,
                    InitialTemperature = (decimal)InitTemp,
                    MaxDensity = (decimal)expl.CalculatedDensityData.MaxDensity,
                    TargetCupDensity = (decimal)expl.CalculatedDensityData.TargetCupDensity,
                    YieldStress = (decimal)expl.CalculatedDensityData.YieldStress,
                    CriticalDensities = expl.CalculatedDensityData.CriticalDensities.Select(x => FromCalculatedDensityData(x)).ToList()
                }
            };
        }

        /// <summary>
        /// Copies one diameter band and its density, casting each double to decimal.
        /// </summary>
        private static Cosmos.HoleLogic.Abstractions.CriticalDensity FromCalculatedDensityData(Galmevo.RMLibrary.CriticalDensity dens)
        {
            return new Cosmos.HoleLogic.Abstractions.CriticalDensity
            {
                MinDiameter = (decimal)dens.MinDiameter,
                MaxDiameter = (decimal)dens.MaxDiameter,
                Density = (decimal)dens.Density
            };
        }
    }
}
