/*
 * Sets up the WLAN logical license under application id "9077" and picks the name shown for it.
 * CreatePropertyAndEvaluator builds one WlanProperty, keeps it in _wlanProperty and hands that
 * same instance to a WlanEvaluator. GetDisplayFeature then reads the flags from it.
 */
using Agilent.SA.LogicalLicenseInterfaces;

namespace Agilent.SA.LogicalLicenses
{
   public class WLAN : LogicalLicenseBase
   {
      internal const string Id9077 = "9077";

      /// <summary>
      /// The resource manager, message service and license handler are set before
      /// LoadDisplayFeature runs at the end.
      /// </summary>
      public WLAN()
      {
         Feature = "WLAN";
         DisplayFeature = Feature;
         AddApplicationId(Id9077, "A");

         // Keeps the display name as it was just set, before LoadDisplayFeature runs.
         m_WLANDisplayFeature = DisplayFeature;

         InstInterfaces.ISAResourceManagerFactory factory = InstInterfaces.InstrumentServiceProvider.GetService<InstInterfaces.ISAResourceManagerFactory>();
         m_resourceManager = factory.GetResourceManager("common");

         m_messageService = InstInterfaces.InstrumentServiceProvider.GetService<InstInterfaces.IMessageService>();

         var appFinder = InstInterfaces.InstrumentServiceProvider.GetService<InstInterfaces.IApplicationFinder>();
         
         m_licenseHandler = LicenseHandlerInterfaces.LicenseHandlerHelper.GetLicenseHandler();

         LoadDisplayFeature();
      }

      private string m_WLANDisplayFeature;
      private WlanProperty _wlanProperty;

      /// <summary>
      /// Reads _wlanProperty, so CreatePropertyAndEvaluator must already have run. The first of the
      /// seven listed types found licensed returns the stored WLAN name; if none is licensed it
      /// returns Feature.
      /// </summary>
      protected override string GetDisplayFeature()
      {
         if (_wlanProperty.IsLicensed(WLANType.LicWLAN))
            return m_WLANDisplayFeature;
         if (_wlanProperty.IsLicensed(WLANType.LicVuedata))
            return m_WLANDisplayFeature;
         if (_wlanProperty.IsLicensed(WLANType.LicVuehw))
            return m_WLANDisplayFeature;
         if (_wlanProperty.IsLicensed(WLANType.EmbeddedLicVueData))
            return m_WLANDisplayFeature;
         if (_wlanProperty.IsLicensed(WLANType.EmbeddedLicVueHw))
            return m_WLANDisplayFeature;
         if (_wlanProperty.IsLicensed(WLANType.EmbeddedLicWLAN))
            return m_WLANDisplayFeature;
         if (_wlanProperty.IsLicensed(WLANType.LicWLANAdvanced))
            return m_WLANDisplayFeature;

         return Feature;
      }
      /// <summary>
      /// The evaluator wraps the same property instance this class keeps, so GetDisplayFeature sees
      /// whatever state that property holds.
      /// </summary>
      protected override void CreatePropertyAndEvaluator(out ILogicalLicensePropertyBase property, out LogicalLicenseEvaluatorBase evaluator)
      {
         _wlanProperty = new WlanProperty(this.GetType().Name);
         property = _wlanProperty;
         evaluator = new WlanEvaluator(_wlanProperty);
      }
   }
}
