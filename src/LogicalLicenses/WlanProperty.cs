/*
 * Maps the physical licenses of option "9077" onto WLANType flags and strips features whose
 * prerequisites are not licensed. WlanProperty provides the bitwise helpers and a criteria table.
 * In that table, each major tier grants one standard, enhancement levels 1 and 2 grant enhancement
 * flags, and end-of-support, trial and beta licenses grant feature sets. WlanEvaluator scans all
 * entries once to record which features and dependent groups appear, then applies its rules in a
 * fixed order so that a rule that clears features updates the flags later rules test.
 * DisableDependentLicenses does the clearing: it removes a group's bits from valid entries and
 * disables any entry left with no features.
 */
using System;
using System.Collections.Generic;
using Agilent.SA.LicenseCommonInterfaces;
using Agilent.SA.PhysicalLicenseInterfaces;
using Agilent.SA.LogicalLicenseInterfaces;

namespace Agilent.SA.LogicalLicenses
{
    #region Property and Evaluator

    /// <summary>
    /// Property for WLAN license.  Defines physical to logical license mappings.
    /// </summary>
    public class WlanProperty : LogicalLicenseFlagsMapProperty<WLANType>
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="logLicName">Name of this property.</param>
        public WlanProperty(string logLicName)
            : base (logLicName, WLANType.None)
        {
        }

        /// <inheritdoc />
        override public WLANType ClearFlag(WLANType value, WLANType mask)
        {
            // Removes all mask bits at once; DisableDependentLicenses passes whole dependent
            // groups here.
            return (value & ~mask);
        }

        /// <inheritdoc />
        override public WLANType CombineValues(WLANType value1, WLANType value2)
        {
            return (value1 | value2);
        }

        /// <inheritdoc />
        override public bool IsSet(WLANType value, WLANType mask)
        {
            return ((value & mask) == mask);
        }

        /// <inheritdoc />
        override protected PhysToLogicalLicMapInfo<WLANType>[] CreatePhysToLogicalLicenseMapInfos()
        {
            // Every criterion below is keyed by this option id.
            const string WlanID = LogicalLicenses.WLAN.Id9077;

            // Each major-tier entry grants one standard, for example tier "5" grants ABG and "M"
            // grants AX. The enhancement entries pass null where the WCDMA table passes a firmware
            // revision.
            PhysToLogicalLicMapInfo<WLANType>[] wlanMapArray = new PhysToLogicalLicMapInfo<WLANType>[]
            {
                new PhysToLogicalLicMapInfoOption<WLANType>(
                    new PhysLicMajorTierCriteria(WlanID, "2", null),
                    false,
                    0,
                    WLANType.A),

                new PhysToLogicalLicMapInfoOption<WLANType>(
                    new PhysLicMajorTierCriteria(WlanID, "3", null),
                    false,
                    0,
                    WLANType.B),

                new PhysToLogicalLicMapInfoOption<WLANType>(
                    new PhysLicMajorTierCriteria(WlanID, "4", null),
                    false,
                    0,
                    WLANType.G),

                new PhysToLogicalLicMapInfoOption<WLANType>(
                    new PhysLicMajorTierCriteria(WlanID, "5", null),
                    false,
                    0,
                    WLANType.ABG),

                new PhysToLogicalLicMapInfoOption<WLANType>(
                    new PhysLicMajorTierCriteria(WlanID, "6", null),
                    false,
                    0,
                    WLANType.ModAC),

                new PhysToLogicalLicMapInfoOption<WLANType>(
                    new PhysLicMajorTierCriteria(WlanID, "7", null),
                    false,
                    0,
                    WLANType.N),
                
                new PhysToLogicalLicMapInfoOption<WLANType>(
                    new PhysLicMajorTierCriteria(WlanID, "8", null),
                    false,
                    0,
                    WLANType.AC),

                new PhysToLogicalLicMapInfoOption<WLANType>(
                    new PhysLicMajorTierCriteria(WlanID, "M", null),
                    false,
                    0,
                    WLANType.AX),

                new PhysToLogicalLicMapInfoOption<WLANType>(
                    new PhysLicMajorTierCriteria(WlanID, "Y", null),
                    false,
                    0,
                    WLANType.A11ag),

                new PhysToLogicalLicMapInfoOption<WLANType>(
                    new PhysLicMajorTierCriteria(WlanID, "K", null),
                    false,
                    0,
                    WLANType.A11p),

                new PhysToLogicalLicMapInfoOption<WLANType>(
                    new PhysLicMajorTierCriteria(WlanID, "W", null),
                    false,
                    0,
                    WLANType.A12ag),

                new PhysToLogicalLicMapInfoOption<WLANType>(
                    new PhysLicMajorTierCriteria(WlanID, "V", null),
                    false,
                    0,
                    WLANType.A12p),

                new PhysToLogicalLicMapInfoOption<WLANType>(
                    new PhysLicMajorTierCriteria(WlanID, "H", null),
                    false,
                    0,
                    WLANType._11mc),

                new PhysToLogicalLicMapInfoEnhLevel<WLANType>(
                    new PhysLicEnhancementLevelCriteria(WlanID, 1),
                    false, 0,
                    WLANType.EnhY11ag,
                    null),

                new PhysToLogicalLicMapInfoEnhLevel<WLANType>(
                    new PhysLicEnhancementLevelCriteria(WlanID, 2),
                    false, 0,
                    WLANType.EnhY21ag,
                    null),

                new PhysToLogicalLicMapInfoOption<WLANType>(
                    new PhysLicenseEosCriteria(WlanID, FwRev.XA_VESD.FeatureContentDate, null, null),
                    false, 0,
                    GetCustomerFeatures(FwRev.XA_VESD)),

                new PhysToLogicalLicMapInfoOption<WLANType>(
                    new PhysLicTrialCriteria(WlanID, null, "TRL"),
                    false, 0,
                    GetCustomerFeatures()),

                new PhysToLogicalLicMapInfoOption<WLANType>(
                    new PhysLicBetaCriteria(WlanID, null, "BETA"),
                    false, 0,
                    GetBetaFeatures())
            };

            // A new array is built on every call.
            return wlanMapArray;
        }
    }

    /// <summary>
    /// Evaluator for WLAN license.
    /// </summary>
    public class WlanEvaluator : LogicalLicenseEvaluator<WLANType, WlanProperty>
    {
        /// <summary>
        /// An entry with any of these four bits counts as holding a base feature, which the
        /// enhancement flags require.
        /// </summary>
        const WLANType All_BaseFeatures = WLANType.A | WLANType.ModAC | WLANType.N | WLANType.AC;
        /// <summary>
        /// The group cleared when the rule that requires G is applied.
        /// </summary>
        const WLANType DependsOnAc = WLANType.ABG | WLANType.A11ag | WLANType.A12ag | WLANType._11mc | WLANType.A12p;
        /// <summary>
        /// Features removed when B is missing; B itself is not in this group.
        /// </summary>
        const WLANType DependsOnN = WLANType.G | WLANType.ABG | WLANType.A11ag | WLANType.A11p | WLANType.A12ag |
                                   WLANType._11mc | WLANType.A12p;
        /// <summary>
        /// Features removed when A is missing; this group contains every member of DependsOnN.
        /// </summary>
        const WLANType DependsOnABG = WLANType.B | WLANType.G | WLANType.ABG | WLANType.A11ag | WLANType.A11p |
                                   WLANType.A12ag | WLANType._11mc | WLANType.A12p;
        /// <summary>
        /// AX is the only feature that requires AC.
        /// </summary>
        const WLANType DependsOnAx = WLANType.AX;
        /// <summary>
        /// The enhancement flags need at least one base feature in any entry.
        /// </summary>
        const WLANType DependsOnAnyBase = WLANType.EnhY11ag | WLANType.EnhY21ag;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="property">The property to evaluate.</param>
        public WlanEvaluator(WlanProperty property)
            : base(property)
        {
        }

        /// <inheritdoc />
        override protected void ApplyDependencies(SortedDictionary<PhysicalLicenseKey, LicenseEvalEntry> licenses)
        {
            // The scan sets these flags from every entry, whether or not it is still OK. Some
            // flags record a single feature, and others record whether any member of a dependent
            // group appears.
            bool aTypeLicensed = false;
            bool bTypeLicensed = false;
            bool gTypeLicensed = false;
            bool acTypeLicensed = false;
            bool anyBaseLicensed = false;
            bool abgTypeLicensed = false;
            bool nTypeLicensed = false;
            bool modAcTypeLicensed = false;
            bool axTypeLicensed = false;
            bool dependsOnAnyBaseLicensed = false;

            // Features depend on a required feature: when features that depend on it
            // are licensed but the required feature is not, those features are disabled.
            foreach (LicenseEvalEntry entry in licenses.Values)
            {
                // IsSet tests the whole value, so one entry holding A|B marks both A and B as
                // licensed.
                if (LogLicProperty.IsSet(entry.Value, WLANType.A))
                    aTypeLicensed = true;

                if (LogLicProperty.IsSet(entry.Value, WLANType.B))
                    bTypeLicensed = true;

                if (LogLicProperty.IsSet(entry.Value, WLANType.G))
                    gTypeLicensed = true;

                if (LogLicProperty.IsSet(entry.Value, WLANType.AC))
                    acTypeLicensed = true;

                // AreAnySet needs just one bit of the group, unlike IsSet, which needs all of
                // them.
                if (AreAnySet(entry.Value, All_BaseFeatures))
                    anyBaseLicensed = true;

                if (AreAnySet(entry.Value, DependsOnABG))
                    abgTypeLicensed = true;

                if (AreAnySet(entry.Value, DependsOnN))
                    nTypeLicensed = true;

                if (AreAnySet(entry.Value, DependsOnAx))
                    axTypeLicensed = true;

                if (AreAnySet(entry.Value, DependsOnAnyBase))
                    dependsOnAnyBaseLicensed = true;
            }

            // If any A-dependent feature exists without A, the whole group is cleared. For
            // example, entries B and G alone are both disabled. The B and G flags are then reset,
            // and because DependsOnN lies inside DependsOnABG, its members are already gone and
            // the N flag is reset too.
            if (abgTypeLicensed && (!aTypeLicensed))
            {
                bTypeLicensed = false;
                gTypeLicensed = false;

                DisableDependentLicenses(licenses, WLANType.A, DependsOnABG);

                nTypeLicensed = false;
                modAcTypeLicensed = false;
            }

            // Here A is present but B is not. With entries A and G, G is removed and only A
            // remains.
            if (nTypeLicensed && (!bTypeLicensed))
            {
                gTypeLicensed = false;
                DisableDependentLicenses(licenses, WLANType.B, DependsOnN);
                modAcTypeLicensed = false;
            }

            if (modAcTypeLicensed && (!gTypeLicensed))
            {
                DisableDependentLicenses(licenses, WLANType.G, DependsOnAc);
            }

            // The AC flag cannot be changed by the earlier rules because AC belongs to neither of
            // their groups.
            if (axTypeLicensed && (!acTypeLicensed))
            {
                DisableDependentLicenses(licenses, WLANType.AC, DependsOnAx);
            }
            // The required feature passed here is the whole base group; it is used only in the
            // trace message.
            if (dependsOnAnyBaseLicensed && (!anyBaseLicensed))
            {
                DisableDependentLicenses(licenses, All_BaseFeatures, DependsOnAnyBase);
            }
        }

        /// <summary>
        /// Entries already marked not OK are skipped and keep their value. The requiredFeature
        /// argument only appears in trace output.
        /// </summary>
        private void DisableDependentLicenses(SortedDictionary<PhysicalLicenseKey, LicenseEvalEntry> licenses, WLANType requiredFeature, WLANType dependentFeatures)
        {
            foreach (LicenseEvalEntry entry in licenses.Values)
            {
                if (entry.OK)
                {
                    WLANType oldValue = entry.Value;
                    WLANType newValue = entry.Value;
                    // An entry holding none of the dependent bits keeps its value unchanged.
                    if (AreAnySet(entry.Value, dependentFeatures))
                        newValue = LogLicProperty.ClearFlag(entry.Value, dependentFeatures);   //Make it so the protocol is NOT licensed.

                    // The entry's value is left as it was and only OK is turned off. For example,
                    // entry B with group DependsOnABG clears to None and is disabled.
                    if (newValue == WLANType.None)
                    {
                        // If there are no features enabled, then disable this license completely
                        entry.OK = false;

                        if (LogicalLicenseBase.DebugSwitch.TraceInfo)
                            System.Diagnostics.Trace.WriteLine(String.Format("'{0}' not licensed, disabling: {1}", requiredFeature, entry), DebugCategory);
                    }
                    else if (newValue != entry.Value)
                    {
                        // If we removed features, change the returned value
                        entry.Value = newValue;

                        // The removed features are computed as old minus new; for example, old A|G
                        // with new value A reports G.
                        if (LogicalLicenseBase.DebugSwitch.TraceInfo)
                        {
                            // figure out which features we removed...
                            WLANType removedFeatures = (oldValue & ~entry.Value);

                            System.Diagnostics.Trace.WriteLine(String.Format("'{0}' not licensed, disabling {1} features '{2}', remaining enabled feature: {3}", requiredFeature, entry.PhysLicense.Key, removedFeatures, entry.Value), DebugCategory);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// True when value and mask share at least one bit; the cast only lets the masked result be
        /// compared with zero.
        /// </summary>
        private bool AreAnySet(WLANType value, WLANType mask)
        {
            return (((uint)(value & mask))!=0 ? true : false);
        }
    }
    #endregion
}
