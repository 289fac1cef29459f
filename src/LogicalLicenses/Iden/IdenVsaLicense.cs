/*
 * Defines the logical license for the IDEN feature. The constructor registers application id 6149
 * and the legacy ids, gets the resource, message and license handler services, and reads the
 * comma-separated titles of the IDEN application. CreatePropertyAndEvaluator builds one
 * IdenVsaLicensesProperty and passes that same instance to the evaluator. The evaluator updates it
 * in place, so GetDisplayFeature sees the level it writes and picks the first or second title from
 * it.
 */
using System;
using Agilent.SA.LicenseCommonInterfaces;
using Agilent.SA.LogicalLicenseInterfaces;
using Agilent.SA.InstInterfaces;
using Agilent.SA.LogicalLicenses;
using Agilent.SA.LogicalLicenses.Vsa;
using Agilent.Vsa.Licensing;
using Xsa.InstConfiguration;
using Agilent.SA.LicenseHandlerInterfaces;

namespace Agilent.SA.LogicalLicenses.Iden
{
    public class IdenVsaLicense : LogicalLicenseBase
    {
        public const string Id6149 = "6149";
        public const string IdenVsaLicenseMinLevel = "1.000";

        private IdenVsaLicensesProperty _idenVsaLicenses;
        private string m_titleNormal = "";
        private string m_titleLite = "";
        private VsaLicenses m_vsaLic = VsaLicenses.Empty();

        public IdenVsaLicense()
        {
            base.Feature = "IDEN";
            base.DisplayFeature = base.Feature;
            AddApplicationId(Id6149, "A", null);
            AddLegacyVxaIds();

            var serviceFactory = InstrumentServiceProvider.GetService<ISAResourceManagerFactory>();
            m_resourceManager = serviceFactory.GetResourceManager("common");
            m_messageService = InstrumentServiceProvider.GetService<IMessageService>();
            m_licenseHandler = LicenseHandlerHelper.GetLicenseHandler();

            var appFinder = InstrumentServiceProvider.GetService<IApplicationFinder>();
            IApplicationInfo appInfo = appFinder.GetApplicationInfo("IDEN");
            // A missing application or Titles value leaves titles null, and both titles become
            // empty. For example, "IDEN,IDEN Lite" gives a normal title of "IDEN" and a lite title
            // of "IDEN Lite", while a single entry is used for both.
            var titles = (appInfo != null && appInfo.Titles != null) ? appInfo.Titles.Split(',') : null;
            m_titleNormal = (titles != null && titles.Length >= 1) ? titles[0] : "";
            m_titleLite = (titles != null && titles.Length >= 2) ? titles[1] : m_titleNormal;
        }

        protected override string GetDisplayFeature()
        {
            // Only Lite shows the second title, and every other level shows the first.
            // _idenVsaLicenses is assigned only in CreatePropertyAndEvaluator, so this must not
            // run before it.
            if (_idenVsaLicenses.Value.Level != IdenVsaLicenseLevel.Lite)
                return m_titleNormal;
            else
                return m_titleLite;
        }

        protected override void CreatePropertyAndEvaluator(
            out ILogicalLicensePropertyBase property,
            out LogicalLicenseEvaluatorBase evaluator)
        {
            // The property object returned here is the one the evaluator updates, so later reads
            // of _idenVsaLicenses.Value reflect evaluation results.
            _idenVsaLicenses = new IdenVsaLicensesProperty(GetType().Name);
            property = _idenVsaLicenses;
            evaluator = new IdenVsaLicensesEvaluator(_idenVsaLicenses);
        }
    }
}
