/*
 * Defines the logical license for the GPVSA feature. The constructor registers product id 9064 and
 * the legacy ids, gets the resource, message and license handler services, and reads the
 * comma-separated GPVSA application titles. CreatePropertyAndEvaluator builds one
 * GpVsaLicensesProperty and gives that same instance to a GpVsaLicensesEvaluator, so the level the
 * evaluator merges drives the choice between the normal and Lite titles. DoNotify builds a
 * LogicalLicenseInfo snapshot from the current state and forwards a physical license change as a
 * property change notification.
 */
using System;
using Agilent.SA.LogicalLicenseInterfaces;
using Agilent.SA.InstInterfaces;
using Agilent.SA.LicenseCommonInterfaces;
using Agilent.SA.LicenseHandlerInterfaces;
using Agilent.SA.PhysicalLicenseInterfaces;
using Agilent.SA.LogicalLicenses;

namespace Agilent.SA.LogicalLicenses.Vsa
{
    public class GpVsaLicense : LogicalLicenseBase
    {
        public const string GpVsaLicenseMinLevel = "1.000";
        internal const string GpVsaProduct = "9064";

        private GpVsaLicensesProperty _gpVsaLicenses;
        private string m_titleNormal = "";
        private string m_titleLite = "";

        public GpVsaLicense()
        {
            base.Feature = "GPVSA";
            base.DisplayFeature = base.Feature;
            AddApplicationId(GpVsaProduct, "A", null);
            AddLegacyVxaIds();

            var serviceFactory = InstrumentServiceProvider.GetService<ISAResourceManagerFactory>();
            m_resourceManager = serviceFactory.GetResourceManager("common");
            m_messageService = InstrumentServiceProvider.GetService<IMessageService>();
            m_licenseHandler = LicenseHandlerHelper.GetLicenseHandler();

            var appFinder = InstrumentServiceProvider.GetService<IApplicationFinder>();
            IApplicationInfo appInfo = appFinder.GetApplicationInfo("GPVSA");
            // A missing application or Titles value leaves titles null, and both titles become
            // empty. A single entry such as "GPVSA" serves as both the normal and the lite title.
            var titles = (appInfo != null && appInfo.Titles != null) ? appInfo.Titles.Split(',') : null;
            m_titleNormal = (titles != null && titles.Length >= 1) ? titles[0] : "";
            m_titleLite = (titles != null && titles.Length >= 2) ? titles[1] : m_titleNormal;
        }

        protected override string GetDisplayFeature()
        {
            // Only Lite shows the second title, and None, Full or any other level shows the first.
            // _gpVsaLicenses is assigned only in CreatePropertyAndEvaluator, so this must not run
            // before it.
            if (_gpVsaLicenses.Value.Level != GpVsaLicenseLevel.Lite)
                return m_titleNormal;
            else
                return m_titleLite;
        }

        private GpVsaLicenses Licenses
        {
            // Returns a copy of the struct, so changing the returned value does not change the
            // property.
            get { return _gpVsaLicenses.Value; }
        }

        public void DoNotify(EventArgs args)
        {
            ILogicalLicenseInfo info = new LogicalLicenseInfo(this.Feature, Version, State, Property, DisplayFeature, Id);
            // The physical event type is translated into the logical event type. The notification
            // always names Property as the changed item, whatever changed in the physical license.
            PhysicalLicenseChangedEventArgs physArgs = args as PhysicalLicenseChangedEventArgs;
            Agilent.SA.LogicalLicenseInterfaces.LogicalLicenseEventType eventType = TranslateEventType(physArgs.EventType);
            LogicalLicenseChangedEventArgs licArgs = new LogicalLicenseChangedEventArgs(info, LogicalLicenseInfoItem.Property, eventType);
            Notify(licArgs);
        }

        protected override void CreatePropertyAndEvaluator(
            out ILogicalLicensePropertyBase property,
            out LogicalLicenseEvaluatorBase evaluator)
        {
            // The evaluator receives this same property instance and updates it in place.
            _gpVsaLicenses = new GpVsaLicensesProperty(GetType().Name);
            property = _gpVsaLicenses;
            evaluator = new GpVsaLicensesEvaluator(_gpVsaLicenses);
        }
    }
}
