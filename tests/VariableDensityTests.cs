/*
 * Tests DensityFunctionWrapper's average density and hole metrics against one gassed product.
 * xUnit builds a new instance for each test, so every test starts with a fresh blast that has
 * variable density on, 101325 Pa, and 40 → 20 °C temperatures. Deck returns the only deck of a new
 * loading with the given length and diameter, filled with the gassed product unless another
 * product is given.
 */
using System;
using Galmevo.CommonDesign.Classes;
using Galmevo.RMLibrary;
using Xunit;
using Result = Galmevo.CommonDesign.Classes.DensityFunctionWrapper.VariableDensityCalcResult;

namespace Galmevo.CommonDesign.Tests
{
	public class VariableDensityTests
	{
		private readonly ExplResource _gassed;

		public VariableDensityTests()
		{
			var context = TestContext.NewBlast();
			context.SPDefaultValues.VariableDensitySettings.EnableVariableDensity = true;
			context.SPDefaultValues.VariableDensitySettings.AtmosPressure = 101325;
			context.SPDefaultValues.VariableDensitySettings.EmulsionTemp = 40;
			context.SPDefaultValues.VariableDensitySettings.FinalTemp = 20;
			_gassed = context.AddExplosive("G100", 1.15);
			// The gassed product has an ungassed density of 1.32, a cup density of 1.0 and a
			// maximum of 1.25; its critical density is 1.3 for every diameter up to 1000.
			_gassed.CalculatedDensityData = new DensityData { LoadedDensity = 1.32, TargetCupDensity = 1.0, MaxDensity = 1.25, YieldStress = 40 };
			_gassed.CalculatedDensityData.CriticalDensities.Add(new CriticalDensity { MinDiameter = 0, MaxDiameter = 1000, Density = 1.3 });
		}

		private HoleLoadingDeck Deck(double length, double diameter, ExplResource product = null)
		{
			var loading = new HoleLoading { Diameter = diameter };
			loading.Length = length;
			loading.Decks[0].Explosive = product ?? _gassed;
			return loading.Decks[0];
		}

		private double Average(HoleLoadingDeck deck, out Result result)
		{
			// An angle of 0 is a vertical column, and the ungassed output is discarded.
			return DensityFunctionWrapper.AverageDensity(deck, 0, out double ungassed, out result);
		}

		[Fact]
		public void DeeperOrNarrowerColumnsChangeTheDensityAsTheModelSays()
		{
			double ten = Average(Deck(10, 200), out Result result);
			Assert.Equal(Result.Ok, result);
			// The average lies between the 1.0 cup density and the 1.25 maximum, and the ungassed
			// output is the product's 1.32.
			Assert.InRange(ten, 1.0, 1.25);
			DensityFunctionWrapper.AverageDensity(Deck(10, 200), 0, out double ungassed, out result);
			Assert.Equal(1.32, ungassed);

			// A deeper column is expected to come out denser and a narrower one less dense.
			Assert.True(Average(Deck(20, 200), out result) > ten);
			Assert.True(Average(Deck(10, 89), out result) < ten);
			// Along an inclined hole the column stands lower, so it is compressed less.
			Assert.True(DensityFunctionWrapper.AverageDensity(Deck(10, 200), Math.PI / 4, out ungassed, out result) < ten);
			// Cooler product holds less gas volume.
			BlastContext.Context.SPDefaultValues.VariableDensitySettings.FinalTemp = 0;
			Assert.True(Average(Deck(10, 200), out result) > ten);
		}

		[Fact]
		public void ResultTellsNominalCriticalAndInvalid()
		{
			// A product without density data gives its nominal 0.8 and NotVariable.
			Assert.Equal(0.8, Average(Deck(10, 200, BlastContext.Context.AddExplosive("ANFO", 0.8)), out Result result));
			Assert.Equal(Result.NotVariable, result);

			// Lowering the critical density to 1.05 lets a 30 m column pass it.
			_gassed.CalculatedDensityData.CriticalDensities[0].Density = 1.05;
			Average(Deck(30, 200), out result);
			Assert.Equal(Result.Critical, result);

			// A zero-length deck gives 0 and Invalid.
			Assert.Equal(0, Average(Deck(0, 200), out result));
			Assert.Equal(Result.Invalid, result);

			// With the feature off, the gassed product falls back to its base density of 1.15.
			BlastContext.Context.SPDefaultValues.VariableDensitySettings.EnableVariableDensity = false;
			Assert.Equal(1.15, Average(Deck(10, 200), out result));
			Assert.Equal(Result.NotVariable, result);
		}

		[Fact]
		public void HoleMetricsComeFromItsLastDeck()
		{
			var hole = new BaseHole { Length = 12, Diameter = 200 };
			// The 4 m deck added at the top leaves the gassed bottom deck 8 m long.
			hole.Loading.AddDeck(0, HoleDeckType.Standard).Length = 4;
			hole.Loading.Decks[1].Explosive = _gassed;

			Assert.True(DensityFunctionWrapper.CalculateMetrics(hole, 4, out double average, out double ungassed,
				out double weight, out double expansion, out bool critical));
			Assert.InRange(average, 1.0, 1.25);
			// The weight is the average density times the area of a 0.2 m hole times the 8 m deck,
			// times 1000 to give kg.
			Assert.Equal(average * Math.PI * 0.2 * 0.2 / 4 * 8 * 1000, weight, 6);
			// Expansion is the 8 m deck length over the ungassed output, and it is expected to be
			// above 1.
			Assert.Equal(8 / ungassed, expansion, 9);
			Assert.True(expansion > 1);
			Assert.False(critical);

			BlastContext.Context.SPDefaultValues.VariableDensitySettings.EnableVariableDensity = false;
			// With the feature off, the metrics call returns false and the weight is 0.
			Assert.False(DensityFunctionWrapper.CalculateMetrics(hole, 4, out average, out ungassed, out weight, out expansion, out critical));
			Assert.Equal(0, weight);
		}
	}
}
