/*
 * Maps physical licenses on the Id9067 feature element to PulseType flags. It overrides bitwise
 * operations for combining, clearing and testing flags.
 */
using Agilent.SA.LogicalLicenseInterfaces;

namespace Agilent.SA.LogicalLicenses
{
    /// <summary>
    /// This class provides support for Pulse license.
    /// </summary>
    public class PulseProperty : LogicalLicenseFlagsMapProperty<PulseType>
    {
        public PulseProperty(string logLicName) : base(logLicName, PulseType.None) { }

        public override PulseType ClearFlag(PulseType value, PulseType mask)
        {
            return value & ~mask;
        }

        public override PulseType CombineValues(PulseType value1, PulseType value2)
        {
            return value1 | value2;
        }

        public override bool IsSet(PulseType value, PulseType mask)
        {
            // True only when every bit of mask is present in value, so a mask of two flags needs
            // both of them, not just one.
            return (value & mask) == mask;
        }

        protected override PhysToLogicalLicMapInfo<PulseType>[] CreatePhysToLogicalLicenseMapInfos()
        {
            // Major tier "1" grants Pulse and tier "2" grants VariableGatedAcquisition. The Eos
            // criterion against the XA_VESD feature content date grants that revision's customer
            // features. Trial ("TRL") keys grant the customer features, and beta ("BETA") keys
            // grant the beta features.
            const string fElem = Pulse.Id9067;

            var arr = new PhysToLogicalLicMapInfo<PulseType>[]
            {
                new PhysToLogicalLicMapInfoOption<PulseType>(new PhysLicMajorTierCriteria(fElem, "1"), false, 0, PulseType.Pulse),
                new PhysToLogicalLicMapInfoOption<PulseType>(new PhysLicMajorTierCriteria(fElem, "2"), false, 0, PulseType.VariableGatedAcquisition),
                new PhysToLogicalLicMapInfoOption<PulseType>(new PhysLicenseEosCriteria(fElem, PhysicalLicenseInterfaces.FwRev.XA_VESD.FeatureContentDate), false, 0, GetCustomerFeatures(PhysicalLicenseInterfaces.FwRev.XA_VESD)),
                new PhysToLogicalLicMapInfoOption<PulseType>(new PhysLicTrialCriteria(fElem, null, "TRL"), false, 0, GetCustomerFeatures()),
                new PhysToLogicalLicMapInfoOption<PulseType>(new PhysLicBetaCriteria(fElem, null, "BETA"), false, 0, GetBetaFeatures())
            };

            return arr;
        }
    }
}
