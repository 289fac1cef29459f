/*
 * Defines the FDD LTE-Advanced logical license, which registers the 9080 and CEVM ids and chooses
 * between an LTE and an LTE-Advanced display name. The constructor sets default names and replaces
 * them from the application's comma-separated titles. CreatePropertyAndEvaluator builds the
 * property shared with FddLteAdvEvaluator. GetDisplayFeature reads that property, so it needs
 * CreatePropertyAndEvaluator to have run first.
 */
using System;

using Agilent.SA.InstInterfaces;
using Agilent.SA.LogicalLicenseInterfaces;
using Agilent.SA.LicenseHandlerInterfaces;
using Agilent.SA.License;
using Agilent.SA.PhysicalLicenseInterfaces;

namespace Agilent.SA.LogicalLicenses
{
public class FddLteAdvLogicalLicense : LogicalLicenseBase
{
	/// <summary>
	/// MsrLicense also reads both ids when it registers its own.
	/// </summary>
	internal const string IdCevmBer = "6164";
	internal const string Id9080 = "9080";

	#region Properties

	//--logical license object and display features
	FddLteAdvProperty _fddLteAdvProperty;
	String _lteDisplayFeature;
	String _lteADisplayFeature;
	#endregion   // Properties

	#region Constructors
	public FddLteAdvLogicalLicense()
		{
		Feature = "LTEADVFDD";
		DisplayFeature = Feature;
		_lteADisplayFeature = "LTE-Advanced FDD";
		_lteDisplayFeature = "LTE FDD";

		AddApplicationId(Id9080, "A", null);
		AddApplicationId(IdCevmBer, "A", null);

		ISAResourceManagerFactory resmgrfac = InstrumentServiceProvider.GetService<ISAResourceManagerFactory>();
		m_resourceManager = resmgrfac.GetResourceManager("common");
		m_messageService = InstrumentServiceProvider.GetService<IMessageService>();
		m_licenseHandler = Agilent.SA.LicenseHandlerInterfaces.LicenseHandlerHelper.GetLicenseHandler();

		var appFinder = InstrumentServiceProvider.GetService<IApplicationFinder>();
		IApplicationInfo appInfo = appFinder.GetApplicationInfo(Feature);

		String[] appDisplayMode = null;
        if (appInfo != null && appInfo.Titles != null)
		{
			appDisplayMode = appInfo.Titles.Split(',');
			// For example, titles "P,Q" set the LTE name to "P" and the LTE-Advanced name to "Q".
			// Any other count, such as one or three parts, only replaces the LTE name with the
			// first part.
			if (appDisplayMode.Length == 2)
			{
				_lteDisplayFeature = appDisplayMode[0];
				_lteADisplayFeature = appDisplayMode[1];
			}
			else
			{
				_lteDisplayFeature = appDisplayMode[0];
			}
		}
	} // FddLteAdvLogicalLicense()
	#endregion

	protected override string GetDisplayFeature()
	{
		if (_fddLteAdvProperty.IsLicensed(FddLteAdvType.LteFddAdvLogLic))
			return _lteADisplayFeature;
		else
			return _lteDisplayFeature;
	}

	protected override bool FilterOutLicense(IPhysLicFeatureResolvedData featureData)
	{
		// No physical license is filtered out by this override.
		return false;
	}

	protected override void CreatePropertyAndEvaluator(out ILogicalLicensePropertyBase property, out LogicalLicenseEvaluatorBase evaluator)
	{
		_fddLteAdvProperty = new FddLteAdvProperty(GetType().Name);

		property = _fddLteAdvProperty;
		evaluator = new FddLteAdvEvaluator(_fddLteAdvProperty);
	}
}
}
