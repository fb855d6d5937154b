namespace Galmevo.CommonDesign
{
    //***************************************************************************************
    // Provides access to hole data required for explosive selection and loading rules
    //***************************************************************************************
    public interface ILoadingRulesHoleData
    {
        #region IDataProvider Members

        double Length { get;  }

        double Diameter { get;  }

        double Angle { get;  }

        double Burden { get;  }

        double Spacing { get; }

        double HoleArea { get; }

        double Grade { get; }

        double? AmtWater { get; }

        double? WetSides { get; }

        bool IsWet { get; }

        /// <summary>
        /// The designed length, or null for a hole with no design.
        /// </summary>
        double? DesignLength { get; }

        double Backfill { get; }

        int RowNum { get; }

        int RevRowNum { get; }

        int HoleType { get; }

        int MaterialType { get; }

         /// <summary>
         /// Returns the value stored for the given intercept index; pair with
         /// GetFirstInterceptBelowCollar to find a starting index.
         /// </summary>
         double GetIntercept(int intercept);

        int GetFirstInterceptBelowCollar();

        double HorizonArea(double depth);

        string HoleID { get; }

        double Temperature { get; }

        /// <summary>
        /// Nullable, so callers must handle holes with no specific energy value.
        /// </summary>
        double? SpecificEnergy { get; }

        #endregion    

        HoleDesignData GetDesignData();

        bool ProfileAvailable { get; }

        /// <summary>
        /// Check ProfileAvailable before reading a profile value at a depth.
        /// </summary>
        double GetProfile(double depth);

        /// <summary>
        /// Returns maximum, minimum and average of the profile through out parameters.
        /// </summary>
        void GetProfileStats(out double max, out double min, out double average);

        /// <summary>
        /// The deepest depth of the profile in use.
        /// </summary>
        double MaxProfileDepth();

        /// <summary>
        /// Tells the hole that loading rules have built its loading.
        /// </summary>
        void RuleApplied();
    }
}
