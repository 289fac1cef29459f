/*
 * Declares the LicenseLegacyAverageHold logical license with the text "Legacy Compatibility
 * Average/Hold", passing 7 to its base.
 */
using Agilent.SA.LogicalLicenseInterfaces;

namespace Agilent.SA.LogicalLicenses
{
    public class LegacyAverageHoldCompLogicalLicense : RevenueRecognitionLicenseN9060ABase
    {
        public LegacyAverageHoldCompLogicalLicense() : base("LicenseLegacyAverageHold", "Legacy Compatibility Average/Hold", 7)
        {}    
    }
}
