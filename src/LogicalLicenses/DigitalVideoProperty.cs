/*
 * Maps physical licenses for ID 6153, read from DigitalVideo, onto DVBTType flags. Tier 2 gives
 * DVBTBase, tier 3 Analysis and enhancement level 1 BMND, followed by end-of-support, trial and
 * beta rows. Flags are merged with OR, cleared with AND-NOT, and tested by requiring every mask
 * bit.
 */
using Agilent.SA.Common;
using Agilent.SA.InstInterfaces;
using Agilent.SA.LicenseCommonInterfaces;
using Agilent.SA.LicenseHandlerInterfaces;
using Agilent.SA.LogicalLicenseInterfaces;
using Agilent.SA.PhysicalLicenseInterfaces;
using Agilent.SA.ResourceMgr;

namespace Agilent.SA.LogicalLicenses
{
    // Logical license property for Digital Video
    public class DigitalVideoProperty : LogicalLicenseFlagsMapProperty<DVBTType>
    {
        /// <summary>
        /// Unlicensed is the starting value passed to the base class.
        /// </summary>
        public DigitalVideoProperty(string logLicName)
            : base(logLicName, DVBTType.Unlicensed)
        { }

        /// <summary>
        /// Removes every bit of mask. For example, clearing BMND from DVBTBase|BMND leaves
        /// DVBTBase.
        /// </summary>
        public override DVBTType ClearFlag(DVBTType value, DVBTType mask)
        {
            return value & ~mask;
        }

        public override DVBTType CombineValues(DVBTType value1, DVBTType value2)
        {
            return value1 | value2;
        }

        /// <summary>
        /// For example, IsSet(DVBTBase|BMND, BMND) is true, but IsSet(BMND, DVBTBase|BMND) is false
        /// because DVBTBase is missing.
        /// </summary>
        public override bool IsSet(DVBTType value, DVBTType mask)
        {
            return ((value & mask) == mask);
        }

        protected override PhysToLogicalLicMapInfo<DVBTType>[] CreatePhysToLogicalLicenseMapInfos()
        {
            // 2.0 software
            string Id6153 = DigitalVideo.Id6153;

            // Each call builds a fresh array. The trial and beta rows pass null to the
            // feature-mask helpers, while the end-of-support row passes FwRev.XA_VESD.
            var licenseMap = new[]
            {
                new PhysToLogicalLicMapInfoOption<DVBTType>(
                    new PhysLicMajorTierCriteria(Id6153, "2"), // Base member
                    false,
                    0.0,
                    DVBTType.DVBTBase),
                new PhysToLogicalLicMapInfoOption<DVBTType>(
                    new PhysLicMajorTierCriteria(Id6153, "3"), // Analysis member
                    false,
                    0.0,
                    DVBTType.Analysis),
                new PhysToLogicalLicMapInfoEnhLevel<DVBTType>(
                    new PhysLicEnhancementLevelCriteria(Id6153, 1),
                    false,
                    0.0,
                    DVBTType.BMND, // DVB-T Multi-Standard Enhancement License
                    null),
                new PhysToLogicalLicMapInfoOption<DVBTType>(
                    new PhysLicenseEosCriteria(Id6153, FwRev.XA_VESD.FeatureContentDate), // Initial release (end of support)
                    false,
                    0.0,
                    GetCustomerFeatures(FwRev.XA_VESD)),
                new PhysToLogicalLicMapInfoOption<DVBTType>(
                    new PhysLicTrialCriteria(Id6153, null, "TRL"), // 30-day trial license
                    false,
                    0.0,
                    GetCustomerFeatures(null)),   
                new PhysToLogicalLicMapInfoOption<DVBTType>(
                    new PhysLicBetaCriteria(Id6153, null, "BETA"), // Beta software.
                    false,
                    0.0,
                    GetBetaFeatures(null))                
            };

            return licenseMap;
        }
    }
}
