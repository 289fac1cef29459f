/*
 * Holds the combined MSR license state and builds it from physical license keys by delegating to
 * eight per-standard sub-properties (Msr, Gsm, Wcdma, LteFdd, CDMA2K, CDMA1xEV, LteTdd, TDSCDMA).
 * Public license queries and changes pass straight through to the Value state object.
 * DetermineLicenseKeyValue reads a key's base feature id, asks the matching sub-property for that
 * key's value, and records it in a fresh MsrLicenseState. ResetValue clears Value and every
 * sub-property in one call. UpdateValue merges another state into Value only when Value is the
 * concrete MsrLicenseState.
 */
using Agilent.SA.LogicalLicenseInterfaces;
using Agilent.SA.Measurements.License;
using Agilent.SA.PhysicalLicenseInterfaces;

namespace Agilent.SA.LogicalLicenses
{
    /// <summary>
    /// This class provides support for Msr license.
    /// </summary>
    public class MsrProperty : LogicalLicensePropertyBase<IMsrLicenseState>, IMsrLicenseState
    {
        /// <summary>
        /// One sub-property per standard, each assigned only in the constructor.
        /// DetermineLicenseKeyValue dispatches to them and ResetValue resets all eight.
        /// </summary>
        internal MsrOnlyProperty Msr { get; private set; }
        internal GsmProperty Gsm { get; private set; }
        internal WCDMAProperty Wcdma { get; private set; }
        internal FddLteAdvProperty LteFdd { get; private set; }
        internal Cdma2kProperty CDMA2K { get; private set; }
        internal Cdma1xevProperty CDMA1xEV { get; private set; }
        internal TddLteAdvProperty LteTdd { get; private set; }
        internal TdscdmaProperty TDSCDMA { get; private set; }

        /// <summary>
        /// Each sub-property is named by appending a fixed suffix to logLicName, so
        /// MsrProperty("Msr") yields names such as "Msr/MSR", "Msr/GSM" and "Msr/LteFDD". The base
        /// receives a new MsrLicenseState.
        /// </summary>
        public MsrProperty(string logLicName) : base(logLicName, new Measurements.License.MsrLicenseState())
        {
            Msr = new MsrOnlyProperty(string.Format("{0}/MSR", logLicName));
            Gsm = new GsmProperty(string.Format("{0}/GSM", logLicName));
            Wcdma = new WCDMAProperty(string.Format("{0}/WCDMA", logLicName));
            LteFdd = new FddLteAdvProperty(string.Format("{0}/LteFDD", logLicName));
            CDMA2K = new Cdma2kProperty(string.Format("{0}/Cdma2k", logLicName));
            CDMA1xEV = new Cdma1xevProperty(string.Format("{0}/Cdma1xev", logLicName));
            LteTdd = new TddLteAdvProperty(string.Format("{0}/LteTDD", logLicName));
            TDSCDMA = new TdscdmaProperty(string.Format("{0}/TDSCDMA", logLicName));
        }

        /// <summary>
        /// This method and every public member down to the last SetLicense forward unchanged to
        /// Value. Their result for each standard is whatever the current state object returns or
        /// does.
        /// </summary>
        public void Initialize()
        {
            Value.Initialize();
        }

        public bool IsNoneType()
        {
            return Value.IsNoneType();
        }
        /// <summary>
        /// The ClearLicense, IsLicensed and SetLicense overloads differ only in their enum
        /// parameter type. That type selects which standard is cleared, queried or set.
        /// </summary>
        public void ClearLicense(MsrType type)
        {
            Value.ClearLicense(type);
        }

        public void ClearLicense(FddLteAdvType type)
        {
            Value.ClearLicense(type);
        }

        public void ClearLicense(CDMA2KType type)
        {
            Value.ClearLicense(type);
        }

        public void ClearLicense(TddLteAdvType type)
        {
            Value.ClearLicense(type);
        }

        public void ClearLicense(TDSCDMAType type)
        {
            Value.ClearLicense(type);
        }

        public void ClearLicense(Cdma1xevType type)
        {
            Value.ClearLicense(type);
        }

        public void ClearLicense(GSMType type)
        {
            Value.ClearLicense(type);
        }

        public void ClearLicense(WCDMAType type)
        {
            Value.ClearLicense(type);
        }

        public int CompareTo(object obj)
        {
            return Value.CompareTo(obj);
        }

        public bool IsLicensed(MsrType type)
        {
            return Value.IsLicensed(type);
        }

        public bool IsLicensed(CDMA2KType type)
        {
            return Value.IsLicensed(type);
        }

        public bool IsLicensed(TddLteAdvType type)
        {
            return Value.IsLicensed(type);
        }

        public bool IsLicensed(TDSCDMAType type)
        {
            return Value.IsLicensed(type);
        }

        public bool IsLicensed(Cdma1xevType type)
        {
            return Value.IsLicensed(type);
        }

        public bool IsLicensed(FddLteAdvType type)
        {
            return Value.IsLicensed(type);
        }

        public bool IsLicensed(GSMType type)
        {
            return Value.IsLicensed(type);
        }

        public bool IsLicensed(WCDMAType type)
        {
            return Value.IsLicensed(type);
        }

        public void SetLicense(MsrType type)
        {
            Value.SetLicense(type);
        }

        public void SetLicense(TDSCDMAType type)
        {
            Value.SetLicense(type);
        }

        public void SetLicense(TddLteAdvType type)
        {
            Value.SetLicense(type);
        }

        public void SetLicense(Cdma1xevType type)
        {
            Value.SetLicense(type);
        }

        public void SetLicense(CDMA2KType type)
        {
            Value.SetLicense(type);
        }

        public void SetLicense(GSMType type)
        {
            Value.SetLicense(type);
        }

        public void SetLicense(FddLteAdvType type)
        {
            Value.SetLicense(type);
        }

        public void SetLicense(WCDMAType type)
        {
            Value.SetLicense(type);
        }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        #region LogicalLicensePropertyBase<IMsrLicenseState> Members

        public override IMsrLicenseState Value { get; protected set; }

        /// <summary>
        /// Returns a separate state. A MsrLicenseState input goes through the copy constructor,
        /// while null or any other IMsrLicenseState implementation gets a new default state rather
        /// than a copy of its content.
        /// </summary>
        public override IMsrLicenseState CopyValue(IMsrLicenseState value)
        {
            if (value != null && value is MsrLicenseState)
            {
                return new Measurements.License.MsrLicenseState(value as MsrLicenseState);
            }
            return new MsrLicenseState();
        }

        /// <summary>
        /// Builds the state granted by one physical key. The result starts as a new default
        /// MsrLicenseState and receives at most one SetLicense call, so an unknown key or an
        /// unmatched base id returns that default.
        /// </summary>
        protected override IMsrLicenseState DetermineLicenseKeyValue(LicenseCommonInterfaces.PhysicalLicenseKey licenseKey)
        {
            var returnValue = new MsrLicenseState();

            // If the key has no physical info, nothing is granted. The default state is returned
            // before FeatureData is read.
            IPhysicalLicenseInfo phyLicInfo = LicenseHandler.GetPhysicalLicenseInfo(licenseKey);
            if (phyLicInfo == null)
            {
                return returnValue;
            }

            IPhysLicFeatureResolvedData physFeatureData = phyLicInfo.FeatureData;
            // The base id selects which sub-property interprets the key. That sub-property's
            // GetValue yields its standard's enum value, and the matching SetLicense overload on
            // returnValue records it.
            switch (physFeatureData.BaseId)
            {
                case MsrLicense.Id9083:
                    {
                        returnValue.SetLicense(Msr.GetValue(licenseKey));
                        break;
                    }
                case GSM.Id9071:
                    {
                        returnValue.SetLicense(Gsm.GetValue(licenseKey));
                        break;
                    }
                case WCDMA.Id9073:
                    {
                        returnValue.SetLicense(Wcdma.GetValue(licenseKey));
                        break;
                    }
                // Both Id9080 and IdCevmBer of the FDD license are interpreted by the same LteFdd
                // sub-property.
                case FddLteAdvLogicalLicense.Id9080:
                case FddLteAdvLogicalLicense.IdCevmBer:
                    {
                        returnValue.SetLicense(LteFdd.GetValue(licenseKey));
                        break;
                    }
                case Cdma2k.Id9072:
                    {
                        returnValue.SetLicense(CDMA2K.GetValue(licenseKey));
                        break;
                    }
                case Cdma1xev.Id9076:
                    {
                        returnValue.SetLicense(CDMA1xEV.GetValue(licenseKey));
                        break;
                    }
                // As with FDD, Id9082 and IdCevmBer of the TDD license both go to LteTdd.
                case TddLteAdvLogicalLicense.Id9082:
                case TddLteAdvLogicalLicense.IdCevmBer:
                    {
                        returnValue.SetLicense(LteTdd.GetValue(licenseKey));
                        break;
                    }
                case Tdscdma.Id9079:
                    {
                        returnValue.SetLicense(TDSCDMA.GetValue(licenseKey));
                        break;
                    }
            }

            return returnValue;
        }

        /// <summary>
        /// Value is re-initialized and each of the eight sub-properties is reset in the same call.
        /// This keeps the combined state and the per-standard properties cleared together.
        /// </summary>
        protected override void ResetValue()
        {
            Value.Initialize();

            Msr.Reset();
            Gsm.Reset();
            Wcdma.Reset();
            LteFdd.Reset();
            CDMA2K.Reset();
            CDMA1xEV.Reset();
            LteTdd.Reset();
            TDSCDMA.Reset();
        }

        /// <summary>
        /// Merges other into Value through MsrLicenseState.Update and returns its result. If Value
        /// is not a MsrLicenseState, including null, nothing changes and false is returned.
        /// </summary>
        protected override bool UpdateValue(IMsrLicenseState other)
        {
            var value = Value as MsrLicenseState;
            return (value != null && value.Update(other));
        }

        #endregion
    }
}
