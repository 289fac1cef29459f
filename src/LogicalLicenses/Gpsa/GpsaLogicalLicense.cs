/*
 * Turns physical licenses into a general-purpose spectrum analysis license level and picks the
 * text shown for it. GpsaLogicalLicenseBase sets up physical-license search filters in its
 * constructor, using a registry switch read through FeatureWrapper. It then creates a
 * GpsaProperty, which maps each physical license key to a GPSAType. The mapping reads the key's
 * enhancement level first and falls back to parsing the key's feature data. GPSA, a concrete
 * license, then chooses display text from the resulting type.
 */
using System;
using System.Collections.Generic;
using Agilent.SA.InstrumentCode;
using Agilent.SA.InstInterfaces;
using Agilent.SA.PhysicalLicenseInterfaces;
using Agilent.SA.LicenseTraceAttributes;
using Agilent.SA.LogicalLicenseInterfaces;
using Xsa.InstConfiguration;

namespace Agilent.SA.LogicalLicenses.Gpsa
{
    /// <summary>
    /// Property holding the GPSA license type.
    /// </summary>
    public class GpsaProperty : LogicalLicenseEnumProperty<GPSAType>
    {
        /// <summary>
        /// Any feature that starts with this model number resolves to Unknown in
        /// GetTypeByParsingFeature.
        /// </summary>
        private string _modelNumber;

        /// <summary>
        /// When empty, the AUS match branch in GetTypeByParsingFeature is skipped.
        /// </summary>
        protected string _ausId = "";
        public GpsaProperty(string logLicName, string modelNumber, string ausId)
            : base(logLicName, GPSAType.Unknown)
        {
            _modelNumber = modelNumber;
            _ausId = ausId;
        }

        /// <summary>
        /// Looks up the key's physical info through LicenseHandler and maps each known enhancement
        /// level directly. Only EnhancementLevelUnknown triggers feature parsing. Trial and
        /// unlisted levels fall to the default case.
        /// </summary>
        protected override GPSAType DetermineLicenseKeyValue(global::Agilent.SA.LicenseCommonInterfaces.PhysicalLicenseKey licenseKey)
        {
            IPhysicalLicenseInfo physLic = LicenseHandler.GetPhysicalLicenseInfo(licenseKey);
            
            GPSAType retVal = GPSAType.Unknown;
            switch (physLic.EnhancementLevel)
            {
                //Standard
                case GpsaHelper.EnhancementLevelStandard:
                    retVal = GPSAType.Standard;
                    break;

                //Lite
                case GpsaHelper.EnhancementLevelLite:
                    retVal = GPSAType.Lite;
                    break;

                //Sp Only
                case GpsaHelper.EnhancementLevelAnaOnly:
                    retVal = GPSAType.AnaOnly;
                    break;

                //Emi Only
                case GpsaHelper.EnhancementLevelEmiOnly:
                    retVal = GPSAType.EmiOnly;
                    break;

                //Sa Only
                case GpsaHelper.EnhancementLevelBaseOnly:
                    retVal = GPSAType.BaseOnly;
                    break;

                //AUS
                case GpsaHelper.EnhancementLevelAUS:
                    retVal = GPSAType.AUS;
                    break;

                //Demod Only
                case GpsaHelper.EnhancementLevelDemodDisabled:
                    retVal = GPSAType.DemodOnly;
                    break;

                //Nr5G
                case GpsaHelper.EnhancementLevelNr5GDisabled:
                    retVal = GPSAType.Nr5G;
                    break;

                //not used/unknown
                case GpsaHelper.EnhancementLevelUnknown:
                    retVal = GetTypeByParsingFeature(physLic);
                    break;

                //trials or uninitetd licenses
                case GpsaHelper.EnhancementLevelTrial:
                default:
                    // Int32.MaxValue marks an uninstalled license. Any other trial or unlisted
                    // level keeps the initial Unknown.
                    if (physLic.EnhancementLevel == Int32.MaxValue)
                    {
                        retVal = GPSAType.Uninstalled;
                    }

                    break;
            }
            

            return retVal;
        }

        private GPSAType GetTypeByParsingFeature(IPhysicalLicenseInfo license)
        {
            GPSAType retVal = GPSAType.Unknown;

            // String.StartsWith with an empty model number returns true, so every feature would
            // return Unknown here.
            if(license.Feature.StartsWith(_modelNumber))
            {
                return GPSAType.Unknown;
            }

            IPhysLicFeatureResolvedData fData = license.FeatureData;
            // A base id of 9060 without both prefix "N" and generation "A" is EmiOnly. For
            // example, prefix "M" with generation "A" fails the prefix check and returns EmiOnly.
            if (fData.BaseId.Equals(GpsaLogicalLicenseBase.Id9060) 
                && (!fData.Prefix.Equals("N") || !fData.Generation.Equals("A")))
            {
                retVal = GPSAType.EmiOnly;
                return retVal;
            }

            // Tier and option are read only when the feature data says they are used; otherwise
            // they are empty and no tier test matches. Tier tests run first, so tier "3" with
            // option "TRL" gives AnaOnly. An unused tier with option "trl" reaches the last test
            // and gives Nr5G, since the option compare ignores case.
            if (fData.Feature.StartsWith("N9060A"))
            {
                string tier = fData.UsesTier ? fData.Tier : string.Empty;
                string option = fData.UsesOption ? fData.Option : string.Empty;
                if(tier.Equals("1"))
                {
                    retVal = GPSAType.Standard;
                }
                else if(tier.Equals("2"))
                {
                    retVal = GPSAType.Lite;
                }
                else if(tier.Equals("3"))
                {
                    retVal = GPSAType.AnaOnly;
                }
                else if(tier.Equals("4"))
                {
                    retVal = GPSAType.BaseOnly;
                }
                else if(tier.Equals("5"))
                {
                    retVal = GPSAType.AUS;
                }
                else if(tier.Equals("6"))
                {
                    retVal = GPSAType.DemodOnly;
                }
                else if(tier.Equals("7"))
                {
                    retVal = GPSAType.Nr5G;
                }
                else if(tier.Equals("8") || option.Equals("TRL", StringComparison.InvariantCultureIgnoreCase) || option.Equals("BETA", StringComparison.InvariantCultureIgnoreCase))
                {
                    //for betas and trials Nr5G earns top priority
                    retVal = GPSAType.Nr5G; 
                }
            }
            else if(!string.IsNullOrEmpty(_ausId) && fData.Feature.StartsWith(_ausId))
            {
                // Reached only for non-N9060A features when an AUS id was supplied, that is, when
                // the license was built with enabledByAus.
                retVal = GPSAType.AnaOnly;
            }
            
            // Features matching none of the rules above stay Unknown.
            return retVal;
        }
    }
    
    /// <summary>
    /// Base GPSA Logical license.
    /// </summary>
    public abstract class GpsaLogicalLicenseBase : LogicalLicenseBase
    {
        internal const string Id9060 = "9060";
        /// <summary>
        /// Field initializers run before the constructor body, so the registry value is already
        /// read when the filter list is built below.
        /// </summary>
        protected FeatureWrapper m_features = new FeatureWrapper();

        protected string m_defaultDisplayFeature = "";
        protected string m_ausId = "";
        protected GpsaLogicalLicenseBase(string featureName, string defaultDisplayFeature, bool enabledByAus = false)
        {
            m_defaultDisplayFeature = defaultDisplayFeature;

            Feature = featureName;
            DisplayFeature = m_defaultDisplayFeature;

            
            #region Physical license search criteria
            // This id later flows into GpsaProperty through CreatePropertyAndEvaluator and into
            // the extra Initialize call. Setting it here is what lets those later steps see it.
            m_ausId = enabledByAus ? "AUS" : "";
            // The EssentialFwImplicitLicFilter is always present. The U/V/Y prefix reject filter
            // is added only when the registry switch is off, which is the default.
            List<IPhysLicenseSearchFilter> searchFilters = new List<IPhysLicenseSearchFilter>
            {
                new EssentialFwImplicitLicFilter(EssentialFwImplicitLicFilter.RejectEfwAndEiqList),
            };
            //Most hardware - not including the new models - do not implicitly have GPSA.
            if(!m_features.IncludeGpsaOnExt)
            {
                searchFilters.Add(new PrefixListRejectFilter(new string[] { "U", "V", "Y" }));
            }

            Add9060Ids('A', searchFilters.Count > 0 ? searchFilters : null);

            UpdateId();

            #endregion
        }

        /// <summary>
        /// Assigned only in CreatePropertyAndEvaluator. GetDisplayFeature dereferences it, so that
        /// method must run before any display lookup.
        /// </summary>
        public GpsaProperty PropertyAsGpsaProperty { get; private set; }

        protected override string GetDisplayFeature()
        {
            return GetDisplayFeature(PropertyAsGpsaProperty.Value);
        }

        protected virtual string GetDisplayFeature(GPSAType type)
        {
            return m_defaultDisplayFeature;
        }

        /// <summary>
        /// Base initialization runs first. The AUS id is then initialized as well only when this
        /// license was built with enabledByAus.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            if(!string.IsNullOrEmpty(m_ausId))
            {
                Initialize(m_ausId); 
            }
        }

        protected override void CreatePropertyAndEvaluator(out ILogicalLicensePropertyBase property, out LogicalLicenseEvaluatorBase evaluator)
        {
            // Passes m_modelNumber and m_ausId into the property. The property uses them to reject
            // model-number features and to match AUS features while parsing.
            PropertyAsGpsaProperty = new GpsaProperty(GetType().Name, m_modelNumber, m_ausId);
            property = PropertyAsGpsaProperty;
            evaluator = new LogicalLicenseEvaluator<GPSAType, GpsaProperty>(PropertyAsGpsaProperty);
        }
    }

    public class GPSA : GpsaLogicalLicenseBase
    {
        private string m_liteDisplayFeature;
        private string m_standardDisplayFeature;
        private string m_enhancedDisplayFeature;

        /// <summary>
        /// Every display string starts as the default "Spectrum;Analyzer". The services are fetched
        /// here because, per the note below, the base constructors rely on them being set.
        /// </summary>
        public GPSA()
            : base("SAMS", "Spectrum;Analyzer", true)
        {
            m_standardDisplayFeature = DisplayFeature;
            m_liteDisplayFeature = DisplayFeature;
            m_enhancedDisplayFeature = DisplayFeature;

            //these services are setup in LogicalLicenseManager constructor.  The LogicalLicenseBase constructors
            //(sort of) assume they are going to be set before any constructors get called.
            ISAResourceManagerFactory resManFactory = InstrumentServiceProvider.GetService<ISAResourceManagerFactory>();
            m_resourceManager = resManFactory.GetResourceManager("common");
            m_messageService = InstrumentServiceProvider.GetService<IMessageService>();
            m_licenseHandler = global::Agilent.SA.LicenseHandlerInterfaces.LicenseHandlerHelper.GetLicenseHandler();

            //Need an AppFinder for enhanced SA license.
            IApplicationFinder appFinder = InstrumentServiceProvider.GetService<IApplicationFinder>();
            string enhanceSaAppId = "SAMS";
            IApplicationInfo enhancedSa = appFinder.GetApplicationInfo(enhanceSaAppId);

            // Titles are replaced only when the comma split gives exactly two parts. For example,
            // "X,Y" sets standard to X and lite to Y, while "X" or "X,Y,Z" leaves the default. The
            // enhanced text is never replaced here.
            if(enhancedSa != null && enhancedSa.Titles != null)
            {
                string[] titles = enhancedSa.Titles.Split(',');
                if(titles.Length == 2)
                {
                    m_standardDisplayFeature = titles[0];
                    m_liteDisplayFeature = titles[1];
                }
            }
        }        

        /// <summary>
        /// The comparison uses GPSAType's numeric order, so every value ordered at or after AnaOnly
        /// gets the enhanced text. Lite and Unknown return m_standardDisplayFeature, and any other
        /// lower value returns m_liteDisplayFeature.
        /// </summary>
        protected override string GetDisplayFeature(GPSAType type)
        {
            if (type >= GPSAType.AnaOnly)
            {
                return m_enhancedDisplayFeature;
            }
            else if(type == GPSAType.Lite || type == GPSAType.Unknown)
            {
                return m_standardDisplayFeature;
            }

            return m_liteDisplayFeature;
        }

    }

    /// <summary>
    /// Reads the IncludeGpsaOnExt switch once, when constructed.
    /// </summary>
    public class FeatureWrapper
    {                
        private bool m_IncludeGpsaOnExt = false;
        public bool IncludeGpsaOnExt { get { return m_IncludeGpsaOnExt; } }
        public FeatureWrapper()
        {
            // default is to exclude GPSA
            int result;
            // Only a readable integer greater than zero enables the switch. A missing value, a
            // failed read, zero or a negative number all leave it false.
            if (RegHelper.TryGetKeyValue<int>(RegistryKeys.SaConstants, "IncludeGpsaOnExt", out result) && result > 0)
            {
                m_IncludeGpsaOnExt = true;
            }
            else
            {
                m_IncludeGpsaOnExt = false;
            }
        }
    }
}
