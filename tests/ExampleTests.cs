/*
 * Runs the Example program with standard output captured. Before the first blank line it expects
 * one line per public concrete logical license type, each containing " no ", and one of them
 * starting "GPVSA ".
 */
using System;
using System.IO;
using System.Linq;
using Agilent.SA.LogicalLicenses;
using Xunit;

namespace Security.Tests
{
	public class ExampleTests
	{
		[Fact]
		public void ExampleListsEveryLogicalLicenseUnlicensed()
		{
			Type[] licenses = typeof(LogicalLicenseBase).Assembly.GetTypes()
				.Where(type => type.IsPublic && !type.IsAbstract && type.IsSubclassOf(typeof(LogicalLicenseBase))).ToArray();
			TextWriter console = Console.Out;
			var output = new StringWriter();
			Console.SetOut(output);
			try
			{
				Assert.Equal(0, Example.Program.Main(new string[0]));
			}
			finally
			{
				Console.SetOut(console);
			}
			// Lines keep any '\r' after Split('\n'); Trim only finds the blank line that ends the
			// list.
			string[] lines = output.ToString().Split('\n').TakeWhile(line => line.Trim().Length > 0).ToArray();
			Assert.Equal(licenses.Length, lines.Length);
			Assert.All(lines, line => Assert.Contains(" no ", line));
			Assert.Contains(lines, line => line.StartsWith("GPVSA "));
		}
	}
}
