using Agilent.SA.LicenseHandlerInterfaces;
using Agilent.SA.LogicalLicenseInterfaces;
using Agilent.SA.PhysicalLicenseInterfaces;
using Agilent.SA.LicenseTraceAttributes;

namespace Agilent.SA.LogicalLicenses
{
    /// <summary>
    /// Holds the value for the 5G NR License.
    /// </summary>
    public class NR5GProperty : LogicalLicenseFlagsMapProperty<NR5GType>
    {
        /// <summary>
        /// Constructor for the property.
        /// </summary>
        /// <param name="logLicName">value for the Feature set in the LogicalLicense.</param>
        public NR5GProperty(string logLicName)
            : base(logLicName, NR5GType.None)
        {
        }

        /// <summary>
        /// Clears the flag from flags..
        /// </summary>
        /// <param name="value">Current state of the flags.</param>
        /// <param name="mask">Flag to clear.</param>
        /// <returns>Cleared flag from the flags.</returns>
        public override NR5GType ClearFlag(NR5GType value, NR5GType mask)
        {
            return value & (~mask);
        }

        /// <summary>
        /// Combines two flags
        /// </summary>
        /// <param name="value1">Flags to combine.</param>
        /// <param name="value2">Flags to combine.</param>
        /// <returns>value1 and value2 combined.</returns>
        public override NR5GType CombineValues(NR5GType value1, NR5GType value2)
        {
            return value1 | value2;
        }

        /// <summary>
        /// Determines if a flag is set.
        /// </summary>
        /// <param name="value">The value to check.</param>
        /// <param name="mask">The flag to check for in <paramref name="value"/></param>
        /// <returns>true if <paramref name="mask"/> is set in <paramref name="value"/></returns>
#pragma warning disable 1591
        public override bool IsSet(NR5GType value, NR5GType mask)
        {
            return (value & mask) == mask;
        }
#pragma warning restore 1591

        protected override PhysToLogicalLicMapInfo<NR5GType>[] CreatePhysToLogicalLicenseMapInfos()
        {
            const string id = NR5GLogicalLicense.Id9085;
             
            PhysToLogicalLicMapInfo<NR5GType>[] retVal = new PhysToLogicalLicMapInfo<NR5GType>[]
            {
                new PhysToLogicalLicMapInfoOption<NR5GType>(new PhysLicMajorEosTierCriteria(id, "0", null),                  false, 0, NR5GType.MajorEos),
                new PhysToLogicalLicMapInfoOption<NR5GType>(new PhysLicTrialCriteria(id, null, "TRL"),                        false, 0, GetCustomerFeatures()),
                new PhysToLogicalLicMapInfoOption<NR5GType>(new PhysLicBetaCriteria(id, null, "BETA"),                      false, 0, GetBetaFeatures()),
            };

            return retVal;
        }
    }

    /// <summary>
    /// The 5G NR Logical License.
    /// Feature name is NR5G.
    /// </summary>
    public class NR5GLogicalLicense : LogicalLicenseBase
    {
        internal const string Id9085 = "9085";
        /// <summary>
        /// Property handler for the logical license.
        /// </summary>
        private NR5GProperty _nr5GProperty;

        /// <summary>
        /// Constructor makes the license.
        /// </summary>
        public NR5GLogicalLicense()
            : base()
        {
            Feature = "NR5G";

            // start it off
            State = false;

            DisplayFeature = Feature;

            AddApplicationId(Id9085, "E");
            LoadDisplayFeature();
        }

        /// <summary>
        /// Creates the property and evaluator for this license.
        /// </summary>
        /// <param name="property">property that was created.</param>
        /// <param name="evaluator">logicalLicenseEvaluator that was created.</param>
        protected override void CreatePropertyAndEvaluator(out ILogicalLicensePropertyBase property, out LogicalLicenseEvaluatorBase evaluator)
        {
            _nr5GProperty= new NR5GProperty(GetType().Name);
            property = _nr5GProperty;
            evaluator = new LogicalLicenseEvaluator<NR5GType, NR5GProperty>(_nr5GProperty);
        }
    }
}
