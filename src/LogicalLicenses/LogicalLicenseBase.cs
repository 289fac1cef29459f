using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Agilent.SA.InstInterfaces;
using Agilent.SA.LicenseCommonInterfaces;
using Agilent.SA.LicenseHandlerInterfaces;
using Agilent.SA.LogicalLicenseInterfaces;
using Agilent.SA.PhysicalLicenseInterfaces;
using Agilent.SA.ResourceMgr;
using Xsa.InstConfiguration;

namespace Agilent.SA.LogicalLicenses
{
	/// <summary>
	/// A logical license: what one instrument application may do, evaluated from the installed physical licenses
	/// its ids select. The constructor of a license records ids only; Initialize() evaluates.
	/// </summary>
	public abstract class LogicalLicenseBase
	{
		private static readonly TraceSwitch s_debugSwitch = new TraceSwitch("LogicalLicenses", "Logical license evaluation");
		private static readonly string[] s_productPrefixes = { "N", "U", "V", "Y" };

		protected ISAResourceManager m_resourceManager;
		protected IMessageService m_messageService;
		protected ILicenseHandler m_licenseHandler;
		protected string m_modelNumber;

		private readonly List<string> m_ids = new List<string>();
		private readonly List<Func<IPhysLicFeatureResolvedData, bool>> m_selectors = new List<Func<IPhysLicFeatureResolvedData, bool>>();
		private readonly List<LicenseSpecialGroupEnum> m_prerequisites = new List<LicenseSpecialGroupEnum>();
		private LogicalLicenseEvaluatorBase m_evaluator;
		private string m_loadedDisplayFeature;
		private bool m_subscribed;

		protected LogicalLicenseBase()
		{
			ISAResourceManagerFactory resourceManagerFactory = InstrumentServiceProvider.GetService<ISAResourceManagerFactory>();
			m_resourceManager = resourceManagerFactory == null ? null : resourceManagerFactory.GetResourceManager("common");
			m_messageService = InstrumentServiceProvider.GetService<IMessageService>();
			m_licenseHandler = LicenseHandlerHelper.GetLicenseHandler();
			RegHelper.TryGetKeyValue(RegistryKeys.InstrumentRegKey, "ModelNumber", out m_modelNumber);
			Id = "";
			Version = "";
		}

		public static TraceSwitch DebugSwitch
		{
			get { return s_debugSwitch; }
		}

		public string Feature { get; protected set; }

		public string DisplayFeature { get; protected set; }

		/// <summary>Licensed: a usable license grants something and the prerequisites are met.</summary>
		public bool State { get; protected set; }

		/// <summary>The highest version of the licenses that grant something.</summary>
		public string Version { get; private set; }

		public ILogicalLicensePropertyBase Property { get; private set; }

		/// <summary>The ids added to select physical licenses.</summary>
		public string Id { get; private set; }

		public event EventHandler<LogicalLicenseChangedEventArgs> LogicalLicenseChanged;

		protected virtual bool SubscribeSecurely
		{
			get { return true; }
		}

		/// <summary>The installed physical licenses this license depends on, usable or not.</summary>
		protected IEnumerable<PhysicalLicenseKey> DependentLicenses
		{
			get
			{
				if (m_licenseHandler == null)
					return new PhysicalLicenseKey[0];
				return m_licenseHandler.GetPhysicalLicenseKeys().Where(key =>
				{
					IPhysLicFeatureResolvedData data = m_licenseHandler.GetPhysicalLicenseInfo(key).FeatureData;
					return m_selectors.Any(selects => selects(data)) && !FilterOutLicense(data);
				}).ToList();
			}
		}

		#region Ids

		/// <summary>Licenses of that product at that generation or a later one.</summary>
		protected void AddApplicationId(string baseId, string generation, IEnumerable<IPhysLicenseSearchFilter> filters = null)
		{
			AddSelector(baseId + generation, data => data.BaseId == baseId &&
				string.CompareOrdinal(data.Generation, generation) >= 0, filters);
		}

		/// <summary>The legacy 89600 VSA licenses.</summary>
		protected void AddLegacyVxaIds()
		{
			AddSelector("89601X", data => data.BaseId == "89601X", null);
		}

		/// <summary>Spectrum analyzer (9060) licenses and the instrument's own hardware licenses.</summary>
		protected void Add9060Ids(char generation, IEnumerable<IPhysLicenseSearchFilter> filters)
		{
			AddApplicationId("9060", generation.ToString(), filters);
			if (!string.IsNullOrEmpty(m_modelNumber))
				AddSelector(m_modelNumber, data => data.Feature.StartsWith(m_modelNumber, StringComparison.Ordinal), filters);
		}

		/// <summary>Licenses whose feature starts with id; AllEntitlements selects nothing.</summary>
		protected void AddId(string id, GroupByEnum groupBy)
		{
			if (groupBy == GroupByEnum.AllEntitlements || string.IsNullOrEmpty(id))
				m_ids.Add(id);
			else
				AddSelector(id, data => data.Feature.StartsWith(id, StringComparison.Ordinal), null);
		}

		protected void AddIds(IEnumerable<string> ids, GroupByEnum groupBy)
		{
			foreach (string id in ids)
				AddId(id, groupBy);
		}

		/// <summary>The product under each prefix: "9077A" gives N9077A, U9077A, V9077A, Y9077A.</summary>
		protected IEnumerable<string> GetIds(string productAndGeneration)
		{
			return s_productPrefixes.Select(prefix => prefix + productAndGeneration).ToList();
		}

		protected void UpdateId()
		{
			Id = string.Join(",", m_ids);
		}

		private void AddSelector(string id, Func<IPhysLicFeatureResolvedData, bool> selects, IEnumerable<IPhysLicenseSearchFilter> filters)
		{
			List<IPhysLicenseSearchFilter> rejects = filters == null ? new List<IPhysLicenseSearchFilter>() : filters.ToList();
			m_ids.Add(id);
			m_selectors.Add(data => selects(data) && !rejects.Any(filter => filter.Reject(data)));
		}

		/// <summary>True to leave a selected license out.</summary>
		protected virtual bool FilterOutLicense(IPhysLicFeatureResolvedData featureData)
		{
			return false;
		}

		#endregion

		#region Prerequisites

		/// <summary>The license is only licensed when that group holds a license (see PrerequisitesState).</summary>
		protected void AddPrerequisitePhysicalLicense(LicenseSpecialGroupEnum group, bool directlyConnected)
		{
			m_prerequisites.Add(group);
		}

		protected virtual PrerequisitesState InitializePrerequisiteState()
		{
			return new PrerequisitesState();
		}

		/// <summary>The instrument's hardware group leaves out what the essential firmware carries implicitly.</summary>
		private static readonly IPhysLicenseSearchFilter s_essentialFwFilter =
			new EssentialFwImplicitLicFilter(EssentialFwImplicitLicFilter.RejectEfwAndEiqList);

		private bool PrerequisitesSatisfied()
		{
			if (m_prerequisites.Count == 0)
				return true;
			PrerequisitesState state = InitializePrerequisiteState();
			if (m_licenseHandler != null && !string.IsNullOrEmpty(m_modelNumber))
			{
				foreach (PhysicalLicenseKey key in m_licenseHandler.GetPhysicalLicenseKeys())
				{
					IPhysicalLicenseInfo license = m_licenseHandler.GetPhysicalLicenseInfo(key);
					if (license.Feature.StartsWith(m_modelNumber, StringComparison.Ordinal) && !s_essentialFwFilter.Reject(license.FeatureData))
						state.Evaluate(license);
				}
			}
			return state.Satisfied;
		}

		#endregion

		#region Evaluation

		public virtual void Initialize()
		{
			UpdateId();
			ILogicalLicensePropertyBase property;
			CreatePropertyAndEvaluator(out property, out m_evaluator);
			Property = property;
			m_loadedDisplayFeature = DisplayFeature;
			if (m_licenseHandler != null && !m_subscribed)
			{
				m_licenseHandler.PhysicalLicenseChanged += OnPhysicalLicenseChanged;
				m_subscribed = true;
			}
			Evaluate(LogicalLicenseEventType.Changed);
		}

		/// <summary>Adds the licenses whose feature starts with the id and evaluates again.</summary>
		protected void Initialize(string additionalId)
		{
			AddId(additionalId, default(GroupByEnum));
			UpdateId();
			Evaluate(LogicalLicenseEventType.Changed);
		}

		/// <summary>The default: licensed by any usable license of its ids.</summary>
		protected virtual void CreatePropertyAndEvaluator(out ILogicalLicensePropertyBase property, out LogicalLicenseEvaluatorBase evaluator)
		{
			CreateBooleanPropertyAndEvaluator(license => true, out property, out evaluator);
		}

		/// <summary>A boolean property, set by the usable licenses that grants accepts, and its evaluator.</summary>
		private protected void CreateBooleanPropertyAndEvaluator(Func<IPhysicalLicenseInfo, bool> grants,
			out ILogicalLicensePropertyBase property, out LogicalLicenseEvaluatorBase evaluator)
		{
			var booleanProperty = new LogicalLicenseBooleanProperty(GetType().Name, grants);
			property = booleanProperty;
			evaluator = new LogicalLicenseEvaluator<bool, LogicalLicenseBooleanProperty>(booleanProperty);
		}

		protected virtual string GetDisplayFeature()
		{
			return DisplayFeature;
		}

		/// <summary>Takes the display title of the application named Feature, when one is installed.</summary>
		protected void LoadDisplayFeature()
		{
			IApplicationFinder finder = InstrumentServiceProvider.GetService<IApplicationFinder>();
			IApplicationInfo info = finder == null ? null : finder.GetApplicationInfo(Feature);
			if (info != null && info.Title != null)
				DisplayFeature = info.Title;
		}

		private void OnPhysicalLicenseChanged(object sender, PhysicalLicenseChangedEventArgs args)
		{
			if (!SubscribeSecurely)
			{
				Evaluate(TranslateEventType(args.EventType));
				return;
			}
			try
			{
				Evaluate(TranslateEventType(args.EventType));
			}
			catch (Exception error)
			{
				Trace.WriteLine(string.Format("{0}: evaluation failed: {1}", Feature, error.Message), "LogicalLicenses");
			}
		}

		private void Evaluate(LogicalLicenseEventType eventType)
		{
			LogLicEvalResult result = m_evaluator.EvaluateLicenses(DependentLicenses);
			bool state = result.AnyLicenseAvailable && PrerequisitesSatisfied();
			bool stateChanged = state != State;
			string version = result.MaxVersion.VersionText;
			bool changed = stateChanged || result.PropertyChanged || version != Version;
			State = state;
			Version = version;
			DisplayFeature = State ? GetDisplayFeature() : m_loadedDisplayFeature;
			if (changed)
			{
				var info = new LogicalLicenseInfo(Feature, Version, State, Property, DisplayFeature, Id);
				Notify(new LogicalLicenseChangedEventArgs(info,
					stateChanged ? LogicalLicenseInfoItem.State : LogicalLicenseInfoItem.Property, eventType));
			}
		}

		protected LogicalLicenseEventType TranslateEventType(PhysicalLicenseEventType physicalEventType)
		{
			switch (physicalEventType)
			{
				case PhysicalLicenseEventType.Added:
					return LogicalLicenseEventType.Added;
				case PhysicalLicenseEventType.Removed:
					return LogicalLicenseEventType.Removed;
				default:
					return LogicalLicenseEventType.Changed;
			}
		}

		protected void Notify(LogicalLicenseChangedEventArgs args)
		{
			EventHandler<LogicalLicenseChangedEventArgs> handler = LogicalLicenseChanged;
			if (handler != null)
				handler(this, args);
		}

		#endregion
	}

	/// <summary>
	/// Evaluates the prerequisite licenses one by one: satisfied when one is Active.
	/// </summary>
	public class PrerequisitesState
	{
		public bool Satisfied { get; protected set; }

		public virtual void Evaluate(IPhysicalLicenseInfo prerequisiteLicense)
		{
			Satisfied |= prerequisiteLicense != null && prerequisiteLicense.State == PhysicalLicenseState.Active;
		}
	}

	/// <summary>
	/// A feature sold as an option level of the N9060A spectrum analyzer license.
	/// </summary>
	public abstract class RevenueRecognitionLicenseN9060ABase : LogicalLicenseBase
	{
		protected int m_requiredOptionLevel;

		protected RevenueRecognitionLicenseN9060ABase(string feature, string displayFeature, int requiredOptionLevel)
		{
			Feature = feature;
			DisplayFeature = displayFeature;
			m_requiredOptionLevel = requiredOptionLevel;
			Add9060Ids('A', null);
		}

		/// <summary>An Active instrument license of the essential firmware (option EFW) with unlimited level.</summary>
		protected bool IsUnlimitedEssentialFwLicense(IPhysicalLicenseInfo license)
		{
			IPhysLicFeatureResolvedData data = license.FeatureData;
			return license.State == PhysicalLicenseState.Active && !string.IsNullOrEmpty(m_modelNumber)
				&& license.Feature.StartsWith(m_modelNumber, StringComparison.Ordinal)
				&& data.UsesOption && data.Option == EssentialFwImplicitLicFilter.EssentialFwOption
				&& license.EnhancementLevel == int.MaxValue;
		}

		/// <summary>Licensed by a license at or above the required option level, unlimited, or unlimited essential firmware.</summary>
		protected override void CreatePropertyAndEvaluator(out ILogicalLicensePropertyBase property, out LogicalLicenseEvaluatorBase evaluator)
		{
			CreateBooleanPropertyAndEvaluator(license =>
				license.EnhancementLevel >= m_requiredOptionLevel || IsUnlimitedEssentialFwLicense(license), out property, out evaluator);
		}
	}

	/// <summary>
	/// A feature licensed by an option of the instrument's hardware (an instrument license with that option).
	/// </summary>
	public abstract class SimpleHwLogicalLicense : LogicalLicenseBase
	{
		private readonly string m_hardwareOption;

		protected SimpleHwLogicalLicense(string hardwareOption, string feature)
		{
			m_hardwareOption = hardwareOption;
			Feature = feature;
			DisplayFeature = feature;
			AddId(m_modelNumber, GroupByEnum.Model);
		}

		protected override void CreatePropertyAndEvaluator(out ILogicalLicensePropertyBase property, out LogicalLicenseEvaluatorBase evaluator)
		{
			CreateBooleanPropertyAndEvaluator(license =>
				license.FeatureData.UsesOption && license.FeatureData.Option == m_hardwareOption, out property, out evaluator);
		}
	}
}
