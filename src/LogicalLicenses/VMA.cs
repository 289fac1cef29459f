/*
 * Derives VMA Digital and Custom flags from the 9054 license according to generation and tier.
 * VmaProperty holds the criteria-to-flags table. After evaluation, VmaEvaluator checks whether any
 * entry carries Digital and whether any carries Custom; when one is absent, it rewrites or
 * disables the entries that depend on it. VMA registers the id, pairs one VmaProperty with a
 * VmaEvaluator, and takes its display name from the installed VMA application's title when a
 * single one exists.
 */
using System.Collections.Generic;
using System.Diagnostics;
using Agilent.SA.InstInterfaces;
using Agilent.SA.LicenseCommonInterfaces;
using Agilent.SA.LicenseHandlerInterfaces;
using Agilent.SA.LogicalLicenseInterfaces;
using Agilent.SA.PhysicalLicenseInterfaces;

namespace Agilent.SA.LogicalLicenses
{
    /// <summary>
    /// Starts from None, and its bitwise helpers are the ones VmaEvaluator calls through
    /// LogLicProperty.
    /// </summary>
    public class VmaProperty : LogicalLicenseFlagsMapProperty<VmaType>
    {
        public VmaProperty(string logLicName) : base(logLicName, VmaType.None)
        {
        }

        public override VmaType ClearFlag(VmaType value, VmaType mask)
        {
            return (value & ~mask);
        }

        public override VmaType CombineValues(VmaType value1, VmaType value2)
        {
            return value1 | value2;
        }

        public override bool IsSet(VmaType value, VmaType mask)
        {
            // All mask bits must be present; with a single-flag mask such as VmaType.Digital this
            // is a plain bit test.
            return ((value & mask) == mask);
        }

        /// <summary>
        /// Pre-end-of-support generations grant Digital at tier 1, while end-of-support generations
        /// grant Digital at tier 0 and Custom at tier 1. In the trial and beta rows, the &amp;
        /// intersects the fixed flag with GetCustomerFeatures or GetBetaFeatures. Such a row
        /// therefore grants Digital (or Custom) only if that set contains it, and None otherwise.
        /// </summary>
        protected override PhysToLogicalLicMapInfo<VmaType>[] CreatePhysToLogicalLicenseMapInfos()
        {
            const string Id9054 = VMA.Id9054;
            var maps = new[]
            {
                // start with highest tier matching and move down
                new PhysToLogicalLicMapInfoOption<VmaType>(new PhysLicMajorTierCriteria(Id9054, "1", PhysLicNamingConventions.PreEndOfSupportGenerationList),false,0, VmaType.Digital), // ABC
                new PhysToLogicalLicMapInfoOption<VmaType>(new PhysLicMajorTierCriteria(Id9054, "0", PhysLicNamingConventions.UsesEndOfSupportGenerationList),false,0, VmaType.Digital), // D+
                new PhysToLogicalLicMapInfoOption<VmaType>(new PhysLicMajorTierCriteria(Id9054, "1", PhysLicNamingConventions.UsesEndOfSupportGenerationList),false,0, VmaType.Custom), 

                new PhysToLogicalLicMapInfoOption<VmaType>(new PhysLicTrialCriteria(Id9054, PhysLicNamingConventions.PreEndOfSupportGenerationList), false, 0, VmaType.Digital & GetCustomerFeatures()),
                new PhysToLogicalLicMapInfoOption<VmaType>(new PhysLicBetaCriteria(Id9054, PhysLicNamingConventions.PreEndOfSupportGenerationList), false, 0, VmaType.Digital & GetBetaFeatures()),

                new PhysToLogicalLicMapInfoOption<VmaType>(new PhysLicTrialForTierCriteria(Id9054, "0"), false, 0, VmaType.Digital & GetCustomerFeatures()),
                new PhysToLogicalLicMapInfoOption<VmaType>(new PhysLicBetaForTierCriteria(Id9054, "0"), false, 0, VmaType.Digital & GetBetaFeatures()),

                new PhysToLogicalLicMapInfoOption<VmaType>(new PhysLicTrialForTierCriteria(Id9054, "1"), false, 0, VmaType.Custom & GetCustomerFeatures()),
                new PhysToLogicalLicMapInfoOption<VmaType>(new PhysLicBetaForTierCriteria(Id9054, "1"), false, 0, VmaType.Custom & GetBetaFeatures()), 
            };

            return maps;
        }
    }

    /// <summary>
    /// This evaluator must filter out VMA LL d/n apply base VMA ABC/D+/Custom if the right license type is not available.
    /// </summary>
    public class VmaEvaluator : LogicalLicenseEvaluator<VmaType, VmaProperty>
    {
        public VmaEvaluator(VmaProperty property) : base(property)
        {
        }

        /// <summary>
        /// Treats all evaluated licenses as one set. A first pass records whether any entry carries
        /// Digital and whether any carries Custom. A second pass runs only when at least one of
        /// them was found nowhere.
        /// </summary>
        protected override void ApplyDependencies(SortedDictionary<PhysicalLicenseKey, LicenseEvalEntry> licenses)
        {
            bool bDigital = false;
            bool bCustom = false;

            foreach (LicenseEvalEntry licEntry in licenses.Values)
            {
                if (LogLicProperty.IsSet(licEntry.Value, VmaType.Digital))
                    bDigital = true;

                if (LogLicProperty.IsSet(licEntry.Value, VmaType.Custom))
                    bCustom = true;

                // Once both flags have been found, nothing will be cleared, so the rest of the
                // scan is skipped.
                if (bDigital && bCustom)
                    break;                
            }

            // For example, if the only license is an end-of-support generation at tier 0, bDigital
            // is true and bCustom is false, so each entry loses its Custom bit.
            if (!bDigital || !bCustom)
            {
                foreach (LicenseEvalEntry licEntry in licenses.Values)
                {
                    VmaType oldValue = licEntry.Value;
                    VmaType value = licEntry.Value;

                    // Check for and filter out consequences of not having either a digital mod or a custom license.
                    if (!bDigital)
                        value = LogLicProperty.ClearFlag(licEntry.Value, VmaType.Digital);

                    if (!bCustom)
                        value = LogLicProperty.ClearFlag(licEntry.Value, VmaType.Custom);

                    // Base must be enabled as long as either Custom or Digital mod is still enabled. If the base feature evaluates to nothing, then also disable anything that requires it.
                    if (value == VmaType.None)
                    {
                        // An entry left with no flags is switched off instead of being kept with
                        // value None.
                        licEntry.OK = false;
                        if (LogicalLicenseBase.DebugSwitch.TraceInfo)
                            Trace.WriteLine(string.Format("Base functionality not licensed, disabling: {0}", licEntry), DebugCategory);
                    }
                    else if (value != licEntry.Value)
                    {
                        // Only entries that actually lost a bit are rewritten and traced; entries
                        // whose value is unchanged are left as they are.
                        licEntry.Value = value;

                        // debug info ...
                        if (LogicalLicenseBase.DebugSwitch.TraceInfo)
                        {
                            // The removed bits; for example, old Digital|Custom and new Digital
                            // gives Custom.
                            VmaType missing = oldValue & ~licEntry.Value;
                            Trace.WriteLine(string.Format("Base functionality not licensed, disabling {0} features '{1}', remaining enabled feature: {2}", 
                                licEntry.PhysLicense.Key, missing, licEntry.Value), DebugCategory);                         
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// The VMA license no longer has a physical license of its own, the physical license is
    /// shared with other logical licenses.
    /// </summary>
    public class VMA : LogicalLicenseBase
    {
        /// <summary>
        /// VmaProperty reads this as VMA.Id9054 for every row of its mapping table.
        /// </summary>
        internal const string Id9054 = "9054";

        /// <summary>
        /// The name GetDisplayFeature returns. It starts as the Feature text and is replaced by the
        /// application title when exactly one title is found.
        /// </summary>
        private string _displayFeature;

        // VMA is a special feature where there is no associated physical license
        // (the 9054 license covers multiple features)
        // The logical license code to enable VMA depends on generation and tier.
        private VmaProperty _vmaProperty;

        /// <summary>
        /// These criteria repeat, row by row, the criteria built in VmaProperty's mapping table.
        /// </summary>
        private readonly PhysLicMajorTierCriteria m_digitalDemodAbcTierCriteria =
            new PhysLicMajorTierCriteria(Id9054, "1", PhysLicNamingConventions.PreEndOfSupportGenerationList);

        private readonly PhysLicMajorTierCriteria m_digitalDemodDPlusTierCriteria =
            new PhysLicMajorTierCriteria(Id9054, "0", PhysLicNamingConventions.UsesEndOfSupportGenerationList); // D+

        private readonly PhysLicMajorTierCriteria m_customOfdmCriteria =
            new PhysLicMajorTierCriteria(Id9054, "1", PhysLicNamingConventions.UsesEndOfSupportGenerationList); // D+

        private readonly PhysLicTrialCriteria m_digitalDemodAbcTrialCriteria =
            new PhysLicTrialCriteria(Id9054, PhysLicNamingConventions.PreEndOfSupportGenerationList);

        private readonly PhysLicBetaCriteria m_digitalDemodAbcBetaCriteria =
            new PhysLicBetaCriteria(Id9054, PhysLicNamingConventions.PreEndOfSupportGenerationList);

        private readonly PhysLicTrialForTierCriteria m_digitalDemodDPlusTrialCriteria =
            new PhysLicTrialForTierCriteria(Id9054, "0");

        private readonly PhysLicBetaForTierCriteria m_digitalDemodDPlusBetaCritera =
            new PhysLicBetaForTierCriteria(Id9054, "0");

        private readonly PhysLicTrialForTierCriteria m_customOfdmTrialCriteria =
            new PhysLicTrialForTierCriteria(Id9054, "1");

        private readonly PhysLicBetaForTierCriteria m_customOfdmBetaCritera =
            new PhysLicBetaForTierCriteria(Id9054, "1");

        public VMA()
        {
            Feature = "VMA";
            DisplayFeature = Feature;

            // Registers id 9054 for generation "A", the same call ADemodLogicalLicense makes for
            // 9063.
            AddApplicationId(Id9054, "A", null);

            ISAResourceManagerFactory resourceFactory = InstrumentServiceProvider.GetService<ISAResourceManagerFactory>();
            m_resourceManager = resourceFactory.GetResourceManager("common");

            m_messageService = InstrumentServiceProvider.GetService<IMessageService>();
            m_licenseHandler = LicenseHandlerHelper.GetLicenseHandler();

            _displayFeature = DisplayFeature;

            // Patch ID: P1051703-1 (A.03.00 release) - GetDisplayFeature override implemented because the "display" feature needs
            // to be able to change depending on the available demodulation features (e.g., Analog Demod or VMA)
            IApplicationFinder appfinder = InstrumentServiceProvider.GetService<IApplicationFinder>();
            // If no application named "VMA" is found, or it has no titles, _displayFeature keeps
            // the Feature text.
            IApplicationInfo appinfo = appfinder.GetApplicationInfo("VMA");

            if (appinfo != null && appinfo.Titles != null)
            {
                string[] Titles = appinfo.Titles.Split(',');
                // Only a single title replaces the default; for example, "X" gives X, while "X,Y"
                // leaves "VMA".
                if (Titles.Length == 1)
                    _displayFeature = Titles[0];
            }
        }

        /// <summary>
        /// Returns the name chosen once in the constructor; it does not change afterwards.
        /// </summary>
        protected override string GetDisplayFeature()
        {
            return _displayFeature;
        }

        #region Method Implementations of LogicalLicenseBase

        protected override void CreatePropertyAndEvaluator(out ILogicalLicensePropertyBase property, out LogicalLicenseEvaluatorBase evaluator)
        {
            // The instance is kept in _vmaProperty as well as returned, and the evaluator gets the
            // same instance, so its IsSet and ClearFlag calls work on this property.
            _vmaProperty = new VmaProperty(GetType().Name);
            property = _vmaProperty;
            evaluator = new VmaEvaluator(_vmaProperty);
        }
        #endregion
    }
}
