/*
 * Declares the AmpCorLicense logical license, "Amplitude Corrections", passing 3 to its base.
 */
using Agilent.SA.LicenseCommonInterfaces;
using Agilent.SA.LogicalLicenseInterfaces;

namespace Agilent.SA.LogicalLicenses
{
    public class AmpCorLogicalLicense : RevenueRecognitionLicenseN9060ABase
    {
        public AmpCorLogicalLicense() : base("AmpCorLicense", "Amplitude Corrections", 3)
        {
            // Also registers AUS, grouped by GroupByEnum's zero value.
            AddId("AUS", default(GroupByEnum));
        }
    }
}
