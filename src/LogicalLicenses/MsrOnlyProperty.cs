/*
 * Maps MSR physical licenses onto MsrType flags for the flags-map property base, starting from
 * None. The three overrides give the base the bitwise rules for clearing, merging and testing
 * flags. CreatePhysToLogicalLicenseMapInfos supplies four criteria, all for the same application
 * id, each paired with the flags it grants.
 */
namespace Agilent.SA.LogicalLicenses
{
    public class MsrOnlyProperty : LogicalLicenseFlagsMapProperty<Agilent.SA.LogicalLicenseInterfaces.MsrType>
    {
        public MsrOnlyProperty(string logLicName) : base(logLicName, Agilent.SA.LogicalLicenseInterfaces.MsrType.None) { }

        #region abstract methods
        public override Agilent.SA.LogicalLicenseInterfaces.MsrType ClearFlag(Agilent.SA.LogicalLicenseInterfaces.MsrType value, Agilent.SA.LogicalLicenseInterfaces.MsrType mask)
        {
            // Removes only the bits in mask. For example, binary value 111 with mask 010 gives
            // 101.
            return value & ~mask;
        }

        public override Agilent.SA.LogicalLicenseInterfaces.MsrType CombineValues(Agilent.SA.LogicalLicenseInterfaces.MsrType value1, Agilent.SA.LogicalLicenseInterfaces.MsrType value2)
        {
            return value1 | value2;
        }

        public override bool IsSet(Agilent.SA.LogicalLicenseInterfaces.MsrType value, Agilent.SA.LogicalLicenseInterfaces.MsrType mask)
        {
            // True only when every bit of mask is present, so a mask of None always returns true.
            // For example, value 011 with mask 001 gives true, but with mask 101 it gives false.
            return ((value & mask) == mask);
        }

        protected override PhysToLogicalLicMapInfo<Agilent.SA.LogicalLicenseInterfaces.MsrType>[] CreatePhysToLogicalLicenseMapInfos()
        {
            // All four criteria share this application id; the pid is passed only to the
            // major-tier criterion.
            string appId = MsrLicense.Id9083;
            string pid = "1";

            // The first entry grants MsrType.Msr. The others grant the customer features for the
            // XA_VESD revision, judged by its feature content date, the customer features for the
            // trial tag TRL, and the beta features for the tag BETA.
            PhysToLogicalLicMapInfo<Agilent.SA.LogicalLicenseInterfaces.MsrType>[] physMapInfos = new PhysToLogicalLicMapInfo<Agilent.SA.LogicalLicenseInterfaces.MsrType>[]
            {
                new PhysToLogicalLicMapInfoOption<Agilent.SA.LogicalLicenseInterfaces.MsrType>(
                    new PhysLicMajorTierCriteria(appId, pid, null),
                     false, 0.0, Agilent.SA.LogicalLicenseInterfaces.MsrType.Msr),

                new PhysToLogicalLicMapInfoOption<Agilent.SA.LogicalLicenseInterfaces.MsrType>(
                    new PhysLicenseEosCriteria( appId, Agilent.SA.PhysicalLicenseInterfaces.FwRev.XA_VESD.FeatureContentDate),
                     false, 0.0, GetCustomerFeatures(Agilent.SA.PhysicalLicenseInterfaces.FwRev.XA_VESD)),

                new PhysToLogicalLicMapInfoOption<Agilent.SA.LogicalLicenseInterfaces.MsrType>(
                    new PhysLicTrialCriteria(appId, null, "TRL"),
                    false, 0.0, GetCustomerFeatures()),

                new PhysToLogicalLicMapInfoOption<Agilent.SA.LogicalLicenseInterfaces.MsrType>(
                    new PhysLicBetaCriteria(appId, null, "BETA"),
                     false, 0.0, GetBetaFeatures())

            };
            return physMapInfos;
        }
        #endregion abstract methods
    }
}
