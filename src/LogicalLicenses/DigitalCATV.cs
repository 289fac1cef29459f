/*
 * Licenses the DigitalCATV application, ID 6152 at generation A. DigitalCATVProperty maps tier 2
 * to Base, tier 3 to Analysis and enhancement level 1 to First, adds end-of-support, trial and
 * beta rows, and supplies bitwise flag helpers. DigitalCATVEvaluator then post-processes the
 * evaluated entries in ApplyDependencies. When no entry carries Base, it strips First from every
 * entry and disables any entry left with nothing. DigitalCATV creates the property and the
 * evaluator as one shared pair.
 */
using Agilent.SA.Common;
using Agilent.SA.InstInterfaces;
using Agilent.SA.LicenseCommonInterfaces;
using Agilent.SA.LicenseHandlerInterfaces;
using Agilent.SA.LogicalLicenseInterfaces;
using Agilent.SA.PhysicalLicenseInterfaces;
using Agilent.SA.ResourceMgr;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Agilent.SA.LogicalLicenses
{
    // Logical license property for DigitalCATV
    public class DigitalCATVProperty : LogicalLicenseFlagsMapProperty<DigitalCATVType>
    {
        /// <summary>
        /// None is the starting value; ApplyDependencies treats an entry holding None as having no
        /// features left.
        /// </summary>
        public DigitalCATVProperty(string logLicName)
            : base(logLicName, DigitalCATVType.None)
        { }

        public override DigitalCATVType ClearFlag(DigitalCATVType value, DigitalCATVType mask)
        {
            return value & ~mask;
        }

        public override DigitalCATVType CombineValues(DigitalCATVType value1, DigitalCATVType value2)
        {
            return value1 | value2;
        }

        /// <summary>
        /// Requires every mask bit. For example, IsSet(Analysis|First, First) is true, but
        /// IsSet(First, Base|First) is false.
        /// </summary>
        public override bool IsSet(DigitalCATVType value, DigitalCATVType mask)
        {
            return ((value & mask) == mask);
        }

        protected override PhysToLogicalLicMapInfo<DigitalCATVType>[] CreatePhysToLogicalLicenseMapInfos()
        {
            string Id6152 = DigitalCATV.Id6152;

            // Trial and beta licensems information is appended in the end, not at the beginning.

            var licenseMap = new[]
            {
                new PhysToLogicalLicMapInfoOption<DigitalCATVType>(
                    new PhysLicMajorTierCriteria(Id6152, "2"), // Base member
                    false,
                    0.0,
                    DigitalCATVType.Base),
                new PhysToLogicalLicMapInfoOption<DigitalCATVType>(
                    new PhysLicMajorTierCriteria(Id6152, "3"), // Analysis member
                    false,
                    0.0,
                    DigitalCATVType.Analysis),
                new PhysToLogicalLicMapInfoEnhLevel<DigitalCATVType>(
                    new PhysLicEnhancementLevelCriteria(Id6152, 1),
                    false,
                    0.0,
                    DigitalCATVType.First,
                    null),
                new PhysToLogicalLicMapInfoOption<DigitalCATVType>(
                    new PhysLicenseEosCriteria(Id6152, FwRev.XA_VESD.FeatureContentDate), // Initial release (end of support)
                    false,
                    0.0,
                    GetCustomerFeatures(FwRev.XA_VESD)),
                new PhysToLogicalLicMapInfoOption<DigitalCATVType>(
                    new PhysLicTrialCriteria(Id6152, null, "TRL"), // 30-day trial license
                    false,
                    0.0,
                    GetCustomerFeatures(null)),   
                new PhysToLogicalLicMapInfoOption<DigitalCATVType>(
                    new PhysLicBetaCriteria(Id6152, null, "BETA"), // Beta software.
                    false,
                    0.0,
                    GetBetaFeatures(null))                
            };

            return licenseMap;
        }
    }

    // Logical license evaluator for DigitalCATV.
    public class DigitalCATVEvaluator : LogicalLicenseEvaluator<DigitalCATVType, DigitalCATVProperty>
    {
        public DigitalCATVEvaluator(DigitalCATVProperty property)
            : base(property)
        { }

        /// <summary>
        /// Works in place on the entries keyed by physical license: it changes Value and OK but
        /// never adds or removes keys. Base found in any single entry entitles all of them, so
        /// First then survives on every entry, including entries from other physical licenses.
        /// </summary>
        protected override void ApplyDependencies(SortedDictionary<PhysicalLicenseKey, LicenseEvalEntry> licenses)
        {
            bool isBaseEntitled = false;

            //Step #1. Check for the base license and see if the optional License is licensed
            foreach (LicenseEvalEntry licenseData in licenses.Values)
            {
                // IsSet needs the whole Base mask. The scan stops at the first match because one
                // is enough.
                if (LogLicProperty.IsSet(licenseData.Value, DigitalCATVType.Base))
                {
                    isBaseEntitled = true;
                    break;
                }
            }

            //Step #2. If no base license found, then go thru each optional license, removing the DCA_DTF_1 flag if enabled
            if (!isBaseEntitled)
            {
                foreach (LicenseEvalEntry licenseData in licenses.Values)
                {
                    // The original value is saved so the trace below can still report which flags
                    // were dropped after Value is overwritten.
                    DigitalCATVType licenseValue = licenseData.Value;

                    DigitalCATVType valueWithoutOptions = licenseData.Value;

                    if (!isBaseEntitled)
                    {
                        valueWithoutOptions = LogLicProperty.ClearFlag(valueWithoutOptions, DigitalCATVType.First);
                    }

                    //Step 3. Check if any option is enabled without the Base license, set OK to false for this physical license
                    if (valueWithoutOptions == DigitalCATVType.None)
                    {
                        // An entry whose only flag was First ends as None and is switched off
                        // rather than kept empty. An entry that already held None is switched off
                        // here as well. For example, with no Base anywhere, First becomes None
                        // with OK false, while Analysis|First becomes Analysis.
                        licenseData.OK = false;
                        if (LogicalLicenseBase.DebugSwitch.TraceInfo)
                        {
                            Trace.WriteLine(String.Format("Base functionality not licensed, disabling: {0}",
                                licenseData), DebugCategory);
                        }
                    }
                    else if (valueWithoutOptions != licenseData.Value)
                    {
                        // Value is written only when clearing First changed it, so entries without
                        // First, such as Analysis alone, are left untouched.
                        licenseData.Value = valueWithoutOptions;
                        if (LogicalLicenseBase.DebugSwitch.TraceInfo)
                        {
                            // Computed from the saved original value. For example, Analysis|First
                            // minus the new Analysis gives First.
                            DigitalCATVType disabledOptions = licenseValue & ~licenseData.Value;
                            Trace.WriteLine(String.Format("Base functionality not licensed, disabling {0} features '{1}', remaining enabled feature: {2}",
                                licenseData.PhysLicense.Key, disabledOptions, licenseData.Value), DebugCategory);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Logical license class for DigitalCATV
    /// </summary>
    public class DigitalCATV : LogicalLicenseBase
    {
        /// <summary>
        /// Shared with DigitalCATVProperty's map, so the criteria and the registered application ID
        /// use the same string.
        /// </summary>
        internal const string Id6152 = "6152";

        #region Constructor

        public DigitalCATV()
            : base()
        {
            Feature = "DigitalCATV";
            DisplayFeature = Feature;           // While licensing this app, we do not want to differentiate between individual licenses, so pin our display feature to the generic one

            AddApplicationId(Id6152, "A");

            ISAResourceManagerFactory resourceMgrFactory = InstrumentServiceProvider.GetService<ISAResourceManagerFactory>();
            m_resourceManager = resourceMgrFactory.GetResourceManager("common");
            m_messageService = InstrumentServiceProvider.GetService<IMessageService>();
            m_licenseHandler = LicenseHandlerHelper.GetLicenseHandler();

            LoadDisplayFeature();
        }

        #endregion

        #region LogicalLicenseBase Members

        /// <summary>
        /// The evaluator is built on the same DigitalCATVProperty instance returned through
        /// property, so its dependency pass reads and clears flags through that object.
        /// </summary>
        protected override void CreatePropertyAndEvaluator(out ILogicalLicensePropertyBase property, out LogicalLicenseEvaluatorBase evaluator)
        {
            DigitalCATVProperty digitalCATVLicenseProperty = new DigitalCATVProperty(GetType().Name);
            property = digitalCATVLicenseProperty;

            evaluator = new DigitalCATVEvaluator(digitalCATVLicenseProperty);
        }

        #endregion
    }
}
