/*
 * Declares the Z-Wave Sequence Analyzer add-on, which requires tier "4" on tiered 9065 licenses
 * and otherwise firmware of at least XM_Beagle2_6.
 */
using Agilent.SA.PhysicalLicenseInterfaces;



namespace Agilent.SA.LogicalLicenses
{
    public class SeqAnZWaveLogicalLicense : SeqAnCheckCapabilityLogLicBase
    {
        public SeqAnZWaveLogicalLicense()
            : base(tier:"4", initialNPI: FwRev.XM_Beagle2_6)
        {
            Feature = "LicenseSeqAnZWaveMeas";
            DisplayFeature = "Extend Sequencer Analyzer to do Z-Wave measurement";
        }
    }
}
