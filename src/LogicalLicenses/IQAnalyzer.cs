/*
 * Configures the IQAnalyzer logical license through the 9060 id helper with one filter, then
 * fetches the shared services and loads the display feature.
 */
using Agilent.SA.InstInterfaces;
using Agilent.SA.LogicalLicenseInterfaces;
using Agilent.SA.LicenseHandlerInterfaces;
using Agilent.SA.License;


namespace Agilent.SA.LogicalLicenses
{
public class IQAnalyzer : LogicalLicenseBase
{
	#region Constructors
	public IQAnalyzer()
	{
		Feature = "IQAnalyzer";
		DisplayFeature = Feature;
		// The filter list holds a single EssentialFwImplicitLicFilter built with RejectEfwList,
		// and UpdateId is called right after these ids are added.
		Add9060Ids('A', 
			new IPhysLicenseSearchFilter[]{new EssentialFwImplicitLicFilter(EssentialFwImplicitLicFilter.RejectEfwList)});
		UpdateId();

		ISAResourceManagerFactory resmgrfac = InstrumentServiceProvider.GetService<ISAResourceManagerFactory>();
		m_resourceManager = resmgrfac.GetResourceManager("common");
		m_messageService = InstrumentServiceProvider.GetService<IMessageService>();
		m_licenseHandler = Agilent.SA.LicenseHandlerInterfaces.LicenseHandlerHelper.GetLicenseHandler();
		LoadDisplayFeature();
	} // IQAnalyzer()
	#endregion Constructors
}
}
