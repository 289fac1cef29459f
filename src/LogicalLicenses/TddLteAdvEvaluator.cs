namespace Agilent.SA.LogicalLicenses
{
  using System;
  using System.Collections.Generic;
  using System.Diagnostics;
  using Agilent.SA.LicenseCommonInterfaces;
  using Agilent.SA.LogicalLicenseInterfaces;

  /// <summary>
  /// Class for evaluating TddLteAdvProperty
  /// </summary>
  public class TddLteAdvEvaluator : LogicalLicenseEvaluator<TddLteAdvType, TddLteAdvProperty>
  {
    /// <summary>
    /// CTOR
    /// </summary>
    public TddLteAdvEvaluator(TddLteAdvProperty property)
      : base(property)
    {
    }

    /// <summary>
    /// Applies the dependencies to the licenses
    /// </summary>
    /// <param name="licenses"></param>
    protected override void ApplyDependencies(SortedDictionary<PhysicalLicenseKey, LicenseEvalEntry> licenses)
    {
      // Both flags are gathered over every entry first, because the passes below depend on whether
      // any entry carries LTE or LTE-Adv, not only the current one.
      bool lteLicensed = false;
      bool lteAdvLicensed = false;

      // If any LTE is licensed, must also have lteadvtdd base feature licensed too.
      foreach (LicenseEvalEntry pair in licenses.Values)
      {
        // IsSet requires every bit of the mask, so with a single flag this is a plain bit test.
        if (LogLicProperty.IsSet(pair.Value, TddLteAdvType.LTE))
        {
          lteLicensed = true;
        }
        if (LogLicProperty.IsSet(pair.Value, TddLteAdvType.LTE_ADV_1_2GHZ))
        {
          lteAdvLicensed = true;
        }
      }

      // With no LTE anywhere, lteAdvLicensed is reset so the LTE-Adv pass below never runs, and
      // all six feature flags are stripped from every entry.
      if (!lteLicensed)
      {
        // 'Disable' LTE-Adv 1.2 GHz, 6GHz and FDD licenses - must have LTE to use Adv and/or FDD
        lteAdvLicensed = false;
        foreach (LicenseEvalEntry pair in licenses.Values)
        {
          var oldValue = pair.Value;
          var newValue = pair.Value;

          if (!lteLicensed)
          {
            newValue = LogLicProperty.ClearFlag(newValue, TddLteAdvType.LTE | TddLteAdvType.LTE_ADV_1_2GHZ | TddLteAdvType.LTE_6GHZ | TddLteAdvType.FDD | TddLteAdvType.FDD_3GIG | TddLteAdvType.LTE_ADV_6GHZ);
          }

          // If now all flags are zero - disable the license
          if (newValue == TddLteAdvType.None)
          {
            // An emptied entry is marked not OK instead of being removed, so the dictionary keeps
            // all its keys.
            pair.OK = false; // Disable the physical license since some in the bundle are not applicable
            if (DebugSwitch.TraceInfo)
            {
              Trace.WriteLine(String.Format(@"Base functionality not licensed, disabling: {0}", pair), DebugCategory);
            }
          }
          else if (newValue != pair.Value)
          {
            pair.Value = newValue; // Reduced Value set - still has some licensed flags set
            if (DebugSwitch.TraceInfo)
            {
              // oldValue & ~pair.Value lists exactly the bits ClearFlag removed from this entry.
              TddLteAdvType disabledFeatures = oldValue & ~pair.Value;
              Trace.WriteLine(
                String.Format(@"Base functionality not licensed, disabling {0} features '{1}', remaining enabled features: {2}", pair.PhysLicense.Key, disabledFeatures, pair.Value),
                DebugCategory);
            }
          }
        }
      }

      // Reached only when LTE is also licensed somewhere, since lteAdvLicensed was reset
      // otherwise.
      if (lteAdvLicensed)
      {
        // If any lteAdd is licensed, disable the lte licenses
        foreach (LicenseEvalEntry pair in licenses.Values)
        {
          // Entries already disabled are left untouched and not traced again.
          if (!pair.OK)
          {
            continue;
          }

          TddLteAdvType oldValue = pair.Value;
          TddLteAdvType newValue = pair.Value;

          // Only the LTE bit is dropped: an entry with LTE | LTE_6GHZ keeps LTE_6GHZ, while one
          // holding only LTE is disabled.
          if (LogLicProperty.IsSet(pair.Value, TddLteAdvType.LTE))
          {
            newValue = LogLicProperty.ClearFlag(pair.Value, TddLteAdvType.LTE);
          }

          // If now all flags are zero - disable the license
          if (newValue == TddLteAdvType.None)
          {
            pair.OK = false; // Disable the physical license since some in the bundle are not applicable
            if (DebugSwitch.TraceInfo)
            {
              Trace.WriteLine(String.Format(@"Both LTE and LTE-Adv licensed, choosing LTE-Adv over LTE: {0}", pair), DebugCategory);
            }
          }
          else if (newValue != pair.Value)
          {
            pair.Value = newValue; // Reduced Value set - still has some licensed flags set
            if (DebugSwitch.TraceInfo)
            {
              TddLteAdvType disabledFeatures = oldValue & ~pair.Value;
              Trace.WriteLine(
                String.Format(@"Both LTE and LTE-Adv licensed, choosing LTE-Adv over LTE, disabling {0} LTE flag, remaining enabled features: {1}", pair.PhysLicense.Key, pair.Value),
                DebugCategory);
            }
          }
        }
      }
    }
  }
}
