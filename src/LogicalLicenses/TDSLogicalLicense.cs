/*
 * Declares a simple hardware logical license built from "TDS" and "TDSLicense".
 */
namespace Agilent.SA.LogicalLicenses
{
    public class TDSLogicalLicense : SimpleHwLogicalLicense
    {
        public TDSLogicalLicense() : base("TDS", "TDSLicense")
        {}
    }
}
