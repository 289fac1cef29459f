/*
 * Builds the logical license for the "LTEADVTDD" feature: the constructor registers two
 * application ids, fetches shared services and picks the display titles.
 * CreatePropertyAndEvaluator then builds one property instance that is shared by the evaluator and
 * by GetDisplayFeature. GetDisplayFeature reads that field, so it needs CreatePropertyAndEvaluator
 * to have run first.
 */
namespace Agilent.SA.LogicalLicenses
{
  using System;
  using Agilent.SA.InstInterfaces;
  using Agilent.SA.InstConfInterfaces;
  using Agilent.SA.LicenseHandlerInterfaces;
  using Agilent.SA.LogicalLicenseInterfaces;
  using Agilent.SA.PhysicalLicenseInterfaces;

  /// <summary>
  /// Option number 885210
  /// </summary>
  public class TddLteAdvLogicalLicense : LogicalLicenseBase
  {
    /// <summary>
    /// These ids are also reused by TddLteAdvProperty as the application ids in its
    /// physical-to-logical map entries.
    /// </summary>
    internal const string Id9082 = @"9082";
    internal const string IdCevmBer = @"6165";

    private string _lteDisplayFeature;
    private string _lteADisplayFeature;
    private TddLteAdvProperty _tddLteAdvProperty;

    /// <summary>
    /// CTOR
    /// </summary>
    public TddLteAdvLogicalLicense()
    {
      this.Feature = @"LTEADVTDD";
      this.DisplayFeature = this.Feature;
      
      _lteADisplayFeature = @"LTE-Advanced TDD";
      _lteDisplayFeature = "LTE TDD";

      this.AddApplicationId(Id9082, @"A");
      this.AddApplicationId(IdCevmBer, @"A");

      var repoService = InstrumentServiceProvider.GetService<ISAResourceManagerFactory>();
      m_resourceManager = repoService.GetResourceManager(@"common");
      m_messageService = InstrumentServiceProvider.GetService<IMessageService>();
      m_licenseHandler = LicenseHandlerHelper.GetLicenseHandler();

      var appFinder = InstrumentServiceProvider.GetService<IApplicationFinder>();
      var appInfo = appFinder.GetApplicationInfo(Feature);      
      if (appInfo != null && appInfo.Titles != null)
      {
        // if a , is seperated string, we assume the string format is like: "LTE TDD,LTE-Advanced TDD"
        var displayFeatureArray = appInfo.Titles.Split(new[] { ',' });
        // For example, "LTE TDD,LTE-Advanced TDD" splits into two parts and sets both titles. A
        // title with no comma yields one part, so only the LTE title is replaced. Three or more
        // parts also fall through to the else branch, where only the first part is used.
        if (displayFeatureArray.Length == 2)
        {
          _lteDisplayFeature = displayFeatureArray[0];
          _lteADisplayFeature = displayFeatureArray[1];
        }
        else
        {
          _lteDisplayFeature = displayFeatureArray[0];
        }
      }
    }

    /// <summary>
    /// DynamicTitle is dependant on whether LTE TDD or LTE-Adv TDD is licensed.
    /// </summary>
    /// <returns></returns>
    protected override string GetDisplayFeature()
    {
      // The evaluator clears the LTE flag whenever LTE_ADV_1_2GHZ is present, so an Advanced
      // license reaches the Advanced title. Any value without the LTE flag also falls through to
      // that title.
      if (_tddLteAdvProperty.IsLicensed(TddLteAdvType.LTE))
        return _lteDisplayFeature;

      return _lteADisplayFeature;
    }

    protected override bool FilterOutLicense(IPhysLicFeatureResolvedData featureData)
    {
      return false;
    }

    /// <summary>
    /// Create the property and evaluator for the license.
    /// </summary>
    /// <param name="property"></param>
    /// <param name="evaluator"></param>
    protected override void CreatePropertyAndEvaluator(out ILogicalLicensePropertyBase property, out LogicalLicenseEvaluatorBase evaluator)
    {
      // The same instance is stored, returned and given to the evaluator, so evaluation results
      // reach GetDisplayFeature.
      _tddLteAdvProperty = new TddLteAdvProperty(this.GetType().Name);
      property = _tddLteAdvProperty;
      evaluator = new TddLteAdvEvaluator(_tddLteAdvProperty);
    }
  }
}
