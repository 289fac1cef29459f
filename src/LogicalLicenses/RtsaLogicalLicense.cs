using System;
using System.Diagnostics.CodeAnalysis;
using Agilent.SA.InstInterfaces;
using Agilent.SA.LicenseHandlerInterfaces;
using Agilent.SA.LogicalLicenseInterfaces;
using Agilent.SA.PhysicalLicenseInterfaces;
 
namespace Agilent.SA.LogicalLicenses
{

    /// <summary>
    /// Logical license class for the RTSA application.
    /// </summary>
    public class RtsaLogicalLicense : Gpsa.GpsaLogicalLicenseBase
    {
        // Because of the way we're mapping HW option to the osc and non-osc app IDs, we need the restricted
        // and unrestricted option strings hardcoded in several places so they can be easily changed.
        protected readonly string RTA_HW_EXPORT_RESTRICTED_OPTION_CODE;
        protected readonly string RTA_HW_EXPORT_UNRESTRICTED_OPTION_CODE;

        /// <summary>
        /// Constructor.
        /// </summary>
        public RtsaLogicalLicense()
            : base("RTSA", "Real-Time;Spectrum;Analyzer", false)
        {
            RTA_HW_EXPORT_RESTRICTED_OPTION_CODE = "RT2";
            RTA_HW_EXPORT_UNRESTRICTED_OPTION_CODE = "RT1";

            // Now sign up for physical license notifications for all attached N9030A physical licenses.
            m_resourceManager = Agilent.SA.InstInterfaces.InstrumentServiceProvider.GetService<Agilent.SA.InstInterfaces.ISAResourceManagerFactory>().GetResourceManager("common"); 
            m_messageService = Agilent.SA.InstInterfaces.InstrumentServiceProvider.GetService<Agilent.SA.InstInterfaces.IMessageService>();
            m_licenseHandler = Agilent.SA.LicenseHandlerInterfaces.LicenseHandlerHelper.GetLicenseHandler();
 
            // Get display names 
            IApplicationFinder applicationFinder = InstrumentServiceProvider.GetService<IApplicationFinder>();
            IApplicationInfo appInfo = applicationFinder.GetApplicationInfo("RTSA");
            if ((appInfo != null) && (appInfo.Titles != null))
            {
                //split the titles
                string[] names = appInfo.Titles.Split(',');
                // Display names are taken only when Titles holds exactly one comma-separated
                // entry; otherwise the base defaults remain.
                if (1 == names.Length)
                {
                    m_defaultDisplayFeature = names[0];
                    this.DisplayFeature = m_defaultDisplayFeature;
                }
            }

            AddPrerequisitePhysicalLicense(
                LicenseSpecialGroupEnum.TopLevelSystem_XseriesInstrument_AgilentSystemHardwareProduct, true);
        }

        //Create the prereq object at runtime, in case we need to overwrite the base directly connected or GPSA default behavior
        protected override PrerequisitesState InitializePrerequisiteState()
        {
            // The constructor takes the unrestricted code first, so the argument order must match.
            return new RtsaPrerequisitesState(RTA_HW_EXPORT_UNRESTRICTED_OPTION_CODE, RTA_HW_EXPORT_RESTRICTED_OPTION_CODE);
        }

        [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible", Justification = "See Microsoft coding guidance.")]
        //Our prerequisites require special handling, in addition to the directly connected
        //logic, so we've determined that it's cleaner to handle ALL of the logic here instead of
        //passing in optional flags to the base
        protected class RtsaPrerequisitesState : PrerequisitesState
        {
            private bool m_exportUnrestrictedFound;
            private bool m_exportRestrictedFound;
            protected readonly string m_exportRestrictedOption;
            protected readonly string m_exportUnrestrictedOption;

            public RtsaPrerequisitesState(string exportUnrestrictedOption, string exportRestrictedOption)
            {
                m_exportUnrestrictedOption = exportUnrestrictedOption;
                m_exportRestrictedOption = exportRestrictedOption;
                // Starts unsatisfied until Evaluate sees a qualifying license.
                Satisfied = false;
            }

            //Because the RTSA has an XOR relationship between export restricted and export unrestricted licenses, we need to override
            //the directly connected logic to support a custom definition for Satisfied
            public override void Evaluate(IPhysicalLicenseInfo prerequisiteLicense)
            {
                if (prerequisiteLicense != null)
                {
                    // With no option the string stays empty, matches neither export code and falls
                    // to the branch that marks the state satisfied.
                    string option = string.Empty;
                    if (prerequisiteLicense.FeatureData.UsesOption)
                    {
                        option = prerequisiteLicense.FeatureData.Option;
                    }

                    // Option codes compare case-insensitively, so "rt1" and "RT1" both count.
                    if (option.Equals(m_exportUnrestrictedOption, StringComparison.InvariantCultureIgnoreCase))
                    {
                        // The flag is only ever ORed, so one active match stays recorded even if a
                        // later license with the same code is inactive.
                        m_exportUnrestrictedFound |= (prerequisiteLicense.State == PhysicalLicenseState.Active);
                    }
                    else if (option.Equals(m_exportRestrictedOption, StringComparison.InvariantCultureIgnoreCase))
                    {
                        m_exportRestrictedFound |= (prerequisiteLicense.State == PhysicalLicenseState.Active);
                    }
                    else
                    {
                        // found a non lic-specific hardware option, must be AAD GPSA hw options (e.g., 521).
                        Satisfied = true;
                    }
                }


                // Satisfied is never cleared here. Once any license has set it, later calls leave
                // it true, and a null license just re-applies the flags.
                if (!Satisfied)
                {
                    // Either export code being active is enough; having both also satisfies.
                    Satisfied = m_exportRestrictedFound || m_exportUnrestrictedFound;
                }
            }
        }
    }
}
