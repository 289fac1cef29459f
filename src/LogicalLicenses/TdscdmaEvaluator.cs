namespace Agilent.SA.LogicalLicenses
{
  using Agilent.SA.LogicalLicenseInterfaces;
  using Agilent.SA.LogicalLicenses;

  /// <summary>
  /// Option number 885209
  /// </summary>
  public class TdscdmaEvaluator : LogLicFlagMapEvaluatorWithBaseFeature<TDSCDMAType, TdscdmaProperty>
  {
    /// <summary>
    /// CTOR
    /// </summary>
    public TdscdmaEvaluator(TdscdmaProperty property)
      : base(property, TDSCDMAType.TDSCDMA)
    {
    }
  }
}
