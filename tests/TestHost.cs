using Agilent.SA.LogicalLicenses;
using Microsoft.Win32;
using Stubs;
using Xunit;
using Xsa.InstConfiguration;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Security.Tests
{
	/// <summary>
	/// Does the host's part for a test: an instrument of the given model with fresh stand-in services.
	/// </summary>
	public static class TestHost
	{
		/// <summary>
		/// Writes the model number to the process-wide registry; tests in this assembly run one at
		/// a time, so only one model is set at once.
		/// </summary>
		public static LicenseStore Start(string modelNumber = "N9030A")
		{
			Registry.SetValue(RegistryKeys.InstrumentRegKey, "ModelNumber", modelNumber);
			return InstrumentServices.Register();
		}

		/// <summary>Installs the licenses, then creates and initializes the logical license.</summary>
		public static T Initialized<T>(LicenseStore store, params string[] features) where T : LogicalLicenseBase, new()
		{
			// Licenses given here are installed before Initialize, so the license starts with them
			// in place.
			foreach (string feature in features)
				store.Install(feature, "1.000");
			var license = new T();
			license.Initialize();
			return license;
		}
	}
}
