using Agilent.SA.Common;
using Agilent.SA.InstInterfaces;
using Agilent.SA.LicenseCommonInterfaces;
using Agilent.SA.LicenseHandlerInterfaces;
using Agilent.SA.LogicalLicenseInterfaces;
using Agilent.SA.PhysicalLicenseInterfaces;
using Agilent.SA.ResourceMgr;

namespace Agilent.SA.LogicalLicenses
{
    public class CMMB : LogicalLicenseBase
    {
        public CMMB()
            : base()
        {
            Feature = "CMMB";
            DisplayFeature = Feature;           // While licensing this app, we do not want to differentiate between individual licenses, so pin our display feature to the generic one

            // Only application ID 6158, generation "A", is registered for this license.
            AddApplicationId("6158", "A");

            ISAResourceManagerFactory resourceMgrFactory = InstrumentServiceProvider.GetService<ISAResourceManagerFactory>();
            m_resourceManager = resourceMgrFactory.GetResourceManager("common");
            m_messageService = InstrumentServiceProvider.GetService<IMessageService>();
            m_licenseHandler = LicenseHandlerHelper.GetLicenseHandler();

            // Runs last, after the resource manager, message service and license handler are
            // assigned.
            LoadDisplayFeature();
        }
    }
}
