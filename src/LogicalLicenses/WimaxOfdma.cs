using Agilent.SA.PhysicalLicenseInterfaces;
using Agilent.SA.LogicalLicenseInterfaces;

namespace Agilent.SA.LogicalLicenses
{
	/// <summary>
	/// This class defines the logical license behavior of the 802.16 OFDMA option.
	/// </summary>
	public class WimaxOfdma : LogicalLicenseBase
	{
        /// <summary>
        /// This constructor sets up this logical license.
        /// </summary>
        public WimaxOfdma()
		{
			Feature = "802.16 OFDMA";
			DisplayFeature = Feature;

			AddApplicationId("9075", "A", null);
            // Called last, after Feature, DisplayFeature and the application id have been set.
            LoadDisplayFeature();
		}
	}	
}
