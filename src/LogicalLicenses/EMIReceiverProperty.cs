/*
 * Maps physical licenses for product 6141 to EMI receiver feature flags. The base property starts
 * from the enum's zero value. The three overrides give the bitwise rules for merging, clearing and
 * testing flags, and the map table lists which criteria grant which flags.
 */
using Agilent.SA.LicenseCommonInterfaces;
using Agilent.SA.LogicalLicenseInterfaces;
using Agilent.SA.PhysicalLicenseInterfaces;

namespace Agilent.SA.LogicalLicenses
{
    public class EMIReceiverProperty : LogicalLicenseFlagsMapProperty<EmiRecieverType>
    {
        public EMIReceiverProperty(string logLicName)
            : base(logLicName, default(EmiRecieverType))
        { }

        /// <summary>
        /// Removes every bit of mask from value; for example, 0b0110 with mask 0b0010 gives 0b0100.
        /// </summary>
        public override EmiRecieverType ClearFlag(EmiRecieverType value, EmiRecieverType mask)
        {
            return value & (~mask);
        }

        /// <summary>
        /// Merges by OR, so flags granted by several licenses accumulate and adding another license
        /// never loses a flag.
        /// </summary>
        public override EmiRecieverType CombineValues(EmiRecieverType value1, EmiRecieverType value2)
        {
            return value1 | value2;
        }

        /// <summary>
        /// True only when all bits of mask are present, so mask 0b0011 against 0b0010 is false, and
        /// an empty mask is always true.
        /// </summary>
        public override bool IsSet(EmiRecieverType value, EmiRecieverType mask)
        {
            return ((value & mask) == mask);
        }

        protected override PhysToLogicalLicMapInfo<EmiRecieverType>[] CreatePhysToLogicalLicenseMapInfos()
        {
            const string productId = EMIReceiverLogicalLicense.Id6141;

            // Tier 2 grants Type1 and enhancement level 1 grants Rt outright. The end-of-support,
            // trial and beta entries grant only those Type1 bits that the matching customer or
            // beta feature filter also holds, so a filter without them adds nothing.
            return new PhysToLogicalLicMapInfo<EmiRecieverType>[]
            {
                        // New SRI 'license qualifies for specific feature set' id's
                        new PhysToLogicalLicMapInfoOption<EmiRecieverType>
                            (new PhysLicMajorTierCriteria(productId, "2"),
                                false, defaultLogLicValue: default(EmiRecieverType),
                                newlyMetValue: EmiRecieverType.Type1),
                        new PhysToLogicalLicMapInfoEnhLevel<EmiRecieverType>
                            (new PhysLicEnhancementLevelCriteria(productId, 1),
                                false, defaultLogLicValue: default(EmiRecieverType),
                                newlyMetValue: EmiRecieverType.Rt),
                        new PhysToLogicalLicMapInfoOption<EmiRecieverType>
                            (new PhysLicenseEosCriteria(productId, FwRev.XA_VESD.FeatureContentDate),
                                false, defaultLogLicValue: default(EmiRecieverType),
                                newlyMetValue: (EmiRecieverType.Type1) &
                                    GetCustomerFeatures(FwRev.XA_VESD)),
                        new PhysToLogicalLicMapInfoOption<EmiRecieverType>
                            (new PhysLicTrialCriteria(productId, null, "TRL"),
                                false, defaultLogLicValue: default(EmiRecieverType),
                                newlyMetValue: (EmiRecieverType.Type1) &
                                    GetCustomerFeatures(null)),
                        new PhysToLogicalLicMapInfoOption<EmiRecieverType>
                            (new PhysLicBetaCriteria(productId, null, "BETA"),
                                false, defaultLogLicValue: default(EmiRecieverType),
                                newlyMetValue: (EmiRecieverType.Type1) &
                                    GetBetaFeatures(null)),
                    };
        }
    }
}
