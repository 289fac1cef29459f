/*
 * Maps physical licenses under id 9071 onto GSM feature flags and picks the displayed application
 * name from the result. GsmProperty holds the flag arithmetic and the table of physical-license
 * criteria. GsmEvaluator wraps it with GsmLogLic as its base feature. GSM creates both in
 * CreatePropertyAndEvaluator and keeps the property, so GetDisplayFeature can ask which flags
 * ended up licensed.
 */
using System;

using Agilent.SA.InstInterfaces;
using Agilent.SA.LogicalLicenseInterfaces;
using Agilent.SA.PhysicalLicenseInterfaces;
using Agilent.SA.License;
using Agilent.SA.LicenseHandlerInterfaces;


namespace Agilent.SA.LogicalLicenses
{
public class GsmProperty : LogicalLicenseFlagsMapProperty<GSMType>
{
	public GsmProperty(String logLicName)
		: base(logLicName, GSMType.NoneEnabled)
	{}

	public override GSMType ClearFlag(GSMType value, GSMType mask)
	{
		// Bitwise removal: the bits of mask are cleared and every other bit of value survives.
		return value & ~mask;
	}

	public override GSMType CombineValues(GSMType value1, GSMType value2)
	{
		return value1 | value2;
	}

	public override bool IsSet(GSMType value, GSMType mask)
	{
		// Requires every bit of mask, so with a two-flag mask, one set flag alone gives false.
		return ((value & mask) == mask);
	}

	protected override PhysToLogicalLicMapInfo<GSMType>[] CreatePhysToLogicalLicenseMapInfos()
	{
		// The local name aliases GSM.Id9071, so every criterion below uses the same application id
		// that the GSM constructor registers.
		const string Id4443MainFw = GSM.Id9071;

		// Each entry pairs a criterion on that id with the flags it grants. Major tiers "2", "3"
		// and "X" give GsmLogLic, EdgeEvoLogLic and EdgeLogLic. Enhancement levels 1 to 3 give the
		// three EdgeEvoBase flags, each with its FwRev. The EOS, trial and beta criteria give the
		// customer or beta feature sets.
		PhysToLogicalLicMapInfo<GSMType>[] mapInfo = new PhysToLogicalLicMapInfo<GSMType>[]
					{
						new PhysToLogicalLicMapInfoOption<GSMType>(
							new PhysLicMajorTierCriteria(Id4443MainFw, "2"),
							false, 0,
							GSMType.GsmLogLic),
						new PhysToLogicalLicMapInfoOption<GSMType>(
							new PhysLicMajorTierCriteria(Id4443MainFw, "3"),
							false, 0,
							GSMType.EdgeEvoLogLic),
 						new PhysToLogicalLicMapInfoOption<GSMType>(
 							new PhysLicMajorTierCriteria(Id4443MainFw, "X"),
 							false, 0,
 							GSMType.EdgeLogLic),
 						new PhysToLogicalLicMapInfoEnhLevel<GSMType>(
 							new PhysLicEnhancementLevelCriteria(Id4443MainFw, 1),
 							false, 0, GSMType.EdgeEvoBaseLogLic, FwRev.XA11),
 						new PhysToLogicalLicMapInfoEnhLevel<GSMType>(
 							new PhysLicEnhancementLevelCriteria(Id4443MainFw, 2),
 							false, 0, GSMType.EdgeEvoBaseLogLic2, FwRev.XA14),
 						new PhysToLogicalLicMapInfoEnhLevel<GSMType>(
 							new PhysLicEnhancementLevelCriteria(Id4443MainFw, 3),
 							false, 0, GSMType.EdgeEvoBaseLogLic3, FwRev.XA18),
 						new PhysToLogicalLicMapInfoOption<GSMType>(
 							new PhysLicenseEosCriteria(Id4443MainFw, FwRev.XA_VESD.FeatureContentDate),
 							false, 0.0, 
 							GetCustomerFeatures(FwRev.XA_VESD)),
 						new PhysToLogicalLicMapInfoOption<GSMType>(
 							new PhysLicTrialCriteria(Id4443MainFw),
 							false, 0.0,
 							GetCustomerFeatures()),
 						new PhysToLogicalLicMapInfoOption<GSMType>(
 							new PhysLicBetaCriteria(Id4443MainFw),
 							false, 0.0,
 							GetBetaFeatures()),
					};
		return mapInfo;
	}
}

public class GsmEvaluator : LogLicFlagMapEvaluatorWithBaseFeature<GSMType, GsmProperty>
{
	public GsmEvaluator(GsmProperty property)
		: base(property, GSMType.GsmLogLic)
	{}
}






public class GSM : LogicalLicenseBase
{
	internal const string Id9071 = "9071";

	private GsmProperty _gsmProperty;
	private string m_gsmDisplayFeature;
	private string m_edgeEvoDisplayFeature;

	public GSM()
	{
		Feature = "GSM";	// name of the app or logical license feature.
		State = false;

		DisplayFeature = Feature;
		AddApplicationId(Id9071, "A");

		ISAResourceManagerFactory resmrgfac = InstrumentServiceProvider.GetService<ISAResourceManagerFactory>();
		m_resourceManager = resmrgfac.GetResourceManager("common");
		m_messageService = InstrumentServiceProvider.GetService<IMessageService>();

		var appFinder = InstrumentServiceProvider.GetService<IApplicationFinder>();

		m_licenseHandler = Agilent.SA.LicenseHandlerInterfaces.LicenseHandlerHelper.GetLicenseHandler();
		IApplicationInfo appInfo = appFinder.GetApplicationInfo("GSM");
		if (appInfo != null && appInfo.Titles != null)
		{
			String[] appDisplayMode = appInfo.Titles.Split(',');
			// Titles are used only when they split into exactly two parts, the first for GSM and
			// the second for EDGE Evolution; otherwise both fields stay unassigned.
			if (appDisplayMode.Length == 2)
			{
				m_gsmDisplayFeature = appDisplayMode[0];
				m_edgeEvoDisplayFeature = appDisplayMode[1];
			}
		}
	} // GSM()

	protected override string GetDisplayFeature()
	{
	    // EdgeEvoLogLic is tested first, so when it and GsmLogLic are both licensed, the EDGE
	    // Evolution name wins; with neither, the feature name "GSM" is returned. This needs
	    // _gsmProperty, which only CreatePropertyAndEvaluator assigns.
	    if (_gsmProperty.IsLicensed(GSMType.EdgeEvoLogLic))
	        return m_edgeEvoDisplayFeature;
	    else if (_gsmProperty.IsLicensed(GSMType.GsmLogLic))
	        return m_gsmDisplayFeature;
	    else
	        return Feature;
    }

    protected override void CreatePropertyAndEvaluator(out ILogicalLicensePropertyBase property, out LogicalLicenseEvaluatorBase evaluator)
    {
        _gsmProperty = new GsmProperty(GetType().Name);

        property = _gsmProperty;
        evaluator = new GsmEvaluator(_gsmProperty);
    }
} // public class GSM
}
