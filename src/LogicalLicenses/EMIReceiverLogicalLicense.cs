/*
 * Provides the EMIReceiver logical license for application 6141. The constructor sets the feature
 * name, registers the id, and obtains the common resource manager, message service and license
 * handler. It loads the display feature only after those are set. CreatePropertyAndEvaluator pairs
 * a new EMIReceiverProperty with a flag-map evaluator whose base feature is Type1.
 */
using Agilent.SA.InstInterfaces;
using Agilent.SA.LicenseCommonInterfaces;
using Agilent.SA.LogicalLicenseInterfaces;
using Agilent.SA.PhysicalLicenseInterfaces;

namespace Agilent.SA.LogicalLicenses
{
    public class EMIReceiverLogicalLicense : LogicalLicenseBase
    {
        /// <summary>
        /// EMIReceiverProperty also uses this as the product id for its whole map.
        /// </summary>
        internal const string Id6141 = "6141";

        /// <summary>
        /// These criteria repeat the product id, tier "2", end-of-support date, TRL, BETA and
        /// enhancement level 1 that EMIReceiverProperty's map is built on.
        /// </summary>
        private PhysLicMajorTierCriteria _basicEmiCriteria = new PhysLicMajorTierCriteria(Id6141, "2", null);
        private PhysLicenseEosCriteria _initialEndOfSupportCriteria = new PhysLicenseEosCriteria(Id6141,
                                                                                                    FwRev.XA_VESD.FeatureContentDate);
        private PhysLicTrialCriteria _trialCriteria = new PhysLicTrialCriteria(Id6141, null,
                                                                                "TRL");
        private PhysLicBetaCriteria _betaCriteria = new PhysLicBetaCriteria(Id6141, null,
                                                                                "BETA");
        private PhysLicEnhancementLevelCriteria _meuACriteria = new PhysLicEnhancementLevelCriteria(Id6141, 1);

        public EMIReceiverLogicalLicense()
        {
            // This assumes that all product/platform combinations for this 
            // application use only one hardware license. Derived classes which
            // have hardware license dependencies should handle them here.
            Feature = "EMIReceiver";
            DisplayFeature = Feature;

            AddApplicationId(Id6141, "A");

            var resManFac = InstrumentServiceProvider.GetService<ISAResourceManagerFactory>();
            m_resourceManager = resManFac.GetResourceManager("common");

            m_messageService = InstrumentServiceProvider.GetService<IMessageService>();

            m_licenseHandler = LicenseHandlerInterfaces.LicenseHandlerHelper.GetLicenseHandler();

            LoadDisplayFeature();
        }

        protected override void CreatePropertyAndEvaluator(out ILogicalLicensePropertyBase property, 
            out LogicalLicenseEvaluatorBase evaluator)
        {
            // Named after the runtime type, so a subclass gets a property under its own class
            // name.
            var emiProperty = new EMIReceiverProperty(GetType().Name);
            property = emiProperty;
            evaluator = new LogLicFlagMapEvaluatorWithBaseFeature<EmiRecieverType, EMIReceiverProperty>(emiProperty,
                                                                                                            EmiRecieverType.Type1);
        }
    }
}
