/*
 * Maps physical licenses on the Id9065 feature element to SequenceAnalyzerType flags. It overrides
 * bitwise operations for combining, clearing and testing them.
 */
using Agilent.SA.LogicalLicenseInterfaces;
using Agilent.SA.PhysicalLicenseInterfaces;

namespace Agilent.SA.LogicalLicenses
{
    public class SequenceAnalyzerProperty : LogicalLicenseFlagsMapProperty<SequenceAnalyzerType>
    {
        public SequenceAnalyzerProperty(string logLicName) : base(logLicName, SequenceAnalyzerType.None)
        {
        }

        /// <summary>
        /// Removes the mask bits and keeps all others. Clearing a flag that is not present leaves
        /// value unchanged.
        /// </summary>
        public override SequenceAnalyzerType ClearFlag(SequenceAnalyzerType value, SequenceAnalyzerType mask)
        {
            return value & ~mask;
        }

        public override SequenceAnalyzerType CombineValues(SequenceAnalyzerType value1, SequenceAnalyzerType value2)
        {
            return value1 | value2;
        }

        public override bool IsSet(SequenceAnalyzerType value, SequenceAnalyzerType mask)
        {
            // True only when every bit in mask is set in value, not merely some of them.
            return (value & mask) == mask;
        }

        protected override PhysToLogicalLicMapInfo<SequenceAnalyzerType>[] CreatePhysToLogicalLicenseMapInfos()
        {
            const string fElem = SequenceAnalyzer.Id9065;

            // Tier "1" grants BaseStation, while tiers "2" and "U" both grant Signaling. The Eos
            // entry against the XA_VESD content date grants that revision's customer features.
            // Trial ("TRL") entries grant the customer features, and beta ("BETA") entries grant
            // the beta features.
            var arr = new PhysToLogicalLicMapInfo<SequenceAnalyzerType>[]
            {
                new PhysToLogicalLicMapInfoOption<SequenceAnalyzerType>(new PhysLicMajorTierCriteria(fElem, "1"), false, 0, SequenceAnalyzerType.BaseStation),
                new PhysToLogicalLicMapInfoOption<SequenceAnalyzerType>(new PhysLicMajorTierCriteria(fElem, "2"), false, 0, SequenceAnalyzerType.Signaling),
                new PhysToLogicalLicMapInfoOption<SequenceAnalyzerType>(new PhysLicMajorTierCriteria(fElem, "U"), false, 0, SequenceAnalyzerType.Signaling),
                new PhysToLogicalLicMapInfoOption<SequenceAnalyzerType>(new PhysLicenseEosCriteria(fElem, FwRev.XA_VESD.FeatureContentDate), false, 0, GetCustomerFeatures(FwRev.XA_VESD)),
                new PhysToLogicalLicMapInfoOption<SequenceAnalyzerType>(new PhysLicTrialCriteria(fElem, null, "TRL"), false, 0, GetCustomerFeatures()),
                new PhysToLogicalLicMapInfoOption<SequenceAnalyzerType>(new PhysLicBetaCriteria(fElem, null, "BETA"), false, 0, GetBetaFeatures())
            };

            return arr;
        }
    }
}
