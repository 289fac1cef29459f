/*
 * Checks the license that LicenseBase.NewLicense builds when its native library cannot be loaded.
 * It must come back as LicenseCrypKey and refuse authorization. Close must also free the
 * per-process named mutex, which MutexFree probes.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using Agilent.Vsa.Licensing;
using Xunit;

namespace Security.Tests
{
	public class GlacierTests
	{
		// Whether another thread can take the license mutex, i.e. no license still holds it.
		private static bool MutexFree()
		{
			bool free = false;
			// A second thread is used because a thread that already owns a mutex is granted it
			// again by WaitOne, which would hide a license still holding it.
			var t = new Thread(() =>
			{
				using (var m = new Mutex(false, "VxaLicense_" + Process.GetCurrentProcess().Id))
				{
					free = m.WaitOne(TimeSpan.FromSeconds(5));
					if (free)
						m.ReleaseMutex();
				}
			});
			t.Start();
			t.Join();
			return free;
		}

		[Fact]
		public void WithoutCrypKeyLibraryNotAuthorized()
		{
			LicenseBase lic = LicenseBase.NewLicense();
			Assert.IsType<LicenseCrypKey>(lic);
			try
			{
				var e = Assert.Throws<LicenseBase.LicException>(() => lic.Initialize(new LicParm89600(), null));
				Assert.Contains("crp32dll.dll", e.Message);
				Assert.Throws<DllNotFoundException>(() => lic.InitializeLicense());
				Assert.False(lic.Authorized);
				Assert.False(lic.OptionAnyOn(0));
			}
			finally
			{
				lic.Close();
			}
			Assert.True(MutexFree());
		}

		[Fact]
		public void WithoutFlexlmLibraryFallsBackToCrypKey()
		{
			LicenseBase lic = LicenseBase.NewLicense(true);
			Assert.IsType<LicenseCrypKey>(lic);
			lic.Close();
			Assert.True(MutexFree());
		}

		[Fact]
		public void EachOptionHasItsOwnBit()
		{
			MethodInfo bit = typeof(LicenseCrypKey).GetMethod("OptionBitLevel", BindingFlags.NonPublic | BindingFlags.Instance);
			var lic = new LicenseCrypKey();
			try
			{
				for (int i = 0; i < 6; i++)
					Assert.Equal(unchecked((int)(0x80000000u >> i)), (int)bit.Invoke(lic, new object[] { i }));
			}
			finally
			{
				lic.Close();
			}
		}
	}
}
