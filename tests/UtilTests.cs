/*
 * Pins down the helpers for parsing and formatting numbers with metric prefixes, reading versions
 * and substrings, and converting power and decibels. Others cover wrapping angles, comparing with
 * tolerance, and querying processes and the entry assembly. The process and environment tests
 * change process-wide state and undo it in finally blocks.
 */
using System;
using System.Diagnostics;
using System.IO;
using Agilent.Vsa.Util;
using Xunit;

namespace Security.Tests
{
	public class UtilTests
	{
		[Fact]
		public void ValMetricScalesByUnitPrefix()
		{
			Assert.Equal(1.5e6, StringUtil.Val_Metric("1.5 MHz"), 6);
			// A bare m after the number is read as the milli prefix.
			Assert.Equal(3e-3, StringUtil.Val_Metric("3 m"), 12);
			Assert.Equal(2.0, StringUtil.Val_Metric("2 dBm"));
			Assert.Equal(4.0, StringUtil.Val_Metric("4 GV"));
			// Text with no number yields 0 by default. Passing false as the second argument makes
			// the same text throw FormatException instead.
			Assert.Equal(0.0, StringUtil.Val_Metric("Hz"));
			Assert.Throws<FormatException>(() => StringUtil.Val_Metric("Hz", false));
		}

		[Fact]
		public void FormatDecimalPicksPrefixAllowedForUnit()
		{
			Assert.Equal("1.5 MHz", StringUtil.Format_Decimal(1.5e6, "Hz"));
			// Hz takes no milli prefix, so the value is written out plainly. With no unit at all,
			// the next case does use m.
			Assert.Equal("0.0015 Hz", StringUtil.Format_Decimal(1.5e-3, "Hz"));
			Assert.Equal("2.5 m", StringUtil.Format_Decimal(2.5e-3));
			Assert.Equal("8 kHz", StringUtil.Format_Decimal(7777.7, 1000.0, "Hz", 0));
			Assert.Equal("123 Hz", StringUtil.Format_Decimal(123.0, 1.0, "Hz", 2));
			Assert.Equal("500 Hz", StringUtil.Format_Decimal(500.0, 1.0, "Hz", 3));
		}

		[Fact]
		public void VersionsAndSubstrings()
		{
			// Only the first two dotted parts count, so this reads as 8.9. Text that does not
			// parse returns the given default.
			Assert.Equal(8.9, StringUtil.VersionToDbl("8.9.1.0_2003"));
			Assert.Equal(-1.0, StringUtil.VersionToDbl("x.y", -1.0));
			Assert.Equal("", StringUtil.Substring("abc", 5));
			Assert.Equal("cd", StringUtil.Substring("abcd", 2, 10));
		}

		[Fact]
		public void MathConversionsAndInverses()
		{
			// 10 dBm is 10 mW, that is 0.01 W, and WattsToDBm reverses it.
			Assert.Equal(0.01, MathUtil.DBmToWatts(10.0), 9);
			Assert.Equal(10.0, MathUtil.WattsToDBm(0.01), 9);
			Assert.Equal(10.0, MathUtil.ToDBm(1.0), 9);
			Assert.Equal(1.0, MathUtil.ToVpk(10.0), 9);
			Assert.Equal(0.01, MathUtil.ToWatts(1.0), 9);
			// ToDB uses 20 log10, so 10 gives 20, and FromDB undoes it.
			Assert.Equal(20.0, MathUtil.ToDB(10.0), 9);
			Assert.Equal(10.0, MathUtil.FromDB(20.0), 9);
		}

		[Fact]
		public void WrapLimitsAndCompares()
		{
			// Angles beyond plus or minus pi are shifted by 2 pi, so 1.5 pi becomes minus 0.5 pi.
			// A value of 1.0 is already in range.
			Assert.Equal(-0.5 * Math.PI, MathUtil.WrapRad(1.5 * Math.PI), 12);
			Assert.Equal(0.5 * Math.PI, MathUtil.WrapRad(-1.5 * Math.PI), 12);
			Assert.Equal(1.0, MathUtil.WrapRad(1.0));
			// The tolerance absorbs the rounding in 0.1 + 0.2 and counts 1e-320 as equal to 0, but
			// not a difference of 1e-4.
			Assert.True(MathUtil.IsDoubleEqual(0.1 + 0.2, 0.3));
			Assert.False(MathUtil.IsDoubleEqual(1.0, 1.0001));
			Assert.True(MathUtil.IsDoubleEqual(0.0, 1e-320));
			Assert.Equal(int.MaxValue, MathUtil.IntLimit(1e12));
			Assert.Equal(5.0, MathUtil.LimitRatio(1.0, 0.0, 5.0));
		}

		[Fact]
		public void WinDirReadsWindirThroughKernel32()
		{
			string old = Environment.GetEnvironmentVariable("WINDIR");
			Environment.SetEnvironmentVariable("WINDIR", "/tmp/windows");
			try
			{
				Assert.Equal("/tmp/windows", AppUtil.WinDir);
			}
			finally
			{
				Environment.SetEnvironmentVariable("WINDIR", old);
			}
		}

		[Fact]
		public void FindsAndEndsOwnProcess()
		{
			// a copy of sleep under a name of its own (15 characters at most), so no other process matches
			string name = "utsleep" + Process.GetCurrentProcess().Id;
			string exe = Path.Combine(Path.GetTempPath(), name);
			// Overwriting lets a rerun reuse the name if an earlier copy was left behind.
			File.Copy("/bin/sleep", exe, true);
			Process p = Process.Start(new ProcessStartInfo(exe, "30") { UseShellExecute = false });
			try
			{
				// Process.Start may return before the child has run exec
				while (File.ReadAllText("/proc/" + p.Id + "/comm").Trim() != name)
					System.Threading.Thread.Sleep(10);
				Assert.True(AppUtil.IsProcessRunning(name));
				Assert.True(AppUtil.TerminateProcess(name));
				Assert.True(p.WaitForExit(5000));
				Assert.False(AppUtil.IsProcessRunning(name));
			}
			finally
			{
				if (!p.HasExited)
					p.Kill();
				File.Delete(exe);
			}
		}

		[Fact]
		public void EntryAssemblyInfoAndStartupError()
		{
			AppUtil.EntryAssembly = typeof(UtilTests).Assembly;
			try
			{
				Assert.Equal("Security.Tests", AppUtil.Title);
				Assert.EndsWith("(Build 1.0.0.0)", AppUtil.Version);
				Assert.StartsWith("Agilent 89600 VSA not found.", AppUtil.GlacierStartupError(null));
				Assert.Contains("version 1.0.0.0 or newer", AppUtil.GlacierStartupError(null));
			}
			finally
			{
				// Resetting to null leaves no entry assembly, which the last assertion relies on.
				AppUtil.EntryAssembly = null;
			}
			// a host with no entry assembly, such as a COM client
			Assert.StartsWith("Agilent 89600 VSA not found.", AppUtil.GlacierStartupError(null));
		}
	}
}
