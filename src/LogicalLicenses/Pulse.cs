/*
 * Logical license for the Pulse2 application, registered under Id9067 with "A". The constructor
 * picks two display titles from the application's Titles setting, and CreatePropertyAndEvaluator
 * pairs a PulseProperty with a PulseEvaluator. GetDisplayFeature then shows the title matching
 * whichever Pulse flag the property reports as licensed.
 */
using Agilent.SA.InstInterfaces;
using Agilent.SA.LicenseCommonInterfaces;
using Agilent.SA.LogicalLicenseInterfaces;

namespace Agilent.SA.LogicalLicenses
{
    public class Pulse : LogicalLicenseBase
    {
        internal const string Id9067 = "9067";
        
        private string _pulseDisplayFeature = null;
        private string _variableGatedAcquisitionDisplayFeature = null;
        private PulseProperty _pulseProperty = null;

        public Pulse()
        {
            Feature = "Pulse2";
            State = false;
            DisplayFeature = Feature;
            AddApplicationId(Id9067, "A");

            //Dynamically load titles (e.g. may be modified during sprint testing)
            //format is "Titles: \"Pulse,Variable-Gated Acquisition\""; 
            _pulseDisplayFeature = DisplayFeature;
            // By default the Pulse title is Feature ("Pulse2") and the variable-gated title is
            // "Pulse". These defaults stay when Titles is absent or has an unexpected entry count.
            _variableGatedAcquisitionDisplayFeature = "Pulse";
            ISAResourceManagerFactory factory = InstrumentServiceProvider.GetService<ISAResourceManagerFactory>();
            m_resourceManager = factory.GetResourceManager("common");
            m_messageService = InstrumentServiceProvider.GetService<IMessageService>();
            IApplicationFinder finder = InstrumentServiceProvider.GetService<IApplicationFinder>();
            m_licenseHandler = LicenseHandlerInterfaces.LicenseHandlerHelper.GetLicenseHandler();
            IApplicationInfo appInfo = finder.GetApplicationInfo("Pulse2");
            if (appInfo != null && appInfo.Titles != null)
            {
                // Titles is split on commas without trimming. "A,B" sets the two titles to A and
                // B, "A" replaces only the Pulse title, and three or more entries leave both
                // defaults.
                var titles = appInfo.Titles.Split(new[] { ',' });
                if (titles.Length == 1)
                {
                    _pulseDisplayFeature = titles[0];
                }
                else if (titles.Length == 2)
                {
                    _pulseDisplayFeature = titles[0];
                    _variableGatedAcquisitionDisplayFeature = titles[1];
                }
            }
        }

        /// <summary>
        /// Pulse is tested before VariableGatedAcquisition, so a key granting both shows the Pulse
        /// title; with neither, Feature is shown. _pulseProperty is assigned only in
        /// CreatePropertyAndEvaluator, which must run first.
        /// </summary>
        protected override string GetDisplayFeature()
        {
            if (_pulseProperty.IsLicensed(PulseType.Pulse)) return _pulseDisplayFeature;
            if (_pulseProperty.IsLicensed(PulseType.VariableGatedAcquisition)) return _variableGatedAcquisitionDisplayFeature;

            return Feature;
        }

        protected override void CreatePropertyAndEvaluator(out ILogicalLicensePropertyBase property, out LogicalLicenseEvaluatorBase evaluator)
        {
            // The property is named after the runtime class name, "Pulse" here, and the same
            // instance is given to the evaluator.
            _pulseProperty = new PulseProperty(GetType().Name);
            property = _pulseProperty;
            evaluator = new PulseEvaluator(_pulseProperty);
        }
    }
}
