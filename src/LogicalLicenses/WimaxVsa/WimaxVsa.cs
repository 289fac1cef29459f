/*
 * Works out, from physical license keys, which WiMAX VSA features the instrument may use: a level,
 * a version, a trace count and a playback flag. WimaxVsaProperty.DetermineLicenseKeyValue turns
 * each key into a WimaxVsaLicenses record starting from Empty(). UpdateValue folds that record
 * into the stored value, and Update only ever raises a field. WimaxVsaLicense registers the
 * feature under id "6148" plus the legacy ids. It reads comma-separated titles from the
 * application info and shows the second one when the merged level is Lite.
 */
using Agilent.SA.LogicalLicenseInterfaces;
using Agilent.SA.PhysicalLicenseInterfaces;
using System;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Agilent.SA.LogicalLicenses.WimaxVsa
{
    /// <summary>
    /// Value-type license record with the same merge and ordering rules as the iDEN record, minus
    /// the hardware and iDEN flags.
    /// </summary>
    public struct WimaxVsaLicenses : IComparable, IComparable<WimaxVsaLicenses>
    {
        public string Version;
        public WimaxVsaLicenseLevel Level;
        public bool IsPlayback;
        public int NumTraces;

        /// <summary>
        /// The baseline reports 4 traces, and Update never lowers NumTraces below that.
        /// </summary>
        public static WimaxVsaLicenses Empty()
        {
            WimaxVsaLicenses licenses;
            licenses.Version = "0.0000";
            licenses.Level = WimaxVsaLicenseLevel.None;
            licenses.IsPlayback = false;
            licenses.NumTraces = 4;

            return licenses;
        }
        /// <summary>
        /// Overloads Equals for this struct type only; all four fields must match, with Version
        /// compared as exact text.
        /// </summary>
        public bool Equals(WimaxVsaLicenses licenses)
        {
            return ((Level == licenses.Level) && (Version == licenses.Version)
                && (IsPlayback == licenses.IsPlayback) && (NumTraces == licenses.NumTraces)
                );
        }
        /// <summary>
        /// Raises each field of this instance to other's value where other is higher and returns
        /// whether anything changed. Example: {None, "0.0000", 4} merged with {Full, "1.000", 4,
        /// Playback} becomes {Full, "1.000", 4, Playback} and returns true.
        /// </summary>
        public bool Update(WimaxVsaLicenses other)
        {
            bool updated = false;
            if (other.Level > Level)
            {
                updated = true;
                Level = other.Level;
            }
            // Versions are parsed so they are compared by PhysicalLicenseVersion's ordering; the
            // stored text becomes the parsed VersionText.
            var currentVer = new LicenseCommonInterfaces.PhysicalLicenseVersion(Version);
            var otherVer = new LicenseCommonInterfaces.PhysicalLicenseVersion(other.Version);
            if (otherVer.CompareTo(currentVer) > 0)
            {
                updated = true;
                Version = otherVer.VersionText;
            }
            if (!IsPlayback && other.IsPlayback)
            {
                updated = true;
                IsPlayback = true;
            }
            if (other.NumTraces > NumTraces)
            {
                updated = true;
                NumTraces = other.NumTraces;
            }

            return updated;
        }
        /// <summary>
        /// A null argument or one of another type returns 1, so this instance sorts after it.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj == null) return 1;

            if (!(obj is WimaxVsaLicenses)) { return 1; }

            WimaxVsaLicenses inLicenses;
            try
            {
                inLicenses = (WimaxVsaLicenses)obj;
            }
            catch
            {
                return 1;
            }
            return CompareTo(inLicenses);
        }
        /// <summary>
        /// Orders by Level, then Version as text through string.CompareTo, then NumTraces, then
        /// IsPlayback, returning at the first difference.
        /// </summary>
        public int CompareTo(WimaxVsaLicenses other)
        {
            int retVal = 0;

            retVal = Level.CompareTo(other.Level);
            if (retVal != 0)
            {
                return retVal;
            }
            retVal = Version.CompareTo(other.Version);
            if (retVal != 0)
            {
                return retVal;
            }
            retVal = NumTraces.CompareTo(other.NumTraces);
            if (retVal != 0)
            {
                return retVal;
            }
            retVal = IsPlayback.CompareTo(other.IsPlayback);

            return retVal;
        }
        /// <summary>
        /// Example output: "Level=Full, Ver=1.000, NumTraces=4, Playback".
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("Level={0}", Level);
            sb.AppendFormat(", Ver={0}", Version);
            sb.AppendFormat(", NumTraces={0}", NumTraces);

            if (IsPlayback) sb.Append(", Playback");

            return (sb.ToString());
        }
    }
    public class WimaxVsaProperty : LogicalLicenseStructPropertyBase<WimaxVsaLicenses>
    {
        /// <summary>
        /// Built once per property and all bound to id "6148"; the end-of-support criterion uses
        /// the content date of FwRev.XA_VESD.
        /// </summary>
        private PhysLicTrialCriteria _trialCriteria = new PhysLicTrialCriteria(WimaxVsaLicense.Id6148, null, "TRL");
        private PhysLicMajorTierCriteria _wimaxTierCriteria = new PhysLicMajorTierCriteria(WimaxVsaLicense.Id6148, "2");
        private PhysLicBetaCriteria _betaCriteria = new PhysLicBetaCriteria(WimaxVsaLicense.Id6148, null, "BETA");
        private PhysLicenseEosCriteria _initialEndOfSupportCriteria = new PhysLicenseEosCriteria(WimaxVsaLicense.Id6148, FwRev.XA_VESD.FeatureContentDate);


        public WimaxVsaProperty(string logLicName)
            : base(logLicName, WimaxVsaLicenses.Empty())
        {
        }
        /// <summary>
        /// Maps one physical key to a fresh record. Keys whose base id is neither "6148" nor the
        /// playback id return Empty().
        /// </summary>
        protected override WimaxVsaLicenses DetermineLicenseKeyValue(LicenseCommonInterfaces.PhysicalLicenseKey licenseKey)
        {
            WimaxVsaLicenses licenses = WimaxVsaLicenses.Empty();
            double minLicenseVer = Double.Parse(WimaxVsaLicense.WimaxVsaLicenseMinLevel, CultureInfo.InvariantCulture);

            PhysicalLicenseInterfaces.IPhysicalLicenseInfo physLic = LicenseHandler.GetPhysicalLicenseInfo(licenseKey);

            PhysicalLicenseInterfaces.IPhysLicFeatureResolvedData featureData = physLic.FeatureData;
            string optionStr = featureData.UsesOption ? featureData.Option : string.Empty;
            String tier = featureData.UsesTier ? featureData.Tier : string.Empty;

            // Any other base id leaves the record at its Empty() defaults.
            if (!featureData.BaseId.Equals(WimaxVsaLicense.Id6148) &&
                !featureData.BaseId.Equals("89601X"))
            {
                return licenses;
            }
            if (featureData.BaseId.Equals("89601X"))
            {
                // Set up playback through 89600X firmware license
                if (optionStr == "G01")
                {
                    licenses.IsPlayback = true;
                }
            }
            else if (featureData.BaseId.Equals(WimaxVsaLicense.Id6148))
            {
                // The tier, end-of-support, trial and beta checks each set the same Full level and
                // key version. The checks are independent, so a key matching several gives the
                // same result as one matching once.
                if (_wimaxTierCriteria.IsMatch(physLic) || _initialEndOfSupportCriteria.IsMatch(physLic))
                {
                    licenses.Level = WimaxVsaLicenseLevel.Full;
                    licenses.Version = physLic.Version;
                }
                if (_trialCriteria.IsMatch(physLic))
                {
                    licenses.Level = WimaxVsaLicenseLevel.Full;
                    licenses.Version = physLic.Version;
                }
                if (_betaCriteria.IsMatch(physLic))
                {
                    licenses.Level = WimaxVsaLicenseLevel.Full;
                    licenses.Version = physLic.Version;
                }
            }
            return licenses;
        }
        /// <summary>
        /// Merges other into the stored value through Update and passes on whether anything rose.
        /// </summary>
        protected override bool UpdateValue(WimaxVsaLicenses other)
        {
            return _value.Update(other);
        }
    }
    public class WimaxVsaLicense : LogicalLicenseBase
    {
        /// <summary>
        /// Minimum version text, parsed by WimaxVsaProperty with the invariant culture so "1.000"
        /// reads the same in every locale.
        /// </summary>
        public const string WimaxVsaLicenseMinLevel = "1.000";
        internal const string Id6148 = "6148";

        /// <summary>
        /// Ids are registered before the services are fetched, and the titles are read last.
        /// </summary>
        public WimaxVsaLicense()
        {
            Feature = "WIMAXVSA";
            DisplayFeature = this.Feature;
            AddApplicationId(WimaxVsaLicense.Id6148, "A");
            AddLegacyVxaIds();

            InstInterfaces.ISAResourceManagerFactory factory = InstInterfaces.InstrumentServiceProvider.GetService<InstInterfaces.ISAResourceManagerFactory>();
            m_resourceManager = factory.GetResourceManager("common");

            m_messageService = InstInterfaces.InstrumentServiceProvider.GetService<InstInterfaces.IMessageService>();

            m_licenseHandler = LicenseHandlerInterfaces.LicenseHandlerHelper.GetLicenseHandler();

            // get the options and descriptions
            var appFinder = InstInterfaces.InstrumentServiceProvider.GetService<InstInterfaces.IApplicationFinder>();
            InstInterfaces.IApplicationInfo appInfo = appFinder.GetApplicationInfo("WIMAXVSA");

            string[] titles = null;
            // Titles is split on commas. Example: "A,B" gives normal "A" and lite "B". A single
            // entry serves as both titles, and missing info leaves both empty.
            if (appInfo != null && appInfo.Titles != null) titles = appInfo.Titles.Split(',');
            m_titleNormal = titles != null && titles.Length >= 1 ? titles[0] : "";
            m_titleLite = titles != null && titles.Length >= 2 ? titles[1] : m_titleNormal;
        }

        private string m_titleNormal = "";
        private string m_titleLite = "";

        private WimaxVsaProperty _wimaxVsaLicenses;
        /// <summary>
        /// Returns a copy of the merged record, since the value is a struct.
        /// </summary>
        private WimaxVsaLicenses Licenses
        {
            get { return _wimaxVsaLicenses.Value; } 

        }

        /// <summary>
        /// Needs _wimaxVsaLicenses, so CreatePropertyAndEvaluator must already have run. Only the
        /// Lite level picks the lite title; None and Full both use the normal title.
        /// </summary>
        protected override string GetDisplayFeature()
        {
            if (_wimaxVsaLicenses.Value.Level == WimaxVsaLicenseLevel.Lite)
            {
                return m_titleLite;
            }
            return m_titleNormal;
        }
        /// <summary>
        /// The generic evaluator wraps the same property instance this class keeps for
        /// GetDisplayFeature.
        /// </summary>
        protected override void CreatePropertyAndEvaluator(out ILogicalLicensePropertyBase property, out LogicalLicenseEvaluatorBase evaluator)
        {
            _wimaxVsaLicenses = new WimaxVsaProperty(this.GetType().Name);
            property = _wimaxVsaLicenses;
            evaluator = new LogicalLicenseEvaluator<WimaxVsaLicenses, WimaxVsaProperty>(_wimaxVsaLicenses);
        }
    }
}
