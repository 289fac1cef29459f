namespace Agilent.SA.LogicalLicenses
{
	using Agilent.SA.LogicalLicenseInterfaces;
	using Agilent.SA.PhysicalLicenseInterfaces;

	/// <summary>
	/// Maps N9069A physical licenses to NoiseFigureType flags and combines them bit-wise.
	/// </summary>
	public class NoiseFigureProperty : LogicalLicenseFlagsMapProperty<NoiseFigureType>
	{
		public NoiseFigureProperty(string logLicName)
			: base(logLicName, NoiseFigureType.None)
		{
		}
		#region implementation of property's abstract methods and accessors
		/// <summary>
		// Determines the bit-wise v1 & ~v2 result for this property type
		/// </summary>
		/// <param name="value">left-operand</param>
		/// <param name="mask">right-operand</param>
		/// <returns>resulting NoiseFigureType</returns>
		override public NoiseFigureType ClearFlag(NoiseFigureType value, NoiseFigureType mask)
		{
			// Removes every flag in mask and keeps the rest. For example, Std|Spn cleared with Spn
			// leaves Std.
			return value & (~mask);
		}

		/// <summary>
		// Determines the bit-wise v1 + v2 result for this property type
		/// </summary>
		/// <param name="value1">left-operand</param>
		/// <param name="value2">right-operand</param>
		/// <returns>resulting NoiseFigureType</returns>
		override public NoiseFigureType CombineValues(NoiseFigureType value1, NoiseFigureType value2)
		{
			return value1 | value2;
		}

		/// <summary>
		// Determines if the bit-wise "value & mask == mask" condition is true for this property type
		/// </summary>
		/// <param name="value">NoiseFigureType value</param>
		/// <param name="mask">NoiseFigureType mask</param>
		/// <returns>True or False</returns>
		override public bool IsSet(NoiseFigureType value, NoiseFigureType mask)
		{
			// A mask holding several flags counts as set only when all of them are present in
			// value.
			return (value & mask) == mask;
		}
		#endregion

		protected override PhysToLogicalLicMapInfo<NoiseFigureType>[] CreatePhysToLogicalLicenseMapInfos()
		{
			// =================================
			// Physical license criteria Summary
			// =================================
			// N9069A
			// .....with no options.....Standard features
			// .....with SPN1..................Supports Standard features
			// .....with SPN2..................Supports Standard features
			// .....with SPN1/2................Supports Standard features in physical license's expiration date
			// .....with SPN3..................Supports Standard features
			// .....with SPN4..................Supports Standard features
			// .....with SPN5..................Supports Standard features
			// .....with SPN6..................Supports Standard features
			// .....with SPN7..................Supports Standard features
			// .....with SPN8..................Supports Standard features
			// .....with TRL...................Supports Standard features in trial expiration date
			// .....with BETA..................Supports Standard features in beta expiration date

			string id9069 = NoiseFigure.Id9069;
			// Tier "1" grants Std and tier "2" grants Spn. The FwDefined enhancement level adds
			// OpNoiseFigureAdjust. End-of-support, trial and beta keys grant the customer or beta
			// feature sets.
			return new PhysToLogicalLicMapInfo<NoiseFigureType>[] {
			    new PhysToLogicalLicMapInfoOption<NoiseFigureType>(new PhysLicMajorTierCriteria(id9069, "1"), false, 0, NoiseFigureType.Std),
				new PhysToLogicalLicMapInfoOption<NoiseFigureType>(new PhysLicMajorTierCriteria(id9069, "2"), false, 0, NoiseFigureType.Spn),
				new PhysToLogicalLicMapInfoEnhLevel<NoiseFigureType>(new PhysLicEnhancementLevelCriteria(id9069, (int)HwEnhancementLevel.FwDefined), false, 0, NoiseFigureType.OpNoiseFigureAdjust, null),
				new PhysToLogicalLicMapInfoOption<NoiseFigureType>(new PhysLicenseEosCriteria(id9069, FwRev.XA_VESD.FeatureContentDate), false, 0, GetCustomerFeatures(FwRev.XA_VESD)),
				new PhysToLogicalLicMapInfoOption<NoiseFigureType>(new PhysLicTrialCriteria(id9069, null, "TRL"), false, 0, GetCustomerFeatures(null)),
				new PhysToLogicalLicMapInfoOption<NoiseFigureType>(new PhysLicBetaCriteria(id9069, null, "BETA"), false, 0, GetBetaFeatures(null)),
			};
		}
	}

	public class NoiseFigureEvaluator : LogLicFlagMapEvaluatorWithBaseFeature<NoiseFigureType, NoiseFigureProperty>
	{
		/// <summary>
		/// None is passed as the base feature, unlike PhaseNoiseEvaluator, which passes Basic.
		/// </summary>
		public NoiseFigureEvaluator(NoiseFigureProperty property)
			: base(property, NoiseFigureType.None)
		{
		}
	}

	public class NoiseFigure : LogicalLicenseBase
	{
		
		NoiseFigureProperty _noiseFigureProperty;
		internal const string Id9069 = "9069";
		
		public NoiseFigure()
		{
			Feature = "NoiseFigure";
			// LoadDisplayFeature at the end of the constructor runs only after the services below
			// have been assigned.
			DisplayFeature = Feature; // this is the default... during construction of the physical license, 
			// special processing occurs in order to support operational customer connectors to
			// this license group and the appropriate physical license
			//
			// Add the N9069A application to this logical license
			AddApplicationId(Id9069, "A");

			// Now sign up for physical license notifications for all attached N9069A physical licenses.
			m_resourceManager = Agilent.SA.InstInterfaces.InstrumentServiceProvider.GetService<Agilent.SA.InstInterfaces.ISAResourceManagerFactory>().GetResourceManager("common");
			m_messageService = Agilent.SA.InstInterfaces.InstrumentServiceProvider.GetService<Agilent.SA.InstInterfaces.IMessageService>();
			m_licenseHandler = Agilent.SA.LicenseHandlerInterfaces.LicenseHandlerHelper.GetLicenseHandler();
			// load display feature
			LoadDisplayFeature();
		}
		
		protected override void CreatePropertyAndEvaluator(out ILogicalLicensePropertyBase property, out LogicalLicenseEvaluatorBase evaluator)
		{
			// The property takes the class name "NoiseFigure" as its name, not the Feature string.
			_noiseFigureProperty = new NoiseFigureProperty(this.GetType().Name);
			property = _noiseFigureProperty;
			evaluator = new NoiseFigureEvaluator(_noiseFigureProperty);
		}
	}
}
