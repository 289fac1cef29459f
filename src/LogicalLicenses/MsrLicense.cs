using System;

using Agilent.SA.InstInterfaces;
using Agilent.SA.LogicalLicenseInterfaces;
using Agilent.SA.License;
using Agilent.SA.LicenseHandlerInterfaces;


namespace Agilent.SA.LogicalLicenses
{
public class MsrLicense : LogicalLicenseBase
{
	internal const string Id9083 = "9083";

	private MsrProperty _msrProperty;

	public MsrLicense()
	{
		Feature = "MSR";
		DisplayFeature = Feature;
		AddApplicationId(Id9083, "A");

		AddApplicationId(GSM.Id9071, "A");
		AddApplicationId("9073", "A");
		AddApplicationId(FddLteAdvLogicalLicense.Id9080, "A");
		AddApplicationId(FddLteAdvLogicalLicense.IdCevmBer, "A");
		AddApplicationId("9072", "A");
		AddApplicationId("9076", "A");
		AddApplicationId("9082", "A");
		AddApplicationId("6165", "A");
		AddApplicationId("9079", "A");

		ISAResourceManagerFactory resmgrfac = InstrumentServiceProvider.GetService<ISAResourceManagerFactory>();
		m_resourceManager = resmgrfac.GetResourceManager("common");
		m_messageService = InstrumentServiceProvider.GetService<IMessageService>();
		m_licenseHandler = Agilent.SA.LicenseHandlerInterfaces.LicenseHandlerHelper.GetLicenseHandler();
		var appFinder = InstrumentServiceProvider.GetService<IApplicationFinder>();
		IApplicationInfo appInfo = appFinder.GetApplicationInfo("MSR");

		String[] appDisplayMode = null;
        if (appInfo != null && appInfo.Titles != null)
		    appDisplayMode = appInfo.Titles.Split(',');

        DisplayFeature = appDisplayMode != null && appDisplayMode.Length >= 1 ? appDisplayMode[0] : "";
	}

	protected override void CreatePropertyAndEvaluator(out ILogicalLicensePropertyBase property, out LogicalLicenseEvaluatorBase evaluator)
	{
		_msrProperty = new MsrProperty(GetType().Name);

		property = _msrProperty;
		evaluator = new MsrEvaluator(_msrProperty);
	}
}
}
