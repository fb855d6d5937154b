/*
 * Holds fixed lookup tables keyed by gasser type: a nominal in-hole density, plus a minimum,
 * target and maximum cup density. The constructor fills both tables for every named enum value,
 * and the four query methods only read them.
 */
using System.Collections.Generic;

namespace Galmevo.CommonDesign.Classes {
	public class VariableDensityCalculation {

		private class CupDensityRange {
			public double Minimum { get; set; }
			public double Target { get; set; }
			public double Maximum { get; set; }
		}

		public enum GasserType { UGS403, UGS404, UGS405, UGS406, UGS407, UGS408, UGS409, UGS410 }

		private Dictionary<GasserType, double> _NominalInholeDensity = new Dictionary<GasserType, double>();
		private Dictionary<GasserType, CupDensityRange> _CupDensityRange = new Dictionary<GasserType, CupDensityRange>();

		public VariableDensityCalculation() {
			// Nominal density falls as the gasser number rises, except that UGS409 and UGS410
			// share 0.8.
			_NominalInholeDensity.Add(GasserType.UGS403, 1.2);
			_NominalInholeDensity.Add(GasserType.UGS404, 1.1);
			_NominalInholeDensity.Add(GasserType.UGS405, 1.0);
			_NominalInholeDensity.Add(GasserType.UGS406, 0.95);
			_NominalInholeDensity.Add(GasserType.UGS407, 0.9);
			_NominalInholeDensity.Add(GasserType.UGS408, 0.85);
			_NominalInholeDensity.Add(GasserType.UGS409, 0.8);
			_NominalInholeDensity.Add(GasserType.UGS410, 0.8);

			// data taken from UGS table
			_CupDensityRange.Add(GasserType.UGS403, new CupDensityRange { Minimum = 0.95, Target = 1.0, Maximum = 1.1 });
			// Like the UGS403 row, every range has Target 0.05 above Minimum and Maximum 0.1 above
			// Target, as with 0.88, 0.93 and 1.03 here.
			_CupDensityRange.Add(GasserType.UGS404, new CupDensityRange { Minimum = 0.88, Target = 0.93, Maximum = 1.03 });
			_CupDensityRange.Add(GasserType.UGS405, new CupDensityRange { Minimum = 0.82, Target = 0.87, Maximum = 0.97 });
			_CupDensityRange.Add(GasserType.UGS406, new CupDensityRange { Minimum = 0.76, Target = 0.81, Maximum = 0.91 });
			_CupDensityRange.Add(GasserType.UGS407, new CupDensityRange { Minimum = 0.71, Target = 0.76, Maximum = 0.86 });
			_CupDensityRange.Add(GasserType.UGS408, new CupDensityRange { Minimum = 0.67, Target = 0.72, Maximum = 0.82 });
			_CupDensityRange.Add(GasserType.UGS409, new CupDensityRange { Minimum = 0.63, Target = 0.68, Maximum = 0.78 });
			_CupDensityRange.Add(GasserType.UGS410, new CupDensityRange { Minimum = 0.59, Target = 0.64, Maximum = 0.74 });
		}

		public double NominalInholeDensity(GasserType gasserType) {
			// Every named gasser type is in the table, so only a value cast from outside the enum
			// throws KeyNotFoundException.
			return _NominalInholeDensity[gasserType];
		}

		/// <summary>
		/// The minimum, target and maximum in-hole methods all read the cup density table, not the
		/// nominal one, so UGS403 gives 0.95, 1.0 and 1.1.
		/// </summary>
		public double MinimumInholeDensity(GasserType gasserType) {
			return _CupDensityRange[gasserType].Minimum;
		}

		public double TargetInholeDensity(GasserType gasserType) {
			return _CupDensityRange[gasserType].Target;
		}

		public double MaximumInholeDensity(GasserType gasserType) {
			return _CupDensityRange[gasserType].Maximum;
		}
	}
}
