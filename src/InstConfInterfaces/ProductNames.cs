using System;

namespace Keysight.SA.InstConfInterfaces
{
	public enum ProductFamilyEnum
	{
		Unknown,
		Xseries,
		SA,
		MXA,
		SCA,
		AMA
	}

	/// <summary>
	/// The product family of an instrument model number.
	/// </summary>
	public static class ProductNames
	{
		private static readonly string[] s_xseriesModels =
			{ "N9000A", "N9000B", "N9010A", "N9010B", "N9020A", "N9020B", "N9030A", "N9030B", "N9040B", "N9041B", "N9042B" };

		/// <summary>The family of the model; Unknown, after telling onUnknownModel, for any other model.</summary>
		public static ProductFamilyEnum GetProductFamilyFromModelNumber(string modelNumber, Action<string> onUnknownModel)
		{
			if (Array.IndexOf(s_xseriesModels, modelNumber) >= 0)
				return ProductFamilyEnum.Xseries;
			if (modelNumber.StartsWith("M9", StringComparison.Ordinal))
				return ProductFamilyEnum.AMA;
			if (modelNumber.StartsWith("E44", StringComparison.Ordinal))
				return ProductFamilyEnum.SA;
			onUnknownModel(string.Format("Unknown model number '{0}'", modelNumber));
			return ProductFamilyEnum.Unknown;
		}
	}
}
