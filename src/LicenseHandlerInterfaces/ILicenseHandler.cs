using System;
using System.Collections.Generic;
using Agilent.SA.InstInterfaces;
using Agilent.SA.LicenseCommonInterfaces;
using Agilent.SA.PhysicalLicenseInterfaces;

namespace Agilent.SA.LicenseHandlerInterfaces
{
	/// <summary>
	/// The instrument's store of installed physical licenses.
	/// </summary>
	public interface ILicenseHandler
	{
		/// <summary>Every installed license, Active or not.</summary>
		IEnumerable<PhysicalLicenseKey> GetPhysicalLicenseKeys();

		/// <summary>The license with that key, or null when none is installed.</summary>
		IPhysicalLicenseInfo GetPhysicalLicenseInfo(PhysicalLicenseKey key);

		/// <summary>Raised when a license is installed, removed or changes state.</summary>
		event EventHandler<PhysicalLicenseChangedEventArgs> PhysicalLicenseChanged;
	}

	public static class LicenseHandlerHelper
	{
		/// <summary>The license handler registered with the instrument's services.</summary>
		public static ILicenseHandler GetLicenseHandler()
		{
			return InstrumentServiceProvider.GetService<ILicenseHandler>();
		}
	}
}
