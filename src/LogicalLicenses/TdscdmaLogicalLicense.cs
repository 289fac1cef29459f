namespace Agilent.SA.LogicalLicenses
{
  using System;
  using Agilent.SA.InstInterfaces;
  using Agilent.SA.InstConfInterfaces;
  using Agilent.SA.LicenseHandlerInterfaces;
  using Agilent.SA.LogicalLicenseInterfaces;
  using Agilent.SA.PhysicalLicenseInterfaces;

  /// <summary>
  /// Option number 885209
  /// </summary>
  public class Tdscdma : LogicalLicenseBase
  {
    internal const string Id9079 = @"9079";

    private string m_tdscdmaDisplayFeature;
    private string m_hsdpa8pskDisplayFeature;
    private TdscdmaProperty _tdscdmaProperty;

    /// <summary>
    /// CTOR
    /// </summary>
    public Tdscdma()
    {
      this.Feature = @"TD-SCDMA";
      this.DisplayFeature = this.Feature;
      this.Feature = @"TD-SCDMA";	// Assigning back to the same feature name for now
	    this.State = false;

      this.DisplayFeature = this.Feature;
      this.AddApplicationId(Id9079, @"A");

      // For now let's put the instAttrib values here
      m_tdscdmaDisplayFeature = DisplayFeature;
      m_hsdpa8pskDisplayFeature = @"TD-SCDMA;w/ HSDPA/8PSK";

      var repoService = InstrumentServiceProvider.GetService<ISAResourceManagerFactory>();
      m_resourceManager = repoService.GetResourceManager(@"common");
      m_messageService = InstrumentServiceProvider.GetService<IMessageService>();
      var appFinder = InstrumentServiceProvider.GetService<IApplicationFinder>();
      m_licenseHandler = LicenseHandlerHelper.GetLicenseHandler();
      // This literal matches Feature, so the lookup uses the same key as the license name.
      var appInfo = appFinder.GetApplicationInfo(@"TD-SCDMA");

      // If exists a ',' seperated string, we assume the string format is like: "TD-SCDMA,TD-SCDMA;w/ HSDPA/8PSK"
      if (appInfo != null && appInfo.Titles != null)
      {
        var displayFeatureArray = appInfo.Titles.Split(new[] { ',' });
        // Both titles change only for exactly two parts; unlike the LTE license, a single title is
        // ignored and the defaults remain.
        if (displayFeatureArray.Length == 2)
        {
          m_tdscdmaDisplayFeature = displayFeatureArray[0];
          m_hsdpa8pskDisplayFeature = displayFeatureArray[1];
        }
      }
    }

    /// <summary>
    /// DynamicTitle is dependant on the TD-SCDMA or HSDPA/8PSK software options.
    /// </summary>
    /// <returns></returns>
    protected override string GetDisplayFeature()
    {
      // HSDPA_8PSK is tested first, so it wins when both tiers are licensed; with neither, the
      // bare Feature name is shown.
      if (_tdscdmaProperty.IsLicensed(TDSCDMAType.HSDPA_8PSK))
        return m_hsdpa8pskDisplayFeature;

      if (_tdscdmaProperty.IsLicensed(TDSCDMAType.TDSCDMA))
        return m_tdscdmaDisplayFeature;

      return Feature;
    }

    protected override void CreatePropertyAndEvaluator(out ILogicalLicensePropertyBase property, out LogicalLicenseEvaluatorBase evaluator)
    {
      // _tdscdmaProperty is set only here and must exist before GetDisplayFeature runs; the
      // evaluator receives the same instance.
      _tdscdmaProperty = new TdscdmaProperty(this.GetType().Name);
      property = _tdscdmaProperty;
      evaluator = new TdscdmaEvaluator(_tdscdmaProperty);
    }
  }
}
