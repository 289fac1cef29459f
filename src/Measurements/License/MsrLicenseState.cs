/*
 * Holds a multi-standard license state as eight independent flag fields, one per standard. Each
 * standard has its own IsLicensed, SetLicense and ClearLicense overloads that test, add or remove
 * bits in that standard's field only, so the enum type of the argument decides which field is
 * touched. Update merges another state into this one by adding the bits it lacks and reports
 * whether anything was added. CompareTo orders states field by field in a fixed order, and
 * ToString renders all eight fields. IsNoneType looks at the MSR field only.
 */
using System;

namespace Agilent.SA.Measurements.License
{
    public class MsrLicenseState :
        Agilent.SA.LogicalLicenseInterfaces.IMsrLicenseState,
        Agilent.SA.LogicalLicenseInterfaces.ILicenseState<Agilent.SA.LogicalLicenseInterfaces.MsrType>,
        Agilent.SA.LogicalLicenseInterfaces.ILicenseState<Agilent.SA.LogicalLicenseInterfaces.WCDMAType>,
        Agilent.SA.LogicalLicenseInterfaces.ILicenseState<Agilent.SA.LogicalLicenseInterfaces.GSMType>,
        Agilent.SA.LogicalLicenseInterfaces.ILicenseState<Agilent.SA.LogicalLicenseInterfaces.FddLteAdvType>,
        Agilent.SA.LogicalLicenseInterfaces.ILicenseState<Agilent.SA.LogicalLicenseInterfaces.CDMA2KType>,
        Agilent.SA.LogicalLicenseInterfaces.ILicenseState<Agilent.SA.LogicalLicenseInterfaces.Cdma1xevType>,
        Agilent.SA.LogicalLicenseInterfaces.ILicenseState<Agilent.SA.LogicalLicenseInterfaces.TddLteAdvType>,
        Agilent.SA.LogicalLicenseInterfaces.ILicenseState<Agilent.SA.LogicalLicenseInterfaces.TDSCDMAType>,
        IComparable, IComparable<MsrLicenseState>
    {
        /// <summary>
        /// Each field starts at its enum's None value through Initialize and changes only through
        /// the matching overloads or Update.
        /// </summary>
        private Agilent.SA.LogicalLicenseInterfaces.MsrType _msrState;
        private Agilent.SA.LogicalLicenseInterfaces.GSMType _gsmState;
        private Agilent.SA.LogicalLicenseInterfaces.WCDMAType _wcdmaState;
        private Agilent.SA.LogicalLicenseInterfaces.FddLteAdvType _lteFddState;
        private Agilent.SA.LogicalLicenseInterfaces.CDMA2KType _cdma2kState;
        private Agilent.SA.LogicalLicenseInterfaces.Cdma1xevType _cdma1xevState;
        private Agilent.SA.LogicalLicenseInterfaces.TddLteAdvType _lteTddState;
        private Agilent.SA.LogicalLicenseInterfaces.TDSCDMAType _tdscdmaState;

        public MsrLicenseState()
        {
            this.Initialize();
        }

        /// <summary>
        /// Copies all eight fields by value. other must not be null, since reading its fields would
        /// throw NullReferenceException.
        /// </summary>
        public MsrLicenseState(MsrLicenseState other)
        {
            this._msrState = other._msrState;
            this._gsmState = other._gsmState;
            this._wcdmaState = other._wcdmaState;
            this._lteFddState = other._lteFddState;
            this._cdma2kState = other._cdma2kState;
            this._cdma1xevState = other._cdma1xevState;
            this._lteTddState = other._lteTddState;
            this._tdscdmaState = other._tdscdmaState;
        }

        /// <summary>
        /// Only the MSR field is checked, so a state holding GSM or other bits while MSR is None
        /// still returns true.
        /// </summary>
        public bool IsNoneType()
        {
            return this._msrState == Agilent.SA.LogicalLicenseInterfaces.MsrType.None;
        }

        public void Initialize()
        {
            this._msrState = Agilent.SA.LogicalLicenseInterfaces.MsrType.None;
            this._gsmState = Agilent.SA.LogicalLicenseInterfaces.GSMType.None;
            this._wcdmaState = Agilent.SA.LogicalLicenseInterfaces.WCDMAType.None;
            this._lteFddState = Agilent.SA.LogicalLicenseInterfaces.FddLteAdvType.None;
            this._cdma2kState = Agilent.SA.LogicalLicenseInterfaces.CDMA2KType.None;
            this._cdma1xevState = Agilent.SA.LogicalLicenseInterfaces.Cdma1xevType.None;
            this._lteTddState = Agilent.SA.LogicalLicenseInterfaces.TddLteAdvType.None;
            this._tdscdmaState = Agilent.SA.LogicalLicenseInterfaces.TDSCDMAType.None;
        }

        ///////////////////////// GSM /////////////////////////

        // ILicenseState Members
        public bool IsLicensed(Agilent.SA.LogicalLicenseInterfaces.GSMType type)
        {
            // All bits of type must be present, and None always returns true. For example, with a
            // field of 011, type 001 gives true and type 101 gives false.
            return ((this._gsmState & type) == type);
        }

        public void SetLicense(Agilent.SA.LogicalLicenseInterfaces.GSMType type)
        {
            // OR only adds bits, so repeated calls accumulate and never remove anything already
            // set.
            this._gsmState |= type;
        }

        public void ClearLicense(Agilent.SA.LogicalLicenseInterfaces.GSMType type)
        {
            // Clears only the bits in type and leaves the others as they were. For example, 111
            // cleared with 010 gives 101.
            this._gsmState &= ~type;
        }

        ///////////////////////// WCDMA /////////////////////////
        #region ILicenseState<WCDMAType> Members

        public bool IsLicensed(Agilent.SA.LogicalLicenseInterfaces.WCDMAType type)
        {
            // The same all-bits test as the GSM overload, applied to the WCDMA field.
            return ((this._wcdmaState & type) == type);
        }

        public void SetLicense(Agilent.SA.LogicalLicenseInterfaces.WCDMAType type)
        {
            this._wcdmaState |= type;
        }

        public void ClearLicense(Agilent.SA.LogicalLicenseInterfaces.WCDMAType type)
        {
            this._wcdmaState &= ~type;
        }

        #endregion

        ///////////////////////// TDSCDMA /////////////////////////
        #region ILicenseState<TDSCDMAType> Members

        public bool IsLicensed(Agilent.SA.LogicalLicenseInterfaces.TDSCDMAType type)
        {
            return ((this._tdscdmaState & type) == type);
        }

        public void SetLicense(Agilent.SA.LogicalLicenseInterfaces.TDSCDMAType type)
        {
            this._tdscdmaState |= type;
        }

        public void ClearLicense(Agilent.SA.LogicalLicenseInterfaces.TDSCDMAType type)
        {
            this._tdscdmaState &= ~type;
        }

        #endregion

        ///////////////////////// MSR /////////////////////////
        #region ILicenseState<MsrType> Members

        public bool IsLicensed(Agilent.SA.LogicalLicenseInterfaces.MsrType type)
        {
            // The same all-bits test, applied to the MSR field that IsNoneType and CompareTo look
            // at first.
            return ((this._msrState & type) == type);
        }

        public void SetLicense(Agilent.SA.LogicalLicenseInterfaces.MsrType type)
        {
            this._msrState |= type;
        }

        public void ClearLicense(Agilent.SA.LogicalLicenseInterfaces.MsrType type)
        {
            this._msrState &= ~type;
        }

        #endregion

        ///////////////////////// LTE FDD /////////////////////////
        #region ILicenseState<FddLteAdvType> Members

        public bool IsLicensed(Agilent.SA.LogicalLicenseInterfaces.FddLteAdvType type)
        {
            return ((this._lteFddState & type) == type);
        }

        public void SetLicense(Agilent.SA.LogicalLicenseInterfaces.FddLteAdvType type)
        {
            this._lteFddState |= type;
        }

        public void ClearLicense(Agilent.SA.LogicalLicenseInterfaces.FddLteAdvType type)
        {
            this._lteFddState &= ~type;
        }

        #endregion

        ///////////////////////// LTE TDD /////////////////////////
        #region ILicenseState<TddLteAdvType> Members

        public bool IsLicensed(Agilent.SA.LogicalLicenseInterfaces.TddLteAdvType type)
        {
            return ((this._lteTddState & type) == type);
        }

        public void SetLicense(Agilent.SA.LogicalLicenseInterfaces.TddLteAdvType type)
        {
            this._lteTddState |= type;
        }

        public void ClearLicense(Agilent.SA.LogicalLicenseInterfaces.TddLteAdvType type)
        {
            this._lteTddState &= ~type;
        }

        #endregion

        ///////////////////////// CDMA2K /////////////////////////
        #region ILicenseState<CDMA2KType> Members

        public bool IsLicensed(Agilent.SA.LogicalLicenseInterfaces.CDMA2KType type)
        {
            return ((this._cdma2kState & type) == type);
        }

        public void SetLicense(Agilent.SA.LogicalLicenseInterfaces.CDMA2KType type)
        {
            this._cdma2kState |= type;
        }

        public void ClearLicense(Agilent.SA.LogicalLicenseInterfaces.CDMA2KType type)
        {
            this._cdma2kState &= ~type;
        }

        #endregion

        ///////////////////////// 1xev /////////////////////////
        #region ILicenseState<Cdma1xevType> Members

        public bool IsLicensed(Agilent.SA.LogicalLicenseInterfaces.Cdma1xevType type)
        {
            // The same all-bits test, applied to the CDMA 1xEV field, which CompareTo and Update
            // handle last.
            return ((this._cdma1xevState & type) == type);
        }

        public void SetLicense(Agilent.SA.LogicalLicenseInterfaces.Cdma1xevType type)
        {
            this._cdma1xevState |= type;
        }

        public void ClearLicense(Agilent.SA.LogicalLicenseInterfaces.Cdma1xevType type)
        {
            this._cdma1xevState &= ~type;
        }

        #endregion

        /// <summary>
        /// A null argument, or one that is not an MsrLicenseState, sorts below this instance.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj == null)
            {
                return 1; // this object is greater than obj
            }
            MsrLicenseState klsComp = obj as MsrLicenseState;
            if (klsComp == null)
            {
                return 1; // this object is greater than obj
            }
            return CompareTo(klsComp);
        }

        /// <summary>
        /// The comparison is lexicographic over the numeric enum values in this order: MSR, GSM,
        /// WCDMA, TDSCDMA, LTE FDD, LTE TDD, CDMA2K, CDMA1xEV. A later field matters only when all
        /// earlier ones are equal. For example, an MSR value of 1 against 3 gives a negative result
        /// whatever the other fields hold. Flags are compared as numbers, not as subsets.
        /// </summary>
        public int CompareTo(MsrLicenseState other)
        {
            if (other == null)
            {
                return 1; // this object is greater than other
            }

            int nResult;

            nResult = this._msrState.CompareTo(other._msrState);
            if (nResult != 0)
            {
                return nResult;
            }

            nResult = this._gsmState.CompareTo(other._gsmState);
            if (nResult != 0)
            {
                return nResult;
            }

            nResult = this._wcdmaState.CompareTo(other._wcdmaState);
            if (nResult != 0)
            {
                return nResult;
            }

            nResult = this._tdscdmaState.CompareTo(other._tdscdmaState);
            if (nResult != 0)
            {
                return nResult;
            }

            nResult = this._lteFddState.CompareTo(other._lteFddState);
            if (nResult != 0)
            {
                return nResult;
            }

            nResult = this._lteTddState.CompareTo(other._lteTddState);
            if (nResult != 0)
            {
                return nResult;
            }

            nResult = this._cdma2kState.CompareTo(other._cdma2kState);
            if (nResult != 0)
            {
                return nResult;
            }

            nResult = this._cdma1xevState.CompareTo(other._cdma1xevState);
            if (nResult != 0)
            {
                return nResult;
            }


            // Zero means all eight fields hold identical values.
            return 0;
        }

        #region IMsrLicenseState Members

        /// <summary>
        /// Returns false and changes nothing when other is null or is a different implementation of
        /// the interface.
        /// </summary>
        public bool Update(Agilent.SA.LogicalLicenseInterfaces.IMsrLicenseState other)
        {
            if (other == null)
            {
                return false;
            }

            MsrLicenseState tempOther = other as MsrLicenseState;
            if (tempOther == null)
            {
                return false;
            }

            bool stateChanged = false;
            // IsLicensed is true when this field already contains every bit of the other field;
            // otherwise the missing bits are ORed in. For example, 001 merged with 011 becomes 011
            // and sets stateChanged, while an other field of None never counts as a change. Bits
            // held only by this state are kept, so Update never clears anything.
            if (!IsLicensed(tempOther._msrState))
            {
                stateChanged = true;
                SetLicense(tempOther._msrState);
            }
            if (!IsLicensed(tempOther._gsmState))
            {
                stateChanged = true;
                SetLicense(tempOther._gsmState);
            }
            if (!IsLicensed(tempOther._wcdmaState))
            {
                stateChanged = true;
                SetLicense(tempOther._wcdmaState);
            }
            if (!IsLicensed(tempOther._tdscdmaState))
            {
                stateChanged = true;
                SetLicense(tempOther._tdscdmaState);
            }
            if (!IsLicensed(tempOther._lteFddState))
            {
                stateChanged = true;
                SetLicense(tempOther._lteFddState);
            }
            if (!IsLicensed(tempOther._lteTddState))
            {
                stateChanged = true;
                SetLicense(tempOther._lteTddState);
            }
            if (!IsLicensed(tempOther._cdma2kState))
            {
                stateChanged = true;
                SetLicense(tempOther._cdma2kState);
            }
            if (!IsLicensed(tempOther._cdma1xevState))
            {
                stateChanged = true;
                SetLicense(tempOther._cdma1xevState);
            }
            // True if at least one of the eight fields gained bits.
            return stateChanged;
        }

        #endregion

        /// <summary>
        /// Each field is turned into text by the enum's ToString. A value that renders as
        /// comma-separated names becomes a |-separated list. The FDD field is labelled LTE and the
        /// TDD field LTE-TDD.
        /// </summary>
        public override string ToString()
        {
            try
            {
                string sMsr = CommaToOrString(_msrState.ToString());
                string sGsm = CommaToOrString(_gsmState.ToString());
                string sWcdma = CommaToOrString(_wcdmaState.ToString());
                string sLteFdd = CommaToOrString(_lteFddState.ToString());
                string sCdma2k = CommaToOrString(_cdma2kState.ToString());
                string sCdma1xev = CommaToOrString(_cdma1xevState.ToString());
                string sLteTdd = CommaToOrString(_lteTddState.ToString());
                string sTdscdma = CommaToOrString(_tdscdmaState.ToString());
                return string.Format("MSR={0}, GSM={1}, WCDMA={2}, LTE={3}, CDMA2K={4}, CDMA1xEV={5}, LTE-TDD={6}, TDSCDMA={7}",
                    sMsr, sGsm, sWcdma, sLteFdd, sCdma2k, sCdma1xev, sLteTdd, sTdscdma);
            }
            catch
            {
                // If building the full string throws, only the MSR part is returned.
                return "MSR=" + _msrState.ToString();
            }
        }

        private static String CommaToOrString(string value)
        {
            // Null or empty input gives an empty string. Otherwise each ", " separator becomes
            // "|", so a value rendered as "X, Y" becomes "X|Y".
            if (string.IsNullOrEmpty(value)) return string.Empty;
            return value.Replace(", ", "|");
        }
    }
}
