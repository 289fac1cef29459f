/*
 * Declares the ETC logical license, identified by model N6160A instead of an application id, then
 * loads its display feature.
 */
using Agilent.SA.InstInterfaces;
using Agilent.SA.LicenseCommonInterfaces;

namespace Agilent.SA.LogicalLicenses
{
    public class Etc : LogicalLicenseBase
    {
        public Etc()
        {
            Feature = "ETC";
            DisplayFeature = Feature;

            AddId("N6160A", GroupByEnum.Model);

            LoadDisplayFeature();
        }
    }
}
