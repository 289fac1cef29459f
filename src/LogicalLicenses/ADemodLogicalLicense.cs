/*
 * Defines the ADEMOD logical license: it registers physical license id 9063, generation "A", and
 * fetches the shared "common" resource manager, the message service and the license handler before
 * loading its display text. When the base class asks for them, it supplies an ADemodProperty and a
 * flag-map evaluator built around that property.
 */
using Agilent.SA.InstInterfaces;
using Agilent.SA.PhysicalLicenseInterfaces;
using Agilent.SA.LogicalLicenseInterfaces;
using Agilent.SA.LicenseHandlerInterfaces;



namespace Agilent.SA.LogicalLicenses
{
    public class ADemodLogicalLicense : LogicalLicenseBase
    {
        internal const string Id9063 = "9063";

        public ADemodLogicalLicense()
        {
            Feature = "ADEMOD";
            DisplayFeature = "Analog Demod";

            AddApplicationId(Id9063, "A", null);

            ISAResourceManagerFactory resourceFactory = InstrumentServiceProvider.GetService<ISAResourceManagerFactory>();
            m_resourceManager = resourceFactory.GetResourceManager("common");
            m_messageService = InstrumentServiceProvider.GetService<IMessageService>();
            m_licenseHandler = LicenseHandlerHelper.GetLicenseHandler();

            LoadDisplayFeature();
        }

        #region Method Implementations of LogicalLicenseBase

        protected override void CreatePropertyAndEvaluator(out ILogicalLicensePropertyBase property, out LogicalLicenseEvaluatorBase evaluator)
        {
            // The same ADemodProperty instance is returned and passed to the evaluator, so both
            // use one mapping table. AnalogDemodType.Digital is handed to the evaluator as its
            // base feature.
            var logLicProp = new ADemodProperty(GetType().Name);
            property = logLicProp;
            evaluator = new LogLicFlagMapEvaluatorWithBaseFeature<AnalogDemodType, ADemodProperty>(logLicProp, AnalogDemodType.Digital);
        }
        #endregion
    }
}
