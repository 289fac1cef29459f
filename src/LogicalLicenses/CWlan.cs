/*
 * Defines the CWLAN logical license. The constructor pins the display name to the feature name,
 * takes its IDs from the 9077A family, wires up the shared services and then loads the display
 * feature. FilterOutLicense then screens each resolved physical license and rejects any license
 * that is not base ID 9077, generation A and tier X.
 */
using System.Diagnostics;
using Agilent.SA.Common;
using Agilent.SA.InstInterfaces;
using Agilent.SA.LicenseCommonInterfaces;
using Agilent.SA.LicenseHandlerInterfaces;
using Agilent.SA.LogicalLicenseInterfaces;
using Agilent.SA.PhysicalLicenseInterfaces;
using Agilent.SA.ResourceMgr;

namespace Agilent.SA.LogicalLicenses
{
    public class CWlan : LogicalLicenseBase
    {
        public CWlan()
            : base()
        {
            Feature = "CWLAN";
            DisplayFeature = Feature;           // While licensing this app, we do not want to differentiate between individual licenses, so pin our display feature to the generic one

            // Limit app's IDs to 9077A*
            AddIds(GetIds("9077A"), GroupByEnum.Family);

            ISAResourceManagerFactory resourceMgrFactory = InstrumentServiceProvider.GetService<ISAResourceManagerFactory>();
            m_resourceManager = resourceMgrFactory.GetResourceManager("common");
            m_messageService = InstrumentServiceProvider.GetService<IMessageService>();
            m_licenseHandler = LicenseHandlerHelper.GetLicenseHandler();

            LoadDisplayFeature();
        }

        protected override bool FilterOutLicense(IPhysLicFeatureResolvedData featureData)
        {
            bool filterLicense = false;

            // BaseId is compared with an ordinal, case-sensitive Equals, while Generation and Tier
            // ignore case. For example, 9077/a/x is kept, but 9077/A/Y and 9078/A/X are both
            // filtered out.
            if (!featureData.BaseId.Equals("9077") || !featureData.Generation.Equals("A", System.StringComparison.InvariantCultureIgnoreCase)
                || !featureData.Tier.Equals("X", System.StringComparison.InvariantCultureIgnoreCase))
            {
                // The message is built only when verbose tracing is on, and the filter result does
                // not depend on that switch.
                if (DebugSwitch.TraceVerbose)
                    Debug.WriteLine(string.Format("Filtering out unlicensed physical license: {0} to {1}\n", featureData.PackageFrom, featureData.PackageUntil));
                filterLicense = true;
            }

            return filterLicense;
        }
    }
}
