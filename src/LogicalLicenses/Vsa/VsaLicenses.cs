/*
 * Value type caching the outcome of one LicenseBase probe: whether it was authorized, its numeric
 * level and three option flags. Empty gives the unauthorized, all-off state that the evaluators
 * start from and keep when a probe is skipped or fails.
 */
#undef DEBUG

using Agilent.SA.LicenseCommonInterfaces;
using Agilent.SA.PhysicalLicenseInterfaces;

namespace Agilent.SA.LogicalLicenses.Vsa
{
    public struct VsaLicenses
    {
        public bool IsAuthorized;
        public int Level;
        public bool IsOptHardware;
        public bool IsOptDigDemodWlan;
        public bool IsOptDigDemod;

        public static VsaLicenses Empty()
        {
            VsaLicenses lic;
            lic.IsAuthorized = false;
            lic.Level = 0;
            lic.IsOptHardware = false;
            lic.IsOptDigDemodWlan = false;
            lic.IsOptDigDemod = false;
            return lic;
        }
    }
}
