/*
 * Sets up the FixWimax logical license with one application id, the common resource manager, and
 * the message and license services. LoadDisplayFeature is called last, after those fields are
 * assigned.
 */
using Agilent.SA.InstInterfaces;
using Agilent.SA.LogicalLicenseInterfaces;
using Agilent.SA.LicenseHandlerInterfaces;


namespace Agilent.SA.LogicalLicenses
{
public class FixWimax : LogicalLicenseBase
{
	public FixWimax()
	{
		Feature = "FixWimax";
		DisplayFeature = Feature;
		AddApplicationId("9074", "A");

		ISAResourceManagerFactory resmgrfac = InstrumentServiceProvider.GetService<ISAResourceManagerFactory>();
		m_resourceManager = resmgrfac.GetResourceManager("common");
		m_messageService = InstrumentServiceProvider.GetService<IMessageService>();
		m_licenseHandler = Agilent.SA.LicenseHandlerInterfaces.LicenseHandlerHelper.GetLicenseHandler();
		LoadDisplayFeature();
	} // FixWimax()
}
}
