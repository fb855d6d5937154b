/*
 * Checks the loading model without any drawing: the seven-deck sample hole with its points and
 * weights, how one deck's length change is balanced against its neighbour and the total, and how a
 * packaged product's weight is counted in whole items.
 */
using System;
using System.Linq;
using Galmevo.CommonDesign.Classes;
using Xunit;

namespace Galmevo.CommonDesign.Tests
{
	public class LoadingModelTests
	{
		[Fact]
		public void SampleHoleHasSevenDecksWithPointsAndWeights()
		{
			TestContext.NewBlast();
			var hole = new TestLoadingHole();
			HoleLoading loading = hole.Loading;

			Assert.Equal(7, loading.NumDecks);
			Assert.Equal(21.0, loading.Length, 9);
			Assert.All(loading.Decks, d => Assert.Equal(3.0, d.Length, 9));
			Assert.Equal(15.0, loading.Decks[5].DeckStart, 9);
			Assert.Equal(21.0, loading.Decks[6].DeckEnd, 9);
			Assert.Equal("Air", loading.Decks[0].Explosive.Name);
			Assert.True(loading.Decks[0].IsNonExplosive);
			Assert.True(loading.Decks[1].IsStemming);

			// Points come back sorted by depth, two of them at the 21 m toe.
			Assert.Equal(new[] { 16.5, 21.0, 21.0 }, loading.InitPointsByDepth().Select(p => p.Depth));
			Assert.Equal(2, loading.InitPoints[0].PrimerCount);
			Assert.True(loading.InitPoints[0].Selector.IsEBS());

			loading.Diameter = 100;
			loading.UpdateLoading();
			// Weight is area times density times length: π·100²/4 mm² at 0.85 g/cc over 3 m is
			// π·10000·0.85/4000·3 ≈ 20.03 kg, while the air deck weighs nothing.
			Assert.Equal(Math.PI * 100 * 100 * 0.85 / 4000 * 3.0, loading.Decks[6].Weight, 9);
			Assert.Equal(0.0, loading.Decks[0].Weight);
		}

		[Fact]
		public void LengthChangesKeepTheTotalOrTrimFromTheBottom()
		{
			var loading = new HoleLoading { Diameter = 100 };
			loading.Length = 10;
			loading.AddDeck(0, HoleDeckType.Standard);
			loading.Decks[0].Length = 4;
			Assert.Equal(new[] { 4.0, 6.0 }, loading.Decks.Select(d => d.Length));

			// Growing the bottom deck from 6 to 8 takes 2 m from the deck above, so the 10 m total
			// holds.
			loading.Decks[1].Length = 8;
			Assert.Equal(new[] { 2.0, 8.0 }, loading.Decks.Select(d => d.Length));
			Assert.Equal(10.0, loading.Length);

			// A total shorter than the top deck trims from the bottom: the 6 m deck drops to 0 and
			// the top deck to 1.
			loading.Length = 1;
			Assert.Equal(new[] { 1.0, 0.0 }, loading.Decks.Select(d => d.Length));

			// LengthSetter changes only this deck; UpdatePositions then restacks, so the total
			// becomes 1 + 5 = 6 and deck 1 starts where the 1 m top deck ends.
			loading.Decks[1].LengthSetter = 5;
			loading.UpdatePositions();
			Assert.Equal(6.0, loading.Length);
			Assert.Equal(1.0, loading.Decks[1].DeckStart);
		}

		[Fact]
		public void PackagedProductCountsWholeItems()
		{
			var context = TestContext.NewBlast();
			var loading = new HoleLoading { Diameter = 100 };
			loading.Length = 2;
			var pack = context.AddExplosive("PK", 1.2);
			pack.Packaged = true;
			pack.PackWght = 5;
			loading.Decks[0].Explosive = pack;
			loading.UpdateLoading();
			// 2 m of 100 mm at 1.2 g/cc is 18.85 kg: four items of 5 kg.
			Assert.Equal(4, loading.Decks[0].RoundedNItems);
			// Weight is charged on whole items, 4 × 5 = 20 kg, not the 18.85 kg the column would
			// hold.
			Assert.Equal(20.0, loading.Decks[0].Weight);
		}
	}
}
