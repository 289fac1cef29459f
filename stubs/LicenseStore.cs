// Stand-in for the instrument's licence server: the store of installed physical licenses. It holds no license
// unless a caller's own Install puts one in; nothing else adds licenses.
using System;
using System.Collections.Generic;
using System.Linq;
using Agilent.SA.LicenseCommonInterfaces;
using Agilent.SA.LicenseHandlerInterfaces;
using Agilent.SA.PhysicalLicenseInterfaces;

namespace Stubs
{
	public class LicenseStore : ILicenseHandler
	{
		private readonly SortedDictionary<PhysicalLicenseKey, InstalledLicense> m_licenses =
			new SortedDictionary<PhysicalLicenseKey, InstalledLicense>();

		public event EventHandler<PhysicalLicenseChangedEventArgs> PhysicalLicenseChanged;

		/// <summary>Installs a license; validUntil null: it does not expire.</summary>
		public PhysicalLicenseKey Install(string feature, string version, int enhancementLevel = 0, DateTime? validUntil = null)
		{
			var license = new InstalledLicense(feature, version, enhancementLevel, validUntil);
			m_licenses[license.Key] = license;
			Raise(license.Key, PhysicalLicenseEventType.Added);
			return license.Key;
		}

		public void Remove(PhysicalLicenseKey key)
		{
			if (m_licenses.Remove(key))
				Raise(key, PhysicalLicenseEventType.Removed);
		}

		public IEnumerable<PhysicalLicenseKey> GetPhysicalLicenseKeys()
		{
			return m_licenses.Keys.ToList();
		}

		public IPhysicalLicenseInfo GetPhysicalLicenseInfo(PhysicalLicenseKey key)
		{
			InstalledLicense license;
			return key != null && m_licenses.TryGetValue(key, out license) ? license : null;
		}

		private void Raise(PhysicalLicenseKey key, PhysicalLicenseEventType eventType)
		{
			EventHandler<PhysicalLicenseChangedEventArgs> handler = PhysicalLicenseChanged;
			if (handler != null)
				handler(this, new PhysicalLicenseChangedEventArgs(key, eventType));
		}

		private class InstalledLicense : IPhysicalLicenseInfo
		{
			private readonly DateTime? m_validUntil;

			public InstalledLicense(string feature, string version, int enhancementLevel, DateTime? validUntil)
			{
				Key = new PhysicalLicenseKey(feature, version);
				FeatureData = new PhysLicFeatureResolvedData(feature, "",
					validUntil.HasValue ? validUntil.Value.ToString("yyyy-MM-dd") : "");
				EnhancementLevel = enhancementLevel;
				m_validUntil = validUntil;
			}

			public PhysicalLicenseKey Key { get; private set; }
			public string Feature { get { return Key.Feature; } }
			public IPhysLicFeatureResolvedData FeatureData { get; private set; }
			public string Version { get { return Key.Version; } }
			public int EnhancementLevel { get; private set; }

			public PhysicalLicenseState State
			{
				get { return m_validUntil.HasValue && m_validUntil.Value < DateTime.Now ? PhysicalLicenseState.Expired : PhysicalLicenseState.Active; }
			}
		}
	}
}
