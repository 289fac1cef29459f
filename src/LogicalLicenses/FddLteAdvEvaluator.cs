/*
 * Enforces dependencies between the FDD LTE, LTE-Advanced and CEVM flags across all physical
 * license entries in one evaluation. A first pass records which of the three flags appear on any
 * entry. Rule 1 then strips features whose prerequisite is absent, and rule 2 drops the plain LTE
 * flag wherever LTE-Advanced is present. Entries are edited in place: a reduced value is written
 * back, while an entry left at Disabled is marked not OK instead.
 */
using System.Collections.Generic;
using System.Diagnostics;

using Agilent.SA.LicenseCommonInterfaces;
using Agilent.SA.LogicalLicenseInterfaces;


namespace Agilent.SA.LogicalLicenses
{
public class FddLteAdvEvaluator : LogicalLicenseEvaluator<FddLteAdvType, FddLteAdvProperty>
{
	public FddLteAdvEvaluator(FddLteAdvProperty property) : base(property)
	{}

	protected override void ApplyDependencies(SortedDictionary<PhysicalLicenseKey, LicenseEvalEntry> licenses)
	{
		bool isLteLicensed = false;
		bool isLteAdvLicensed = false;
		bool isCevmLicensed = false;
		// Entries are scanned whether or not they are already marked OK, so a flag on a rejected
		// entry still counts as present.
		foreach (var licenseEvalInfo in licenses.Values)
		{
			if (LogLicProperty.IsSet(licenseEvalInfo.Value, FddLteAdvType.LteFddLogLic))
			{
				isLteLicensed = true;
			}
			if (LogLicProperty.IsSet(licenseEvalInfo.Value, FddLteAdvType.CevmFddLogLic))
			{
				isCevmLicensed = true;
			}
			if (LogLicProperty.IsSet(licenseEvalInfo.Value, FddLteAdvType.LteFddAdvLogLic))
			{
				isLteAdvLicensed = true;
			}
		}

		//1.  Without the LTE FDD base license no feature is propagated; without the CEVM license its feature is not propagated.
		if (!isLteLicensed || !isCevmLicensed)
		{
			foreach (var licenseEvalInfo in licenses.Values)
			{
				var orgValue = licenseEvalInfo.Value;
				var newValue = licenseEvalInfo.Value;

				if (!isLteLicensed)
				{
					// Without base LTE, LTE-Advanced is treated as absent too, which skips rule 2
					// below.
					isLteAdvLicensed = false;
					// clear all license flags
					newValue = LogLicProperty.ClearFlag(newValue, FddLteAdvType.AllFeatures);
				}
				if (!isCevmLicensed)
				{
					newValue = LogLicProperty.ClearFlag(newValue, FddLteAdvType.CevmFddLogLic);
				}

				// An entry cleared down to Disabled keeps its old Value and is only marked not OK.
				if (newValue == FddLteAdvType.Disabled)
				{	// this license is useless. Disable it.
					licenseEvalInfo.OK = false;
					if (LogicalLicenseBase.DebugSwitch.TraceInfo)
						Trace.WriteLine(string.Format("Base functionality not licensed, disabling: {0}", licenseEvalInfo), DebugCategory);
				}
				else if (newValue != licenseEvalInfo.Value)
				{	// now this license is changed. Update with new value
					licenseEvalInfo.Value = newValue;
					if (LogicalLicenseBase.DebugSwitch.TraceInfo)
					{
						// The bits set before but cleared now; for example, clearing CevmFddLogLic
						// from a value holding it and one other flag leaves only CevmFddLogLic
						// here.
						var newlyDisabled = orgValue & ~licenseEvalInfo.Value;
						Trace.WriteLine(string.Format("Base functionality not licensed, disabling {0} features '{1}', remaining enabled feature: {2}",licenseEvalInfo.PhysLicense.Key, newlyDisabled, licenseEvalInfo.Value), DebugCategory);
					}
				}
			}
		}

		//2.  If the LTE Advanced capability is available, do not propagate the LTE FDD capability.
		if (isLteAdvLicensed)
		{
			// Only entries still OK are touched. Example: entries {LteFddLogLic} and
			// {LteFddAdvLogLic}, with no CEVM anywhere. Rule 1 clears the absent CEVM flag and
			// changes nothing. Here the first entry clears to Disabled and is marked not OK, while
			// the second keeps its value.
			foreach (var licenseEvalInfo in licenses.Values)
			{
				if (licenseEvalInfo.OK)
				{
					var orgValue = licenseEvalInfo.Value;
					var newValue = licenseEvalInfo.Value;

					if (LogLicProperty.IsSet(licenseEvalInfo.Value, FddLteAdvType.LteFddLogLic))
						newValue = LogLicProperty.ClearFlag(licenseEvalInfo.Value, FddLteAdvType.LteFddLogLic);
					
					if (newValue == FddLteAdvType.Disabled)
					{	// this license is useless. Disable it.
						licenseEvalInfo.OK = false;
						if (LogicalLicenseBase.DebugSwitch.TraceInfo)
							Trace.WriteLine(string.Format("Both LTE and LTE-Adv licensed, choosing LTE-Adv over LTE: {0}", licenseEvalInfo), DebugCategory);
					}
					else if (newValue != licenseEvalInfo.Value)
					{	// now this license is changed. Update with new value
						licenseEvalInfo.Value = newValue;
						if (LogicalLicenseBase.DebugSwitch.TraceInfo)
						{
							var newlyDisabled = orgValue & ~licenseEvalInfo.Value;
							Trace.WriteLine(string.Format("Both LTE and LTE-Adv licensed, choosing LTE-Adv over LTE, disabling {0} LTE flag, remaining enabled features: {1}", licenseEvalInfo.PhysLicense.Key, licenseEvalInfo.Value), DebugCategory);
						}
					}
				}
			}
		}
	}
}
}
