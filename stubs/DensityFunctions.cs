// Stand-in for the density_functions_net library: a small working model of gassed emulsion in
// a blast hole. The emulsion matrix (LoadedDensity) is gassed to its cup density at
// atmospheric pressure and the initial temperature; in the hole, the gas of each segment is
// compressed by the weight of the column above it (along the hole's angle, less what the
// product's yield stress holds on the hole wall) and cools to the final temperature, and the
// product is never denser than its MaxDensity. Densities are in kg/m3, lengths in m,
// pressures in Pa, temperatures in degrees C.
using System;

namespace density_functions_net.Lib
{
	public class Hole
	{
		public double Angle { get; set; }
		public double AtmosPrsr { get; set; }
		/// <summary>The longest column the model works on.</summary>
		public double ChargeLength { get; set; }
		public double CriticalDensity { get; set; }
		public double CupDensity { get; set; }
		public double FinalTemp { get; set; }
		public double InitTemp { get; set; }
		public double LoadedDensity { get; set; }
		public double MaxDensity { get; set; }
		public double Radius { get; set; }
		public int SegmentCount { get; set; }
		public double YieldStress { get; set; }
	}

	public class ResultSet
	{
		/// <summary>The charge's mass over its volume.</summary>
		public double averageDensity;
		/// <summary>The length the charge's mass fills before it is gassed.</summary>
		public double ungassedCharge;
		public double finalChargeMass;
		/// <summary>The charged length over the ungassed length.</summary>
		public double expansionFactor;
		/// <summary>True when the densest (bottom) product is above the critical density.</summary>
		public bool exceedsCritical;
		/// <summary>The collar left above the ungassed charge.</summary>
		public double ungassedCollar;
	}

	public static class ChargeCalculator
	{
		private const double Gravity = 9.81;
		private const double Kelvin = 273.15;

		/// <summary>
		/// Charges the hole from unchargedCollar to length (at most the model's ChargeLength);
		/// no result when there is nothing to charge or the inputs are not physical.
		/// </summary>
		public static void Calculate(Hole hole, double cupDensity, double diameter, double angle, double length, double unchargedCollar, out ResultSet result)
		{
			result = null;
			double charged = Math.Min(length, hole.ChargeLength > 0 ? hole.ChargeLength : length) - unchargedCollar;
			int segments = Math.Max(1, hole.SegmentCount);
			if (charged <= 0 || diameter <= 0 || cupDensity <= 0 || hole.LoadedDensity <= 0 || hole.AtmosPrsr <= 0) {
				return;
			}

			double area = Math.PI * diameter * diameter / 4;
			double radius = diameter / 2;
			// Gas volume per kg of product at the cup: the product's volume less the matrix's.
			double gasPerKg = Math.Max(0, 1 / cupDensity - 1 / hole.LoadedDensity);
			double cooling = (hole.FinalTemp + Kelvin) / (hole.InitTemp + Kelvin);
			double maxDensity = hole.MaxDensity > 0 ? hole.MaxDensity : hole.LoadedDensity;

			double step = charged / segments;
			double pressure = hole.AtmosPrsr;
			double mass = 0, bottomDensity = 0;
			for (int i = 0; i < segments; i++) {
				// The density at the segment's middle, with the pressure from half its own weight.
				double density = DensityAt(pressure, hole.AtmosPrsr, gasPerKg, cooling, hole.LoadedDensity, maxDensity);
				for (int pass = 0; pass < 3; pass++) {
					double mid = pressure + Gain(density, step / 2, angle, hole.YieldStress, radius);
					density = DensityAt(mid, hole.AtmosPrsr, gasPerKg, cooling, hole.LoadedDensity, maxDensity);
				}
				pressure += Gain(density, step, angle, hole.YieldStress, radius);
				mass += density * area * step;
				bottomDensity = density;
			}

			double ungassed = mass / (hole.LoadedDensity * area);
			result = new ResultSet {
				averageDensity = mass / (area * charged),
				finalChargeMass = mass,
				ungassedCharge = ungassed,
				expansionFactor = charged / ungassed,
				exceedsCritical = hole.CriticalDensity > 0 && bottomDensity > hole.CriticalDensity,
				ungassedCollar = length - ungassed
			};
		}

		/// <summary>The rise in pressure down a length of column: its weight along the angle, less the wall's hold.</summary>
		private static double Gain(double density, double length, double angle, double yieldStress, double radius)
		{
			return Math.Max(0, density * Gravity * Math.Cos(angle) - 2 * yieldStress / radius) * length;
		}

		private static double DensityAt(double pressure, double atmos, double gasPerKg, double cooling, double matrixDensity, double maxDensity)
		{
			double volumePerKg = 1 / matrixDensity + gasPerKg * atmos / pressure * cooling;
			return Math.Min(1 / volumePerKg, maxDensity);
		}
	}
}
