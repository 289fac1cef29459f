/*
 * Maps physical Bluetooth licenses under two ids, 9081 and 6161, to BluetoothType flags, starting
 * from None. Each row pairs a license criterion with the flags it grants, and the flag-map base
 * merges, clears and tests those flags through the bitwise overrides below.
 */
using Agilent.SA.PhysicalLicenseInterfaces;
using Agilent.SA.LogicalLicenseInterfaces;


namespace Agilent.SA.LogicalLicenses
{
    public class BluetoothProperty : LogicalLicenseFlagsMapProperty<BluetoothType>
    {
        public BluetoothProperty(string logLicName) : base(logLicName, BluetoothType.None)
        {
        }

        public override BluetoothType ClearFlag(BluetoothType value, BluetoothType mask)
        {
            return (value & ~mask);
        }

        public override BluetoothType CombineValues(BluetoothType value1, BluetoothType value2)
        {
            // A bitwise OR, so flags from several matching rows add up; for example, tier 3 plus
            // enhancement level 1 yields BluetoothBR|BluetoothAutomation.
            return value1 | value2;
        }

        public override bool IsSet(BluetoothType value, BluetoothType mask)
        {
            // A multi-bit mask counts as set only if all of its bits are present, not just one of
            // them.
            return ((value & mask) == mask);
        }

        protected override PhysToLogicalLicMapInfo<BluetoothType>[] CreatePhysToLogicalLicenseMapInfos()
        {
            const string Id9081 = Bluetooth.Id9081;
            const string Id6161 = Bluetooth.Id6161;
            // The first seven rows cover 9081: tier 2 gives BluetoothLE, tier 3 BluetoothBR,
            // enhancement levels 1 and 2 add Automation and Creation, and the end-of-support,
            // trial and beta rows grant the customer or beta feature sets. The last four rows
            // cover 6161, which maps only tier 2 to BluetoothLE, plus its own end-of-support,
            // trial and beta rows. 6161 has no tier 3 or enhancement-level rows.
            var maps = new[]
            {
                new PhysToLogicalLicMapInfoOption<BluetoothType>(new PhysLicMajorTierCriteria(Id9081, "2"),false,0,BluetoothType.BluetoothLE), // Tier 2 = Bluetooth basic
                new PhysToLogicalLicMapInfoOption<BluetoothType>(new PhysLicMajorTierCriteria(Id9081, "3"),false,0,BluetoothType.BluetoothBR), // Tier 3 = Bluetooth BR/EDR 
                new PhysToLogicalLicMapInfoEnhLevel<BluetoothType>(new PhysLicEnhancementLevelCriteria(Id9081,1), false, 0, BluetoothType.BluetoothAutomation), 
                new PhysToLogicalLicMapInfoEnhLevel<BluetoothType>(new PhysLicEnhancementLevelCriteria(Id9081,2), false, 0, BluetoothType.BluetoothCreation), 
                new PhysToLogicalLicMapInfoOption<BluetoothType>(new PhysLicenseEosCriteria(Id9081, FwRev.XA_VESD.FeatureContentDate), false, 0, GetCustomerFeatures(FwRev.XA_VESD)), 
                new PhysToLogicalLicMapInfoOption<BluetoothType>(new PhysLicTrialCriteria(Id9081, null), false, 0, GetCustomerFeatures()), 
                new PhysToLogicalLicMapInfoOption<BluetoothType>(new PhysLicBetaCriteria(Id9081, null), false, 0, GetBetaFeatures()), 

                new PhysToLogicalLicMapInfoOption<BluetoothType>(new PhysLicMajorTierCriteria(Id6161, "2"),false,0,BluetoothType.BluetoothLE), 
                new PhysToLogicalLicMapInfoOption<BluetoothType>(new PhysLicenseEosCriteria(Id6161, FwRev.XA_VESD.FeatureContentDate), false, 0, GetCustomerFeatures(FwRev.XA_VESD)), 
                new PhysToLogicalLicMapInfoOption<BluetoothType>(new PhysLicTrialCriteria(Id6161, null), false, 0, GetCustomerFeatures()), 
                new PhysToLogicalLicMapInfoOption<BluetoothType>(new PhysLicBetaCriteria(Id6161, null), false, 0, GetBetaFeatures())
            };
            return maps;
        }
    }
}
