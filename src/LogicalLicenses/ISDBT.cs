/*
 * Maps physical licenses under id 6155 onto ISDB flags and sets up the ISDB-T logical license.
 * ISDBTProperty supplies bitwise flag operations and a criteria table. ISDBT's
 * CreatePropertyAndEvaluator pairs a fresh property with a generic base-feature evaluator that
 * names IsdbtLogLic as the base.
 */
using System;

using Agilent.SA.InstInterfaces;
using Agilent.SA.LicenseHandlerInterfaces;
using Agilent.SA.LogicalLicenseInterfaces;
using Agilent.SA.PhysicalLicenseInterfaces;


namespace Agilent.SA.LogicalLicenses
{
#region Custom Property Classes

public class ISDBTProperty : LogicalLicenseFlagsMapProperty<ISDBType>
{
	public ISDBTProperty(String logLicName)
		: base(logLicName, ISDBType.NoLicense)
	{}

	public override ISDBType ClearFlag(ISDBType value, ISDBType mask)
	{
		// Removes the mask bits and keeps the rest of value.
		return value & ~mask;
	}

	public override ISDBType CombineValues(ISDBType value1, ISDBType value2)
	{
		return value1 | value2;
	}

	public override bool IsSet(ISDBType value, ISDBType mask)
	{
		// True only when every bit of mask is set in value, not just one of them.
		return ((value & mask) == mask);
	}

	protected override PhysToLogicalLicMapInfo<ISDBType>[] CreatePhysToLogicalLicenseMapInfos()
	{
		// Aliases ISDBT.Id6155, so the criteria use the same id the ISDBT constructor registers.
		const string Id6155MainFw = ISDBT.Id6155;

		// Major tier "2" grants IsdbtLogLic and tier "3" grants IsdbsLogLic. The EOS, trial and
		// beta criteria on the same id grant the customer or beta feature sets.
		PhysToLogicalLicMapInfo<ISDBType>[] mapInfo = new PhysToLogicalLicMapInfo<ISDBType>[]
					{
						new PhysToLogicalLicMapInfoOption<ISDBType>(
							new PhysLicMajorTierCriteria(Id6155MainFw, "2"),
							false, 0,
							ISDBType.IsdbtLogLic),
						new PhysToLogicalLicMapInfoOption<ISDBType>(
							new PhysLicMajorTierCriteria(Id6155MainFw, "3"),
							false, 0,
							ISDBType.IsdbsLogLic),
						new PhysToLogicalLicMapInfoOption<ISDBType>(
							new PhysLicenseEosCriteria(Id6155MainFw, FwRev.XA_VESD.FeatureContentDate),
							false, 0.0, 
							GetCustomerFeatures(FwRev.XA_VESD)),
						new PhysToLogicalLicMapInfoOption<ISDBType>(
							new PhysLicTrialCriteria(Id6155MainFw),
							false, 0.0,
							GetCustomerFeatures()),
						new PhysToLogicalLicMapInfoOption<ISDBType>(
							new PhysLicBetaCriteria(Id6155MainFw),
							false, 0.0,
							GetBetaFeatures()),
					};
		return mapInfo;
	}
}
#endregion Custom Property Classes


#region License class
public class ISDBT : LogicalLicenseBase
{
	internal const string Id6155 = "6155";

	#region Constructors
	public ISDBT()
	{
		Feature = "ISDB-T";
		DisplayFeature = Feature;
		AddApplicationId(Id6155, "A");

		ISAResourceManagerFactory resmgrfac = InstrumentServiceProvider.GetService<ISAResourceManagerFactory>();
		m_resourceManager = resmgrfac.GetResourceManager("common");
		m_messageService = InstrumentServiceProvider.GetService<IMessageService>();
		m_licenseHandler = Agilent.SA.LicenseHandlerInterfaces.LicenseHandlerHelper.GetLicenseHandler();
		LoadDisplayFeature();
	} // ISDBT()
	#endregion Constructors

	/// <summary>Creates the following required objects: property, evaluator</summary>
	protected override void CreatePropertyAndEvaluator(out ILogicalLicensePropertyBase property, out LogicalLicenseEvaluatorBase evaluator)
	{
		// The property is named after the runtime type, so a subclass would pass its own name.
		ISDBTProperty prop = new ISDBTProperty(GetType().Name);

		property = prop;
		// Unlike GSM, no field keeps the property, since this class does not override
		// GetDisplayFeature.
		evaluator = new LogLicFlagMapEvaluatorWithBaseFeature<ISDBType, ISDBTProperty>(prop, ISDBType.IsdbtLogLic);
	}
}
#endregion License
}
