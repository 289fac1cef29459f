/*
 * Value type holding one set of GP VSA entitlements: a level, a version string, feature flags and
 * a trace count. Empty gives the starting value. Update merges another set into this one by only
 * ever raising values and reports whether anything changed. CompareTo orders sets field by field.
 * Because this is a struct, Update changes only the instance it is called on.
 */
using System;
using System.Linq;
using System.Text;
using Agilent.SA.LicenseCommonInterfaces;
using Agilent.SA.LogicalLicenses;
using Agilent.SA.PhysicalLicenseInterfaces;
using Xsa;

namespace Agilent.SA.LogicalLicenses.Vsa
{
    public struct GpVsaLicenses : IComparable, IComparable<GpVsaLicenses>
    {
        ///<summary>VSA version.</summary>
        public string Version;

        /// <summary>
        /// Update compares levels by their underlying enum values, so a member with a higher value
        /// counts as a higher level.
        /// </summary>
        public GpVsaLicenseLevel Level;
        public bool IsDigDemod;
        public bool IsHardware;
        public bool IsWlan;
        public bool IsPlayback;
        public bool IsBbiq;
        public bool IsAFP;
        public bool IsBFP;

        /// <summary>Number of pre-spectrum traces supported.</summary>
        public int NumTraces;

        /// <summary>
        /// This is the starting point for merging: version "0.0000", level None, all flags off and
        /// 4 traces. Because NumTraces starts at 4, a source that leaves it at 4 never raises it on
        /// merge.
        /// </summary>
        public static GpVsaLicenses Empty()
        {
            GpVsaLicenses lic;
            lic.Version = "0.0000";
            lic.Level = GpVsaLicenseLevel.None;
            lic.IsDigDemod = false;
            lic.IsHardware = false;
            lic.IsWlan = false;
            lic.IsPlayback = false;
            lic.IsBbiq = false;
            lic.IsAFP = false;
            lic.IsBFP = false;
            lic.NumTraces = 4;
            return lic;
        }

        /// <summary>
        /// Compares every field. This is a separate overload and does not override object.Equals.
        /// </summary>
        public bool Equals(GpVsaLicenses licenses)
        {
            return this.Level == licenses.Level && this.Version == licenses.Version &&
                   this.IsHardware == licenses.IsHardware && this.IsWlan == licenses.IsWlan && 
                   this.IsDigDemod == licenses.IsDigDemod && this.IsPlayback == licenses.IsPlayback &&
                   this.IsBbiq == licenses.IsBbiq && this.IsAFP == licenses.IsAFP && this.IsBFP == licenses.IsBFP &&
                   this.NumTraces == licenses.NumTraces;
        }

        /// <summary>
        /// A merge never lowers a value: flags only go from false to true, and level, version and
        /// trace count only rise, so merge order does not change the resulting level, flags or
        /// traces. For example, merging Full 2.000 with 6 traces and Playback into Lite 1.000 with
        /// 4 traces gives Full 2.000, 6 traces and Playback, and returns true.
        /// </summary>
        public bool Update(GpVsaLicenses other)
        {
            bool isChanged = false;
            if (other.Level > this.Level)
            {
                isChanged = true;
                Level = other.Level;
            }
            // Versions are compared as parsed PhysicalLicenseVersion values, and the stored text
            // is the parsed version's VersionText.
            PhysicalLicenseVersion v1 = new PhysicalLicenseVersion(this.Version);
            PhysicalLicenseVersion v2 = new PhysicalLicenseVersion(other.Version);
            if (v2.CompareTo(v1) > 0)
            {
                isChanged = true;
                Version = v2.VersionText;
            }
            if (!IsHardware && other.IsHardware)
            {
                isChanged = true;
                IsHardware = other.IsHardware;
            }
            if (!IsWlan && other.IsWlan)
            {
                isChanged = true;
                IsWlan = other.IsWlan;
            }
            if (!IsDigDemod && other.IsDigDemod)
            {
                isChanged = true;
                IsDigDemod = other.IsDigDemod;
            }
            if (!IsPlayback && other.IsPlayback)
            {
                isChanged = true;
                IsPlayback = other.IsPlayback;
            }
            if (!IsBbiq && other.IsBbiq)
            {
                isChanged = true;
                IsBbiq = other.IsBbiq;
            }
            if (!IsAFP && other.IsAFP)
            {
                isChanged = true;
                IsAFP = other.IsAFP;
            }
            if (!IsBFP && other.IsBFP)
            {
                isChanged = true;
                IsBFP = other.IsBFP;
            }
            if (other.NumTraces > NumTraces)
            {
                isChanged = true;
                NumTraces = other.NumTraces;
            }
            return isChanged;
        }

        public int CompareTo(object obj)
        {
            // A null value or any object that is not a GpVsaLicenses sorts before this one,
            // because 1 is returned.
            if (obj == null)
                return 1;
            if (!(obj is GpVsaLicenses))
                return 1;
            GpVsaLicenses other;
            try
            {
                other = (GpVsaLicenses)obj;
            }
            catch
            {
                return 1;
            }
            return this.CompareTo(other);
        }

        public int CompareTo(GpVsaLicenses other)
        {
            int compVal = 0;
            // Fields are compared in this order: level, version, trace count, then each flag with
            // false before true. The first difference decides the result.
            compVal = this.Level.CompareTo(other.Level);
            if (compVal != 0) return compVal;
            compVal = this.Version.CompareTo(other.Version);
            if (compVal != 0) return compVal;
            compVal = this.NumTraces.CompareTo(other.NumTraces);
            if (compVal != 0) return compVal;
            compVal = this.IsDigDemod.CompareTo(other.IsDigDemod);
            if (compVal != 0) return compVal;
            compVal = this.IsHardware.CompareTo(other.IsHardware);
            if (compVal != 0) return compVal;
            compVal = this.IsWlan.CompareTo(other.IsWlan);
            if (compVal != 0) return compVal;
            compVal = this.IsPlayback.CompareTo(other.IsPlayback);
            if (compVal != 0) return compVal;
            compVal = this.IsBbiq.CompareTo(other.IsBbiq);
            if (compVal != 0) return compVal;
            compVal = this.IsAFP.CompareTo(other.IsAFP);
            if (compVal != 0) return compVal;
            compVal = this.IsBFP.CompareTo(other.IsBFP);
            return compVal;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            // Produces text such as "Level=Full, Ver=2.000, NumTraces=6, Playback", listing only
            // the flags that are set.
            sb.AppendFormat("Level={0}", Level);
            sb.AppendFormat(", Ver={0}", Version);
            sb.AppendFormat(", NumTraces={0}", NumTraces);
            if (IsDigDemod) sb.Append(", DigDemod");
            if (IsHardware) sb.Append(", HW");
            if (IsWlan) sb.Append(", WLAN");
            if (IsPlayback) sb.Append(", Playback");
            if (IsBbiq) sb.Append(", BBIQ");
            if (IsAFP) sb.Append(", AFP");
            if (IsBFP) sb.Append(", BFP");
            return sb.ToString();
        }

    }
}
