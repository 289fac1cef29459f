namespace Agilent.SA.InstrumentCode
{
	/// <summary>
	/// The enhancement levels a spectrum analyzer (9060) license carries to name its type. Unknown (0) names none:
	/// the type is then read from the feature's tier. Trial is the unlimited level of trial and uninitialised licenses.
	/// </summary>
	public static class GpsaHelper
	{
		public const int EnhancementLevelUnknown = 0;
		public const int EnhancementLevelStandard = 1;
		public const int EnhancementLevelLite = 2;
		public const int EnhancementLevelAnaOnly = 3;
		public const int EnhancementLevelBaseOnly = 4;
		public const int EnhancementLevelAUS = 5;
		public const int EnhancementLevelDemodDisabled = 6;
		public const int EnhancementLevelNr5GDisabled = 7;
		public const int EnhancementLevelEmiOnly = 8;
		public const int EnhancementLevelTrial = int.MaxValue;
	}
}
