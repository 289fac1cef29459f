/*
 * Declares the Switch MIMO Sequence Analyzer add-on, which requires tier "S" on tiered 9065
 * licenses and otherwise firmware of at least XM_Beagle2.
 */
using Agilent.SA.PhysicalLicenseInterfaces;



namespace Agilent.SA.LogicalLicenses
{
    public class SeqAnSwitchMimoLogicalLicense : SeqAnCheckCapabilityLogLicBase
    {
        public SeqAnSwitchMimoLogicalLicense()
            : base(tier:"S", initialNPI: FwRev.XM_Beagle2)
        {
            Feature = "LicenseSeqAnSwitchMimoMeas";
            DisplayFeature = "Extend Sequencer Analyzer to do Switch MIMO measurement";
        }
    }
}
