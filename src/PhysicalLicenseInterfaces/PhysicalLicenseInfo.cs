using System;
using Agilent.SA.LicenseCommonInterfaces;

namespace Agilent.SA.PhysicalLicenseInterfaces
{
	/// <summary>
	/// An installed physical license as the license handler reports it.
	/// </summary>
	public interface IPhysicalLicenseInfo
	{
		PhysicalLicenseKey Key { get; }
		string Feature { get; }
		IPhysLicFeatureResolvedData FeatureData { get; }
		/// <summary>"1.000"-style, or for end-of-support licenses the support end date as "yyyy.MMdd".</summary>
		string Version { get; }
		/// <summary>int.MaxValue: unlimited.</summary>
		int EnhancementLevel { get; }
		PhysicalLicenseState State { get; }
	}

	/// <summary>
	/// The parts of a license feature name (see PhysLicFeatureResolvedData); absent parts are empty.
	/// </summary>
	public interface IPhysLicFeatureResolvedData
	{
		string Feature { get; }
		string Prefix { get; }
		string BaseId { get; }
		string Generation { get; }
		string Tier { get; }
		string Option { get; }
		bool UsesGeneration { get; }
		bool UsesTier { get; }
		bool UsesOption { get; }
		/// <summary>The date the license is valid from; empty when it does not expire.</summary>
		string PackageFrom { get; }
		/// <summary>The date the license is valid until; empty when it does not expire.</summary>
		string PackageUntil { get; }
	}

	public enum PhysicalLicenseState
	{
		Active,
		kUsable = Active,
		Installed = Active,
		Expired
	}

	public enum PhysicalLicenseEventType
	{
		Added,
		Removed,
		Changed
	}

	public class PhysicalLicenseChangedEventArgs : EventArgs
	{
		public PhysicalLicenseChangedEventArgs(PhysicalLicenseKey key, PhysicalLicenseEventType eventType)
		{
			Key = key;
			EventType = eventType;
		}

		public PhysicalLicenseKey Key { get; private set; }

		public PhysicalLicenseEventType EventType { get; private set; }
	}

	/// <summary>
	/// Enhancement levels of hardware-defined features, as the licenses carry them.
	/// </summary>
	public enum HwEnhancementLevel
	{
		FwDefined = 1,
		N9068H09D = 1,
		N9068H13D = 2,
		N9068H26D = 3
	}

	/// <summary>
	/// Groups of physical licenses that are not named by a product id.
	/// </summary>
	public enum LicenseSpecialGroupEnum
	{
		/// <summary>The instrument's own hardware licenses: features that start with its model number.</summary>
		TopLevelSystem_XseriesInstrument_AgilentSystemHardwareProduct
	}
}
