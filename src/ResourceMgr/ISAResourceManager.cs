namespace Agilent.SA.ResourceMgr
{
	/// <summary>
	/// The instrument's localized resources.
	/// </summary>
	public interface ISAResourceManager
	{
	}
}
