/*
 * Handles the Cdma2k logical license for application ID 9072. CreatePropertyAndEvaluator pairs one
 * Cdma2kProperty with a Cdma2kEvaluator built on it. The property's map turns base tier 2,
 * end-of-support, trial and beta licenses into CDMA2KType flags. Cdma2k also keeps its own copies
 * of the same four criteria, plus private helpers that derive a type from installed dependent
 * licenses, rank two types, and choose a display string for a type.
 */
using Agilent.SA.Common;
using Agilent.SA.InstInterfaces;
using Agilent.SA.LicenseCommonInterfaces;
using Agilent.SA.LicenseHandlerInterfaces;
using Agilent.SA.LogicalLicenseInterfaces;
using Agilent.SA.PhysicalLicenseInterfaces;
using Agilent.SA.ResourceMgr;
using System;

namespace Agilent.SA.LogicalLicenses
{
    // Logical license property for Cdma2k
    public class Cdma2kProperty : LogicalLicenseFlagsMapProperty<CDMA2KType>
    {
        public Cdma2kProperty(string logLicName)
            : base(logLicName, CDMA2KType.Unlicensed)
        { }

        public override CDMA2KType ClearFlag(CDMA2KType value, CDMA2KType mask)
        {
            return value & ~mask;
        }

        public override CDMA2KType CombineValues(CDMA2KType value1, CDMA2KType value2)
        {
            return value1 | value2;
        }

        public override bool IsSet(CDMA2KType value, CDMA2KType mask)
        {
            return ((value & mask) == mask);
        }

        /// <summary>
        /// Builds a fresh array on each call. The trial and beta rows pass null to the feature-mask
        /// helpers, while the end-of-support row passes FwRev.XA_VESD.
        /// </summary>
        protected override PhysToLogicalLicMapInfo<CDMA2KType>[] CreatePhysToLogicalLicenseMapInfos()
        {
            string Id9072 = Cdma2k.Id9072;

            // 1.0 software
            var licenseMap = new[]
            {
                new PhysToLogicalLicMapInfoOption<CDMA2KType>(
                    new PhysLicMajorTierCriteria(Id9072, "2"), // Base member
                    false,
                    0.0,
                    CDMA2KType.Cdma2kBase),

                new PhysToLogicalLicMapInfoOption<CDMA2KType>(
                    new PhysLicenseEosCriteria(Id9072, FwRev.XA_VESD.FeatureContentDate), // Initial release (end of support)
                    false,
                    0.0,
                    GetCustomerFeatures(FwRev.XA_VESD)),

                new PhysToLogicalLicMapInfoOption<CDMA2KType>(
                    new PhysLicTrialCriteria(Id9072, null, "TRL"), // 30-day trial license
                    false,
                    0.0,
                    GetCustomerFeatures(null)),

                new PhysToLogicalLicMapInfoOption<CDMA2KType>(
                    new PhysLicBetaCriteria(Id9072, null, "BETA"), // Beta software.
                    false,
                    0.0,
                    GetBetaFeatures(null))
            };

            return licenseMap;
        }
    }

    // Logical license evaluator for Cdma2k.
    public class Cdma2kEvaluator : LogicalLicenseEvaluator<CDMA2KType, Cdma2kProperty>
    {
        public Cdma2kEvaluator(Cdma2kProperty property)
            : base(property)
        { }
    }

    /// <summary>
    /// Logical license class for CDMA2K.
    /// </summary>
    public class Cdma2k : LogicalLicenseBase
    {
        internal const string Id9072 = "9072";

        /// <summary>
        /// These four fields repeat the criteria in Cdma2kProperty's map with the same arguments,
        /// so changing one set needs the same change in the other.
        /// </summary>
        private PhysLicTrialCriteria _trialCriteria = new PhysLicTrialCriteria(Id9072, null, "TRL");
        private PhysLicBetaCriteria _betaCriteria = new PhysLicBetaCriteria(Id9072, null, "BETA");
        private PhysLicMajorTierCriteria _baseCriteria = new PhysLicMajorTierCriteria(Id9072, "2");
        private PhysLicenseEosCriteria _initialEndOfSupportCriteria = new PhysLicenseEosCriteria(Id9072, FwRev.XA_VESD.FeatureContentDate);

        #region Constructor

        public Cdma2k()
            : base()
        {
            Feature = "Cdma2k";
            DisplayFeature = Feature;

            AddApplicationId(Id9072, "A");

            DisplayFeature = Feature;

            ISAResourceManagerFactory resourceMgrFactory = InstrumentServiceProvider.GetService<ISAResourceManagerFactory>();
            m_resourceManager = resourceMgrFactory.GetResourceManager("common");
            m_messageService = InstrumentServiceProvider.GetService<IMessageService>();
            m_licenseHandler = LicenseHandlerHelper.GetLicenseHandler();

            LoadDisplayFeature();
        }

        #endregion

        #region Type determination

        /// <summary>
        /// Starts from Unlicensed and ORs in flags for each dependent license whose State is
        /// Installed. Licenses in any other state add nothing, and an empty DependentLicenses
        /// returns Unlicensed.
        /// </summary>
        private CDMA2KType CheckType(IPhysicalLicenseInfo license)
        {
            CDMA2KType type = CDMA2KType.Unlicensed;

            foreach (PhysicalLicenseKey reqLicense in DependentLicenses)
            {
                IPhysicalLicenseInfo physLicense = m_licenseHandler.GetPhysicalLicenseInfo(reqLicense);
                if (physLicense.State == PhysicalLicenseState.Installed)
                {
                    // The beta and trial tests use the dependent license just fetched, and a
                    // license matching both gets both masks ORed in.
                    if (_betaCriteria.IsMatch(physLicense))
                    {
                        type |= InitialReleaseAttribute.GetBetaFeatureMask<CDMA2KType>(null);
                    }
                    if (_trialCriteria.IsMatch(physLicense))
                    {
                        type |= InitialReleaseAttribute.GetCustomerFeatureMask<CDMA2KType>(null);
                    }
                    // These two tests use the license argument rather than physLicense, so their
                    // outcome is the same for every installed dependent license. ORing Cdma2kBase
                    // in again leaves the value unchanged.
                    if (_baseCriteria.IsMatch(license) || _initialEndOfSupportCriteria.IsMatch(license))
                    {
                        type |= CDMA2KType.Cdma2kBase;
                    }
                }
            }

            return type;
        }

        /// <summary>
        /// Unlicensed always yields to type2. Cdma2kBase is kept against Unlicensed or itself but
        /// yields to anything else. Any other type1 wins outright. For example, (Unlicensed,
        /// Cdma2kBase) gives Cdma2kBase, and (Cdma2kBase, Unlicensed) also gives Cdma2kBase.
        /// </summary>
        private CDMA2KType GetHigherPrioritizedType(CDMA2KType type1, CDMA2KType type2)
        {
            switch (type1)
            {
                case CDMA2KType.Unlicensed:
                    return type2;
                case CDMA2KType.Cdma2kBase:
                    // The switch compares whole values, so a type2 that combines Cdma2kBase with
                    // other flags counts as anything else and is returned.
                    return ((type2 == CDMA2KType.Unlicensed) || (type2 == CDMA2KType.Cdma2kBase)) ?
                        type1 : type2;
                default:
                    return type1;
            }
        }

        /// <summary>
        /// Only an exact Cdma2kBase value returns DisplayFeature; combined flags and every other
        /// value return Feature. The constructor sets both to the same string before
        /// LoadDisplayFeature runs.
        /// </summary>
        private string GetDisplayFeature(CDMA2KType type)
        {
            switch (type)
            {
                case CDMA2KType.Cdma2kBase:
                    return DisplayFeature;
                default:
                    return Feature;
            }
        }

        #endregion

        #region LogicalLicenseBase Members

        /// <summary>
        /// The evaluator is built on the same Cdma2kProperty instance returned through property, so
        /// both outputs share one object.
        /// </summary>
        protected override void CreatePropertyAndEvaluator(out ILogicalLicensePropertyBase property, out LogicalLicenseEvaluatorBase evaluator)
        {
            Cdma2kProperty cdma = new Cdma2kProperty(GetType().Name);
            property = cdma;

            evaluator = new Cdma2kEvaluator(cdma);
        }

        #endregion
    }
}
