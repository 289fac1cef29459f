/*
 * Declares the LicenseNamedRegisters logical license, passing 7 to its base, and swaps in a
 * register-count property with a matching evaluator.
 */
using Agilent.SA.PhysicalLicenseInterfaces;
using Agilent.SA.LogicalLicenseInterfaces;

namespace Agilent.SA.LogicalLicenses
{
    public class NamedRegistersLogicalLicense : RevenueRecognitionLicenseN9060ABase
    {
        private const string DefaultDesription = "Named Save/Recall Registers";

        public NamedRegistersLogicalLicense() : 
            base("LicenseNamedRegisters", DefaultDesription, 7)
        { }

        protected override void CreatePropertyAndEvaluator(out ILogicalLicensePropertyBase property,
            out LogicalLicenseEvaluatorBase evaluator)
        {
            // Hands over the base's required option level and unlimited-essential check, which the
            // property uses to pick each key's register counts.
            var namedRegistersProperty = new NamedRegistersProperty(GetType().Name, m_requiredOptionLevel,
                IsUnlimitedEssentialFwLicense);
            property = namedRegistersProperty;
            evaluator = new LogicalLicenseEvaluator<LicensedRegisterCountInfo, NamedRegistersProperty>(namedRegistersProperty);
        }
    }
}
