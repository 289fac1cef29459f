/*
 * Maps the physical licenses of option "9073" onto a set of WCDMAType flags, then removes HSPA+
 * when HSDPA is missing. WCDMAProperty supplies the flag arithmetic and a criteria table. In that
 * table, major tiers "1", "2", "3" and "X" each grant one feature, enhancement levels 1 to 5 grant
 * enhancement flags tied to firmware revisions, and end-of-support, trial and beta licenses grant
 * feature sets from the base class. WCDMAEvaluator works over the evaluated entries. WCDMA builds
 * both objects in CreatePropertyAndEvaluator and keeps the typed property. It uses that property
 * to pick a display title for the highest licensed tier, and those titles can be replaced by the
 * installed application's comma-separated titles.
 */
using System;
using System.Collections.Generic;
using Agilent.SA.InstInterfaces;
using Agilent.SA.LicenseCommonInterfaces;
using Agilent.SA.PhysicalLicenseInterfaces;
using Agilent.SA.LogicalLicenseInterfaces;
using Keysight.SA.InstConfInterfaces;

namespace Agilent.SA.LogicalLicenses
{
    #region Property and Evaluator
    /// <summary>
    /// Property for WCDMA license.  Defines physical to logical license mappings.
    /// </summary>
    public class WCDMAProperty : LogicalLicenseFlagsMapProperty<WCDMAType>
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="logLicName">Name of this property.</param>
        public WCDMAProperty(string logLicName)
            : base(logLicName, WCDMAType.None)
        {
        }

        /// <inheritdoc />
        override public WCDMAType ClearFlag(WCDMAType value, WCDMAType mask)
        {
            // Removes every bit of mask from value, so Wcdma|Hspap with mask Hspap leaves Wcdma
            // while other bits stay.
            return (value & ~(mask));
        }

        /// <inheritdoc />
        override public WCDMAType CombineValues(WCDMAType value1, WCDMAType value2)
        {
            // A bitwise union, so features granted by different physical licenses accumulate into
            // one flag set.
            return (value1 | value2);
        }

        /// <inheritdoc />
        override public bool IsSet(WCDMAType value, WCDMAType mask)
        {
            // True only when all bits of mask are present; a multi-bit mask with any bit missing
            // yields false.
            return ((value & mask) == mask);
        }

        /// <inheritdoc />
        override protected PhysToLogicalLicMapInfo<WCDMAType>[] CreatePhysToLogicalLicenseMapInfos()
        {
            // Every criterion in the table uses this id, the same one WCDMA registers in its
            // constructor through AddApplicationId.
            const string WcdmaID = LogicalLicenses.WCDMA.Id9073;

            // Each entry pairs a physical-license criterion with the flags it grants. Option
            // entries map one major tier to one feature, and enhancement-level entries also carry
            // a firmware revision. The last three entries grant whole feature sets computed by
            // GetCustomerFeatures and GetBetaFeatures rather than single flags.
            PhysToLogicalLicMapInfo<WCDMAType>[] wcdmaMapArray = new PhysToLogicalLicMapInfo<WCDMAType>[]
            {
                new PhysToLogicalLicMapInfoOption<WCDMAType>(
                    new PhysLicMajorTierCriteria(WcdmaID, "1", null),
                    false,
                    0,
                    WCDMAType.Wcdma),

                new PhysToLogicalLicMapInfoOption<WCDMAType>(
                    new PhysLicMajorTierCriteria(WcdmaID, "2", null),
                    false,
                    0,
                    WCDMAType.Hsdpa),

                new PhysToLogicalLicMapInfoOption<WCDMAType>(
                    new PhysLicMajorTierCriteria(WcdmaID, "3", null),
                    false,
                    0,
                    WCDMAType.Hspap),

                new PhysToLogicalLicMapInfoOption<WCDMAType>(
                    new PhysLicMajorTierCriteria(WcdmaID, "X", null),
                    false,
                    0,
                    WCDMAType.Hsupa),

                new PhysToLogicalLicMapInfoEnhLevel<WCDMAType>(
                    new PhysLicEnhancementLevelCriteria(WcdmaID, 1),
                    false, 0,
                    WCDMAType.EnhYam,
                    FwRev.XA10),

                new PhysToLogicalLicMapInfoEnhLevel<WCDMAType>(
                    new PhysLicEnhancementLevelCriteria(WcdmaID, 2),
                    false, 0,
                    WCDMAType.EnhHsdpaTau,
                    FwRev.XA11),

                new PhysToLogicalLicMapInfoEnhLevel<WCDMAType>(
                    new PhysLicEnhancementLevelCriteria(WcdmaID, 3),
                    false, 0,
                    WCDMAType.EnhY21Am,
                    FwRev.XA13),

                new PhysToLogicalLicMapInfoEnhLevel<WCDMAType>(
                    new PhysLicEnhancementLevelCriteria(WcdmaID, 4),
                    false, 0,
                    WCDMAType.EnhY23Am,
                    FwRev.XA14),

                new PhysToLogicalLicMapInfoEnhLevel<WCDMAType>(
                    new PhysLicEnhancementLevelCriteria(WcdmaID, 5),
                    false, 0,
                    WCDMAType.EnhY23Am_Revised,
                    FwRev.XA14_5),

                new PhysToLogicalLicMapInfoOption<WCDMAType>(
                    new PhysLicenseEosCriteria(WcdmaID, FwRev.XA_VESD.FeatureContentDate, null, null),
                    false, 0,
                    GetCustomerFeatures(FwRev.XA_VESD)),

                new PhysToLogicalLicMapInfoOption<WCDMAType>(
                    new PhysLicTrialCriteria(WcdmaID, null, "TRL"),
                    false, 0,
                    GetCustomerFeatures()),

                new PhysToLogicalLicMapInfoOption<WCDMAType>(
                    new PhysLicBetaCriteria(WcdmaID, null, "BETA"),
                    false, 0,
                    GetBetaFeatures())
            };

            // A new array is built on every call.
            return wcdmaMapArray;
        }
    }

    /// <summary>
    /// Evaluator for WCDMA license.
    /// </summary>
    public class WCDMAEvaluator : LogLicFlagMapEvaluatorWithBaseFeature<WCDMAType, WCDMAProperty>
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="property">The property to evaluate.</param>
        public WCDMAEvaluator(WCDMAProperty property)
            : base(property, WCDMAType.Wcdma)
        {
            // no additional base features.
        }

        /// <inheritdoc />
        override protected void ApplyDependencies(SortedDictionary<PhysicalLicenseKey, LicenseEvalEntry> licenses)
        {
            // The base class's dependency handling runs first, so the HSDPA check below sees the
            // entries as it left them.
            base.ApplyDependencies(licenses);

            // In order to enable a HSPA+ feature, HSDPA functionality must be licensed as well.

            bool hsdpaLicensed = false;
            // Only entries still marked OK count here; an HSDPA bit on an entry that is already
            // disabled does not satisfy the requirement.
            foreach (LicenseEvalEntry entry in licenses.Values)
            {
                if (entry.OK && LogLicProperty.IsSet(entry.Value, WCDMAType.Hsdpa))
                    hsdpaLicensed = true;
            }

            // When any valid entry carries HSDPA, every entry is left untouched, including entries
            // that hold HSPA+.
            if (!hsdpaLicensed)
            {
                foreach (LicenseEvalEntry entry in licenses.Values)
                {
                    // An entry granting exactly Hspap would have nothing left after clearing, so
                    // it is marked not OK instead. Entries combining Hspap with other flags take
                    // the branch below, which keeps the others, so Wcdma|Hspap becomes Wcdma.
                    if (entry.Value == WCDMAType.Hspap)
                    {
                        // No HSDPA, so the device should not claim HSPA+ capability
                        entry.OK = false;

                        // Trace output only appears when the debug switch enables info messages
                        // and has no effect on the evaluation.
                        if (LogicalLicenseBase.DebugSwitch.TraceInfo)
                            System.Diagnostics.Trace.WriteLine(String.Format("HSDPA functionality not licensed, disabling: {0}", entry), DebugCategory);
                    }
                    else if (LogLicProperty.IsSet(entry.Value, WCDMAType.Hspap))
                    {
                        // No HSDPA, so the device should not claim HSPA+ capability
                        entry.Value = LogLicProperty.ClearFlag(entry.Value, WCDMAType.Hspap);

                        if (LogicalLicenseBase.DebugSwitch.TraceInfo)
                            System.Diagnostics.Trace.WriteLine(String.Format("HSDPA functionality not licensed, disabling HSPAPlus, leaving: {0}", entry), DebugCategory);
                    }
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// This class defines the logical license behavior of the W-CDMA option.
    /// </summary>
    public class WCDMA : LogicalLicenseBase
    {
        /// <summary>
        /// Shared with WCDMAProperty's criteria table; internal so that table can refer to it as a
        /// constant.
        /// </summary>
        internal const string Id9073 = "9073";

        /// <summary>
        /// Titles for the three tiers GetDisplayFeature chooses between; the constructor sets
        /// defaults and may override them from the application's titles.
        /// </summary>
        string m_wcdmaDisplayFeature;
        string m_hsdpaDisplayFeature;
        string m_hspaPlusDisplayFeature;

        // Store typed property to get at the IsLicensed functions without having to typecast.
        private WCDMAProperty _wcdmaProperty;

        /// <summary>
        /// This constructor sets up this logical license.
        /// </summary>
        public WCDMA()
        {
            // Feature also serves as the fallback display text when none of the three tiers is
            // licensed.
            Feature = "WCDMA";
            State = false;
            DisplayFeature = Feature;

            AddApplicationId(Id9073, "A", null);
            // Starts as a copy of DisplayFeature, so the plain W-CDMA title is "WCDMA" unless the
            // application supplies titles.
            m_wcdmaDisplayFeature = DisplayFeature;
            m_hsdpaDisplayFeature = "W-CDMA;w/ HSPA";
            m_hspaPlusDisplayFeature = "W-CDMA;w/ HSPA+";

			// The resource manager, message service and license handler are taken from the
			// instrument's services when the license is constructed.
			ISAResourceManagerFactory rmFactory = InstrumentServiceProvider.GetService<ISAResourceManagerFactory>();
			m_resourceManager = rmFactory.GetResourceManager("common");
			m_messageService = InstrumentServiceProvider.GetService<IMessageService>();
			IApplicationFinder appFinder = InstrumentServiceProvider.GetService<IApplicationFinder>();
			m_licenseHandler = LicenseHandlerInterfaces.LicenseHandlerHelper.GetLicenseHandler();
            // If the application info or its title string is null, all three defaults remain.
            IApplicationInfo appInfo = appFinder.GetApplicationInfo("WCDMA");
            string[] titles;
            if ((appInfo != null) && (appInfo.Titles != null))
            {
                // Only two or three comma-separated titles are used. "X,Y" replaces the WCDMA and
                // HSDPA titles and keeps the HSPA+ default, while "X,Y,Z" replaces all three. A
                // single title, or four or more, leaves every default in place.
                titles = appInfo.Titles.Split(',');
                if (titles.Length == 2)
                {
                    m_wcdmaDisplayFeature = titles[0];
                    m_hsdpaDisplayFeature = titles[1];
                }
                // If it is 3, also populate HSPA+ display feature
                else if (titles.Length == 3)
                {
                    m_wcdmaDisplayFeature = titles[0];
                    m_hsdpaDisplayFeature = titles[1];
                    m_hspaPlusDisplayFeature = titles[2];
                }
            }
        }

        /// <inheritdoc />
        override protected string GetDisplayFeature()
        {
            // Checked from the highest tier down, so an instrument licensed for both HSDPA and
            // HSPA+ shows the HSPA+ title. This relies on _wcdmaProperty, which is only assigned
            // in CreatePropertyAndEvaluator.
            if (_wcdmaProperty.IsLicensed(WCDMAType.Hspap))
                return m_hspaPlusDisplayFeature;
            else if (_wcdmaProperty.IsLicensed(WCDMAType.Hsdpa))
                return m_hsdpaDisplayFeature;
            else if (_wcdmaProperty.IsLicensed(WCDMAType.Wcdma))
                return m_wcdmaDisplayFeature;
            else
                return Feature;
        }

        /// <inheritdoc />
        protected override void CreatePropertyAndEvaluator(out ILogicalLicensePropertyBase property, out LogicalLicenseEvaluatorBase evaluator)
        {
            // The property is named after the runtime type, which is "WCDMA" unless a subclass is
            // instantiated.
            _wcdmaProperty = new WCDMAProperty(this.GetType().Name);
            property = _wcdmaProperty;
            // The evaluator receives the same property instance that is returned, so its flag
            // tests match the ones GetDisplayFeature uses.
            evaluator = new WCDMAEvaluator(_wcdmaProperty);
        }
    }
}
