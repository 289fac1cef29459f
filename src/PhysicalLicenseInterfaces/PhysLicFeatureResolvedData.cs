using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Agilent.SA.PhysicalLicenseInterfaces
{
	/// <summary>
	/// Resolves a feature name: [Prefix] BaseId [Generation] "-" Code, where Code is Tier Term (N9073A-1FP),
	/// an Option (N9073A-TRL, 89601X-200, N9030A-RT1) or Tier Term "-" Option (N9054D-0FP-TRL).
	/// Any other name resolves with only Feature and BaseId (the text before the first "-").
	/// </summary>
	public class PhysLicFeatureResolvedData : IPhysLicFeatureResolvedData
	{
		private static readonly Regex s_grammar = new Regex(
			@"^(?:(?<prefix>[A-Z])?(?<base>\d{4})(?<gen>[A-Z])|(?<base>89601X))-" +
			@"(?:(?<tier>[0-9A-Z])(?:FP|TP)(?:-(?<option>[A-Z0-9]+))?|(?<option>[A-Z0-9]+))$");

		public PhysLicFeatureResolvedData(string feature, string packageFrom = "", string packageUntil = "")
		{
			Feature = feature ?? "";
			PackageFrom = packageFrom ?? "";
			PackageUntil = packageUntil ?? "";
			Match match = s_grammar.Match(Feature);
			if (!match.Success)
			{
				int dash = Feature.IndexOf('-');
				BaseId = dash < 0 ? Feature : Feature.Substring(0, dash);
				Prefix = Generation = Tier = Option = "";
				return;
			}
			Prefix = match.Groups["prefix"].Value;
			BaseId = match.Groups["base"].Value;
			Generation = match.Groups["gen"].Value;
			Tier = match.Groups["tier"].Value;
			Option = match.Groups["option"].Value;
		}

		public string Feature { get; private set; }
		public string Prefix { get; private set; }
		public string BaseId { get; private set; }
		public string Generation { get; private set; }
		public string Tier { get; private set; }
		public string Option { get; private set; }
		public string PackageFrom { get; private set; }
		public string PackageUntil { get; private set; }

		public bool UsesGeneration
		{
			get { return Generation.Length > 0; }
		}

		public bool UsesTier
		{
			get { return Tier.Length > 0; }
		}

		public bool UsesOption
		{
			get { return Option.Length > 0; }
		}
	}

	/// <summary>
	/// Generations A-C are licensed before end of support; D and later use end-of-support (EOS) licensing,
	/// whose license version is the support end date written "yyyy.MMdd".
	/// </summary>
	public static class PhysLicNamingConventions
	{
		public static readonly string[] PreEndOfSupportGenerationList = { "A", "B", "C" };

		public static readonly string[] UsesEndOfSupportGenerationList =
			{ "D", "E", "F", "G", "H", "I", "J", "K", "L", "M", "N", "O", "P", "Q", "R", "S", "T", "U", "V", "W", "X", "Y", "Z" };

		public static bool UsesEndOfSupport(IPhysLicFeatureResolvedData featureData)
		{
			return Array.IndexOf(UsesEndOfSupportGenerationList, featureData.Generation) >= 0;
		}

		/// <summary>The support end date of an EOS license version, or null.</summary>
		public static DateTime? GetSupportEndDate(string version)
		{
			DateTime date;
			if (DateTime.TryParseExact(version, "yyyy.MMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
				return date;
			return null;
		}
	}
}
