/*
 * Evaluates a combined multi-standard license state by splitting the incoming physical license
 * keys among eight per-standard sub-evaluators and merging what they produce. EvaluateLicenses
 * first resets the property, then DivideKeysByApp sorts each key into a bucket named after a
 * sub-evaluator's logical license name, chosen by the base id of the key's resolved feature data.
 * Each sub-evaluator evaluates only its own bucket. Afterwards each sub-property's value is added
 * into the combined value through SetLicense. The returned result reports a change if any
 * sub-evaluator changed, but it takes availability, preferred license and max version from the MSR
 * sub-evaluator alone.
 */
using System;
using System.Collections.Generic;

namespace Agilent.SA.LogicalLicenses
{
    public class MsrEvaluator : LogicalLicenseEvaluator<Agilent.SA.LogicalLicenseInterfaces.IMsrLicenseState, MsrProperty>
    {
        /// <summary>
        /// Sub-evaluators, one per standard, each built in the constructor and held for the life of
        /// this evaluator.
        /// </summary>
        private MsrOnlyEvaluator _msr;
        private GsmEvaluator _gsm;

        private WCDMAEvaluator _wcdma;
        private FddLteAdvEvaluator _lteFdd;

        private Cdma2kEvaluator _cdma2k;
        private Cdma1xevEvaluator _cdma1xev;

        private TddLteAdvEvaluator _lteTdd;
        private TdscdmaEvaluator _tdscdma;

        public MsrEvaluator(MsrProperty property)
            : base(property)
        {
            // Each sub-evaluator wraps the matching sub-property of the given MsrProperty, and
            // EvaluateLicenses later reads the values back through LogLicProperty.Msr,
            // LogLicProperty.Gsm and so on.
            _msr = new MsrOnlyEvaluator(property.Msr);
            _gsm = new GsmEvaluator(property.Gsm);
            
            _wcdma = new WCDMAEvaluator(property.Wcdma);
            _lteFdd = new FddLteAdvEvaluator(property.LteFdd);
            
            _cdma2k = new Cdma2kEvaluator(property.CDMA2K);
            _cdma1xev = new Cdma1xevEvaluator(property.CDMA1xEV);
            
            _lteTdd = new TddLteAdvEvaluator(property.LteTdd);
            _tdscdma = new TdscdmaEvaluator(property.TDSCDMA);
        }

        // update the license info and property for output
        public override LogLicEvalResult EvaluateLicenses(IEnumerable<Agilent.SA.LicenseCommonInterfaces.PhysicalLicenseKey> licenseKeys)
        {
            // Reset runs before anything else, so the SetLicense merges below start from the reset
            // state rather than adding onto a previous evaluation's value.
            LogLicProperty.Reset();

            var physicalKeysDict = DivideKeysByApp(licenseKeys);

            // Indexing by name is safe only because DivideKeysByApp creates a bucket for every
            // sub-evaluator name, even an empty one; a missing name would throw
            // KeyNotFoundException. All eight sub-evaluators run on every call, and those with no
            // matching keys receive an empty set.
            LogLicEvalResult msrResult = _msr.EvaluateLicenses(physicalKeysDict[_msr.LogicalLicenseName]);
            LogLicEvalResult gsmResult = _gsm.EvaluateLicenses(physicalKeysDict[_gsm.LogicalLicenseName]);
            LogLicEvalResult wcdmaResult = _wcdma.EvaluateLicenses(physicalKeysDict[_wcdma.LogicalLicenseName]);
            LogLicEvalResult lteFddResult = _lteFdd.EvaluateLicenses(physicalKeysDict[_lteFdd.LogicalLicenseName]);
            LogLicEvalResult cdma2kResult = _cdma2k.EvaluateLicenses(physicalKeysDict[_cdma2k.LogicalLicenseName]);
            LogLicEvalResult cdma1xevResult = _cdma1xev.EvaluateLicenses(physicalKeysDict[_cdma1xev.LogicalLicenseName]);
            LogLicEvalResult lteTddResult = _lteTdd.EvaluateLicenses(physicalKeysDict[_lteTdd.LogicalLicenseName]);
            LogLicEvalResult tdscdmaResult = _tdscdma.EvaluateLicenses(physicalKeysDict[_tdscdma.LogicalLicenseName]);

            // The SetLicense overload is chosen by the enum type of each sub-value, so each
            // standard's flags are merged into its own part of the combined value.
            LogLicProperty.Value.SetLicense(LogLicProperty.Msr.Value);
            LogLicProperty.Value.SetLicense(LogLicProperty.Gsm.Value);
            
            LogLicProperty.Value.SetLicense(LogLicProperty.Wcdma.Value);
            LogLicProperty.Value.SetLicense(LogLicProperty.LteFdd.Value);
            
            LogLicProperty.Value.SetLicense(LogLicProperty.CDMA2K.Value);
            LogLicProperty.Value.SetLicense(LogLicProperty.CDMA1xEV.Value);
            
            LogLicProperty.Value.SetLicense(LogLicProperty.LteTdd.Value);
            LogLicProperty.Value.SetLicense(LogLicProperty.TDSCDMA.Value);

            // Every sub-result has already been computed above, so the short-circuiting of ||
            // skips no evaluation; it only combines the flags.
            bool propertyChanged = msrResult.PropertyChanged || gsmResult.PropertyChanged ||
                    wcdmaResult.PropertyChanged || cdma2kResult.PropertyChanged || cdma1xevResult.PropertyChanged ||
                    lteFddResult.PropertyChanged || lteTddResult.PropertyChanged || tdscdmaResult.PropertyChanged;
            // Only the MSR result supplies availability, preferred license and max version. For
            // example, if the keys hold only GSM licenses, propertyChanged may be true while
            // AnyLicenseAvailable still reflects the empty MSR bucket.
            var evalResult = new LogLicEvalResult(propertyChanged, msrResult.AnyLicenseAvailable, msrResult.PreferredLicense, msrResult.MaxVersion);

            return evalResult;
        }

        private SortedDictionary<string, SortedSet<Agilent.SA.LicenseCommonInterfaces.PhysicalLicenseKey>> DivideKeysByApp(
            IEnumerable<Agilent.SA.LicenseCommonInterfaces.PhysicalLicenseKey> licenseKeys)
        {
            // Pre-creating all eight buckets lets the caller index by any sub-evaluator name. The
            // names must be distinct, because SortedDictionary.Add throws ArgumentException on a
            // duplicate key.
            var divKeysDict = new SortedDictionary<string, SortedSet<Agilent.SA.LicenseCommonInterfaces.PhysicalLicenseKey>>();
            divKeysDict.Add(_msr.LogicalLicenseName, new SortedSet<Agilent.SA.LicenseCommonInterfaces.PhysicalLicenseKey>());
            divKeysDict.Add(_gsm.LogicalLicenseName, new SortedSet<Agilent.SA.LicenseCommonInterfaces.PhysicalLicenseKey>());
            divKeysDict.Add(_wcdma.LogicalLicenseName, new SortedSet<Agilent.SA.LicenseCommonInterfaces.PhysicalLicenseKey>());
            divKeysDict.Add(_lteFdd.LogicalLicenseName, new SortedSet<Agilent.SA.LicenseCommonInterfaces.PhysicalLicenseKey>());
            divKeysDict.Add(_cdma2k.LogicalLicenseName, new SortedSet<Agilent.SA.LicenseCommonInterfaces.PhysicalLicenseKey>());
            divKeysDict.Add(_cdma1xev.LogicalLicenseName, new SortedSet<Agilent.SA.LicenseCommonInterfaces.PhysicalLicenseKey>());
            divKeysDict.Add(_lteTdd.LogicalLicenseName, new SortedSet<Agilent.SA.LicenseCommonInterfaces.PhysicalLicenseKey>());
            divKeysDict.Add(_tdscdma.LogicalLicenseName, new SortedSet<Agilent.SA.LicenseCommonInterfaces.PhysicalLicenseKey>());

            foreach (Agilent.SA.LicenseCommonInterfaces.PhysicalLicenseKey licenseKey in licenseKeys)
            {
                // Keys for which the handler returns no physical license info are skipped and
                // reach no bucket.
                Agilent.SA.PhysicalLicenseInterfaces.IPhysicalLicenseInfo licenseInfo = LicenseHandler.GetPhysicalLicenseInfo(licenseKey);
                if (licenseInfo == null) continue;
                string logLicName = null;
                Agilent.SA.PhysicalLicenseInterfaces.IPhysLicFeatureResolvedData feature = licenseInfo.FeatureData;
                // The base id picks the bucket. LTE FDD and LTE TDD each accept two ids, and any
                // base id not listed leaves logLicName null, so that key is dropped.
                switch (feature.BaseId)
                {
                    case MsrLicense.Id9083:
                        {
                            logLicName = _msr.LogicalLicenseName;
                        }
                        break;

                    case GSM.Id9071:
                        {
                            logLicName = _gsm.LogicalLicenseName;
                        }
                        break;

                    case WCDMA.Id9073:
                        {
                            logLicName = _wcdma.LogicalLicenseName;
                        }
                        break;

                    case FddLteAdvLogicalLicense.Id9080:
                    case FddLteAdvLogicalLicense.IdCevmBer:
                        {
                            logLicName = _lteFdd.LogicalLicenseName;
                        }
                        break;

                    case Cdma2k.Id9072:
                        {
                            logLicName = _cdma2k.LogicalLicenseName;
                        }
                        break;

                    case Cdma1xev.Id9076:
                        {
                            logLicName = _cdma1xev.LogicalLicenseName;
                        }
                        break;

                    case TddLteAdvLogicalLicense.Id9082:
                    case TddLteAdvLogicalLicense.IdCevmBer:
                        {
                            logLicName = _lteTdd.LogicalLicenseName;
                        }
                        break;

                    case Tdscdma.Id9079:
                        {
                            logLicName = _tdscdma.LogicalLicenseName;
                        }
                        break;
                }
                // This check is what discards keys whose base id matched no case.
                if (!string.IsNullOrEmpty(logLicName))
                {
                    SortedSet<Agilent.SA.LicenseCommonInterfaces.PhysicalLicenseKey> divKeyList = divKeysDict[logLicName];
                    if (divKeyList != null)
                    {
                        // A key seen twice is stored once, because the set keeps each key only
                        // once under its comparer.
                        if (!divKeyList.Contains(licenseKey)) divKeyList.Add(licenseKey);
                    }
                }
            }

            return divKeysDict;
        }
    }
}
