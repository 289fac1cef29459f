/*
 * Sets up a logical license named Mmr that registers application identifier 9091 with the value A,
 * then loads its display feature.
 */
namespace Agilent.SA.LogicalLicenses
{
    /// <summary>
    /// License for MMR
    /// </summary>
    public class MmrLogicalLicense : LogicalLicenseBase
    {
        public MmrLogicalLicense()
        {
            Feature = "Mmr";
            DisplayFeature = Feature;

            AddApplicationId("9091", "A", null);
            LoadDisplayFeature();
        }
    }
}
