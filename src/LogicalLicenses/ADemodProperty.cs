/*
 * Maps physical 9063 licenses to AnalogDemodType flags, starting from None. A table of criteria
 * (major tier, enhancement level, end-of-support content date, trial, beta) pairs each criterion
 * with the flags it grants. The flag-map base uses the bitwise helpers below to merge, remove and
 * test those flags.
 */
using Agilent.SA.PhysicalLicenseInterfaces;
using Agilent.SA.LogicalLicenseInterfaces;


namespace Agilent.SA.LogicalLicenses
{
    public class ADemodProperty : LogicalLicenseFlagsMapProperty<AnalogDemodType>
    {
        public ADemodProperty(string logLicName) : base(logLicName, AnalogDemodType.None)
        {
        }

        public override AnalogDemodType ClearFlag(AnalogDemodType value, AnalogDemodType mask)
        {
            // Removes only the bits in the mask and keeps the rest; for example, Digital|Trigger
            // with mask Trigger gives Digital.
            return (value & ~mask);
        }

        public override AnalogDemodType CombineValues(AnalogDemodType value1, AnalogDemodType value2)
        {
            return value1 | value2;
        }

        public override bool IsSet(AnalogDemodType value, AnalogDemodType mask)
        {
            // True only when every bit of the mask is present; for example, value Digital with
            // mask Digital|Custom gives false.
            return ((value & mask) == mask);
        }

        protected override PhysToLogicalLicMapInfo<AnalogDemodType>[] CreatePhysToLogicalLicenseMapInfos()
        {
            const string Id9063 = ADemodLogicalLicense.Id9063;
            // Tier 2 grants Digital, tier 3 Custom and enhancement level 1 Trigger. The
            // end-of-support, trial and beta rows take their flags from GetCustomerFeatures or
            // GetBetaFeatures.
            var maps = new[]
            {
                new PhysToLogicalLicMapInfoOption<AnalogDemodType>(new PhysLicMajorTierCriteria(Id9063, "2"), false, 0, AnalogDemodType.Digital), // ABCx
                new PhysToLogicalLicMapInfoOption<AnalogDemodType>(new PhysLicMajorTierCriteria(Id9063, "3"), false, 0, AnalogDemodType.Custom), // custom OFDM
                new PhysToLogicalLicMapInfoEnhLevel<AnalogDemodType>(new PhysLicEnhancementLevelCriteria(Id9063,1), false, 0, AnalogDemodType.Trigger), 
                new PhysToLogicalLicMapInfoOption<AnalogDemodType>(new PhysLicenseEosCriteria(Id9063, FwRev.XA_VESD.FeatureContentDate), false, 0, GetCustomerFeatures(FwRev.XA_VESD)), 
                new PhysToLogicalLicMapInfoOption<AnalogDemodType>(new PhysLicTrialCriteria(Id9063, null), false, 0, GetCustomerFeatures()), 
                new PhysToLogicalLicMapInfoOption<AnalogDemodType>(new PhysLicBetaCriteria(Id9063, null), false, 0, GetBetaFeatures()), 
            };
            return maps;
        }
    }
}
