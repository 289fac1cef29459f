/*
 * Logical license for the Sequence Analyzer application, registered under Id9065 with "A". The
 * constructor resolves two display titles from the application's Titles setting before calling
 * LoadDisplayFeature. CreatePropertyAndEvaluator builds a SequenceAnalyzerProperty and shares it
 * with a generic LogicalLicenseEvaluator. GetDisplayFeature picks the title according to which
 * flag the property reports.
 */
using Agilent.SA.Common;
using Agilent.SA.InstInterfaces;
using Agilent.SA.LicenseCommonInterfaces;
using Agilent.SA.LogicalLicenseInterfaces;
using Agilent.SA.PhysicalLicenseInterfaces;

namespace Agilent.SA.LogicalLicenses
{
    public class SequenceAnalyzer : LogicalLicenseBase
    {
        internal const string  Id9065 = "9065";

        private string m_SequenceAnalyzerDisplayFeature = null;
        private string m_BtsDisplayFeature = null;
        private SequenceAnalyzerProperty _seqAnProperty = null;



        public SequenceAnalyzer()
        {
            Feature = ApplicationNames.SequenceAnalyzer;
            State = false;
            DisplayFeature = Feature;
            AddApplicationId(Id9065, "A");

            //Dynamically load titles (e.g. may be modified during sprint testing).
            //format is "Titles: \"SequenceAnalyzer,BTS\""; (typically this is Titles: \"SequenceAnalyzer,BTS\"")
            m_SequenceAnalyzerDisplayFeature = DisplayFeature;
            // Both titles default to Feature, so without a usable Titles value, Signaling and
            // BaseStation keys show the same name.
            m_BtsDisplayFeature = m_SequenceAnalyzerDisplayFeature;
            ISAResourceManagerFactory factory = InstrumentServiceProvider.GetService<ISAResourceManagerFactory>();
            m_resourceManager = factory.GetResourceManager("common");
            m_messageService = InstrumentServiceProvider.GetService<IMessageService>();
            m_licenseHandler = LicenseHandlerInterfaces.LicenseHandlerHelper.GetLicenseHandler();
            IApplicationFinder finder = InstrumentServiceProvider.GetService<IApplicationFinder>();
            
            IApplicationInfo appInfo = finder.GetApplicationInfo(ApplicationNames.SequenceAnalyzer);

            if (appInfo != null && appInfo.Titles != null)
            {
                var titles = appInfo.Titles.Split(new[] { ',' });
                // Only exactly two comma-separated entries are used: "X,Y" gives X for Signaling
                // and Y for BaseStation. Any other count keeps the defaults.
                if (titles.Length == 2)
                {
                    m_SequenceAnalyzerDisplayFeature = titles[0];
                    m_BtsDisplayFeature = titles[1];
                }
            }
            // Runs after both title fields hold their final values.
            LoadDisplayFeature();
        }

        protected override string GetDisplayFeature()
        {
            // Signaling is tested first, so a key granting both shows the Signaling title.
            // _seqAnProperty must already be set by CreatePropertyAndEvaluator.
            if (_seqAnProperty.IsLicensed(SequenceAnalyzerType.Signaling))
            {
                return m_SequenceAnalyzerDisplayFeature;
            }
            else if (_seqAnProperty.IsLicensed(SequenceAnalyzerType.BaseStation))
            {
                return m_BtsDisplayFeature;
            }
            return Feature;
        }

        protected override void CreatePropertyAndEvaluator(out ILogicalLicensePropertyBase property, out LogicalLicenseEvaluatorBase evaluator)
        {
            _seqAnProperty = new SequenceAnalyzerProperty(GetType().Name);
            property = _seqAnProperty;
            evaluator = new LogicalLicenseEvaluator<SequenceAnalyzerType, SequenceAnalyzerProperty>(_seqAnProperty);
        }
    }
}
