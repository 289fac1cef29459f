/*
 * Provides the DigitalVideo logical license for application 6153, whose display name depends on
 * which DVBT variant is licensed. The constructor gathers services and reads two display names
 * from the application's titles. CreatePropertyAndEvaluator builds the flag property that
 * GetDisplayFeature then queries, so it has to run first or GetDisplayFeature finds the field
 * null.
 */
using Agilent.SA.InstInterfaces;
using Agilent.SA.LicenseCommonInterfaces;
using Agilent.SA.LogicalLicenseInterfaces;
using Agilent.SA.PhysicalLicenseInterfaces;
using System;

namespace Agilent.SA.LogicalLicenses
{
    public class DigitalVideo : LogicalLicenseBase
    {
        internal const string Id6153 = "6153";

        /// <summary>
        /// Both names stay null unless the application's titles split into exactly three
        /// comma-separated parts.
        /// </summary>
        private string m_DVBTHDisplayFeature;
        private string m_DVBTHT2DisplayFeature;

        private DigitalVideoProperty _digitalVideoProperty;

        public DigitalVideo()
        {
            // This assumes that all product/platform combinations for this 
            // application use only one hardware license. Derived classes which
            // have hardware license dependencies should handle them here.
            Feature = "DigitalVideo";
            DisplayFeature = Feature;

            AddApplicationId(Id6153, "A");

            var resManFac = InstrumentServiceProvider.GetService<ISAResourceManagerFactory>();
            m_resourceManager = resManFac.GetResourceManager("common");

            m_messageService = InstrumentServiceProvider.GetService<IMessageService>();

            m_licenseHandler = LicenseHandlerInterfaces.LicenseHandlerHelper.GetLicenseHandler();

            // get DVBT names
            IApplicationFinder appFinder = InstrumentServiceProvider.GetService<IApplicationFinder>();
            IApplicationInfo misAppInfo = appFinder.GetApplicationInfo("DigitalVideo");
            if (misAppInfo != null && misAppInfo.Titles != null)
            {
                // Part 0 is skipped, part 1 is the TH name and part 2 the T2 name, so "a,b,c"
                // yields b and c.
                string[] nameStrings = misAppInfo.Titles.Split(',');
                if (nameStrings.Length == 3)
                {
                    m_DVBTHDisplayFeature = nameStrings[1];
                    m_DVBTHT2DisplayFeature = nameStrings[2];
                }
            }
        }

        protected override string GetDisplayFeature()
        {
            // T2 takes precedence; without it the TH name is shown.
            if (_digitalVideoProperty.IsLicensed(DVBTType.T2))
            {
                return m_DVBTHT2DisplayFeature;
            }
            else
            {
                return m_DVBTHDisplayFeature;
            }
        }

        protected override void CreatePropertyAndEvaluator(out ILogicalLicensePropertyBase property, 
            out LogicalLicenseEvaluatorBase evaluator)
        {
            // Kept in a field because GetDisplayFeature must query the same instance that is given
            // to the evaluator, whose base feature is TH.
            _digitalVideoProperty = new DigitalVideoProperty(GetType().Name);
            property = _digitalVideoProperty;

            evaluator = new LogLicFlagMapEvaluatorWithBaseFeature<DVBTType, DigitalVideoProperty>(_digitalVideoProperty, DVBTType.TH);
        }
    }
}
