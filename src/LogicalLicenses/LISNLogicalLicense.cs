/*
 * Declares a simple hardware logical license built from "LSN" and "LISNLicense".
 */
namespace Agilent.SA.LogicalLicenses
{
    public class LISNLogicalLicense : SimpleHwLogicalLicense
    {
        public LISNLogicalLicense() : base("LSN", "LISNLicense")
        {}
    }
}
