using Agilent.SA.InstInterfaces;
using Agilent.SA.PhysicalLicenseInterfaces;
using Agilent.SA.LicenseTraceAttributes;
using Agilent.SA.LogicalLicenseInterfaces;

namespace Agilent.SA.LogicalLicenses.Vsa
{
    /// <summary>
    /// enumeration of the values to use when declaring a state.
    /// </summary>
    public enum GpVsaLicenseLevel
    {
        /// <summary>
        /// No state.
        /// </summary>
        None,

        /// <summary>
        /// Lite state.
        /// </summary>
        Lite,

        /// <summary>
        /// Full state.
        /// </summary>
        Full
    }
}
