using Agilent.SA.InstInterfaces;
using Agilent.SA.LogicalLicenseInterfaces;
using Agilent.SA.PhysicalLicenseInterfaces;
using Agilent.SA.LicenseTraceAttributes;

namespace Agilent.SA.LogicalLicenses.Iden
{
    /// <summary>
    /// enumeration of the values to use when declaring a state.
    /// </summary>
    public enum IdenVsaLicenseLevel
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
