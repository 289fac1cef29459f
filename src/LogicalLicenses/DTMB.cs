using Agilent.SA.InstInterfaces;
using Agilent.SA.LogicalLicenseInterfaces;

namespace Agilent.SA.LogicalLicenses
{
    public class DTMB : LogicalLicenseBase
    {
        public DTMB()
        {
            // This assumes that all product/platform combinations for this 
            // application use only one hardware license. Derived classes which
            // have hardware license dependencies should handle them here.
            Feature = "DTMB";
            DisplayFeature = Feature;

            // This is the only application id added, so every lookup goes through 6156.
            AddApplicationId("6156", "A");

            var resManFac = InstrumentServiceProvider.GetService<ISAResourceManagerFactory>();
            m_resourceManager = resManFac.GetResourceManager("common");

            m_messageService = InstrumentServiceProvider.GetService<IMessageService>();

            m_licenseHandler = LicenseHandlerInterfaces.LicenseHandlerHelper.GetLicenseHandler();

            // Called last, after the resource manager, message service and license handler are
            // assigned, so anything it reads is already set.
            LoadDisplayFeature();
        }
    }
}
