/*
 * Defines the Bluetooth logical license. The constructor registers application IDs 6161 and 9081
 * at generation A, wires up the shared services and then loads the display feature.
 * CreatePropertyAndEvaluator pairs one BluetoothProperty with a generic flag-map evaluator that is
 * given BluetoothType.Bluetooth as its base feature.
 */
using Agilent.SA.Common;
using Agilent.SA.InstInterfaces;
using Agilent.SA.LicenseCommonInterfaces;
using Agilent.SA.LicenseHandlerInterfaces;
using Agilent.SA.LogicalLicenseInterfaces;
using Agilent.SA.PhysicalLicenseInterfaces;
using Agilent.SA.ResourceMgr;

namespace Agilent.SA.LogicalLicenses
{
    public class Bluetooth : LogicalLicenseBase
    {
        internal const string Id9081 = "9081";
        internal const string Id6161 = "6161";

        public Bluetooth()
            : base()
        {
            Feature = "Bluetooth";
            DisplayFeature = Feature;

            // Both IDs are registered at generation A under the single Bluetooth feature.
            AddApplicationId(Id6161, "A");
            AddApplicationId(Id9081, "A");

            ISAResourceManagerFactory resourceMgrFactory = InstrumentServiceProvider.GetService<ISAResourceManagerFactory>();
            m_resourceManager = resourceMgrFactory.GetResourceManager("common");
            m_messageService = InstrumentServiceProvider.GetService<IMessageService>();
            m_licenseHandler = LicenseHandlerHelper.GetLicenseHandler();

            // Runs last, after the resource manager, message service and license handler fields
            // have been assigned.
            LoadDisplayFeature();
        }

        #region LogicalLicenseBase Members

        protected override void CreatePropertyAndEvaluator(out ILogicalLicensePropertyBase property, out LogicalLicenseEvaluatorBase evaluator)
        {
            BluetoothProperty bluetoothProperty = new BluetoothProperty(GetType().Name);
            property = bluetoothProperty;

            // The evaluator wraps the same BluetoothProperty instance returned through property,
            // so both outputs share one object.
            evaluator = new LogLicFlagMapEvaluatorWithBaseFeature<BluetoothType, BluetoothProperty>(
                bluetoothProperty, BluetoothType.Bluetooth);
        }

        #endregion
    }
}
