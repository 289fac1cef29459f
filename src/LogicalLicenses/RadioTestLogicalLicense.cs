using Agilent.SA.LicenseHandlerInterfaces;
using Agilent.SA.LogicalLicenseInterfaces;
using Agilent.SA.PhysicalLicenseInterfaces;
using Agilent.SA.LicenseTraceAttributes;

namespace Agilent.SA.LogicalLicenses
{
    /// <summary>
    /// Holds the value for the Radio Test License.
    /// </summary>
    public class RadioTestProperty : LogicalLicenseFlagsMapProperty<RadioTestType>
    {
        /// <summary>
        /// Constructor for the property.
        /// </summary>
        /// <param name="logLicName">value for the Feature set in the LogicalLicense.</param>
        public RadioTestProperty(string logLicName)
            : base(logLicName, RadioTestType.None)
        {
        }

        /// <summary>
        /// Clears the flag from flags..
        /// </summary>
        /// <param name="value">Current state of the flags.</param>
        /// <param name="mask">Flag to clear.</param>
        /// <returns>Cleared flag from the flags.</returns>
        public override RadioTestType ClearFlag(RadioTestType value, RadioTestType mask)
        {
            return value & (~mask);
        }

        /// <summary>
        /// Combines two flags
        /// </summary>
        /// <param name="value1">Flags to combine.</param>
        /// <param name="value2">Flags to combine.</param>
        /// <returns>value1 and value2 combined.</returns>
        public override RadioTestType CombineValues(RadioTestType value1, RadioTestType value2)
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
        public override bool IsSet(RadioTestType value, RadioTestType mask)
        {
            return (value & mask) == mask;
        }
#pragma warning restore 1591

        protected override PhysToLogicalLicMapInfo<RadioTestType>[] CreatePhysToLogicalLicenseMapInfos()
        {
            const string id = RadioTest.Id9093;
             
            PhysToLogicalLicMapInfo<RadioTestType>[] retVal = new PhysToLogicalLicMapInfo<RadioTestType>[]
            {
                new PhysToLogicalLicMapInfoOption<RadioTestType>(new PhysLicMajorEosTierCriteria(id, "0", null),                  false, 0, RadioTestType.MajorEos),
                new PhysToLogicalLicMapInfoOption<RadioTestType>(new PhysLicTrialCriteria(id, null, "TRL"),                        false, 0, GetCustomerFeatures()),
                new PhysToLogicalLicMapInfoOption<RadioTestType>(new PhysLicBetaCriteria(id, null, "BETA"),                      false, 0, GetBetaFeatures()),
            };

            return retVal;
        }
    }

    /// <summary>
    /// The Radio Test Logical License.
    /// Feature name is RTA.
    /// </summary>
    public class RadioTest : LogicalLicenseBase
    {
        internal const string Id9093 = "9093";
        /// <summary>
        /// Property handler for the logical license.
        /// </summary>
        private RadioTestProperty _radioTestProperty;

        /// <summary>
        /// Constructor makes the license.
        /// </summary>
        public RadioTest()
            : base()
        {
            Feature = "RTA";

            // start it off
            State = false;

            DisplayFeature = Feature;

            AddApplicationId(Id9093, "E");
            LoadDisplayFeature();
        }

        /// <summary>
        /// Creates the property and evaluator for this license.
        /// </summary>
        /// <param name="property">property that was created.</param>
        /// <param name="evaluator">logicalLicenseEvaluator that was created.</param>
        protected override void CreatePropertyAndEvaluator(out ILogicalLicensePropertyBase property, out LogicalLicenseEvaluatorBase evaluator)
        {
            _radioTestProperty= new RadioTestProperty(GetType().Name);
            property = _radioTestProperty;
            evaluator = new LogicalLicenseEvaluator<RadioTestType, RadioTestProperty>(_radioTestProperty);
        }
    }
}
