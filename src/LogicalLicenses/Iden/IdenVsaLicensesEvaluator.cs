/*
 * Evaluates IDEN license keys into the shared IdenVsaLicensesProperty and adds a second source
 * besides the physical keys. At construction it probes a LicenseBase initialized with LicParm89600
 * once and caches the outcome in m_vsaLic. It skips the probe when the property does not use
 * VSA-style licensing or when the IgnoreGlacierLicense registry value is "true". On each
 * EvaluateLicenses call, after the base evaluation, the cached outcome is merged into the property
 * under the "Glacier" source. ApplyDependencies disables every entry when none of them carries the
 * IDEN base.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Agilent.SA.LicenseCommonInterfaces;
using Agilent.SA.PhysicalLicenseInterfaces;
using Agilent.SA.LogicalLicenseInterfaces;
using Agilent.SA.LogicalLicenses;
using Agilent.SA.LogicalLicenses.Vsa;
using Agilent.Vsa.Licensing;
using Xsa;
using Xsa.InstConfiguration;

namespace Agilent.SA.LogicalLicenses.Iden
{
    public class IdenVsaLicensesEvaluator : LogicalLicenseEvaluator<IdenVsaLicenses, IdenVsaLicensesProperty>
    {
        private VsaLicenses m_vsaLic = VsaLicenses.Empty();

        public IdenVsaLicensesEvaluator(IdenVsaLicensesProperty property)
            : base(property)
        {
            InitGlacierLicenses();
        }

        public override LogLicEvalResult EvaluateLicenses(IEnumerable<PhysicalLicenseKey> licenseKeys)
        {
            var evalResult = base.EvaluateLicenses(licenseKeys);
            // Because || short-circuits, AddGlacierLicenses is not called on a pass where the base
            // evaluation already reported a change.
            bool propertyChanged = evalResult.PropertyChanged || AddGlacierLicenses();
            PhysicalLicenseVersion desiredMaxVersion = new PhysicalLicenseVersion(LogLicProperty.Value.Version);
            // The result reports the larger of the base max version and the property's version, so
            // a merged version raises MaxVersion even when no physical key carries it. For
            // example, a base of 1.000 and a property of 2.500 give 2.500.
            var maxVersion = evalResult.MaxVersion.CompareTo(desiredMaxVersion) >= 0 ? evalResult.MaxVersion : desiredMaxVersion;
            return new LogLicEvalResult(propertyChanged, evalResult.AnyLicenseAvailable, evalResult.PreferredLicense, maxVersion);
        }

        protected override void ApplyDependencies(SortedDictionary<PhysicalLicenseKey, LicenseEvalEntry> licenses)
        {
            bool hasBase = false;
            foreach (var entry in licenses.Values)
            {
                // A single entry with IsIden set keeps all entries enabled, and the loop stops at
                // the first one found.
                if (entry.Value.IsIden)
                {
                    hasBase = true;
                    break;
                }
            }
            //If base application has not been licensed, all associated application valus must be reset.
            if (!hasBase)
            {
                // Without a base entry, every entry, including optional ones, is marked not OK.
                foreach (var entry in licenses.Values)
                {
                    entry.OK = false;
                    if (LogicalLicenseBase.DebugSwitch.TraceInfo)
                        Trace.WriteLine(string.Format("Base functionality not licensed, disabling: {0}", entry), DebugCategory);
                }
            }
        }

        private void InitGlacierLicenses()
        {
            // Without VSA-style licensing, m_vsaLic stays Empty, so AddGlacierLicenses returns
            // false on every evaluation.
            if (!LogLicProperty.UseVsaStyleLicense)
                return;

            string regValue;
            // The comparison is case-sensitive, so only the exact string "true" skips the probe.
            if (RegHelper.TryGetKeyValue<string>(RegistryKeys.ApplicationRegKey, "IgnoreGlacierLicense", out regValue)
                && regValue.Equals("true"))
                return;

            LicenseBase licBase = LicenseBase.NewLicense();

            try
            {
                // Initialization errors are swallowed, and the outcome is judged only by the
                // Authorized check below.
                try
                {
                    licBase.Initialize(new LicParm89600(), null);
                    licBase.InitializeLicense();
                }
                catch
                {
                    // Ignore errors.
                }
                if (!licBase.Authorized)
                    return;

                m_vsaLic.IsAuthorized = true;
                m_vsaLic.Level = licBase.Level;
                m_vsaLic.IsOptHardware = licBase.OptionAnyOn(0);
            }
            finally
            {
                // Close runs on every path after NewLicense, including the early return when the
                // probe is not authorized.
                if (licBase != null)
                    licBase.Close();
            }
        }

        private bool AddGlacierLicenses()
        {
            IdenVsaLicenses vsaValues = IdenVsaLicenses.Empty();
            if (!m_vsaLic.IsAuthorized)
                return false;
            if (vsaValues.Level == IdenVsaLicenseLevel.None)
                vsaValues.Level = IdenVsaLicenseLevel.Lite;
            // The cached numeric level is stored as the version with three decimals, so a level of
            // 3 becomes "3.000".
            vsaValues.Version = string.Format("{0:F3}", m_vsaLic.Level);
            if (m_vsaLic.IsOptHardware)
                vsaValues.IsHardware = true;
            // Update reports whether the property changed from this source, and that flag becomes
            // propertyChanged.
            return LogLicProperty.Update("Glacier", vsaValues);
        }
    }
}
