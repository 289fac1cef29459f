/*
 * Maps physical licenses with base id "9084" onto ZigBeeType flags. ZigBeeProperty does this
 * through a table of criteria, each giving a flag set. The flags are combined with bitwise OR,
 * cleared with AND-NOT, and tested by requiring every bit of a mask. ZigBee registers the feature,
 * picks its display title and owns the shared property and evaluator. CheckType separately scans
 * the usable dependent keys with a parallel set of criteria and builds the same kind of flag value
 * from them.
 */
using Agilent.SA.LicenseCommonInterfaces;
using Agilent.SA.LogicalLicenseInterfaces;
using Agilent.SA.PhysicalLicenseInterfaces;
using System;

namespace Agilent.SA.LogicalLicenses
{
    public class ZigBeeProperty : LogicalLicenseFlagsMapProperty<ZigBeeType>
    {
        public ZigBeeProperty(string logLicName)
            : base(logLicName, ZigBeeType.LicNone)
        {
        }
        /// <summary>
        /// Removes the mask's bits and keeps the rest. Example: LicZigBee|LicZWave with mask
        /// LicZWave leaves LicZigBee.
        /// </summary>
        public override ZigBeeType ClearFlag(ZigBeeType value, ZigBeeType mask)
        {
            return value & ~mask;
        }
        public override ZigBeeType CombineValues(ZigBeeType value1, ZigBeeType value2)
        {
            return value1 | value2;
        }
        /// <summary>
        /// True only when every bit of the mask is set. LicZigBee alone tested against
        /// LicZigBee|LicZWave gives false.
        /// </summary>
        public override bool IsSet(ZigBeeType value, ZigBeeType mask)
        {
            return (value & mask) == mask;
        }
        /// <summary>
        /// Tier 1 grants LicZigBee and tier 2 grants LicZWave. End-of-support, trial and beta keys
        /// grant the feature sets that GetCustomerFeatures or GetBetaFeatures return for their
        /// firmware boundary.
        /// </summary>
        protected override PhysToLogicalLicMapInfo<ZigBeeType>[] CreatePhysToLogicalLicenseMapInfos()
        {
            const string ZigBeeBaseId = ZigBee.Id9084;

            PhysToLogicalLicMapInfo<ZigBeeType>[] mapInfo = new PhysToLogicalLicMapInfo<ZigBeeType>[]
            {
                // Normal License
                new PhysToLogicalLicMapInfoOption<ZigBeeType>(
                    new PhysLicMajorTierCriteria(ZigBeeBaseId, "1"),
                    false, 0,
                    ZigBeeType.LicZigBee),

                new PhysToLogicalLicMapInfoOption<ZigBeeType>(
                    new PhysLicMajorTierCriteria(ZigBeeBaseId, "2"),
                    false, 0,
                    ZigBeeType.LicZWave),

                // End-of-Support License
                new PhysToLogicalLicMapInfoOption<ZigBeeType>( // Matches an all-versions license with IFCD.
                    new PhysLicenseEosCriteria(ZigBeeBaseId, FwRev.XA_VESD.FeatureContentDate),
                    false, 0,
                    GetCustomerFeatures(FwRev.XA_VESD)), 

                // Trial License
                new PhysToLogicalLicMapInfoOption<ZigBeeType>(
                    new PhysLicTrialCriteria(ZigBeeBaseId, null, "TRL"),
                    false, 0,  // Prefer permanent over Trial licenses.
                    GetCustomerFeatures(null)), // no fwrev boundary

                // Beta License
                new PhysToLogicalLicMapInfoOption<ZigBeeType>(
                    new PhysLicBetaCriteria(ZigBeeBaseId, null, "BETA"),
                    false, 0,  // Prefer permanent over Beta licenses.
                    GetBetaFeatures(null)), // no fwrev boundary

            };
            return mapInfo;
        }
    }
    /// <summary>
    /// Adds nothing to the generic evaluator; it only fixes the type arguments.
    /// </summary>
    public class ZigBeeEvaluator : LogicalLicenseEvaluator<ZigBeeType, ZigBeeProperty>
    {
        public ZigBeeEvaluator(ZigBeeProperty property)
            : base(property)
        {
        }
    }
    public class ZigBee : LogicalLicenseBase
    {
        internal const string Id9084 = "9084";


        public ZigBee()
        {
            Feature = "ZigBee";
            // Shown as the default display title until application info supplies one.
            DisplayFeature = "Short Range Comms";
            AddApplicationId(ZigBee.Id9084, "A");

            InstInterfaces.ISAResourceManagerFactory factory = InstInterfaces.InstrumentServiceProvider.GetService<InstInterfaces.ISAResourceManagerFactory>();
            m_resourceManager = factory.GetResourceManager("common");

            m_messageService = InstInterfaces.InstrumentServiceProvider.GetService<InstInterfaces.IMessageService>();

            m_licenseHandler = LicenseHandlerInterfaces.LicenseHandlerHelper.GetLicenseHandler();

            // Get Hardwired license title
            m_zigBeeDisplayFeature = DisplayFeature;
            var appFinder = InstInterfaces.InstrumentServiceProvider.GetService<InstInterfaces.IApplicationFinder>();
            var appInfo = appFinder.GetApplicationInfo("ZigBee");
            // The title is replaced only when Titles holds exactly one comma-free term; "A,B"
            // keeps the default.
            if (appInfo != null && appInfo.Titles != null)
            {
                var terms = appInfo.Titles.Split(',');
                if (terms.Length == 1)
                {
                    m_zigBeeDisplayFeature = terms[0];
                }
            }
        }

        private string m_zigBeeDisplayFeature;
        private ZigBeeProperty _zigBeeProperty;

        /// <summary>
        /// These criteria repeat the ones in ZigBeeProperty's table so CheckType can test keys
        /// directly.
        /// </summary>
        private PhysLicMajorTierCriteria _zigBeeCriteria = new PhysLicMajorTierCriteria(ZigBee.Id9084, "1");
        private PhysLicMajorTierCriteria _zwaveCriteria = new PhysLicMajorTierCriteria(ZigBee.Id9084, "2");
        private PhysLicTrialCriteria _trialCriteria = new PhysLicTrialCriteria(Id9084, null, "TRL");
        private PhysLicBetaCriteria _betaCriteria = new PhysLicBetaCriteria(Id9084, null, "BETA");
        private PhysLicenseEosCriteria _initialEndOfSupportCriteria = new PhysLicenseEosCriteria(Id9084, FwRev.XA_VESD.FeatureContentDate);

        /// <summary>
        /// Builds the flags from the usable dependent keys rather than from the license argument.
        /// Each usable key ORs its tier matches into the totals, and an end-of-support match turns
        /// both features on.
        /// </summary>
        private ZigBeeType CheckType(IPhysicalLicenseInfo license)
        {
            ZigBeeType licType = ZigBeeType.LicNone;
            bool isValidLicense = false;
            bool isZigBeeLicense = false;
            bool isZWaveLicense = false;
            bool isTrialLicense = false;
            bool isBetaLicense = false;

            foreach (PhysicalLicenseKey key in this.DependentLicenses)
            {
                IPhysicalLicenseInfo license1 = m_licenseHandler.GetPhysicalLicenseInfo(key);

               // Keys in any other state are skipped entirely and do not count toward
               // isValidLicense.
               if (license1.State == PhysicalLicenseState.kUsable)
                {
                    isValidLicense = true;
                    isZigBeeLicense |= _zigBeeCriteria.IsMatch(license1);
                    isZWaveLicense |= _zwaveCriteria.IsMatch(license1);
                    
                    // Handle End of Support 
                    if (_initialEndOfSupportCriteria.IsMatch(license1)) 
                    {
                        // Enable all features
                       isZigBeeLicense = isZWaveLicense = true;
                    }

                    isTrialLicense |= _trialCriteria.IsMatch(license1);
                    isBetaLicense |= _betaCriteria.IsMatch(license1);
                }
           }

            // With no usable key, the result stays LicNone even if unusable keys would have
            // matched.
            if (isValidLicense)
            {
                licType = ZigBeeType.LicNone;
                if (isBetaLicense)
                {
                    // Beta and trial grant both features only where the respective feature mask
                    // allows them. Example: if the mask holds only LicZigBee, a trial key adds
                    // LicZigBee alone.
                    licType |= (ZigBeeType.LicZigBee | ZigBeeType.LicZWave) & InitialReleaseAttribute.GetBetaFeatureMask<ZigBeeType>(null);
                }
                if (isTrialLicense)
                {
                    licType |= (ZigBeeType.LicZigBee | ZigBeeType.LicZWave) & InitialReleaseAttribute.GetCustomerFeatureMask<ZigBeeType>(null);
                }

                // Permanent tier or end-of-support matches add their flags regardless of those
                // masks.
                if (isZigBeeLicense)
                {
                    licType |= ZigBeeType.LicZigBee;
                }
                if (isZWaveLicense)
                {
                    licType |= ZigBeeType.LicZWave;
                }
            }
            return licType;
        }
        /// <summary>
        /// The evaluator is built on the same property instance stored in _zigBeeProperty.
        /// </summary>
        protected override void CreatePropertyAndEvaluator(out ILogicalLicensePropertyBase property, out LogicalLicenseEvaluatorBase evaluator)
        {
            _zigBeeProperty = new ZigBeeProperty(this.GetType().Name);
            property = _zigBeeProperty;
            evaluator = new ZigBeeEvaluator(_zigBeeProperty);
        }

    }
}
