using System;
using System.Collections.Generic;
using System.Diagnostics;
using Agilent.SA.LicenseCommonInterfaces;
using Agilent.SA.LicenseHandlerInterfaces;
using Agilent.SA.PhysicalLicenseInterfaces;

namespace Agilent.SA.LogicalLicenses
{
	/// <summary>
	/// The outcome of evaluating a logical license's physical licenses.
	/// </summary>
	public class LogLicEvalResult
	{
		public LogLicEvalResult(bool propertyChanged, bool anyLicenseAvailable, PhysicalLicenseKey preferredLicense,
			PhysicalLicenseVersion maxVersion)
		{
			PropertyChanged = propertyChanged;
			AnyLicenseAvailable = anyLicenseAvailable;
			PreferredLicense = preferredLicense;
			MaxVersion = maxVersion;
		}

		public bool PropertyChanged { get; private set; }

		/// <summary>A usable license grants more than the default.</summary>
		public bool AnyLicenseAvailable { get; private set; }

		/// <summary>The usable license that grants most, or null.</summary>
		public PhysicalLicenseKey PreferredLicense { get; private set; }

		/// <summary>The highest version among the usable licenses that grant something.</summary>
		public PhysicalLicenseVersion MaxVersion { get; private set; }
	}

	public abstract class LogicalLicenseEvaluatorBase
	{
		protected LogicalLicenseEvaluatorBase(string logicalLicenseName)
		{
			LogicalLicenseName = logicalLicenseName;
		}

		public string LogicalLicenseName { get; private set; }

		protected static TraceSwitch DebugSwitch
		{
			get { return LogicalLicenseBase.DebugSwitch; }
		}

		protected string DebugCategory
		{
			get { return LogicalLicenseName; }
		}

		protected ILicenseHandler LicenseHandler
		{
			get { return LicenseHandlerHelper.GetLicenseHandler(); }
		}

		public abstract LogLicEvalResult EvaluateLicenses(IEnumerable<PhysicalLicenseKey> licenseKeys);
	}

	/// <summary>
	/// Evaluates the physical licenses of a logical license into its property.
	/// </summary>
	public class LogicalLicenseEvaluator<T, P> : LogicalLicenseEvaluatorBase where P : LogicalLicensePropertyBase<T>
	{
		public LogicalLicenseEvaluator(P property)
			: base(property.LogLicName)
		{
			LogLicProperty = property;
		}

		protected P LogLicProperty { get; private set; }

		/// <summary>
		/// Resets the property, takes what each usable (Active) physical license grants, applies the
		/// dependencies between features and merges what the usable licenses grant.
		/// </summary>
		public override LogLicEvalResult EvaluateLicenses(IEnumerable<PhysicalLicenseKey> licenseKeys)
		{
			T before = LogLicProperty.CopyValue(LogLicProperty.Value);
			LogLicProperty.Reset();

			var licenses = new SortedDictionary<PhysicalLicenseKey, LicenseEvalEntry>();
			foreach (PhysicalLicenseKey key in licenseKeys)
			{
				IPhysicalLicenseInfo license = LicenseHandler.GetPhysicalLicenseInfo(key);
				if (license != null && license.State == PhysicalLicenseState.Active)
					licenses[key] = new LicenseEvalEntry(license, LogLicProperty.GetValue(key));
			}

			ApplyDependencies(licenses);

			bool anyLicenseAvailable = false;
			LicenseEvalEntry preferred = null;
			PhysicalLicenseVersion maxVersion = new PhysicalLicenseVersion("0.0000");
			foreach (LicenseEvalEntry entry in licenses.Values)
			{
				if (!entry.OK || LogLicProperty.IsDefault(entry.Value))
					continue;
				LogLicProperty.Update(entry.PhysLicense.Feature, entry.Value);
				anyLicenseAvailable = true;
				if (preferred == null || GrantsMore(entry.Value, preferred.Value))
					preferred = entry;
				var version = new PhysicalLicenseVersion(entry.PhysLicense.Version);
				if (version.CompareTo(maxVersion) > 0)
					maxVersion = version;
			}

			return new LogLicEvalResult(!Equals(before, LogLicProperty.Value), anyLicenseAvailable,
				preferred == null ? null : preferred.PhysLicense.Key, maxVersion);
		}

		private static bool GrantsMore(T value, T other)
		{
			return value is IComparable && Comparer<T>.Default.Compare(value, other) > 0;
		}

		/// <summary>Disables or reduces the licenses whose features depend on others; none by default.</summary>
		protected virtual void ApplyDependencies(SortedDictionary<PhysicalLicenseKey, LicenseEvalEntry> licenses)
		{
		}

		/// <summary>
		/// One physical license in an evaluation: what it grants, and whether it counts.
		/// </summary>
		public class LicenseEvalEntry
		{
			public LicenseEvalEntry(IPhysicalLicenseInfo physLicense, T value)
			{
				PhysLicense = physLicense;
				Value = value;
				OK = physLicense.State == PhysicalLicenseState.Active;
			}

			public IPhysicalLicenseInfo PhysLicense { get; private set; }

			public T Value { get; set; }

			public bool OK { get; set; }

			public override string ToString()
			{
				return string.Format("{0}: {1}{2}", PhysLicense.Key, Value, OK ? "" : " (not used)");
			}
		}
	}

	/// <summary>
	/// A flags evaluator whose features all need the base feature: without a usable license that grants the base,
	/// no license counts.
	/// </summary>
	public class LogLicFlagMapEvaluatorWithBaseFeature<T, P> : LogicalLicenseEvaluator<T, P>
		where T : struct, Enum where P : LogicalLicenseFlagsMapProperty<T>
	{
		private readonly T m_baseFeature;

		public LogLicFlagMapEvaluatorWithBaseFeature(P property, T baseFeature)
			: base(property)
		{
			m_baseFeature = baseFeature;
		}

		protected override void ApplyDependencies(SortedDictionary<PhysicalLicenseKey, LicenseEvalEntry> licenses)
		{
			foreach (LicenseEvalEntry entry in licenses.Values)
				if (entry.OK && LogLicProperty.IsSet(entry.Value, m_baseFeature))
					return;
			foreach (LicenseEvalEntry entry in licenses.Values)
			{
				if (entry.OK && DebugSwitch.TraceInfo)
					Trace.WriteLine(string.Format("Base functionality not licensed, disabling: {0}", entry), DebugCategory);
				entry.OK = false;
			}
		}
	}
}
