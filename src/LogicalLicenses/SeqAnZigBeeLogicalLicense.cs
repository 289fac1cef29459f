/*
 * Declares the ZigBee Sequence Analyzer add-on, which requires tier "3" on tiered 9065 licenses
 * and otherwise firmware of at least XM_Beagle2_6.
 */
using Agilent.SA.PhysicalLicenseInterfaces;



namespace Agilent.SA.LogicalLicenses
{
    public class SeqAnZigBeeLogicalLicense : SeqAnCheckCapabilityLogLicBase
    {
        public SeqAnZigBeeLogicalLicense()
            : base(tier:"3", initialNPI: FwRev.XM_Beagle2_6)
        {
            Feature = "LicenseSeqAnZigBeeMeas";
            DisplayFeature = "Extend Sequencer Analyzer to do ZigBee measurement";
        }
    }
}
