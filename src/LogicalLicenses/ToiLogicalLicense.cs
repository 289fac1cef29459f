/*
 * Declares the ToiLicense logical license with the text "TOI", passing 4 to its base.
 */
using Agilent.SA.LogicalLicenseInterfaces;

namespace Agilent.SA.LogicalLicenses
{
    public class ToiLogicalLicense : RevenueRecognitionLicenseN9060ABase
    {
        public ToiLogicalLicense() : base("ToiLicense", "TOI", 4)
        {}    
    }
}
