/*
 * Shared limits and defaults for DPI, buttons, ranges and value scales.
 */
namespace ZMouseConfig
{
    public static class Constants
    {
        /// <summary>
        /// The degree scale spans 0 to 3600, and its midpoint of 1800 is half that span.
        /// </summary>
        public const int DegreeRangeMaximum = 3600;
        public const int DegreeRangeMidpoint = 1800;
        public const int DegreeRangeMinimum = 0;
        /// <summary>
        /// DPI stays between 1 and 120, with a default of 15 and a step of 1, across at most 10
        /// levels.
        /// </summary>
        public const byte DpiDefault = 15;
        public const byte DpiIncrementDefault = 1;
        public const byte DpiLevelsCountMax = 10;
        public const byte DpiMax = 120;
        public const byte DpiMin = 1;
        public const int FractionShift = 16;
        public const byte GamePadButtonMax = 15;
        /// <summary>
        /// Matches the two-range cap in SurfaceAbsoluteRangeInputActionType.IsValid.
        /// </summary>
        public const byte InputRangesMax = 2;
        public const byte ItemCountTypeSize = 2;
        public const byte JoyStickButtonMax = 32;
        public const byte MouseButtonMax = 16;
        public const byte OutputRangesMax = 2;
        /// <summary>
        /// Percentages are stored in tenths, so 1000 means 100.0%. The region defaults start at the
        /// 500 midpoint.
        /// </summary>
        public const int PercentageRangeMaximum = 1000;
        public const int PercentageRangeMidpoint = 500;
        public const int PercentageRangeMinimum = 0;
        /// <summary>
        /// DateTime format with minute precision and a literal trailing Z.
        /// </summary>
        public const string ShortIso = "yyyy-MM-ddTHH:mmZ";
    }
}
