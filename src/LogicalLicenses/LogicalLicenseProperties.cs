using System;
using System.Collections.Generic;
using Agilent.SA.LicenseCommonInterfaces;
using Agilent.SA.LicenseHandlerInterfaces;
using Agilent.SA.LogicalLicenseInterfaces;
using Agilent.SA.PhysicalLicenseInterfaces;

namespace Agilent.SA.LogicalLicenses
{
	/// <summary>
	/// The value of a logical license: what each physical license grants, and the merge of what the usable ones grant.
	/// </summary>
	public abstract class LogicalLicensePropertyBase<T> : ILogicalLicensePropertyBase
	{
		protected LogicalLicensePropertyBase(string logLicName, T defaultValue)
		{
			LogLicName = logLicName;
			DefaultValue = defaultValue;
			Value = CopyValue(defaultValue);
		}

		/// <summary>The name the evaluators report this property under.</summary>
		public string LogLicName { get; private set; }

		public virtual T Value { get; protected set; }

		object ILogicalLicensePropertyBase.Value
		{
			get { return Value; }
		}

		protected T DefaultValue { get; private set; }

		protected ILicenseHandler LicenseHandler
		{
			get { return LicenseHandlerHelper.GetLicenseHandler(); }
		}

		public virtual T CopyValue(T value)
		{
			return value;
		}

		/// <summary>What one physical license grants.</summary>
		protected abstract T DetermineLicenseKeyValue(PhysicalLicenseKey licenseKey);

		/// <summary>Merges what a license grants into Value; true when Value changed.</summary>
		protected abstract bool UpdateValue(T other);

		protected virtual void ResetValue()
		{
			Value = CopyValue(DefaultValue);
		}

		public void Reset()
		{
			ResetValue();
		}

		/// <summary>Merges a value that comes from another source than a physical license (name: that source).</summary>
		public bool Update(string name, T value)
		{
			return UpdateValue(value);
		}

		public T GetValue(PhysicalLicenseKey licenseKey)
		{
			return DetermineLicenseKeyValue(licenseKey);
		}

		/// <summary>True when the value grants nothing beyond the default.</summary>
		internal bool IsDefault(T value)
		{
			return Equals(value, DefaultValue);
		}
	}

	/// <summary>
	/// A property whose value is a struct, changed in place through the _value field.
	/// </summary>
	public abstract class LogicalLicenseStructPropertyBase<T> : LogicalLicensePropertyBase<T> where T : struct, IComparable
	{
		protected T _value;

		protected LogicalLicenseStructPropertyBase(string logLicName, T defaultValue)
			: base(logLicName, defaultValue)
		{
		}

		public override T Value
		{
			get { return _value; }
			protected set { _value = value; }
		}
	}

	/// <summary>
	/// A property whose value is one member of an ordered enum; the highest one granted wins.
	/// </summary>
	public abstract class LogicalLicenseEnumProperty<T> : LogicalLicensePropertyBase<T> where T : struct, Enum
	{
		protected LogicalLicenseEnumProperty(string logLicName, T defaultValue)
			: base(logLicName, defaultValue)
		{
		}

		protected override bool UpdateValue(T other)
		{
			if (Comparer<T>.Default.Compare(other, Value) <= 0)
				return false;
			Value = other;
			return true;
		}
	}

	/// <summary>
	/// A property of flags: a license grants the combination of what every map info that matches it grants.
	/// </summary>
	public abstract class LogicalLicenseFlagsMapProperty<T> : LogicalLicensePropertyBase<T> where T : struct, Enum
	{
		private PhysToLogicalLicMapInfo<T>[] m_mapInfos;

		protected LogicalLicenseFlagsMapProperty(string logLicName, T defaultValue)
			: base(logLicName, defaultValue)
		{
		}

		public abstract T ClearFlag(T value, T mask);

		public abstract T CombineValues(T value1, T value2);

		public abstract bool IsSet(T value, T mask);

		protected abstract PhysToLogicalLicMapInfo<T>[] CreatePhysToLogicalLicenseMapInfos();

		/// <summary>The features released to customers at or before fwRev (null: every released one).</summary>
		protected T GetCustomerFeatures(FwRev fwRev = null)
		{
			return InitialReleaseAttribute.GetCustomerFeatureMask<T>(fwRev);
		}

		/// <summary>The customer features plus the betas released at or before fwRev.</summary>
		protected T GetBetaFeatures(FwRev fwRev = null)
		{
			return InitialReleaseAttribute.GetBetaFeatureMask<T>(fwRev);
		}

		public bool IsLicensed(T mask)
		{
			return IsSet(Value, mask);
		}

		protected override T DetermineLicenseKeyValue(PhysicalLicenseKey licenseKey)
		{
			if (m_mapInfos == null)
				m_mapInfos = CreatePhysToLogicalLicenseMapInfos();
			IPhysicalLicenseInfo license = LicenseHandler.GetPhysicalLicenseInfo(licenseKey);
			T value = default(T);
			foreach (PhysToLogicalLicMapInfo<T> mapInfo in m_mapInfos)
			{
				bool matched = mapInfo.IsMatch(license);
				value = CombineValues(value, matched ? mapInfo.NewlyMetValue : mapInfo.DefaultLogLicValue);
				if (matched && mapInfo.Exclusive)
					break;
			}
			return value;
		}

		protected override bool UpdateValue(T other)
		{
			T combined = CombineValues(Value, other);
			if (Equals(combined, Value))
				return false;
			Value = combined;
			return true;
		}
	}

	/// <summary>
	/// The default property: true when a usable license grants it.
	/// </summary>
	public class LogicalLicenseBooleanProperty : LogicalLicensePropertyBase<bool>
	{
		private readonly Func<IPhysicalLicenseInfo, bool> m_grants;

		public LogicalLicenseBooleanProperty(string logLicName, Func<IPhysicalLicenseInfo, bool> grants)
			: base(logLicName, false)
		{
			m_grants = grants;
		}

		protected override bool DetermineLicenseKeyValue(PhysicalLicenseKey licenseKey)
		{
			return m_grants(LicenseHandler.GetPhysicalLicenseInfo(licenseKey));
		}

		protected override bool UpdateValue(bool other)
		{
			if (!other || Value)
				return false;
			Value = true;
			return true;
		}
	}
}
