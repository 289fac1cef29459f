using System;

namespace Agilent.SA.LogicalLicenseInterfaces
{
	/// <summary>
	/// The value of a logical license, seen without its type.
	/// </summary>
	public interface ILogicalLicensePropertyBase
	{
		object Value { get; }
	}

	/// <summary>
	/// A snapshot of a logical license for those notified of its changes.
	/// </summary>
	public interface ILogicalLicenseInfo
	{
		string Feature { get; }
		string Version { get; }
		bool State { get; }
		ILogicalLicensePropertyBase Property { get; }
		string DisplayFeature { get; }
		string Id { get; }
	}

	public class LogicalLicenseInfo : ILogicalLicenseInfo
	{
		public LogicalLicenseInfo(string feature, string version, bool state, ILogicalLicensePropertyBase property,
			string displayFeature, string id)
		{
			Feature = feature;
			Version = version;
			State = state;
			Property = property;
			DisplayFeature = displayFeature;
			Id = id;
		}

		public string Feature { get; private set; }
		public string Version { get; private set; }
		public bool State { get; private set; }
		public ILogicalLicensePropertyBase Property { get; private set; }
		public string DisplayFeature { get; private set; }
		public string Id { get; private set; }
	}

	/// <summary>The part of a logical license that changed.</summary>
	public enum LogicalLicenseInfoItem
	{
		State,
		Property
	}

	/// <summary>What happened to the physical licenses behind a logical license change.</summary>
	public enum LogicalLicenseEventType
	{
		Added,
		Removed,
		Changed
	}

	public class LogicalLicenseChangedEventArgs : EventArgs
	{
		public LogicalLicenseChangedEventArgs(ILogicalLicenseInfo info, LogicalLicenseInfoItem item, LogicalLicenseEventType eventType)
		{
			Info = info;
			Item = item;
			EventType = eventType;
		}

		public ILogicalLicenseInfo Info { get; private set; }
		public LogicalLicenseInfoItem Item { get; private set; }
		public LogicalLicenseEventType EventType { get; private set; }
	}

	/// <summary>The licensed features of one application, as flags of T.</summary>
	public interface ILicenseState<T>
	{
		bool IsLicensed(T type);
		void SetLicense(T type);
		void ClearLicense(T type);
	}

	/// <summary>
	/// Numbers of save/recall registers for states and traces that a license grants.
	/// </summary>
	public class LicensedRegisterCountInfo
	{
		public LicensedRegisterCountInfo()
		{
		}

		/// <summary>Named registers for states and for traces.</summary>
		public LicensedRegisterCountInfo(int stateCount, int traceCount)
		{
			StateNamedRegisterCount = stateCount;
			TraceNamedRegisterCount = traceCount;
		}

		public LicensedRegisterCountInfo(int stateRegisterCount, int stateRegisterGuiCount, int stateNamedRegisterCount,
			int traceRegisterCount, int traceRegisterGuiCount, int traceNamedRegisterCount)
		{
			StateRegisterCount = stateRegisterCount;
			StateRegisterGuiCount = stateRegisterGuiCount;
			StateNamedRegisterCount = stateNamedRegisterCount;
			TraceRegisterCount = traceRegisterCount;
			TraceRegisterGuiCount = traceRegisterGuiCount;
			TraceNamedRegisterCount = traceNamedRegisterCount;
		}

		public int StateRegisterCount { get; private set; }
		public int StateRegisterGuiCount { get; private set; }
		public int StateNamedRegisterCount { get; private set; }
		public int TraceRegisterCount { get; private set; }
		public int TraceRegisterGuiCount { get; private set; }
		public int TraceNamedRegisterCount { get; private set; }

		/// <summary>Raises each count to the other's where that is higher; true when any count grew.</summary>
		public bool UpdateWithMaximums(LicensedRegisterCountInfo other)
		{
			var before = ToString();
			StateRegisterCount = Math.Max(StateRegisterCount, other.StateRegisterCount);
			StateRegisterGuiCount = Math.Max(StateRegisterGuiCount, other.StateRegisterGuiCount);
			StateNamedRegisterCount = Math.Max(StateNamedRegisterCount, other.StateNamedRegisterCount);
			TraceRegisterCount = Math.Max(TraceRegisterCount, other.TraceRegisterCount);
			TraceRegisterGuiCount = Math.Max(TraceRegisterGuiCount, other.TraceRegisterGuiCount);
			TraceNamedRegisterCount = Math.Max(TraceNamedRegisterCount, other.TraceNamedRegisterCount);
			return before != ToString();
		}

		public override bool Equals(object obj)
		{
			return obj is LicensedRegisterCountInfo && obj.ToString() == ToString();
		}

		public override int GetHashCode()
		{
			return ToString().GetHashCode();
		}

		public override string ToString()
		{
			return string.Format("states {0}/{1}/{2}, traces {3}/{4}/{5}", StateRegisterCount, StateRegisterGuiCount,
				StateNamedRegisterCount, TraceRegisterCount, TraceRegisterGuiCount, TraceNamedRegisterCount);
		}
	}
}
