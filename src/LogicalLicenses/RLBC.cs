namespace Agilent.SA.LogicalLicenses
{
	using Agilent.SA.LogicalLicenseInterfaces;
	using Agilent.SA.PhysicalLicenseInterfaces;

	/// <summary>
	/// Maps N9061A physical licenses to RLBCType flags and combines them bit-wise.
	/// </summary>
	public class RlbcProperty : LogicalLicenseFlagsMapProperty<RLBCType>
	{
		public RlbcProperty(string logLicName)
			: base(logLicName, RLBCType.None)
		{
		}
		#region implementation of property's abstract methods and accessors
		/// <summary>
		// Determines the bit-wise v1 & ~v2 result for this property type
		/// </summary>
		/// <param name="value">left-operand</param>
		/// <param name="mask">right-operand</param>
		/// <returns>resulting RLBCType</returns>
		override public RLBCType ClearFlag(RLBCType value, RLBCType mask)
		{
			return value & (~mask);
		}

		/// <summary>
		// Determines the bit-wise v1 + v2 result for this property type
		/// </summary>
		/// <param name="value1">left-operand</param>
		/// <param name="value2">right-operand</param>
		/// <returns>resulting RLBCType</returns>
		override public RLBCType CombineValues(RLBCType value1, RLBCType value2)
		{
			return value1 | value2;
		}

		/// <summary>
		// Determines if the bit-wise "value & mask == mask" condition is true for this property type
		/// </summary>
		/// <param name="value">RLBCType value</param>
		/// <param name="mask">RLBCType Mask</param>
		/// <returns>True or False</returns>
		override public bool IsSet(RLBCType value, RLBCType mask)
		{
			// A mask holding several flags counts as set only when all of them are present in
			// value.
			return (value & mask) == mask;
		}
		#endregion

		protected override PhysToLogicalLicMapInfo<RLBCType>[] CreatePhysToLogicalLicenseMapInfos()
		{
			// =================================
			// Physical license criteria Summary
			// =================================
			// N9061A
			// .....with no options.....Uncorrected RLBC features
			// .....with SPN1..................Uncorrected RLBC features
			// .....with SPN2..................Corrected RLBC features
			// .....with SPN1/2................Supports Uncorrected RLBC features in physical license's expiration date
			// .....with SPN3..................Force False
			// .....with SPN4..................Force False
			// .....with SPN5..................Force False
			// .....with SPN6..................Force False
			// .....with SPN7..................Force False
			// .....with SPN8..................Force False
			// .....with TRL...................Supports Uncorrected RLBC features in trial expiration date
			// .....with BETA..................Supports Uncorrected RLBC features in beta expiration date

			string id9061 = RLBC.RblcAppBaseId;
			// Tier "1" grants Uncorrected and tier "2" grants Corrected. For end-of-support, trial
			// and beta keys, Remove8590 strips FMDeviationMeter from the customer or beta set, so
			// none of those keys grants it.
			return new PhysToLogicalLicMapInfo<RLBCType>[] {
			    new PhysToLogicalLicMapInfoOption<RLBCType>(new PhysLicMajorTierCriteria(id9061, "1"), false, 0, RLBCType.Uncorrected),
				new PhysToLogicalLicMapInfoOption<RLBCType>(new PhysLicMajorTierCriteria(id9061, "2"), false, 0, RLBCType.Corrected),
				new PhysToLogicalLicMapInfoOption<RLBCType>(new PhysLicenseEosCriteria(id9061, FwRev.XA_VESD.FeatureContentDate), false, 0, Remove8590(GetCustomerFeatures(FwRev.XA_VESD))),
				new PhysToLogicalLicMapInfoOption<RLBCType>(new PhysLicTrialCriteria(id9061, null, "TRL"), false, 0, Remove8590(GetCustomerFeatures(null))),
				new PhysToLogicalLicMapInfoOption<RLBCType>(new PhysLicBetaCriteria(id9061, null, "BETA"), false, 0, Remove8590(GetBetaFeatures(null))),
			};
		}

		/// <summary>
		/// Keeps every flag except FMDeviationMeter. For example, Uncorrected|FMDeviationMeter
		/// becomes Uncorrected.
		/// </summary>
		private RLBCType Remove8590(RLBCType value)
		{
			return value & (~RLBCType.FMDeviationMeter);
		}
	}
	
	public class RlbcEvaluator : LogicalLicenseEvaluator<RLBCType, RlbcProperty>
	{
		/// <summary>
		/// Uses the plain evaluator with no base feature, unlike the NoiseFigure and PhaseNoise
		/// evaluators.
		/// </summary>
		public RlbcEvaluator(RlbcProperty property) : base(property)
		{}
	}
	
	public class RLBC : LogicalLicenseBase
	{
		internal const string RblcAppBaseId = "9061";
		
		RlbcProperty _rlbcProperty;
		
		public RLBC()
		{
			// Feature is "RLC" while the class and its property name are "RLBC". The property at
			// CreatePropertyAndEvaluator is named from the class, not from Feature.
			Feature = "RLC"; // a portion of string id'd by RLBC.LogicalFeature.RLC value in SAOperational.LogicalLicenses.dll file
			DisplayFeature = Feature; // this is the default... during construction of the physical license, 
			// special processing occurs in order to support operational customer connectors to
			// this license group and the appropriate physical license
			//
			AddApplicationId(RblcAppBaseId, "A");

			// Now sign up for physical license notifications for all attached N9061A physical licenses.
			m_resourceManager = Agilent.SA.InstInterfaces.InstrumentServiceProvider.GetService<Agilent.SA.InstInterfaces.ISAResourceManagerFactory>().GetResourceManager("common");
			m_messageService = Agilent.SA.InstInterfaces.InstrumentServiceProvider.GetService<Agilent.SA.InstInterfaces.IMessageService>();
			m_licenseHandler = Agilent.SA.LicenseHandlerInterfaces.LicenseHandlerHelper.GetLicenseHandler();

			// load display feature
			LoadDisplayFeature();
		}
		
		protected override void CreatePropertyAndEvaluator(out ILogicalLicensePropertyBase property, out LogicalLicenseEvaluatorBase evaluator)
		{
			_rlbcProperty = new RlbcProperty(this.GetType().Name);
			property = _rlbcProperty;
			evaluator = new RlbcEvaluator(_rlbcProperty);
		}
	}
}
