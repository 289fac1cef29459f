/*
 * Declares the ACP18Carriers logical license with the text "ACP 18 Carriers", passing 5 to its
 * base.
 */
using Agilent.SA.LogicalLicenseInterfaces;

namespace Agilent.SA.LogicalLicenses
{
    public class Acp18CarriersLogicalLicense : RevenueRecognitionLicenseN9060ABase
    {
        public Acp18CarriersLogicalLicense() : base("ACP18Carriers", "ACP 18 Carriers", 5)
        {}    
    }
}
