/*
 * Evaluates GP VSA license keys into the shared GpVsaLicensesProperty. It also adds entitlements
 * from a LicenseBase probe that runs once at construction, is cached in m_vsaLic and is merged
 * under the "Glacier" source on each evaluation. A license counts as available only when the
 * merged property has a level other than None and the hardware flag. The reported max version is
 * raised to at least the property's version.
 */
using System;
using System.Collections.Generic;
using Agilent.SA.LicenseCommonInterfaces;
using Agilent.SA.PhysicalLicenseInterfaces;
using Agilent.SA.LogicalLicenseInterfaces;
using Agilent.SA.LogicalLicenses;
using Agilent.Vsa.Licensing;
using Xsa;
using Xsa.InstConfiguration;

namespace Agilent.SA.LogicalLicenses.Vsa
{
    public class GpVsaLicensesEvaluator : LogicalLicenseEvaluator<GpVsaLicenses, GpVsaLicensesProperty>
    {
        private VsaLicenses m_vsaLic = VsaLicenses.Empty();

        public GpVsaLicensesEvaluator(GpVsaLicensesProperty property)
            : base(property)
        {
            InitGlacierLicenses();
        }

        public override LogLicEvalResult EvaluateLicenses(IEnumerable<PhysicalLicenseKey> licenseKeys)
        {
            var evalResult = base.EvaluateLicenses(licenseKeys);
            // Because || short-circuits, the cached probe result is not merged on a pass where the
            // base evaluation already reported a change.
            bool propertyChanged = evalResult.PropertyChanged || AddGlacierLicenses();
            // Both a level and hardware are required, so a Lite level with IsHardware off reports
            // no license even if the base evaluation found keys.
            bool anyLic = LogLicProperty.Value.Level != GpVsaLicenseLevel.None &&
                LogLicProperty.Value.IsHardware;
            PhysicalLicenseVersion desiredMaxVersion = new PhysicalLicenseVersion(LogLicProperty.Value.Version);
            var maxVersion = evalResult.MaxVersion.CompareTo(desiredMaxVersion) >= 0 ? evalResult.MaxVersion : desiredMaxVersion;
            return new LogLicEvalResult(propertyChanged, anyLic, evalResult.PreferredLicense, maxVersion);
        }

        private void InitGlacierLicenses()
        {
            string regValue;
            // The probe runs unless the IgnoreGlacierLicense registry value is exactly "true",
            // compared case-sensitively.
            if (RegHelper.TryGetKeyValue<string>(RegistryKeys.ApplicationRegKey, "IgnoreGlacierLicense", out regValue)
                && regValue.Equals("true"))
                return;

            LicenseBase licBase = LicenseBase.NewLicense();

            try
            {
                try
                {
                    licBase.Initialize(new LicParm89600(), null);
                    licBase.InitializeLicense();
                }
                catch
                {
                    // Ignore errors.
                }
                // Only an authorized probe fills m_vsaLic. Otherwise it stays Empty, and
                // AddGlacierLicenses returns false every time.
                if (!licBase.Authorized)
                    return;

                m_vsaLic.IsAuthorized = true;
                m_vsaLic.Level = licBase.Level;
                m_vsaLic.IsOptHardware = licBase.OptionAnyOn(0);
                m_vsaLic.IsOptDigDemodWlan = licBase.OptionAnyOn(5);
                m_vsaLic.IsOptDigDemod = licBase.OptionAnyOn(1);
            }
            finally
            {
                // Close runs on every path after NewLicense, including the early return for an
                // unauthorized probe.
                if (licBase != null)
                    licBase.Close();
            }
        }

        private bool AddGlacierLicenses()
        {
            GpVsaLicenses vsaValues = GpVsaLicenses.Empty();
            if (!m_vsaLic.IsAuthorized)
                return false;
            // vsaValues comes from Empty with level None, so the merged level becomes Lite. The
            // probe's numeric level becomes the version, so a level of 3 gives "3.000".
            if (vsaValues.Level == GpVsaLicenseLevel.None)
                vsaValues.Level = GpVsaLicenseLevel.Lite;
            vsaValues.Version = string.Format("{0:F3}", m_vsaLic.Level);
            // The hardware option turns on both IsHardware and IsBbiq.
            if (m_vsaLic.IsOptHardware)
            {
                vsaValues.IsHardware = true;
                vsaValues.IsBbiq = true;
            }
            if (m_vsaLic.IsOptDigDemodWlan)
                vsaValues.IsWlan = true;
            if (m_vsaLic.IsOptDigDemod)
                vsaValues.IsDigDemod = true;
            // The returned flag tells EvaluateLicenses whether this merge changed the property.
            return LogLicProperty.Update("Glacier", vsaValues);
        }
    }
}
