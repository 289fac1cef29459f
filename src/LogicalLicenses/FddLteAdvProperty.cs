/*
 * Maps physical licenses to FDD LTE advanced feature flags. FddLteAdvProperty merges flags by OR,
 * clears them with AND NOT, and counts a mask as set only when every bit is present. Its map table
 * matches the newer product id by tier, enhancement level, end-of-support date, and trial or beta
 * status per generation or tier. It matches the older item id by tier, end-of-support date, trial
 * and beta. Most time-limited grants are narrowed by the customer or beta feature filters.
 */
namespace Agilent.SA.LogicalLicenses
{
    using Agilent.SA.InstInterfaces;
    using Agilent.SA.LicenseCommonInterfaces;
    using Agilent.SA.LogicalLicenseInterfaces;
    using Agilent.SA.PhysicalLicenseInterfaces;
    using System;

    public class FddLteAdvProperty : LogicalLicenseFlagsMapProperty<FddLteAdvType>
    {
        public FddLteAdvProperty(string logLicName)
            : base(logLicName, default(FddLteAdvType))
        {
        }

        /// <summary>
        /// For example, value 0b0111 with mask 0b0101 leaves 0b0010.
        /// </summary>
        public override FddLteAdvType ClearFlag(FddLteAdvType value, FddLteAdvType mask)
        {
            return value & ~mask;
        }

        public override FddLteAdvType CombineValues(FddLteAdvType value1, FddLteAdvType value2)
        {
            return value1 | value2;
        }

        /// <summary>
        /// An empty mask is always reported as set, because value &amp; 0 equals 0.
        /// </summary>
        public override bool IsSet(FddLteAdvType value, FddLteAdvType mask)
        {
            return ((value & mask) == mask);
        }

        /// <summary>
        /// Each call builds a new table and calls the feature filters again.
        /// </summary>
        protected override PhysToLogicalLicMapInfo<FddLteAdvType>[] CreatePhysToLogicalLicenseMapInfos()
        {
            // productID is the newer product number; itemId below is the legacy id, whose grants
            // are the MIMO options.
            const string productID = FddLteAdvLogicalLicense.Id9080;
            string[] newProdNumbers = new string[] { productID };
            const string itemId = FddLteAdvLogicalLicense.IdCevmBer;
            // Copying the shared pre-end-of-support generation list into a sorted set means
            // removing A does not change the shared list. Generation A has its own trial and beta
            // entries, so removing it leaves the pre-end-of-support entries covering only the
            // other generations.
            var preEosGenerations = new System.Collections.Generic.SortedSet<string>(PhysLicNamingConventions.PreEndOfSupportGenerationList);
            if (preEosGenerations.Contains("A"))
            {
                preEosGenerations.Remove("A");
            }
            // The generation A trial and beta entries use this one-element list.
            string[] licenseGenerationA = new[] { @"A" };

            // Only the base EC option bits the customer filter allows. For example, if the filter
            // clears every base EC bit, baseEcOpt is zero and trial grants reduce to
            // TrialableFeature.
            FddLteAdvType baseEcOpt = FddLteAdvType.BaseECOptionMask & GetCustomerFeatures(null);

            FddLteAdvType trialableFeature = FddLteAdvType.TrialableFeature;
            // Trial grant for generation A: the trialable flag plus the allowed base EC bits.
            FddLteAdvType trialableFeature1 = trialableFeature | baseEcOpt;

            FddLteAdvType betaFeature = FddLteAdvType.BetaFeature & GetCustomerFeatures(null);

            FddLteAdvType betaFeature1 = trialableFeature | baseEcOpt;

            // The literal 0 in each entry is the default logical value and converts implicitly to
            // the enum. Tiers 1, 2 and 3 grant Option210, Option212 and OptionAchieve25GHz.
            // Enhancement levels 1 and 2 grant OptionFDDAdditionalPa and OptionMIMOFHOS, and
            // end-of-support tiers 0 and 3 grant Option210 and OptionAchieve25GHz. The tier 0 and
            // 3 trial and beta entries filter the whole combination, so a filter lacking Option210
            // drops it too. Legacy tiers 1 and 2 grant MIMO 2x2 and 4x4, and the legacy
            // time-limited entries grant the filtered MIMO192 and MIMQAnalysis bits.
            return new[]
            {
                // New SRI 'license qualifies for specific feature set' id's
                new PhysToLogicalLicMapInfoOption<FddLteAdvType>
                (new PhysLicMajorTierCriteria(productID, "1"),
                    false, 0, FddLteAdvType.Option210),
                new PhysToLogicalLicMapInfoOption<FddLteAdvType>
                (new PhysLicMajorTierCriteria(productID, "2"),
                    false, 0, FddLteAdvType.Option212),
                new PhysToLogicalLicMapInfoOption<FddLteAdvType>
                (new PhysLicMajorTierCriteria(productID, "3"),
                    false, 0, FddLteAdvType.OptionAchieve25GHz),
                new PhysToLogicalLicMapInfoEnhLevel<FddLteAdvType>
                (new PhysLicEnhancementLevelCriteria(productID, 1),
                    false, 0, FddLteAdvType.OptionFDDAdditionalPa),
                new PhysToLogicalLicMapInfoEnhLevel<FddLteAdvType>
                (new PhysLicEnhancementLevelCriteria(productID, 2),
                    false, 0, FddLteAdvType.OptionMIMOFHOS),
                new PhysToLogicalLicMapInfoOption<FddLteAdvType>
                (new PhysLicenseEosCriteria(productID, FwRev.XA_VESD.FeatureContentDate),
                    false, 0, (FddLteAdvType.OptionMIMOFHOS | FddLteAdvType.OptionFDD | FddLteAdvType.BaseECOptionMask) & GetCustomerFeatures(FwRev.XA_VESD)),
                new PhysToLogicalLicMapInfoOption<FddLteAdvType>
                (new PhysLicMajorEosTierCriteria(productID, "0"),
                    false, 0, FddLteAdvType.Option210),
                new PhysToLogicalLicMapInfoOption<FddLteAdvType>
                (new PhysLicMajorEosTierCriteria(productID, "3"),
                    false, 0, FddLteAdvType.OptionAchieve25GHz),
                new PhysToLogicalLicMapInfoOption<FddLteAdvType>
                (new PhysLicTrialCriteria(newProdNumbers, licenseGenerationA),
                    false, 0, trialableFeature1),
                new PhysToLogicalLicMapInfoOption<FddLteAdvType>
                (new PhysLicTrialCriteria(newProdNumbers, preEosGenerations),
                    false, 0, trialableFeature1 | FddLteAdvType.TrialableFeature), // include legacy EC opt &
                new PhysToLogicalLicMapInfoOption<FddLteAdvType>                   // legacy trialable option
                (new PhysLicBetaCriteria(newProdNumbers, licenseGenerationA),
                    false, 0, betaFeature1),
                new PhysToLogicalLicMapInfoOption<FddLteAdvType>
                (new PhysLicBetaCriteria(newProdNumbers, preEosGenerations),
                    false, 0, betaFeature1 | FddLteAdvType.BetaFeature), // include legacy EC opt as well &
                new PhysToLogicalLicMapInfoOption<FddLteAdvType>           // legacy beta option
                (new PhysLicTrialForTierCriteria(newProdNumbers, new [] {"0"}),
                    false, 0, (FddLteAdvType.Option210 | FddLteAdvType.TrialableFeature) & GetCustomerFeatures(null)),
                new PhysToLogicalLicMapInfoOption<FddLteAdvType>
                (new PhysLicBetaForTierCriteria(newProdNumbers, new [] {"0"}),
                    false, 0, (FddLteAdvType.Option210 | FddLteAdvType.BetaFeature) & GetBetaFeatures(null)),
                new PhysToLogicalLicMapInfoOption<FddLteAdvType>
                (new PhysLicTrialForTierCriteria(newProdNumbers, new [] {"3"}),
                    false, 0, (FddLteAdvType.OptionAchieve25GHz | FddLteAdvType.TrialableFeature) & GetCustomerFeatures(null)),
                new PhysToLogicalLicMapInfoOption<FddLteAdvType>
                (new PhysLicBetaForTierCriteria(newProdNumbers, new [] {"3"}),
                    false, 0, (FddLteAdvType.OptionAchieve25GHz | FddLteAdvType.BetaFeature) & GetBetaFeatures(null)),

                // legacy ids
                new PhysToLogicalLicMapInfoOption<FddLteAdvType>
                (new PhysLicMajorTierCriteria(itemId, "1"),
                    false, 0, FddLteAdvType.OptionMIMO2x2),
                new PhysToLogicalLicMapInfoOption<FddLteAdvType>
                (new PhysLicMajorTierCriteria(itemId, "2"),
                    false, 0, FddLteAdvType.OptionMIMO4x4),
                new PhysToLogicalLicMapInfoOption<FddLteAdvType>
                (new PhysLicenseEosCriteria(itemId, FwRev.XA_VESD.FeatureContentDate),
                    false, 0, (FddLteAdvType.OptionMIMO192 | FddLteAdvType.OptionMIMQAnalysis) &
                        GetCustomerFeatures(FwRev.XA_VESD)),
                new PhysToLogicalLicMapInfoOption<FddLteAdvType>
                (new PhysLicTrialCriteria(itemId),
                    false, 0, (FddLteAdvType.OptionMIMO192 | FddLteAdvType.OptionMIMQAnalysis) &
                        GetCustomerFeatures(null)),
                new PhysToLogicalLicMapInfoOption<FddLteAdvType>
                (new PhysLicBetaCriteria(itemId),
                    false, 0, (FddLteAdvType.OptionMIMO192 | FddLteAdvType.OptionMIMQAnalysis) &
                        GetBetaFeatures(null)),
             };
        }
    }
}
