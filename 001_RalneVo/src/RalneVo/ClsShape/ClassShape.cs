/*
 * Runs one nesting job per call: Start or Retry takes file paths, checks a license answered by
 * subscribers of the License event, and hands loading, solving and result storage to a single
 * ClassDataShape instance. Most properties pass straight through to that instance, so settings
 * made here live in it. Start calls ClearProject with the negation of KeepSettings, the flag Clear
 * names bInitSettings, so settings are reset between runs unless KeepSettings is true. Progress
 * reported by the data object is relayed to the Progres event, whose handlers can set cancel and
 * pause flags by reference. Retry works only after a Start that left a solution with CanRetry set.
 */
namespace RalneVo.ClsShape
{
    using ClassCommon;
    using CadShapeDef;
    using GeometryUtil;
    using static NordeLia.Nesting;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.IO;
    using System.Threading;
    using System.Xml.Serialization;

    /// <summary>
    /// Holds one ClassDataShape, created in the constructor and set to null only in the finalizer,
    /// so members can rely on _data being set while the object is in use.
    /// </summary>
    internal sealed class ClassShape
    {
        // Fields
        private ClassDataShape _data;
        /// <summary>
        /// Cached license answer. Subscribers of License refresh it on each IsLicenseKey read, so a
        /// value set directly lasts only until a handler overwrites it.
        /// </summary>
        private bool _isLicenseKey;
        private ProgresDelegate _progres;
        private LicenseDelegate _license;
        /// <summary>
        /// Passed to StoreResult by both Start and Retry. The constructor sets it to true.
        /// </summary>
        private bool _explodeSheetRepetition;

        // Events
        internal event ProgresDelegate Progres
        {
            add
            {
                // Lock-free add: combine with a snapshot and publish only if no other thread
                // changed the field in the meantime; otherwise loop with the newer value that
                // CompareExchange returned.
                ProgresDelegate expected;
                ProgresDelegate progres = this._progres;
                do
                {
                    expected = progres;
                    ProgresDelegate updated = (ProgresDelegate) Delegate.Combine(expected, value);
                    progres = Interlocked.CompareExchange<ProgresDelegate>(ref this._progres, updated, expected);
                }
                while (progres != expected);
            }
            remove
            {
                // Same compare-and-swap loop as add, using Delegate.Remove; removing a handler
                // that is not subscribed leaves the list unchanged.
                ProgresDelegate expected;
                ProgresDelegate progres = this._progres;
                do
                {
                    expected = progres;
                    ProgresDelegate updated = (ProgresDelegate) Delegate.Remove(expected, value);
                    progres = Interlocked.CompareExchange<ProgresDelegate>(ref this._progres, updated, expected);
                }
                while (progres != expected);
            }
        }

        /// <summary>
        /// Relays progress from ClassDataShape. bCancel and bPause go by reference, so a change
        /// made by one handler is seen by the next and finally by the data object. With no
        /// subscriber the flags come back unchanged.
        /// </summary>
        private void OnProgres(int nValue, ref bool bCancel, ref bool bPause)
        {
            if (this._progres != null)
            {
                this._progres(nValue, ref bCancel, ref bPause);
            }
        }

        internal event LicenseDelegate License
        {
            add
            {
                LicenseDelegate delegate2;
                LicenseDelegate license = this._license;
                do
                {
                    delegate2 = license;
                    LicenseDelegate delegate4 = (LicenseDelegate) Delegate.Combine((Delegate) delegate2, (Delegate) value);
                    license = Interlocked.CompareExchange<LicenseDelegate>(ref this._license, delegate4, delegate2);
                }
                while (license != delegate2);
            }
            remove
            {
                LicenseDelegate delegate2;
                LicenseDelegate license = this._license;
                do
                {
                    delegate2 = license;
                    LicenseDelegate delegate4 = (LicenseDelegate) Delegate.Remove((Delegate) delegate2, (Delegate) value);
                    license = Interlocked.CompareExchange<LicenseDelegate>(ref this._license, delegate4, delegate2);
                }
                while (license != delegate2);
            }
        }

        /// <summary>
        /// Asks subscribers whether a license is present. With none, bIs keeps its current value.
        /// </summary>
        private void OnLicense(ref bool bIs)
        {
            if (this._license != null)
            {
                this._license(ref bIs);
            }
        }

        // Properties
        [DefaultValue(8.0)]
        internal double TimerProgres
        {
            get
            {
                return this._data.TimerProgres;
            }
            set
            {
                this._data.TimerProgres = value;
            }
        }

        internal bool IsLicenseKey
        {
            get
            {
                // Raising the event here makes every read re-evaluate the license, including the
                // checks at the top of Start and Retry.
                this.OnLicense(ref this._isLicenseKey);
                return this._isLicenseKey;
            }
            set
            {
                this._isLicenseKey = value;
            }
        }

        internal bool IsTrace
        {
            get
            {
                return this._data.IsTrace;
            }
            set
            {
                // Setters ignore writes when _data is null, which happens only after finalisation.
                if (this._data != null)
                {
                    this._data.IsTrace = value;
                }
            }
        }

        [DefaultValue(false)]
        internal bool KeepSettings
        {
            get
            {
                return this._data.KeepSettings;
            }
            set
            {
                if (this._data != null)
                {
                    this._data.KeepSettings = value;
                }
            }
        }

        internal string DirectoryTemp
        {
            set
            {
                if (this._data != null)
                {
                    this._data.DirectoryTemp = value;
                }
            }
        }

        internal bool StepByStep
        {
            get
            {
                // Unlike most getters here, this one returns false instead of reading through a
                // null _data.
                if (this._data == null)
                {
                    return false;
                }
                return this._data.StepByStep;
            }
            set
            {
                if (this._data != null)
                {
                    this._data.StepByStep = value;
                }
            }
        }

        internal bool RetryBest
        {
            get
            {
                if (this._data == null)
                {
                    return false;
                }
                return this._data.RetryBest;
            }
            set
            {
                if (this._data != null)
                {
                    this._data.RetryBest = value;
                }
            }
        }

        internal bool ComputeEvo
        {
            get
            {
                return this._data.ComputeEvo;
            }
            set
            {
                if (this._data != null)
                {
                    this._data.ComputeEvo = value;
                }
            }
        }

        internal bool ShapeHole
        {
            get
            {
                return this._data.ShapeHole;
            }
            set
            {
                if (this._data != null)
                {
                    this._data.ShapeHole = value;
                }
            }
        }

        internal bool ShapeHoleMulti
        {
            get
            {
                return this._data.ShapeHoleMulti;
            }
            set
            {
                if (this._data != null)
                {
                    this._data.ShapeHoleMulti = value;
                }
            }
        }

        internal bool ShapeHoleBefore
        {
            get
            {
                return this._data.ShapeHoleBefore;
            }
            set
            {
                if (this._data != null)
                {
                    this._data.ShapeHoleBefore = value;
                }
            }
        }

        internal bool PlaceSmallInner
        {
            get
            {
                return this._data.PlaceSmallInner;
            }
            set
            {
                if (this._data != null)
                {
                    this._data.PlaceSmallInner = value;
                }
            }
        }

        internal bool OverrunPolygon
        {
            get
            {
                return this._data.OverrunPolygon;
            }
            set
            {
                if (this._data != null)
                {
                    this._data.OverrunPolygon = value;
                }
            }
        }

        internal bool OverrunSheet
        {
            get
            {
                return this._data.OverrunSheet;
            }
            set
            {
                if (this._data != null)
                {
                    this._data.OverrunSheet = value;
                }
            }
        }

        internal double OverrunBorder
        {
            get
            {
                return this._data.OverrunBorder;
            }
            set
            {
                if (this._data != null)
                {
                    this._data.OverrunBorder = value;
                }
            }
        }

        internal bool AutomaticClusters
        {
            get
            {
                return this._data.AutomaticClusters;
            }
            set
            {
                if (this._data != null)
                {
                    this._data.AutomaticClusters = value;
                }
            }
        }

        internal double ClustersExpected
        {
            get
            {
                return this._data.ClustersExpected;
            }
            set
            {
                if (this._data != null)
                {
                    this._data.ClustersExpected = value;
                }
            }
        }

        internal double ClustersAbsolute
        {
            get
            {
                return this._data.ClustersAbsolute;
            }
            set
            {
                if (this._data != null)
                {
                    this._data.ClustersAbsolute = value;
                }
            }
        }

        internal bool ExploreConcave
        {
            get
            {
                return this._data.ExploreConcave;
            }
            set
            {
                if (this._data != null)
                {
                    this._data.ExploreConcave = value;
                }
            }
        }

        internal double ConcaveDimension
        {
            get
            {
                return this._data.ConcaveDimension;
            }
            set
            {
                if (this._data != null)
                {
                    this._data.ConcaveDimension = value;
                }
            }
        }

        internal bool ExtraFiller
        {
            get
            {
                return this._data.ExtraFiller;
            }
            set
            {
                if (this._data != null)
                {
                    this._data.ExtraFiller = value;
                }
            }
        }

        internal bool AutomaticGrid
        {
            get
            {
                return this._data.AutomaticGrid;
            }
            set
            {
                if (this._data != null)
                {
                    this._data.AutomaticGrid = value;
                }
            }
        }

        internal double SolutionMaxScrap
        {
            get
            {
                return this._data.SolutionMaxScrap;
            }
            set
            {
                if (this._data != null)
                {
                    this._data.SolutionMaxScrap = value;
                }
            }
        }

        internal double SolutionExpected
        {
            get
            {
                return this._data.SolutionExpected;
            }
            set
            {
                if (this._data != null)
                {
                    this._data.SolutionExpected = value;
                }
            }
        }

        internal TYPE_ERROR_NEST LastError
        {
            get
            {
                if (this._data == null)
                {
                    // Without a data object there is no recorded error, so ERR_UNEXPECTED is
                    // reported.
                    return TYPE_ERROR_NEST.ERR_UNEXPECTED;
                }
                // Start and Retry return this after a failed step, so it holds whatever the data
                // object recorded during that step.
                return this._data.m_lastError;
            }
        }

        public bool CanRetry
        {
            get
            {
                return this._data.CanRetry;
            }
            set
            {
                if (this._data != null)
                {
                    this._data.CanRetry = value;
                }
            }
        }

        internal bool IsNested
        {
            get
            {
                // Maps to IsSolution: true once the data object holds a solution, which Retry also
                // requires.
                return this._data.IsSolution;
            }
        }

        internal double StepAngle
        {
            get
            {
                return this._data.StepAngle;
            }
            set
            {
                if (this._data != null)
                {
                    this._data.StepAngle = value;
                }
            }
        }

        internal int TimeNesting
        {
            get
            {
                return this._data.TimeNesting;
            }
            set
            {
                if (this._data != null)
                {
                    this._data.TimeNesting = value;
                }
            }
        }

        internal bool TimeOut
        {
            get
            {
                // Reads the bOutTime flag that Start and Retry reset to false before running.
                return this._data.bOutTime;
            }
        }

        internal bool ExplodeSheetRepetition
        {
            get
            {
                return this._explodeSheetRepetition;
            }
            set
            {
                this._explodeSheetRepetition = value;
            }
        }

        // Methods
        internal ClassShape()
        {
            // Clones the thread culture, forces '.' as the decimal separator and removes the group
            // separator, then installs it on the calling thread. Culture-sensitive number text on
            // this thread becomes "1234.5" instead of, for example, "1.234,5". The change outlives
            // the constructor.
            CultureInfo info = (CultureInfo) Thread.CurrentThread.CurrentCulture.Clone();
            info.NumberFormat.NumberDecimalSeparator = '.'.ToString();
            info.NumberFormat.NumberGroupSeparator = string.Empty;
            Thread.CurrentThread.CurrentCulture = info;
            this._data = new ClassDataShape();
            // Hooked before any job runs, so progress is forwarded from the first Start.
            this._data.Progres += new ClassDataShape.ProgresDelegate(this.OnProgres);
            this._explodeSheetRepetition = true;
        }

        ~ClassShape()
        {
            // Clears the project but keeps the settings, then detaches the progress handler.
            // Exceptions from the detach step are swallowed so they do not escape the finalizer.
            this.Clear(false);
            try
            {
                if (this._data != null)
                {
                    // A new delegate for the same target and method compares equal, so this
                    // removes the one added in the constructor.
                    this._data.Progres -= new ClassDataShape.ProgresDelegate(this.OnProgres);
                }
                this._data = null;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Order: license check, project clear, time-flag reset, path checks, Load, Start,
        /// StoreResult. Each failure after the path checks returns LastError. A missing input file
        /// gives ERR_XMLIN_IOERROR, and an empty store path gives ERR_XMLOUT_IOERROR.
        /// </summary>
        public TYPE_ERROR_NEST Start(string pathXML, string pathSTORE)
        {
            if (!this.IsLicenseKey)
            {
                return TYPE_ERROR_NEST.ERR_LICENSE;
            }
            // Runs before the paths are validated, so even a rejected call discards the previous
            // project and its retry state.
            this._data.ClearProject(!this._data.KeepSettings);
            // Both time flags are reset so TimeOut reflects only this run.
            this._data.bOutTime = false;
            this._data.bStopTime = false;
            if (string.IsNullOrEmpty(pathXML) || !File.Exists(pathXML))
            {
                return TYPE_ERROR_NEST.ERR_XMLIN_IOERROR;
            }
            if (string.IsNullOrEmpty(pathSTORE))
            {
                return TYPE_ERROR_NEST.ERR_XMLOUT_IOERROR;
            }
            ClassUtily.EliminaFile(pathSTORE, false);
            bool ok = this._data.Load(pathXML);
            if (!ok)
            {
                return this.LastError;
            }
            try
            {
                // An exception thrown while solving becomes a plain failure, so the caller
                // receives LastError instead of an exception.
                ok = this._data.Start();
            }
            catch
            {
                ok = false;
            }
            if (!ok)
            {
                return this.LastError;
            }
            ok = this._data.StoreResult(pathSTORE, this.ExplodeSheetRepetition);
            // The project is kept only when storing succeeded and CanRetry is set, which is the
            // state Retry needs; otherwise it is cleared before any store failure is reported.
            if (!this._data.CanRetry || !ok)
            {
                this._data.ClearProject(!this._data.KeepSettings);
            }
            if (!ok)
            {
                return this.LastError;
            }
            return TYPE_ERROR_NEST.ERR_NONE;
        }

        /// <summary>
        /// With bTest true, Retry only probes: it calls the data object's Retry(true) and returns
        /// ERR_NONE or ERR_NONE_SOLUTION without using pathSTORE, which may then be empty.
        /// </summary>
        public TYPE_ERROR_NEST Retry(string pathSTORE, bool bTest)
        {
            if (!this.IsLicenseKey)
            {
                return TYPE_ERROR_NEST.ERR_LICENSE;
            }
            // Both conditions come from the last Start: it must have kept the project (CanRetry)
            // and found a solution.
            if (!(this._data.CanRetry && this._data.IsSolution))
            {
                return TYPE_ERROR_NEST.ERR_NONE_SOLUTION;
            }
            if (bTest && !this._data.Retry(true))
            {
                return TYPE_ERROR_NEST.ERR_NONE_SOLUTION;
            }
            if (bTest)
            {
                return TYPE_ERROR_NEST.ERR_NONE;
            }
            // The store path is checked only for a real retry, after the test branch has returned.
            if (string.IsNullOrEmpty(pathSTORE))
            {
                return TYPE_ERROR_NEST.ERR_XMLOUT_IOERROR;
            }
            this._data.bOutTime = false;
            this._data.bStopTime = false;
            // Unlike Start, a failed retry leaves the project in place, so CanRetry and IsSolution
            // still decide whether another Retry can be attempted.
            if (!this._data.Retry(false))
            {
                return this.LastError;
            }
            if (this._data.StoreResult(pathSTORE, this.ExplodeSheetRepetition))
            {
                return TYPE_ERROR_NEST.ERR_NONE;
            }
            return this.LastError;
        }

        /// <summary>
        /// The default true passes a settings reset to ClearProject; the finalizer passes false.
        /// </summary>
        internal void Clear(bool bInitSettings = true)
        {
            if (this._data != null)
            {
                this._data.ClearProject(bInitSettings);
            }
        }

        // Nested Types
        internal delegate void LicenseDelegate(ref bool bIs);

        /// <summary>
        /// Progress callback; handlers report back by setting bCancel or bPause.
        /// </summary>
        internal delegate void ProgresDelegate(int nValue, ref bool bCancel, ref bool bPause);
    }
}
