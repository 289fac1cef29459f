/*
 * Holds the merged GP VSA entitlements for one logical license, starting from GpVsaLicenses.Empty.
 * DetermineLicenseKeyValue turns a single physical key into an entitlement set using its base id,
 * version, option, tier, generation and enhancement level. UpdateValue merges that set into the
 * stored value through GpVsaLicenses.Update, so values only grow as keys are added. A key that
 * matches neither recognized base id, or whose version is below GpVsaLicenseMinLevel, yields the
 * empty set, which changes nothing on merge.
 */
using Agilent.SA.PhysicalLicenseInterfaces;
using Agilent.SA.LicenseCommonInterfaces;
using Agilent.SA.LogicalLicenseInterfaces;
using Agilent.SA.LogicalLicenses;
using System.Globalization;
using System;

namespace Agilent.SA.LogicalLicenses.Vsa
{
    public class GpVsaLicensesProperty: LogicalLicenseStructPropertyBase<GpVsaLicenses>
    {
        public GpVsaLicensesProperty(string logLicName) : base(logLicName, GpVsaLicenses.Empty())
        {
        }

        protected override GpVsaLicenses DetermineLicenseKeyValue(PhysicalLicenseKey licenseKey)
        {
            GpVsaLicenses retLic = GpVsaLicenses.Empty();

            // Parsing with the invariant culture reads "1.000" as 1.0 in any locale.
            double desiredMinVsaVer = Double.Parse(GpVsaLicense.GpVsaLicenseMinLevel, CultureInfo.InvariantCulture);

            IPhysicalLicenseInfo licInfo = LicenseHandler.GetPhysicalLicenseInfo(licenseKey);
            string baseId = licInfo.FeatureData.BaseId;
            // When the key does not use an option, option is empty and none of the option branches
            // below match.
            string option = licInfo.FeatureData.UsesOption ? licInfo.FeatureData.Option : string.Empty;

            // VSA products
            // Obsolete VSA ids
            if (baseId.Equals("89601X"))
            {
                // Any version < desired min version is considered as non-entitled to use VSA; it is stale.
                double currCertainDate = licInfo.Key.VersionAsDouble;
                // This branch compares the key's numeric version, while the product id branch
                // parses the licInfo.Version text.
                if (currCertainDate < desiredMinVsaVer)
                    return retLic;

                // A key has one option, so at most one of these branches applies. Flags from
                // different keys are combined later through UpdateValue.
                if (option == "200")
                {
                    // This option alone gives the Full level, playback and six traces, and records
                    // the key's version.
                    retLic.Level = GpVsaLicenseLevel.Full;
                    retLic.Version = licInfo.Version;
                    retLic.IsPlayback = true;
                    retLic.NumTraces = 6;
                }
                else if (option == "205")
                {
                    // Max keeps the higher of Lite and the current level by underlying value. The
                    // version is recorded only when the result is Lite.
                    retLic.Level = (GpVsaLicenseLevel)Math.Max((int)GpVsaLicenseLevel.Lite, (int)retLic.Level);
                    if (retLic.Level == GpVsaLicenseLevel.Lite)
                        retLic.Version = licInfo.Version;
                }
                else if (option == "AYA")
                {
                    retLic.IsDigDemod = true;
                }
                else if (option == "B7R")
                {
                    retLic.IsWlan = true;
                }
                else if (option == "333")
                {
                    retLic.IsHardware = true;
                }
                else if (option == "G01")
                {
                    retLic.IsPlayback = true;
                }
                else if (option == "TRL")
                {
                    retLic.Level = (GpVsaLicenseLevel)Math.Max((int)GpVsaLicenseLevel.Lite, (int)retLic.Level);
                    if (retLic.Level == GpVsaLicenseLevel.Lite)
                        retLic.Version = licInfo.Version;
                    retLic.IsHardware = true;
                    retLic.IsDigDemod = true;
                    retLic.IsWlan = true;
                }
            }

            // New VSA licensing system (9064)
            if (licInfo.FeatureData.BaseId.Equals(GpVsaLicense.GpVsaProduct))
            {
                // Any version < minimum supported version is considered as non-entitled to use VSA; it is stale.
                double currCertainDate = Double.Parse(licInfo.Version, CultureInfo.InvariantCulture);
                // Double.Parse with the invariant culture throws on version text that is not a
                // number. A version below the minimum returns the empty set.
                if (currCertainDate < desiredMinVsaVer)
                    return retLic;

                // Tier and generation are empty when the key does not use them, so they match none
                // of the comparisons below.
                string tier = licInfo.FeatureData.UsesTier ? licInfo.FeatureData.Tier : string.Empty;
                string gen = licInfo.FeatureData.UsesGeneration ? licInfo.FeatureData.Generation : string.Empty;

                // Upgrade entitlements
                if (gen == "D")
                {
                    // Generation D grants every feature flag whatever the option or tier, and it
                    // skips the tier and enhancement checks.
                    retLic.Level = (GpVsaLicenseLevel)Math.Max((int)GpVsaLicenseLevel.Lite, (int)retLic.Level);
                    if (retLic.Level == GpVsaLicenseLevel.Lite)
                        retLic.Version = licInfo.Version;
                    retLic.IsHardware = true;
                    retLic.IsDigDemod = true;
                    retLic.IsWlan = true;
                    retLic.IsBbiq = true;
                    retLic.IsAFP = true;
                    retLic.IsBFP = true;
                }
                // Non-upgrade entitlements
                else
                {
                    // TRLs
                    if (option.Equals("TRL", StringComparison.InvariantCultureIgnoreCase) ||
                        option.Equals("BETA", StringComparison.InvariantCultureIgnoreCase))
                    {
                        // TRL and BETA, in any letter case, grant the same full set as generation
                        // D, but the enhancement switch below still runs.
                        retLic.Level = (GpVsaLicenseLevel)Math.Max((int)GpVsaLicenseLevel.Lite, (int)retLic.Level);
                        if (retLic.Level == GpVsaLicenseLevel.Lite)
                            retLic.Version = licInfo.Version;
                        retLic.IsHardware = true;
                        retLic.IsDigDemod = true;
                        retLic.IsWlan = true;
                        retLic.IsBbiq = true;
                        retLic.IsAFP = true;
                        retLic.IsBFP = true;
                    }
                    else if (tier.Equals("1"))
                    {
                        // Tier 1 gives the level plus hardware and BBIQ. Tiers 2 and 3 add one
                        // flag each and leave the level at None.
                        retLic.Level = (GpVsaLicenseLevel)Math.Max((int)GpVsaLicenseLevel.Lite, (int)retLic.Level);
                        if (retLic.Level == GpVsaLicenseLevel.Lite)
                            retLic.Version = licInfo.Version;
                        retLic.IsHardware = true;
                        retLic.IsBbiq = true;
                    }
                    else if (tier.Equals("2"))
                    {
                        retLic.IsDigDemod = true;
                    }
                    else if (tier.Equals("3"))
                    {
                        retLic.IsWlan = true;
                    }
                    // license id Enhancement letter
                    switch (licInfo.EnhancementLevel)
                    {
                        // Enhancement level 1 adds AFP, level 2 adds AFP and BFP, and any other
                        // value adds nothing. Because this runs after the tier checks, a tier 2
                        // key with enhancement 2 gives DigDemod, AFP and BFP.
                        case 1:
                            retLic.IsAFP = true;
                            break;
                        case 2:
                            retLic.IsAFP = true;
                            retLic.IsBFP = true;
                            break;
                        default:
                            break;
                    }
                }
            }
            return retLic;
        }

        protected override bool UpdateValue(GpVsaLicenses other)
        {
            // Merges into _value in place and returns whether any field rose.
            return _value.Update(other);
        }
    }
}
