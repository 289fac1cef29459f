/*
 * Builds the MSR logical license, which registers its own id plus the ids of the single-standard
 * licenses. It creates an MsrProperty and MsrEvaluator pair and keeps the property in
 * _msrProperty. The display name comes from the MSR application's titles.
 */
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

		// Ids are read from the constants on the other license classes, so a changed id there is
		// picked up here too.
		AddApplicationId(GSM.Id9071, "A");
		AddApplicationId(WCDMA.Id9073, "A");
		AddApplicationId(FddLteAdvLogicalLicense.Id9080, "A");
		AddApplicationId(FddLteAdvLogicalLicense.IdCevmBer, "A");
		AddApplicationId(Cdma2k.Id9072, "A");
		AddApplicationId(Cdma1xev.Id9076, "A");
		AddApplicationId(TddLteAdvLogicalLicense.Id9082, "A");
		AddApplicationId(TddLteAdvLogicalLicense.IdCevmBer, "A");
		AddApplicationId(Tdscdma.Id9079, "A");

		ISAResourceManagerFactory resmgrfac = InstrumentServiceProvider.GetService<ISAResourceManagerFactory>();
		m_resourceManager = resmgrfac.GetResourceManager("common");
		m_messageService = InstrumentServiceProvider.GetService<IMessageService>();
		m_licenseHandler = Agilent.SA.LicenseHandlerInterfaces.LicenseHandlerHelper.GetLicenseHandler();
		var appFinder = InstrumentServiceProvider.GetService<IApplicationFinder>();
		IApplicationInfo appInfo = appFinder.GetApplicationInfo("MSR");

		String[] appDisplayMode = null;
        if (appInfo != null && appInfo.Titles != null)
		    appDisplayMode = appInfo.Titles.Split(',');

        // This replaces the Feature-based name set above with the first comma-separated title, so
        // "P,Q" gives "P". It is an empty string when no application info or titles are found.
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
