namespace Agilent.SA.LogicalLicenses
{
  using Agilent.SA.LogicalLicenseInterfaces;
  using Agilent.SA.PhysicalLicenseInterfaces;
  using FwRev = PhysicalLicenseInterfaces.FwRev;

  /// <summary>
  /// Specifies the TDSCDMA Option.
  /// </summary>
  public class TdscdmaProperty : LogicalLicenseFlagsMapProperty<TDSCDMAType>
  {
    public TdscdmaProperty(string logLicName)
      : base(logLicName, TDSCDMAType.None)
    {
    }

    /// <summary>
    /// Clears the specified flag from the value
    /// </summary>
    /// <param name="value"></param>
    /// <param name="mask"></param>
    /// <returns></returns>
    public override TDSCDMAType ClearFlag(TDSCDMAType value, TDSCDMAType mask)
    {
      // Example: value TDSCDMA | MIMO with mask MIMO gives TDSCDMA.
      return value & ~mask;
    }
    /// <summary>
    /// Combine the values
    /// </summary>
    /// <param name="value1"></param>
    /// <param name="value2"></param>
    /// <returns></returns>
    public override TDSCDMAType CombineValues(TDSCDMAType value1, TDSCDMAType value2)
    {
      return value1 | value2;
    }
    /// <summary>
    /// If the value is set
    /// </summary>
    /// <param name="value"></param>
    /// <param name="mask"></param>
    /// <returns></returns>
    public override bool IsSet(TDSCDMAType value, TDSCDMAType mask)
    {
      // True only if all mask bits are set, so a combined mask needs every listed feature.
      return (value & mask) == (mask);
    }

    /// <summary>
    /// Shares the license's id, so the mapped application is the one the license registers.
    /// </summary>
    private const string Id9079 = Tdscdma.Id9079;

    /// <summary>
    /// Create the option to phys license map
    /// </summary>
    protected override PhysToLogicalLicMapInfo<TDSCDMAType>[] CreatePhysToLogicalLicenseMapInfos()
    {
      const string app = Id9079;

      // Tier 1 grants TDSCDMA and tier 2 HSDPA_8PSK. Enhancement levels 1 to 3 add HSUPA, MIMO and
      // DC_DC_HS_RACH, each paired with its own FwRev. Trial and beta licenses take the customer
      // and beta feature sets.
      PhysToLogicalLicMapInfo<TDSCDMAType>[] mapInfo =
      {
        new PhysToLogicalLicMapInfoOption<TDSCDMAType>(new PhysLicMajorTierCriteria(app, @"1"), false, 0, TDSCDMAType.TDSCDMA),
        new PhysToLogicalLicMapInfoOption<TDSCDMAType>(new PhysLicMajorTierCriteria(app, @"2"), false, 0, TDSCDMAType.HSDPA_8PSK),

        new PhysToLogicalLicMapInfoEnhLevel<TDSCDMAType>(new PhysLicEnhancementLevelCriteria(app, 1), false, 0, TDSCDMAType.HSUPA, FwRev.XA14),
        new PhysToLogicalLicMapInfoEnhLevel<TDSCDMAType>(new PhysLicEnhancementLevelCriteria(app, 2), false, 0, TDSCDMAType.MIMO, FwRev.XA14_5),
        new PhysToLogicalLicMapInfoEnhLevel<TDSCDMAType>(new PhysLicEnhancementLevelCriteria(app, 3), false, 0, TDSCDMAType.DC_DC_HS_RACH, FwRev.XA16),

        // EOS permanent matching from 6/2020 and newer, must include features matching EOS 0620
        new PhysToLogicalLicMapInfoOption<TDSCDMAType>(new PhysLicenseEosCriteria(app, FwRev.XA_VESD.FeatureContentDate), false, 0, GetCustomerFeatures(FwRev.XA_VESD)),

        // Option TRL and BETA
        new PhysToLogicalLicMapInfoOption<TDSCDMAType>(new PhysLicTrialCriteria(app, null, "TRL"), false, 0, GetCustomerFeatures()),
        new PhysToLogicalLicMapInfoOption<TDSCDMAType>(new PhysLicBetaCriteria(app, null, "BETA"), false, 0, GetBetaFeatures())
      };
      
      return mapInfo;
    }
  };
}
