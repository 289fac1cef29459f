namespace Agilent.SA.LogicalLicenses
{
	using Agilent.SA.LogicalLicenseInterfaces;
	using Agilent.SA.PhysicalLicenseInterfaces;
	using Agilent.SA.InstInterfaces;

	#region N9068A specific implementation
	/// <summary>
	/// Maps N9068A physical licenses to PhaseNoiseType flags and combines them bit-wise.
	/// </summary>
	public class PhaseNoiseProperty : LogicalLicenseFlagsMapProperty<PhaseNoiseType>
	{
		public PhaseNoiseProperty(string logLicName)
			: base(logLicName, PhaseNoiseType.None)
		{
		}
		#region implementation of property's abstract methods and accessors
		/// <summary>
		// Determines the bit-wise v1 & ~v2 result for this property type
		/// </summary>
		/// <param name="value">left-operand</param>
		/// <param name="mask">right-operand</param>
		/// <returns>resulting PhaseNoiseType</returns>
		override public PhaseNoiseType ClearFlag(PhaseNoiseType value, PhaseNoiseType mask)
		{
			return value & (~mask);
		}

		/// <summary>
		// Determines the bit-wise v1 + v2 result for this property type
		/// </summary>
		/// <param name="value1">left-operand</param>
		/// <param name="value2">right-operand</param>
		/// <returns>resulting PhaseNoiseType</returns>
		override public PhaseNoiseType CombineValues(PhaseNoiseType value1, PhaseNoiseType value2)
		{
			return value1 | value2;
		}

		/// <summary>
		// Determines if the bit-wise "value & mask == mask" condition is true for this property type
		/// </summary>
		/// <param name="value">PhaseNoiseType value</param>
		/// <param name="mask">PhaseNoiseType Mask</param>
		/// <returns>True or False</returns>
		override public bool IsSet(PhaseNoiseType value, PhaseNoiseType mask)
		{
			// A mask holding several flags counts as set only when all of them are present in
			// value.
			return (value & mask) == mask;
		}
		#endregion

		protected override PhysToLogicalLicMapInfo<PhaseNoiseType>[] CreatePhysToLogicalLicenseMapInfos()
		{
			// =================================
			// Physical license criteria Summary
			// =================================
			// N9068A
			// .....with no options.....Basic features
			// .....with SPN1..................No supports because no early spec'ed physical license available
			// .....with SPN2..................Supports Standard features
			// .....with SPN1/2................Supports Standard features in physical license's expiration date
			// .....with SPN3..................Supports Standard features
			// .....with SPN4..................Supports Standard features
			// .....with SPN5..................Supports Standard features
			// .....with SPN6..................Supports Standard features
			// .....with SPN7..................Supports Standard features (because Non-SPN7 physical license absence, NGA-based rev.B+ supports)
			// .....with SPN8..................Supports Standard features (because Non-SPN8 physical license absence, NGA-based rev.B+ supports)
			// .....with TRL...................Supports Standard features in trial expiration date
			// .....with BETA..................Supports Standard features in beta expiration date
			
			string id9068 = PhaseNoise.Id9068;
			// Only tier "2" has an entry, so a tier "1" key grants nothing through the tier
			// criteria. The three enhancement levels each add their own tune-control flag.
			return new PhysToLogicalLicMapInfo<PhaseNoiseType>[] {
			    new PhysToLogicalLicMapInfoOption<PhaseNoiseType>(new PhysLicMajorTierCriteria(id9068, "2"), false, 0, PhaseNoiseType.Standard),
				new PhysToLogicalLicMapInfoEnhLevel<PhaseNoiseType>(new PhysLicEnhancementLevelCriteria(id9068, (int)HwEnhancementLevel.N9068H09D), false, 0, PhaseNoiseType.AddTune2Control, null),
				new PhysToLogicalLicMapInfoEnhLevel<PhaseNoiseType>(new PhysLicEnhancementLevelCriteria(id9068, (int)HwEnhancementLevel.N9068H13D), false, 0, PhaseNoiseType.AddTune4Control, null),
				new PhysToLogicalLicMapInfoEnhLevel<PhaseNoiseType>(new PhysLicEnhancementLevelCriteria(id9068, (int)HwEnhancementLevel.N9068H26D), false, 0, PhaseNoiseType.AddTune8Control, null),
				new PhysToLogicalLicMapInfoOption<PhaseNoiseType>(new PhysLicenseEosCriteria(id9068, FwRev.XA_VESD.FeatureContentDate), false, 0, GetCustomerFeatures(FwRev.XA_VESD)),
				new PhysToLogicalLicMapInfoOption<PhaseNoiseType>(new PhysLicTrialCriteria(id9068, null, "TRL"), false, 0, GetCustomerFeatures(null)),
				new PhysToLogicalLicMapInfoOption<PhaseNoiseType>(new PhysLicBetaCriteria(id9068, null, "BETA"), false, 0, GetBetaFeatures(null)),
			};
		}
	}

	public class PhaseNoiseEvaluator : LogLicFlagMapEvaluatorWithBaseFeature<PhaseNoiseType, PhaseNoiseProperty>
	{
		/// <summary>
		/// Basic is passed as the base feature, which matches the "no options gives Basic features"
		/// line of the criteria summary.
		/// </summary>
		public PhaseNoiseEvaluator(PhaseNoiseProperty property)
			: base(property, PhaseNoiseType.Basic)
		{
		}
	}

	// A LicenseClass is no longer needed because of full support of LicenseSpecialGroup determinations.
	public class PhaseNoise : LogicalLicenseBase
	{
		/// <summary>
		/// Both names default to "Phase Noise". They change only when the application titles hold
		/// exactly two comma-separated names.
		/// </summary>
		private string m_standardDisplayFeature = "Phase Noise";   // default value
		private string m_enhancedDisplayFeature = "Phase Noise";   // default value

		PhaseNoiseProperty _phaseNoiseProperty;
		internal const string Id9068 = "9068";
		
		public PhaseNoise()
		{
			Feature = "PhaseNoise";
			DisplayFeature = Feature; // this is the default... during construction of the physical license, 
			// special processing occurs in order to support operational customer connectors to
			// this license group and the appropriate physical license
			//
			AddApplicationId(Id9068, "A");

			// No hw-options associated with this physical license...
			State = false;

			// Now sign up for physical license notifications for all attached N9068A physical licenses.
			m_resourceManager = Agilent.SA.InstInterfaces.InstrumentServiceProvider.GetService<Agilent.SA.InstInterfaces.ISAResourceManagerFactory>().GetResourceManager("common");
			m_messageService = Agilent.SA.InstInterfaces.InstrumentServiceProvider.GetService<Agilent.SA.InstInterfaces.IMessageService>();
			m_licenseHandler = Agilent.SA.LicenseHandlerInterfaces.LicenseHandlerHelper.GetLicenseHandler();
            // Get display names 
            IApplicationFinder applicationFinder = InstrumentServiceProvider.GetService<IApplicationFinder>();
			// When the finder returns no info or no titles, DisplayFeature stays equal to Feature
			// and both names keep their defaults.
			IApplicationInfo appInfo = applicationFinder.GetApplicationInfo("PhaseNoise");
            if ((appInfo != null) && (appInfo.Titles != null))
            {
                //split the two names for different correction types
                string[] names = appInfo.Titles.Split(',');
                // With one title, only DisplayFeature changes. With two, for example "Std,Enh",
                // the first becomes the standard name and the second the enhanced name. Any other
                // count changes nothing.
                if (1 == names.Length)
                {
                    DisplayFeature = names[0];
                }
                else if (2 == names.Length)
                {
                    m_standardDisplayFeature = names[0];
                    m_enhancedDisplayFeature = names[1];
                }
            }
		}
        /// <summary>
        /// Provide a custom display feature for the N9068A
        /// </summary>
        /// <returns></returns>
        override protected string GetDisplayFeature()
        {
            // Needs _phaseNoiseProperty, which exists only after CreatePropertyAndEvaluator has
            // run. Holding AddTune2Control is what selects the enhanced name.
            if(_phaseNoiseProperty.IsLicensed(PhaseNoiseType.AddTune2Control))
            {
                return m_enhancedDisplayFeature;
            }
            else
            {
                return m_standardDisplayFeature;
            }
        }

		protected override void CreatePropertyAndEvaluator(out ILogicalLicensePropertyBase property, out LogicalLicenseEvaluatorBase evaluator)
		{
			// The property takes the class name "PhaseNoise" as its name.
			_phaseNoiseProperty = new PhaseNoiseProperty(this.GetType().Name);
			property = _phaseNoiseProperty;
			evaluator = new PhaseNoiseEvaluator(_phaseNoiseProperty);
		}
	}
	#endregion N9068A implementation
}
