/*
 * Declares the HarmonicsLicense logical license with the text "Harmonics", passing 4 to its base.
 */
using Agilent.SA.LogicalLicenseInterfaces;

namespace Agilent.SA.LogicalLicenses
{
    public class HarmonicsLogicalLicense : RevenueRecognitionLicenseN9060ABase
    {
        public HarmonicsLogicalLicense() : base("HarmonicsLicense", "Harmonics", 4)
        {}    
    }
}
