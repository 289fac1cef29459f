/*
 * Maps physical licenses for application ID 9076 onto Cdma1xevType flags. Cdma1xev registers the
 * ID at generation A. Its CreatePropertyAndEvaluator builds one Cdma1xevProperty and hands it to a
 * Cdma1xevEvaluator. The property supplies the physical-to-logical map (base tier, end-of-support
 * date, trial and beta rows) and the bitwise flag operations. The evaluator adds nothing beyond
 * its base class.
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
    // Logical license property for CDMA1XEV
    public class Cdma1xevProperty : LogicalLicenseFlagsMapProperty<Cdma1xevType>
    {
        /// <summary>
        /// Unlicensed is the starting value passed to the base class.
        /// </summary>
        public Cdma1xevProperty(string logLicName)
            : base(logLicName, Cdma1xevType.Unlicensed)
        { }

        /// <summary>
        /// Removes every bit of mask from value. For example, clearing Cdma1xev from a value
        /// holding only Cdma1xev leaves no bits set.
        /// </summary>
        public override Cdma1xevType ClearFlag(Cdma1xevType value, Cdma1xevType mask)
        {
            return value & ~mask;
        }

        /// <summary>
        /// Merges flags with bitwise OR, so combining a value with itself or with a subset of its
        /// bits returns it unchanged.
        /// </summary>
        public override Cdma1xevType CombineValues(Cdma1xevType value1, Cdma1xevType value2)
        {
            return value1 | value2;
        }

        /// <summary>
        /// True only when all bits of mask are present in value, not just some of them. A mask with
        /// no bits set is always reported as set.
        /// </summary>
        public override bool IsSet(Cdma1xevType value, Cdma1xevType mask)
        {
            return ((value & mask) == mask);
        }

        /// <summary>
        /// Builds a fresh array on each call. Each entry pairs a criteria object on ID 9076 with
        /// the flags it grants, and the trial and beta rows pass null where the end-of-support row
        /// passes FwRev.XA_VESD.
        /// </summary>
        protected override PhysToLogicalLicMapInfo<Cdma1xevType>[] CreatePhysToLogicalLicenseMapInfos()
        {
            // Taken from Cdma1xev so the map and the registered application ID use the same
            // string.
            string Id9076 = Cdma1xev.Id9076;

            // 1.0 software
            var licenseMap = new[]
            {
                new PhysToLogicalLicMapInfoOption<Cdma1xevType>(
                    new PhysLicMajorTierCriteria(Id9076, "1"), // Base member
                    false,
                    0.0,
                    Cdma1xevType.Cdma1xev),
                new PhysToLogicalLicMapInfoOption<Cdma1xevType>(
                    new PhysLicenseEosCriteria(Id9076, FwRev.XA_VESD.FeatureContentDate), // Initial release (end of support)
                    false,
                    0.0,
                    GetCustomerFeatures(FwRev.XA_VESD)),
                new PhysToLogicalLicMapInfoOption<Cdma1xevType>(
                    new PhysLicTrialCriteria(Id9076, null, "TRL"), // 30-day trial license
                    false,
                    0.0,
                    GetCustomerFeatures(null)),
                new PhysToLogicalLicMapInfoOption<Cdma1xevType>(
                    new PhysLicBetaCriteria(Id9076, null, "BETA"), // Beta software.
                    false,
                    0.0,
                    GetBetaFeatures(null))
            };

            return licenseMap;
        }
    }

    // Logical license evaluator for CDMA1XEV.
    public class Cdma1xevEvaluator : LogicalLicenseEvaluator<Cdma1xevType, Cdma1xevProperty>
    {
        public Cdma1xevEvaluator(Cdma1xevProperty property)
            : base(property)
        { }
    }

    /// <summary>
    /// Logical license class for Cdma1xev.
    /// </summary>
    public class Cdma1xev : LogicalLicenseBase
    {
        internal const string Id9076 = "9076";

        #region Constructor

        public Cdma1xev()
            : base()
        {
            Feature = "Cdma1xev";
            DisplayFeature = Feature;

            AddApplicationId(Id9076, "A");

            ISAResourceManagerFactory resourceMgrFactory = InstrumentServiceProvider.GetService<ISAResourceManagerFactory>();
            m_resourceManager = resourceMgrFactory.GetResourceManager("common");
            m_messageService = InstrumentServiceProvider.GetService<IMessageService>();
            m_licenseHandler = LicenseHandlerHelper.GetLicenseHandler();

            LoadDisplayFeature();
        }

        #endregion

        #region LogicalLicenseBase Members

        /// <summary>
        /// The evaluator is built on the same Cdma1xevProperty instance returned through property,
        /// so both outputs share one object.
        /// </summary>
        protected override void CreatePropertyAndEvaluator(out ILogicalLicensePropertyBase property, out LogicalLicenseEvaluatorBase evaluator)
        {
            Cdma1xevProperty cdma = new Cdma1xevProperty(GetType().Name);
            property = cdma;

            evaluator = new Cdma1xevEvaluator(cdma);
        }

        #endregion
    }
}
