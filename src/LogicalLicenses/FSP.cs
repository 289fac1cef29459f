/*
 * Registers the "SCPI Language Compatibility" logical license under application id 9062. It then
 * gets the common resource manager, the message service and the license handler, and calls
 * LoadDisplayFeature last, once those fields are set.
 */
using Agilent.SA.InstInterfaces;
using Agilent.SA.LogicalLicenseInterfaces;
using Agilent.SA.LicenseHandlerInterfaces;
using Agilent.SA.License;


namespace Agilent.SA.LogicalLicenses
{
public class FSP : LogicalLicenseBase
{
	#region Constructors
	public FSP()
	{
		Feature = "SCPI Language Compatibility";	
		DisplayFeature = "SCPI Language Compatibility";
		AddApplicationId("9062", "A");

		ISAResourceManagerFactory resmgrfac = InstrumentServiceProvider.GetService<ISAResourceManagerFactory>();
		m_resourceManager = resmgrfac.GetResourceManager("common");
		m_messageService = InstrumentServiceProvider.GetService<IMessageService>();
		m_licenseHandler = Agilent.SA.LicenseHandlerInterfaces.LicenseHandlerHelper.GetLicenseHandler();
		LoadDisplayFeature();
	} // FSP()
	#endregion Constructors
}
}
