namespace Agilent.SA.LogicalLicenses
{
  using System.Collections.Generic;
  using Agilent.SA.LogicalLicenseInterfaces;
  using Agilent.SA.PhysicalLicenseInterfaces;
  using FwRev = PhysicalLicenseInterfaces.FwRev;

  /// <summary>
  /// Specifies the TDD LTE Adavnce Option.
  /// </summary>
  public class TddLteAdvProperty : LogicalLicenseFlagsMapProperty<TddLteAdvType>
  {
    /// <summary>
    /// CTOR
    /// </summary>
    /// <param name="logLicName"></param>
    public TddLteAdvProperty(string logLicName)
      : base(logLicName, TddLteAdvType.None)
    {
    }

    /// <summary>
    /// Clears the specified flag from the value
    /// </summary>
    /// <param name="value"></param>
    /// <param name="mask"></param>
    /// <returns></returns>
    public override TddLteAdvType ClearFlag(TddLteAdvType value, TddLteAdvType mask)
    {
      // Example: value LTE | FDD with mask LTE gives FDD.
      return value & ~mask;
    }
    /// <summary>
    /// Combine the values
    /// </summary>
    /// <param name="value1"></param>
    /// <param name="value2"></param>
    /// <returns></returns>
    public override TddLteAdvType CombineValues(TddLteAdvType value1, TddLteAdvType value2)
    {
      // A bitwise union, so a flag granted by any matched license stays in the combined value.
      return value1 | value2;
    }
    /// <summary>
    /// If the value is set
    /// </summary>
    /// <param name="value"></param>
    /// <param name="mask"></param>
    /// <returns></returns>
    public override bool IsSet(TddLteAdvType value, TddLteAdvType mask)
    {
      // Every mask bit must be present: value LTE with mask LTE | FDD gives false.
      return (value & mask) == (mask);
    }

    /// <summary>
    /// Shares the license's id constants so the property maps the same applications the license
    /// registers.
    /// </summary>
    private const string Id9082 = TddLteAdvLogicalLicense.Id9082;
    private const string idCEVMBER = TddLteAdvLogicalLicense.IdCevmBer;

    /// <summary>
    /// Create the option to phys license map
    /// </summary>
    protected override PhysToLogicalLicMapInfo<TddLteAdvType>[] CreatePhysToLogicalLicenseMapInfos()
    {
      const string app = Id9082;
      string[] trialTypes = { app };
      // Tiers of this second application grant only the FDD flags, as mapped below.
      const string appBER = idCEVMBER; // Shared/bundled application

      // The set is a copy, so removing "A" leaves the shared list unchanged; "A" is then matched
      // only through betaTypes.
      var preEosTypes = new SortedSet<string>(PhysLicNamingConventions.PreEndOfSupportGenerationList);
      if (preEosTypes.Contains(@"A"))
      {
        preEosTypes.Remove(@"A");
      }
      string[] betaTypes = { @"A" };

      // The customer feature set without LTE_ADV_1_2GHZ. Generation "A" trials map to this, so
      // they do not grant 1.2 GHz LTE-Adv, while other pre-end-of-support trials get betaFeature,
      // which adds it.
      var oldFeature = this.GetCustomerFeatures() & (TddLteAdvType.LTE | TddLteAdvType.LTE_6GHZ | TddLteAdvType.FDD | TddLteAdvType.FDD_3GIG | TddLteAdvType.LTE_ADV_6GHZ);
      var newFeature = oldFeature | TddLteAdvType.LTE_ADV_1_2GHZ;
      var betaFcs = this.GetCustomerFeatures() & (TddLteAdvType.LTE | TddLteAdvType.LTE_6GHZ | TddLteAdvType.FDD | TddLteAdvType.FDD_3GIG | TddLteAdvType.LTE_ADV_6GHZ);
      var betaFeature = oldFeature | TddLteAdvType.LTE_ADV_1_2GHZ;

      // All six flags, used to cap the end-of-support trial and beta grants.
      const TddLteAdvType allFeatures = TddLteAdvType.LTE | TddLteAdvType.LTE_ADV_1_2GHZ | TddLteAdvType.LTE_6GHZ | TddLteAdvType.FDD | TddLteAdvType.FDD_3GIG | TddLteAdvType.LTE_ADV_6GHZ;

      // Each entry maps physical licenses matching its criteria to the flags on its right. Tiers 1
      // and 2 grant LTE and LTE-Adv separately, and the evaluator later drops LTE when both are
      // present.
      PhysToLogicalLicMapInfo<TddLteAdvType>[] mapInfo =
      {
        // 885210 - LTE TDD
        new PhysToLogicalLicMapInfoOption<TddLteAdvType>(new PhysLicMajorTierCriteria (app, @"1"), false, 0, TddLteAdvType.LTE),
        
        // 885220 - LTE-Adv 1.2 GHz
        new PhysToLogicalLicMapInfoOption<TddLteAdvType>(new PhysLicMajorTierCriteria(app, @"2"), false, 0, TddLteAdvType.LTE_ADV_1_2GHZ),
        
        // 885210 - LTE with upgrade to enhanced level 1, still provide LTE
        new PhysToLogicalLicMapInfoEnhLevel<TddLteAdvType>(new PhysLicEnhancementLevelCriteria(app, 1), false, 0, TddLteAdvType.LTE_6GHZ),  // app upgraded to Enh level 1 - provides 6 GHz

        // 885220 - LTE-Adv 1.2 GHz with upgrade to enhanced level 1 provides 6 GHz
        new PhysToLogicalLicMapInfoEnhLevel<TddLteAdvType>(new PhysLicEnhancementLevelCriteria(app, 2), false, 0, TddLteAdvType.LTE_ADV_6GHZ), // app upgraded to Enh level 2 - adds 6 GHZ to 1.2 GHz
        
        // EOS permanent matching from 6/2020 and newer, must include features matching EOS 0620
        new PhysToLogicalLicMapInfoOption<TddLteAdvType>(new PhysLicenseEosCriteria(app, FwRev.XA_VESD.FeatureContentDate), false, 0, GetCustomerFeatures(FwRev.XA_VESD)),

        // Option TRL and BETA
        new PhysToLogicalLicMapInfoOption<TddLteAdvType>(new PhysLicTrialCriteria(trialTypes, betaTypes, "TRL"), false, 0, oldFeature),
        new PhysToLogicalLicMapInfoOption<TddLteAdvType>(new PhysLicTrialCriteria(trialTypes, preEosTypes, "TRL"), false, 0, betaFeature),
        
        // BETA matches do not have enhancement levels (app) but utilize First device revision (FDR) for enhancements
        new PhysToLogicalLicMapInfoOption<TddLteAdvType>(new PhysLicBetaCriteria(trialTypes, betaTypes, "BETA"), false, 0, betaFcs),
        new PhysToLogicalLicMapInfoOption<TddLteAdvType>(new PhysLicBetaCriteria(trialTypes, preEosTypes, "BETA"), false, 0, newFeature),

        // TRL and BETA from end of support generations
        new PhysToLogicalLicMapInfoOption<TddLteAdvType>(new PhysLicTrialCriteria(app, PhysLicNamingConventions.UsesEndOfSupportGenerationList, "TRL"), false, 0, GetCustomerFeatures() & allFeatures),
        new PhysToLogicalLicMapInfoOption<TddLteAdvType>(new PhysLicBetaCriteria(app, PhysLicNamingConventions.UsesEndOfSupportGenerationList, "BETA"), false, 0, GetBetaFeatures() & allFeatures),

        // 6165 Bundled applications (change 3/25/2020)
        new PhysToLogicalLicMapInfoOption<TddLteAdvType>(new PhysLicMajorTierCriteria(appBER, @"1"), false, 0, TddLteAdvType.FDD),
        new PhysToLogicalLicMapInfoOption<TddLteAdvType>(new PhysLicMajorTierCriteria(appBER, @"2"), false, 0, TddLteAdvType.FDD_3GIG),

        // EOS permanent matching from 6/2020 and newer, must include features matching EOS 0620
        new PhysToLogicalLicMapInfoOption<TddLteAdvType>(new PhysLicenseEosCriteria(appBER, FwRev.XA_VESD.FeatureContentDate), false, 0, GetCustomerFeatures(FwRev.XA_VESD) & (TddLteAdvType.FDD | TddLteAdvType.FDD_3GIG)),

        // Option TRL and BETA
        new PhysToLogicalLicMapInfoOption<TddLteAdvType>(new PhysLicTrialCriteria(appBER, null, "TRL"), false, 0, GetCustomerFeatures() & (TddLteAdvType.FDD | TddLteAdvType.FDD_3GIG)),
        new PhysToLogicalLicMapInfoOption<TddLteAdvType>(new PhysLicBetaCriteria(appBER, null, "BETA"), false, 0, GetBetaFeatures() & (TddLteAdvType.FDD | TddLteAdvType.FDD_3GIG))
      };
      return mapInfo;
    }
  };
}
