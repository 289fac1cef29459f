/*
 * Declares the LicenseZeroSpanDelayComp logical license with the text "Zero Span Delay
 * Compensation", passing 7 to its base.
 */
using Agilent.SA.LogicalLicenseInterfaces;

namespace Agilent.SA.LogicalLicenses
{
    public class ZeroSpanDelayCompLogicalLicense : RevenueRecognitionLicenseN9060ABase
    {
        public ZeroSpanDelayCompLogicalLicense() : base("LicenseZeroSpanDelayComp", "Zero Span Delay Compensation", 7)
        {}    
    }
}
