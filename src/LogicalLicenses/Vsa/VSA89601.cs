/*
 * Defines the logical license for the 89601 VSA feature. The constructor resolves the product
 * family from the model number. For families that support VSA, it registers ids through Add9060Ids
 * with 'A' and adds a filter rejecting U, V and Y prefixed licenses unless m_IncludeVsaOnExt is
 * on; for other families it registers the id "N/A". It then gets the services and, when the
 * application finder returns a title for "89601 VSA", uses that title as the display name.
 */
using System.Collections.Generic;
using Agilent.SA.LicenseCommonInterfaces;
using Agilent.SA.LogicalLicenseInterfaces;
using Agilent.SA.InstInterfaces;
using Xsa.InstConfiguration;
using Xsa;
using Agilent.SA.LicenseHandlerInterfaces;
using Keysight.SA.InstConfInterfaces;
using Agilent.SA.LogicalLicenses;

namespace Agilent.SA.LogicalLicenses.Vsa
{
    public class VSA89601 : LogicalLicenseBase
    {
        private bool m_IncludeVsaOnExt = false;

        public VSA89601()
            : base()
        {
            ProductFamilyEnum prodFamily;
            // OnUnknownModelNum is empty, so an unknown model number is not reported.
            prodFamily = ProductNames.GetProductFamilyFromModelNumber(m_modelNumber, OnUnknownModelNum);
            base.Feature = "89601 VSA";
            base.DisplayFeature = base.Feature;
            if (SuportsVSA(prodFamily))
            {
                //Filter out U,V,Y licenses
                var searchFilters = new List<IPhysLicenseSearchFilter>();
                // SuportsVSA sets m_IncludeVsaOnExt as a side effect, so it must run before this
                // check, which the enclosing if ensures.
                if (!m_IncludeVsaOnExt)
                {
                    searchFilters.Add(
                        new PrefixListRejectFilter(new[] { "U", "V", "Y" })
                        );
                }

                // Passes null instead of an empty list when no filter was added.
                base.Add9060Ids('A', searchFilters.Count > 0 ? searchFilters : null);
            }
            else
            {
                base.AddId("N/A", GroupByEnum.AllEntitlements);
            }

            var serviceFactory = InstrumentServiceProvider.GetService<ISAResourceManagerFactory>();
            m_resourceManager = serviceFactory.GetResourceManager("common");
            m_messageService = InstrumentServiceProvider.GetService<IMessageService>();
            m_licenseHandler = LicenseHandlerHelper.GetLicenseHandler();

            var appFinder = InstrumentServiceProvider.GetService<IApplicationFinder>();
            IApplicationInfo appInfo = appFinder.GetApplicationInfo("89601 VSA");
            if (appInfo != null && appInfo.Title != null)
                base.DisplayFeature = appInfo.Title;
        }

        private bool SuportsVSA(ProductFamilyEnum prodFamily)
        {
            // Every family except AMA counts as supporting VSA. m_IncludeVsaOnExt is set to true
            // first, so SA, MXA and SCA keep U, V and Y licenses. Other families take the setting
            // from the IncludeVsaOnExt registry value, where a value above 0 means include and the
            // default is 0.
            bool irRet = true;
            m_IncludeVsaOnExt = true;
            switch (prodFamily)
            {
                case ProductFamilyEnum.AMA:
                    irRet = false;
                    break;
                case ProductFamilyEnum.SA:
                case ProductFamilyEnum.MXA:
                case ProductFamilyEnum.SCA:
                    irRet = true;
                    break;
                default:
                    int iTemp = 0;
                    RegHelper.TryGetKeyValue<int>(RegistryKeys.InstrumentRegKey, "IncludeVsaOnExt", out iTemp, iTemp);
                    m_IncludeVsaOnExt = iTemp > 0;
                    irRet = true;
                    break;
            }
            return irRet;
        }

        private void OnUnknownModelNum(string unknownMsg)
        {
        }

        protected override bool SubscribeSecurely { get { return false; } }
    }
}
