/*
 * Supplies a fixed sample blast hole: its geometry, water and temperature values are constants,
 * and its loading is built once in the constructor. Loading and ActualLoading return the same
 * HoleLoading object, so an edit through either is seen by both. Intercept and profile queries
 * return canned values, and both actual charging and loading checks always report false.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Galmevo.RMLibrary;


namespace Galmevo.CommonDesign.Classes
{
	public class TestLoadingHole : IBlastHoleData, IHoleLoading
	{
		#region Class fields

		/// <summary>
		/// Backs both Loading and ActualLoading, so assigning Loading also changes what
		/// ActualLoading returns.
		/// </summary>
		public HoleLoading _Loading;

		#endregion


		#region IBlastHoleData implementation

		public string HoleID { get { return "A1"; } }
		public HoleLoading Loading { get { return _Loading; } set { _Loading = value; } }
		public HoleLoading ActualLoading { get { return _Loading; } }
		public double Length { get { return 20.0; } } // Length to the EOH including subdrill
		/// <summary>
		/// Pi/9 radians, which is 20 degrees.
		/// </summary>
		public double Angle { get { return Math.PI / 9.0; } }
		public double Bearing { get { return 0.0; } }
		public double Grade { get { return 18.0; } }
		public double? AmtWater { get { return 5.0; } }
		public double? WetSides { get { return 8.0; } }
		public IEnumerable<bool> CosmosIntercepts { get { return null; } }
		public bool IsPotentialMisfire { get { return false; } }
		public double CollarRL { get { return 1000.0; } }
		public double Temperature { get { return 50.0; } }

		public HoleStateType HoleState { get { return HoleStateType.Designed; } }

		public TestLoadingHole()
		{
			// Each AddDeck(0, ...) is followed by setting Decks[0] to 3.0, so six 3.0-long decks
			// are inserted at the front; the later use of Decks[6] depends on the loading then
			// holding seven decks.
			_Loading = new HoleLoading();
			_Loading.Length = 21.0;
			_Loading.Grade = Grade;
			_Loading.AddDeck(0, HoleDeckType.Standard);
			_Loading.Decks[0].Length = 3.0;
			_Loading.AddDeck(0, HoleDeckType.Standard);
			_Loading.Decks[0].Length = 3.0;
			_Loading.AddDeck(0, HoleDeckType.Standard);
			_Loading.Decks[0].Length = 3.0;
			_Loading.AddDeck(0, HoleDeckType.Standard);
			_Loading.Decks[0].Length = 3.0;
			_Loading.AddDeck(0, HoleDeckType.Standard);
			_Loading.Decks[0].Length = 3.0;
			_Loading.AddDeck(0, HoleDeckType.Standard);
			_Loading.Decks[0].Length = 3.0;
			// Decks 1 to 6 get dummy explosives whose stemming, packaged and decoupled flags vary,
			// from all three on deck 2 to none on deck 6; deck 0 gets no explosive here.
			_Loading.Decks[1].Explosive = ExplResource.DummyExpl();
			_Loading.Decks[1].Explosive.Stemming = true;
			_Loading.Decks[2].Explosive = ExplResource.DummyExpl();
			_Loading.Decks[2].Explosive.Stemming = true;
			_Loading.Decks[2].Explosive.Packaged = true;
			_Loading.Decks[2].Explosive.Decoupled = true;
			_Loading.Decks[3].Explosive = ExplResource.DummyExpl();
			_Loading.Decks[3].Explosive.Packaged = true;
			_Loading.Decks[3].Explosive.Decoupled = true;
			_Loading.Decks[4].Explosive = ExplResource.DummyExpl();
			_Loading.Decks[4].Explosive.Packaged = true;
			_Loading.Decks[5].Explosive = ExplResource.DummyExpl();
			_Loading.Decks[5].Explosive.Decoupled = true;
			_Loading.Decks[6].Explosive = ExplResource.DummyExpl();

			// BlastContext.Context and its resources must be set up before a TestLoadingHole is
			// constructed.
			RMISSelector isSelector = BlastContext.Context.Resources.GetSelector("IS,AUS,EBS,1,*", true);
			// Two bottom initiation points go in deck 6 and one middle point goes in deck 5; only
			// the first point gets a primer, with a count of 2.
			_Loading.AddInitPt(new InitiationPoint(isSelector, InitPointPosition.Bottom), 6);
			_Loading.AddInitPt(new InitiationPoint(isSelector, InitPointPosition.Bottom), 6);
			_Loading.AddInitPt(new InitiationPoint(isSelector, InitPointPosition.Middle), 5);
			_Loading.InitPoints[0].Primer = ExplResource.DummyPrimer();
			_Loading.InitPoints[0].PrimerCount = 2;

			// Comes after all deck and initiation edits, so the loading's derived values reflect
			// all of them.
			_Loading.UpdateLoading();
		}


		public bool HasActualChargingData(string createdBy = null)
		{
			return false;
		}


		public bool HasActualLoadingData(string createdBy = null)
		{
			return false;
		}

		#endregion


		#region IHoleLoading implementation

		public int NumIntercepts { get { return CDDefinitions.MAX_INTERCEPTS; } }

		/// <summary>
		/// Intercepts 1 to 5 map to fixed positions from -10.0 up to 15.0; any other number, such
		/// as 0 or 6, yields NO_INTERCEPT.
		/// </summary>
		public double GetIntercept(int intercept)
		{
			switch (intercept)
			{
				case 1:
					return -10.0;

				case 2:
					return -1.0;

				case 3:
					return 3.0;

				case 4:
					return 9.0;

				case 5:
					return 15.0;

				// Any other intercept number gives no intercept.
				default:
					return BaseHole.NO_INTERCEPT;
			}
		}


		/// <summary>
		/// Every profile type gets an empty series with both limits at zero.
		/// </summary>
		public void GetProfileData(ProfileDataType aType, out List<XYPoint> series, out double minLimit, out double maxLimit)
		{
			series = new List<XYPoint>();
			minLimit = 0.0;
			maxLimit = 0.0;
		}


		public double UngassedDeckLength(int iDeck)
		{
			// Out-of-range indexes, such as -1 or NumDecks, return 0.0 instead of indexing Decks.
			if (iDeck < 0 || iDeck > Loading.NumDecks-1) return 0.0;
			return Loading.Decks[iDeck].UngassedLength;
		}
		#endregion
	}
}
