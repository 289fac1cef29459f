using System;

namespace Agilent.SA.LogicalLicenseInterfaces
{
	/// <summary>
	/// The licensed features of the MSR application: its own and those of the eight formats it combines.
	/// </summary>
	public interface IMsrLicenseState : IComparable,
		ILicenseState<MsrType>, ILicenseState<GSMType>, ILicenseState<WCDMAType>, ILicenseState<FddLteAdvType>,
		ILicenseState<CDMA2KType>, ILicenseState<Cdma1xevType>, ILicenseState<TddLteAdvType>, ILicenseState<TDSCDMAType>
	{
		/// <summary>Clears every feature.</summary>
		void Initialize();

		/// <summary>True when no MSR feature is licensed.</summary>
		bool IsNoneType();
	}
}
