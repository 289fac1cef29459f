/*
 * Abstract base for Sequence Analyzer add-on licenses, each registered against 9065 generation
 * "B". Each add-on is defined by a required tier and a firmware revision from which it becomes
 * available. FilterOutLicense decides, for each physical license, whether to drop it. Licenses
 * whose base id is not 9065 are dropped. Tiered licenses of generation A, B or C are kept only
 * when their tier equals RequiredTier. Every other license is kept only if AllowedForSystem
 * accepts the product family and the running firmware revision.
 */
using System;
using System.Windows.Forms;
using Agilent.SA.InstInterfaces;
using Agilent.SA.LicenseHandlerInterfaces;
using Agilent.SA.LogicalLicenseInterfaces;
using Agilent.SA.PhysicalLicenseInterfaces;
using Keysight.SA.InstConfInterfaces;



namespace Agilent.SA.LogicalLicenses
{
    public abstract class SeqAnCheckCapabilityLogLicBase : LogicalLicenseBase
    {
        public SeqAnCheckCapabilityLogLicBase(string tier, FwRev initialNPI, FwRev betaNPI = null)
        {
            RequiredTier = tier;
            InitialNpi = initialNPI;
            // Without a separate beta revision, beta licenses are gated by the same revision as
            // released ones.
            BetaNPI = (betaNPI == null) ? initialNPI : betaNPI;
            AddApplicationId(SequenceAnalyzer.Id9065, "B");
            // OnUnknownModelNum has an empty body, so an unrecognized model number produces no
            // message here.
            ProductFamily = ProductNames.GetProductFamilyFromModelNumber(m_modelNumber, OnUnknownModelNum);
        }

        private void OnUnknownModelNum(string unknownMsg)
        {
        }

        protected ProductFamilyEnum ProductFamily { get; private set; }
        public string RequiredTier { get; private set; }
        protected FwRev BetaNPI { get; private set; }
        protected FwRev InitialNpi { get; private set; }

        protected virtual bool AllowedForProductFamily
        {
            get { return ProductFamily == ProductFamilyEnum.Xseries;}
        }

        protected override bool FilterOutLicense(IPhysLicFeatureResolvedData featureData)
        {
            if (!featureData.BaseId.Equals("9065"))
                return true;

            bool permitted = false;
            switch (featureData.Generation)
            {
                case "A":
                case "B":
                case "C":
                    // For tiered A-C licenses the tier alone decides, and the family and firmware
                    // checks are skipped; for example, a tier "3" subclass keeps a generation C
                    // tier 3 license and drops a tier 4 one.
                    if (featureData.UsesTier)
                    {
                        if (featureData.Tier.Equals(RequiredTier))
                            return false;
                        return true;
                    }

                    permitted = (((AllowedForSystem(featureData))));
                    break;

                default:
                    permitted = (((AllowedForSystem(featureData))));
                    break;
            }

            // FilterOutLicense returns true to drop a license, so the permission result is
            // inverted.
            return !permitted;
        }

        protected virtual bool AllowedForSystem(IPhysLicFeatureResolvedData featureData)
        {
            if (!AllowedForProductFamily)
                return false;

            // A negative CompareTo means the running firmware is older than BetaNPI.
            if (featureData.UsesOption && featureData.Option.Equals("BETA") && 
                FwRev.GetSystemFwRev().CompareTo(BetaNPI) < 0)
            {
                return false;
            }

            // Reached by beta licenses too, so a beta license must clear both BetaNPI and
            // InitialNpi.
            return ((FwRev.GetSystemFwRev().CompareTo(InitialNpi) >= 0));
        }
    }
}
