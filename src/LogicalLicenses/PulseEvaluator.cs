/*
 * Evaluates Pulse licenses with the flag-map evaluator, passing PulseType.Pulse to the base as its
 * base feature.
 */
using Agilent.SA.LogicalLicenseInterfaces;

namespace Agilent.SA.LogicalLicenses
{
    public class PulseEvaluator : LogLicFlagMapEvaluatorWithBaseFeature<PulseType, PulseProperty>
    {
        public PulseEvaluator(PulseProperty property) : base(property, PulseType.Pulse) { }
    }
}
