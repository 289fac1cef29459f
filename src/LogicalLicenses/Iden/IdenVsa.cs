/*
 * Works out, from physical license keys, which iDEN VSA features the instrument may use: a level,
 * a version, a trace count and hardware, playback and iDEN flags. DetermineLicenseKeyValue turns
 * one key into an IdenVsaLicenses record that starts from Empty(). UpdateValue then folds that
 * record into the property's stored _value through Update. Update only ever raises a field, so
 * after every key is merged each field holds the greatest value seen. CompareTo gives a fixed
 * field-by-field ordering, and ToString gives a one-line summary. VsaLicenses is a separate,
 * simpler record with its own zeroed default.
 */
using Agilent.SA.LogicalLicenseInterfaces;
using Agilent.SA.PhysicalLicenseInterfaces;
using System;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Agilent.SA.LogicalLicenses.Iden
{
    /// <summary>
    /// A plain record of authorization, level and a hardware flag; its fields are public and no
    /// code here validates them.
    /// </summary>
    public struct VsaLicenses
    {
        public bool IsAuthorized;
        public int Level;
        public bool IsOptHardware;

        /// <summary>
        /// Every field is assigned before the local is returned, as C# requires for an
        /// uninitialized struct local; the result is unauthorized, level 0 and no hardware.
        /// </summary>
        public static VsaLicenses Empty()
        {
            VsaLicenses licences;
            licences.IsAuthorized = false;
            licences.Level = 0;
            licences.IsOptHardware = false;

            return licences;
        }
    }

    
    /// <summary>
    /// Value-type license record; copies are independent, so only the instance that Update is
    /// called on changes.
    /// </summary>
    public struct IdenVsaLicenses : IComparable, IComparable<IdenVsaLicenses>
    {
        public string Version;
        public IdenVsaLicenseLevel Level;
        public bool IsHardware;
        public bool IsIden;
        public bool IsPlayback;
        public int NumTraces;

        /// <summary>
        /// The baseline already reports 6 traces with no license, and Update never lowers
        /// NumTraces, so a merged record never shows fewer than 6.
        /// </summary>
        public static IdenVsaLicenses Empty()
        {
            IdenVsaLicenses licenses;
            licenses.Version = "0.0000";
            licenses.Level = IdenVsaLicenseLevel.None;
            licenses.IsHardware = false;
            licenses.IsIden = false;
            licenses.IsPlayback = false;
            licenses.NumTraces = 6;
            return licenses;
        }
        /// <summary>
        /// Overloads Equals for this struct type only and compares all six fields; Version is
        /// compared as exact text, so "1.0" and "1.000" differ here.
        /// </summary>
        public bool Equals(IdenVsaLicenses licenses)
        {
            return ((Level == licenses.Level) && (Version == licenses.Version) &&
                (IsHardware == licenses.IsHardware) && (IsIden == licenses.IsIden)
                && (IsPlayback == licenses.IsPlayback) && (NumTraces == licenses.NumTraces)
                );
        }
        /// <summary>
        /// Merges other into this instance field by field and returns true if any field rose.
        /// Example: this is {None, "0.0000", 6 traces} and other is {Lite, "1.000", 6, HW} gives
        /// {Lite, "1.000", 6, HW} and true; merging the same other again returns false.
        /// </summary>
        public bool Update(IdenVsaLicenses other)
        {
            bool updated = false;
            if (other.Level > Level)
            {
                updated = true;
                Level = other.Level;
            }
            // Both versions are parsed into PhysicalLicenseVersion so the comparison uses its
            // ordering rather than the raw text; the stored text becomes otherVer.VersionText.
            var currentVer = new LicenseCommonInterfaces.PhysicalLicenseVersion(Version);
            var otherVer = new LicenseCommonInterfaces.PhysicalLicenseVersion(other.Version);
            if (otherVer.CompareTo(currentVer) > 0)
            {
                updated = true;
                Version = otherVer.VersionText;
            }
            if (!IsHardware && other.IsHardware)
            {
                updated = true;
                IsHardware = true;
            }
            if (!IsPlayback && other.IsPlayback)
            {
                updated = true;
                IsPlayback = true;
            }
            if (!IsIden && other.IsIden)
            {
                updated = true;
                IsIden = true;
            }
            if (other.NumTraces > NumTraces)
            {
                updated = true;
                NumTraces = other.NumTraces;
            }
            return updated;
        }
        /// <summary>
        /// A null argument or one of any other type sorts this instance after it by returning 1.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj == null) return 1;

            if (!(obj is IdenVsaLicenses)) { return 1; }

            IdenVsaLicenses inLicenses;
            try
            {
                inLicenses = (IdenVsaLicenses)obj;
            }
            catch
            {
                return 1;
            }
            return CompareTo(inLicenses);
        }
        /// <summary>
        /// Orders by Level first, then Version, NumTraces, IsHardware, IsPlayback and IsIden,
        /// stopping at the first difference; false sorts before true. Version is compared here with
        /// string.CompareTo on the text, not through PhysicalLicenseVersion as in Update.
        /// </summary>
        public int CompareTo(IdenVsaLicenses other)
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
            retVal = IsHardware.CompareTo(other.IsHardware);
            if (retVal != 0)
            {
                return retVal;
            }
            retVal = IsPlayback.CompareTo(other.IsPlayback);
            if (retVal != 0)
            {
                return retVal;
            }
            retVal = IsIden.CompareTo(other.IsIden);

            return retVal;
        }
        /// <summary>
        /// Example output: "Level=Lite, Ver=1.000, NumTraces=6, HW, iDEN"; each flag is appended
        /// only when set.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("Level={0}", Level);
            sb.AppendFormat(", Ver={0}", Version);
            sb.AppendFormat(", NumTraces={0}", NumTraces);

            if (IsHardware) sb.Append(", HW");
            if (IsPlayback) sb.Append(", Playback");
            if (IsIden) sb.Append(", iDEN");

            return (sb.ToString());
        }
    }
    public class IdenVsaLicensesProperty : LogicalLicenseStructPropertyBase<IdenVsaLicenses>
    {
        /// <summary>
        /// Only this class can set it. While it is false, every option code on the second base id
        /// except "G01" adds nothing.
        /// </summary>
        public bool UseVsaStyleLicense { get; private set; }

        /// <summary>
        /// The criteria are built once per property and all match base id "6149";
        /// DetermineLicenseKeyValue reuses them for every key.
        /// </summary>
        private PhysLicTrialCriteria _trialCriteria = new PhysLicTrialCriteria("6149", null, "TRL");
        private PhysLicBetaCriteria _betaCriteria = new PhysLicBetaCriteria("6149", null, "BETA");
        private PhysLicMajorTierCriteria _tier2Criteria = new PhysLicMajorTierCriteria("6149", "2");
        private PhysLicenseEosCriteria _initialEndOfSupportCriteria = new PhysLicenseEosCriteria("6149", FwRev.XA_VESD.FeatureContentDate);

        public IdenVsaLicensesProperty(string logLicName)
            : base(logLicName, IdenVsaLicenses.Empty())
        {
        }
        /// <summary>
        /// Maps one physical key to a fresh record and returns it without touching _value;
        /// UpdateValue does the merging. A key whose base id matches neither branch returns Empty()
        /// unchanged.
        /// </summary>
        protected override IdenVsaLicenses DetermineLicenseKeyValue(LicenseCommonInterfaces.PhysicalLicenseKey licenseKey)
        {
            IdenVsaLicenses licenses = IdenVsaLicenses.Empty();
            double minIdenLicenseVer = Double.Parse("1.000", CultureInfo.InvariantCulture);

            PhysicalLicenseInterfaces.IPhysicalLicenseInfo physLic = LicenseHandler.GetPhysicalLicenseInfo(licenseKey);

            PhysicalLicenseInterfaces.IPhysLicFeatureResolvedData featureData = physLic.FeatureData;
            // A key without an option or tier gets an empty string, so none of the option
            // comparisons below can match it.
            string optionStr = featureData.UsesOption ? featureData.Option : string.Empty;
            string tier = featureData.UsesTier ? featureData.Tier : string.Empty;

            if (featureData.BaseId.Equals("6149"))
            {
                // Any one of tier 2, beta, trial or end-of-support matching is enough; each gives
                // the same Lite level with the iDEN and hardware flags and the key's own version.
                if (_tier2Criteria.IsMatch(physLic) || _betaCriteria.IsMatch(physLic) || _trialCriteria.IsMatch(physLic) || _initialEndOfSupportCriteria.IsMatch(physLic))
                {
                    licenses.Level = IdenVsaLicenseLevel.Lite;
                    licenses.Version = physLic.Version;
                    licenses.NumTraces = 6;
                    licenses.IsIden = licenses.IsHardware = true;
                }
            }
            else if (featureData.BaseId.Equals("89601X"))
            {
                // Set up playback through 89600X firmware license
                if (optionStr == "G01")
                {
                    // This option only turns on playback; level and version stay at their Empty()
                    // values.
                    licenses.IsPlayback = true;
                }
                else if(UseVsaStyleLicense)
                {
                    if (optionStr == "200")
                    {
                        licenses.Level = IdenVsaLicenseLevel.Full;
                        licenses.Version = physLic.Version;
                        licenses.IsPlayback = true;
                        licenses.NumTraces = 6;
                    }
                    else if (optionStr == "205")
                    {
                        // Math.Max keeps whichever of Lite and the current level ranks higher by
                        // integer value, and the version is taken only when the result is Lite.
                        licenses.Level = (IdenVsaLicenseLevel)Math.Max((int)IdenVsaLicenseLevel.Lite, (int)licenses.Level);
                        if (licenses.Level == IdenVsaLicenseLevel.Lite)
                        {
                            licenses.Version = physLic.Version;
                        }
                    }
                    else if (optionStr == "H09")
                    {
                        licenses.IsIden = true;
                    }
                    else if (optionStr == "333")
                    {
                        licenses.IsHardware = true;
                    }
                }
            }
            return licenses;
        }
        /// <summary>
        /// Merges other into the stored value by calling Update on it and passes on Update's
        /// result.
        /// </summary>
        protected override bool UpdateValue(IdenVsaLicenses other)
        {
            return _value.Update(other);
        }
    }
}
