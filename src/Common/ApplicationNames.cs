namespace Agilent.SA.Common
{
	/// <summary>
	/// Names under which the instrument's applications are installed.
	/// </summary>
	public static class ApplicationNames
	{
		public const string SequenceAnalyzer = "SequenceAnalyzer";
	}
}
