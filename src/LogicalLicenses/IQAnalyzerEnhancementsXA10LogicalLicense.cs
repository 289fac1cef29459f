/*
 * Declares the LicenseIQAEnhancementsXA10 logical license with the text "IQ Analyzer Enhancements
 * XA10", passing 6 to its base.
 */
using Agilent.SA.LogicalLicenseInterfaces;

namespace Agilent.SA.LogicalLicenses
{
    public class IQAnalyzerEnhancementsXA10LogicalLicense : RevenueRecognitionLicenseN9060ABase
    {
        public IQAnalyzerEnhancementsXA10LogicalLicense() : base("LicenseIQAEnhancementsXA10", "IQ Analyzer Enhancements XA10", 6)
        {}    
    }
}
