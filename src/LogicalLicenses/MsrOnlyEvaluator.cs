/*
 * Evaluator for the MSR flags alone; it adds nothing to the generic base evaluator.
 */
namespace Agilent.SA.LogicalLicenses
{
    public class MsrOnlyEvaluator : LogicalLicenseEvaluator<Agilent.SA.LogicalLicenseInterfaces.MsrType, MsrOnlyProperty>
    {
        public MsrOnlyEvaluator(MsrOnlyProperty property) : base(property) { }
    }
}
