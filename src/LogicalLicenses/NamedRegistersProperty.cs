/*
 * Works out how many save/recall registers the licenses allow. Each license key yields one preset
 * count set chosen by its enhancement level. UpdateValue merges such values into Value through
 * UpdateWithMaximums, and ResetValue rebuilds Value from the default.
 */
using Agilent.SA.LicenseCommonInterfaces;
using Agilent.SA.PhysicalLicenseInterfaces;
using Agilent.SA.LogicalLicenseInterfaces;
using System;

namespace Agilent.SA.LogicalLicenses
{
    public class NamedRegistersProperty : LogicalLicensePropertyBase<LicensedRegisterCountInfo>
    {
        // level 9 license: 16 registers for States, 16 registers for traces
        private LicensedRegisterCountInfo state16Trace16 = new LicensedRegisterCountInfo(16, 16);

        /// <summary>
        /// Granted at or above the required option level but below 9: 16 state registers and no
        /// trace registers.
        /// </summary>
        private LicensedRegisterCountInfo state16Trace0 = new LicensedRegisterCountInfo(16, 0);

        // this covers unlimited, essential, "manageage" license
        private LicensedRegisterCountInfo highest 
            = new LicensedRegisterCountInfo(128, 16, 16, 16, 16, 16);

        public NamedRegistersProperty(string logLicName, int requiredOptLevel, 
            Func<IPhysicalLicenseInfo, bool> isUnlimitedEssentialFwLicense) 
            : base(logLicName, new LicensedRegisterCountInfo())
        {
            _requiredOptionLevel = requiredOptLevel;
            this.IsUnlimitedEssentialFwLicense = isUnlimitedEssentialFwLicense;
        }

        public override LicensedRegisterCountInfo Value { get; protected set; }

        /// <summary>
        /// Builds a separate instance from the default's six counts instead of assigning
        /// DefaultValue, so merges into Value do not act on the default object.
        /// </summary>
        protected override void ResetValue()
        {
            Value = new LicensedRegisterCountInfo(DefaultValue.StateRegisterCount, DefaultValue.StateRegisterGuiCount,
                DefaultValue.StateNamedRegisterCount,
                DefaultValue.TraceRegisterCount, DefaultValue.TraceRegisterGuiCount,
                DefaultValue.TraceNamedRegisterCount);
        }

        protected override bool UpdateValue(LicensedRegisterCountInfo other)
        {
            return Value.UpdateWithMaximums(other);
        }

        public override LicensedRegisterCountInfo CopyValue(LicensedRegisterCountInfo value)
        {
            return new LicensedRegisterCountInfo(value.StateRegisterCount, value.StateRegisterGuiCount,
                value.StateNamedRegisterCount, 
                value.TraceRegisterCount, value.TraceRegisterGuiCount, value.TraceNamedRegisterCount);
        }

        protected override LicensedRegisterCountInfo DetermineLicenseKeyValue(PhysicalLicenseKey licenseKey)
        {
            LicensedRegisterCountInfo result = new LicensedRegisterCountInfo();

            var physicalLicenseInfo = LicenseHandler.GetPhysicalLicenseInfo(licenseKey);
            // Checked highest first. Level int.MaxValue or an unlimited-essential license gets
            // highest: 128 state registers, in the argument order ResetValue uses, and 16 for
            // every other count. Level 9 or more gets 16 state and 16 trace, a level at or above
            // the required one gets 16 state only, and anything lower keeps the empty result. For
            // example, with required level 7, level 8 yields 16/0 and level 6 yields nothing.
            if (physicalLicenseInfo.EnhancementLevel == int.MaxValue ||
                IsUnlimitedEssentialFwLicense(physicalLicenseInfo))
            {
                result.UpdateWithMaximums(highest);
            }
            else if (physicalLicenseInfo.EnhancementLevel >= 9)
            {
                result.UpdateWithMaximums(state16Trace16);
            }
            else if (physicalLicenseInfo.EnhancementLevel >= _requiredOptionLevel)
            {
                result.UpdateWithMaximums(state16Trace0);
            }

            return result;
        }

        private int _requiredOptionLevel;
        private Func<IPhysicalLicenseInfo, bool> IsUnlimitedEssentialFwLicense;
    }
}
