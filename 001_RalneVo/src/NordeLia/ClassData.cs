/*
 * Holds the state of one nesting job and connects it to two placement engines: _square, which is
 * given rectangles through rows and sheets, and _shape, which is given an XML project file with
 * full outlines. ReadShape converts a drawing file into _importPart. SetJobCommon validates and
 * groups the enabled parts and sheets, chooses the engine, loads it through SetJobSquare or
 * SetJobShape, and snapshots both lists into the _opti copies. After a run, LoadJobSquare or
 * LoadJobShape fill _lstResults. The Read* methods and AssignGeosInResult then let callers walk
 * sheets, placed parts and cluster members. Most entry points return early while _isInCompute is
 * set, and result reads also require _isNested; arrUserCluster and _actBox_opti carry selection
 * state from one read call to the next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Threading;
using System.Xml;

namespace NordeLia
{
    /// <summary>
    /// Job container shared by the nesting front end; every field is reset either by the
    /// constructor, by ClearSolution, or by the setters that forward values to the engines.
    /// </summary>
    internal class ClassData {

        /// <summary>
        /// The order of these steps matters. The key object must exist before ReadKey runs. The
        /// shape engine is only created when a forced key read grants NestingLevel.
        /// InitializeComponents needs both engines already built, and the drawing converter is
        /// likewise only created with NestingLevel.
        /// </summary>
        internal ClassData(string _NameCalling, string _GuidCalling, string _DirectoryCalling) {
            // Defaults applied before the caller's values: timeKeyStep is the interval ReadKey
            // waits before re-reading the key, and _epsQuote is the tolerance exposed as
            // MinResolution.
            _importExtension = ""; timeKeyStep = 600; _tmpProject = ""; _tmpResult = ""; _indexInGeometry = -1;
            NameCalling = ""; DirectoryCalling = ""; GuidCalling = ""; _directoryTemp = ""; _directoryTempAux = "";
            _timerProgres = 8; _timeNesting = 30; _epsQuote = 0.1;
            _RctMinimize = true; _StepByStep = true;
            // A failure to build the key object leaves _keyHw null; ReadKey tries again on its
            // next call as long as no key has been loaded yet.
            try { _keyHw = new RalneVo.CadLibrary.v2.CadHWKey(); }
            catch { _keyHw = null; }
            // Stopwatch used by ReadKey to decide when the cached license state has expired.
            _timeAbs = new RalneVo.ClassCommon.ClassStartStop();
            _importDXF = null;
            _importExtension = "";
            NameCalling = _NameCalling;
            GuidCalling = _GuidCalling;
            DirectoryCalling = _DirectoryCalling;
            // The rectangle engine is always created, so SetJobCommon can rely on it; the shape
            // engine below may stay null and every use of it is null-checked.
            _square = new RalneVo.ClsSquare.ClassSquare();
            // bForce true makes this the authoritative first key read. The InitializeComponents
            // call just after reuses this cached result because the timer has just been restarted.
            if (ReadKey(true, true, false) && NestingLevel) _shape = new RalneVo.ClsShape.ClassShape();
            InitializeComponents();
            // The converter is only needed for ReadShape, which also requires NestingLevel; any
            // failure while setting it up leaves _importDXF null, and ReadShape then reports
            // ErrorUnexpected.
            if (NestingLevel) {
                try {
                    _importDXF = new RalneVo.DxfLibrary.v2.Converte();
                    _importDXF.LicenseKey = StringLib.lr.tr(10214);
                    _importDXF.LicenseKey = new string(StringLib.lr.tr(10214).Reverse().ToArray());
                    _importDXF.LicenseKey = StringLib.lr.tr(10214);
                    _importDXF.InitMode("", "", StringLib.lr.tr(10290));
                    // _importExtension collects the import extensions the converter accepts. It
                    // starts from a base value, and a second value is appended only when the
                    // converter reports DWG_Key; ReadShape searches this string before converting
                    // a file.
                    _importExtension = StringLib.lr.tr(10320);
                    if (_importDXF.DWG_Key) _importExtension += StringLib.lr.tr(10332);
                }
                catch { _importDXF = null; }
            }
            // Created last; SetJobCommon reports ErrorMemory if either list is null.
            _lstParts = new List<OneNestPart>();
            _lstSheets = new List<OneNestSheet>();
        }  // ClassData

        /// <summary>
        /// Destructor che rilascia le risorse utilizzate
        /// </summary>
        ~ClassData() {
            // Finalizer, run by the garbage collector at an undetermined time on its own thread.
            // Besides dropping references, it deletes the files and directories this instance
            // created on disk.
            try { if (_keyHw != null) _keyHw = null; } catch { _keyHw = null; }
            try { if (_importDXF != null) _importDXF = null; } catch { _importDXF = null; }
            _importPart = null;
            try { if (_square != null) _square = null; } catch { }
            try { if (_shape != null) _shape = null; } catch { }
            _lstParts = null;
            _lstSheets = null;
            // The project file written by SetJobShape is deleted here as well as by ClearSolution.
            if (!string.IsNullOrEmpty(_tmpProject)) RalneVo.ClassCommon.ClassUtily.EliminaFile(_tmpProject, false);
            _tmpProject = "";
            // Also deletes the current result file and every result file registered by
            // LoadJobShape.
            EliminaFilesSolution();
            // Only the auxiliary directory created by the DirectoryTemp setter is removed; a
            // directory supplied by the caller is left in place.
            if (!string.IsNullOrEmpty(_directoryTempAux)) {
                Thread.Sleep(200);
                RalneVo.ClassCommon.ClassUtily.RemoveDirectory(_directoryTempAux, true);
            }
            try { if (docXmlShape != null) { docXmlShape.RemoveAll(); docXmlShape = null; } }
            catch { docXmlShape = null; }
        }  // ClassData

        #region PROPRIETA' PRIVATE

        // IfSettingValidate(R)

        /// <summary>
        /// TRUE se è un stato setting il vettore delle quotazioni o basta che ci sia
        /// </summary>
        internal bool IfSettingValidate { get { if (_isInSetting) _invalidateCompute = true; return _isInSetting; } }

        /// <summary>
        /// Returns true only when all of these hold: NameCalling contains a fixed text (ignoring
        /// case), DirectoryCalling is non-empty, and GuidCalling equals a fixed value ignoring
        /// case. With _useTrace, a fixed file name appended directly to DirectoryCalling must also
        /// exist. ReadKey uses this check with _useTrace false as a fallback license source.
        /// </summary>
        internal bool IsPrinefenAmbient(bool _useTrace = false) {
            if (string.IsNullOrEmpty(NameCalling) || NameCalling.IndexOf(StringLib.lr.tr(10346), StringComparison.CurrentCultureIgnoreCase) < 0) return false;
            if (string.IsNullOrEmpty(DirectoryCalling)) return false;
            if (string.Compare(GuidCalling, StringLib.lr.tr(10370), StringComparison.CurrentCultureIgnoreCase) != 0) return false;
            if (_useTrace) if (!File.Exists(DirectoryCalling + StringLib.lr.tr(10446))) return false;
            return true;
        }  // IsPrinefenAmbient

        /// <summary>
        /// Elimino file runtime che si riferiscono ad una soluzione puntuale
        /// </summary>
        private void EliminaFilesSolution() {
            // Resets the solution navigation used by LoadJobShape. actSolution and maxSolution go
            // back to zero, so the next LoadJobShape(true) starts a new array.
            actSolution = 0;
            maxSolution = 0;
            if (!string.IsNullOrEmpty(_tmpResult)) RalneVo.ClassCommon.ClassUtily.EliminaFile(_tmpResult, false);
            _tmpResult = "";
            // Deletes every file path stored by LoadJobShape before the array is dropped; the
            // current _tmpResult is deleted just above even if it is also in the array.
            if (_arrResult != null)
                for (int k = 0; k < _arrResult.Length; k++) RalneVo.ClassCommon.ClassUtily.EliminaFile(_arrResult[k], false);
            _arrResult = null;
        } // EliminaFilesSolution

        #endregion PROPRIETA' PRIVATE

        #region CHIAVI E SETTING
        // Componenti
        private void InitializeComponents() {
            // Setting IsTrace through the property also forwards false to whichever engines exist.
            IsTrace = false;
            if (_square != null) {
                // The rectangle engine is licensed by any valid key, read here from the cache. The
                // shape engine below is licensed only by NestingLevel.
                _square.IsLicenseKey = ReadKey(false, true, false);
                _square.IsLicenseTrueShape = false;
                _square.ShapeNesting = RalneVo.ClsSquare.ClassSquare.TYPE_NEST.NEST_RCT;
                _square.InitializeScrup(0, 0, 0, 0, false, 0);
                // MatchZeta on by default means ComputeGroup and SheetMatchItem separate sheets by
                // thickness S unless the caller turns it off on _square.
                _square.MatchZeta = true;
                _square.LevelNesting = 3;
                _square.ExplodeSheetRepetition = false;
            }
            if (_shape != null) {
                _shape.IsLicenseKey = NestingLevel;
                _shape.KeepSettings = true;
                _shape.ExplodeSheetRepetition = false;
            }
        } // InitializeComponents

        /// <summary>
        /// Converts a drawing file into _importPart. The converter writes a temporary text file,
        /// which is then parsed into a main profile and optional inner contours. Checks run in this
        /// order: busy, converter missing, license, file missing, unsupported extension; each
        /// returns its own NestErrors value. On any failure _importPart is left null.
        /// </summary>
        internal NestErrors ReadShape(string pathOpen) {
            _importPart = null;
            if (_isInCompute) return NestErrors.ErrorBusy;
            if (_importDXF == null) return NestErrors.ErrorUnexpected;
            if (!ReadKey(false, true, false) || !NestingLevel) return NestErrors.ErrorLicense;
            if (string.IsNullOrEmpty(pathOpen) || !File.Exists(pathOpen)) return NestErrors.ErrorIOfile;
            // Only two extensions are accepted. Each one must also appear in _importExtension, so
            // the second one works only when the converter enabled it at construction.
            string szExt = Path.GetExtension(pathOpen);
            if (string.IsNullOrEmpty(szExt)) return NestErrors.ErrorIOfile;
            if (string.Compare(szExt, StringLib.lr.tr(10320), StringComparison.InvariantCultureIgnoreCase) == 0) {
                if (_importExtension.IndexOf(StringLib.lr.tr(10470)) < 0) return NestErrors.ErrorIOfile;
            } else if (string.Compare(szExt, StringLib.lr.tr(10480), StringComparison.InvariantCultureIgnoreCase) == 0) {
                if (_importExtension.IndexOf(StringLib.lr.tr(10492)) < 0) return NestErrors.ErrorIOfile;
            } else return NestErrors.ErrorIOfile;
            // A fresh temp name in the effective temp directory; the file is deleted at once so
            // the converter creates it itself and the File.Exists check after conversion is
            // meaningful.
            string pathDxfTmp = RalneVo.ClassCommon.ClassUtily.GetTempFile(StringLib.lr.tr(10502), DirectoryTempReal);
            if (string.IsNullOrEmpty(pathDxfTmp)) return NestErrors.ErrorIOfile;
            RalneVo.ClassCommon.ClassUtily.EliminaFile(pathDxfTmp, false);
            NestErrors iRet = NestErrors.ErrorNone;
            string szReport = "";
            try {
                // The converter is re-initialised with the current CutterDiameter, formatted to 4
                // decimals with '.' as separator, so the conversion uses the tool size in force at
                // import time.
                _importDXF.InitMode("", "", StringLib.lr.tr(10520) + RalneVo.CadGeos.v2.CadType.FormattaQuota(CutterDiameter, 4, '.'));
                if (!_importDXF.DxfToTxt(pathOpen, pathDxfTmp, ref szReport) || !File.Exists(pathDxfTmp))
                    iRet = NestErrors.ErrorUnexpected;
            } catch (System.Exception) { iRet = NestErrors.ErrorUnexpected; }
            // The temp file is removed on every exit path after it was requested, including this
            // failure path.
            if (iRet != NestErrors.ErrorNone) { RalneVo.ClassCommon.ClassUtily.EliminaFile(pathDxfTmp, false); return iRet; }
            _importPart = new OneNestPart();
            // bFirst marks that a contour-start line was just seen. bEnable says whether data
            // lines are currently being collected. bMain says whether the contour being filled is
            // the main profile or the last child.
            bool bFirst = false, bEnable = false, bMain = true;
            try {
                using (StreamReader sR = new StreamReader(pathDxfTmp)) {
                    while (!sR.EndOfStream) {
                        string szLine = sR.ReadLine();
                        if (string.IsNullOrEmpty(szLine)) continue;
                        // Only lines that start with a digit or with one fixed prefix are parsed;
                        // other lines are skipped. A parsed line with fewer than three ';' fields
                        // stops reading the whole file, not just that line.
                        if (char.IsDigit(szLine[0]) || szLine.StartsWith(StringLib.lr.tr(1466))) {
                            string[] sCSplit = szLine.Split(';');
                            if (sCSplit == null || sCSplit.Length < 3) break;
                            short tipoCodice = (short)RalneVo.CadGeos.v2.CadType.CastToInt(sCSplit[0], 0, 0);
                            // Code 0 opens a new contour and is not stored itself. Data lines
                            // before the first code 0 are ignored because bEnable is still false.
                            if (tipoCodice == 0) { bFirst = true; bEnable = false; continue; }
                            // The first data line after a code 0 picks the target: the first
                            // contour becomes points (the main profile), and each later contour is
                            // appended to children. Example: 0, 1;0;0, 1;10;0, 0, 1;2;2 gives a
                            // main profile with two points and one child with one point.
                            if (bFirst) {
                                bFirst = false; bEnable = true; bMain = false;
                                if (_importPart.points == null) { _importPart.points = new List<Entity>(); bMain = true; }
                                else {
                                    if (_importPart.children == null) _importPart.children = new List<List<Entity>>();
                                    _importPart.children.Add(new List<Entity>());
                                }
                            }
                            if (!bEnable) continue;
                            double xx = RalneVo.CadGeos.v2.CadType.CastToDbl(sCSplit[1], 0);
                            double yy = RalneVo.CadGeos.v2.CadType.CastToDbl(sCSplit[2], 0);
                            double xc = 0;
                            double yc = 0;
                            // Codes 2 and 3 with at least five fields are arcs ending at x;y with
                            // centre in fields 3 and 4, and an unparsable centre falls back to the
                            // end point. Every other code, including an arc with too few fields,
                            // is stored as a plain point.
                            if ((tipoCodice == 2 || tipoCodice == 3) && sCSplit.Length >= 5) {
                                xc = RalneVo.CadGeos.v2.CadType.CastToDbl(sCSplit[3], xx);
                                yc = RalneVo.CadGeos.v2.CadType.CastToDbl(sCSplit[4], yy);
                            } else tipoCodice = 1;
                            if (bMain) {
                                if (tipoCodice == 1) _importPart.points.Add(new EntityPOINT(xx, yy));
                                else _importPart.points.Add(new EntityARC(xx, yy, xc, yc, tipoCodice == 3));
                            } else {
                                // Child entities always go to the most recently opened child
                                // contour.
                                int nClus = _importPart.children.Count - 1;
                                if (tipoCodice == 1) _importPart.children[nClus].Add(new EntityPOINT(xx, yy));
                                else _importPart.children[nClus].Add(new EntityARC(xx, yy, xc, yc, tipoCodice == 3));
                            }
                        }
                    }
                }
                // The imported part is kept only when VerifyGeometry returns exactly 1; any other
                // value, or an exception while reading, discards it as ErrorIOfile.
                if (_importPart.VerifyGeometry() != 1) { _importPart = null; iRet = NestErrors.ErrorIOfile; }
            } catch { _importPart = null; iRet = NestErrors.ErrorIOfile; }
            RalneVo.ClassCommon.ClassUtily.EliminaFile(pathDxfTmp, false);
            return iRet;
        } // ReadShape

        /// <summary>
        /// True when the license allows shape nesting. It is only assigned inside ReadKey, and it
        /// gates the shape engine, the drawing import and any OptiSelect &gt; 0.
        /// </summary>
        internal bool NestingLevel {
            get { return _nestingLevel; }
            private set { _nestingLevel = value; }
        }  // NestingLevel

        /// <summary>
        /// Lettura Chiave
        /// </summary>
        /// <param name="bForce">forza la lettura della chiave anche se già letta</param>
        /// <param name="bTimer">verifico il tempo delle chiave</param>
        /// <param name="bOnlyHw">NON conteggiare la chiave d'ambiente (se presente)</param>
        internal bool ReadKey(bool bForce = false, bool bTimer = true, bool bOnlyHw = false) {
            // Before any key has been loaded, a missing key object is rebuilt on each call. After
            // the first load a null _keyHw is not retried, and only the environment check can
            // grant a license.
            if (_keyHw == null && !isKeyLoaded) {
                try { _keyHw = new RalneVo.CadLibrary.v2.CadHWKey(); }
                catch { _keyHw = null; }
            }
            // The key is re-read when forced, on the first call, or, with bTimer, once _timeAbs
            // has run for at least timeKeyStep. Otherwise the cached flags are returned.
            // Restarting the timer and clearing all three flags first means a failed read leaves
            // no stale grant.
            if (bForce || !isKeyLoaded || (bTimer && _timeAbs.StopTime() >= timeKeyStep)) {
                _timeAbs.StartTime(0);
                isKey = false; NestingLevel = false; isKeyPRINEFEN = false;
                if (_keyHw != null) {
                    try {
                        int tipoVersione = 26;
                        int nFreeTry = 0;
                        // A return of 0 from the first read means a key is present. Only then is
                        // the detailed read done, which fills nFreeTry; otherwise nFreeTry stays
                        // 0.
                        isKey = (_keyHw.ReadKeyHW() == 0);
                        if (isKey) _keyHw.ReadKeyHW(false, tipoVersione, ref nFreeTry);
                        // Bit 2 of nFreeTry grants NestingLevel. Without it, bit 1 is required to
                        // keep isKey. Example: 3 gives key plus nesting; 1 gives key only; 2 gives
                        // both, because NestingLevel skips the bit-1 test; 0 gives no key.
                        if ((nFreeTry & 2) == 2)
                            NestingLevel = true;
                        if (!NestingLevel && (nFreeTry & 1) != 1)
                            isKey = false;
                    } catch { isKey = false; NestingLevel = false; }
                }
                // If no hardware grant was obtained, a matching calling environment grants the key
                // and nesting level together and marks the grant as environment-based.
                if (!isKey && IsPrinefenAmbient()) isKey = NestingLevel = isKeyPRINEFEN = true;
            }
            // Set even when the read failed, so later non-forced calls return the cached false
            // until the timer expires.
            isKeyLoaded = true;
            // bOnlyHw only matters when a key is valid: it then reports false if the grant came
            // from the environment rather than the hardware key. Example: isKey and isKeyPRINEFEN
            // both true with bOnlyHw gives false.
            if (!bOnlyHw || !isKey) return isKey;
            return !isKeyPRINEFEN;
        }  // ReadKey

        /// <summary>
        /// The value is forwarded to whichever engines exist. ClearSolution re-applies it after
        /// clearing the engines.
        /// </summary>
        internal bool IsTrace {
            get { return _isTrace; }
            set {
                _isTrace = value;
                if (_square != null) _square.IsTrace = value;
                if (_shape != null) _shape.IsTrace = value;
            }
        }  // IsTrace

        /// <summary>
        /// Any value that is not empty must be a directory that CreateDirectory can create or
        /// already holds; if not, the assignment is ignored and the previous setting stays. Every
        /// accepted assignment removes the previous auxiliary directory.
        /// </summary>
        internal string DirectoryTemp {
            get { return _directoryTemp; }
            set {
                if (!string.IsNullOrEmpty(value) && !RalneVo.ClassCommon.ClassUtily.CreateDirectory(value)) return;
                if (!string.IsNullOrEmpty(_directoryTempAux)) RalneVo.ClassCommon.ClassUtily.RemoveDirectory(_directoryTempAux, false);
                _directoryTempAux = "";
                _directoryTemp = value;
                // An empty value makes the class create its own auxiliary directory under
                // DirectoryCalling and hand that to the engines. The finalizer removes it later.
                if (string.IsNullOrEmpty(_directoryTemp)) {
                    _directoryTempAux = RalneVo.ClassCommon.ClassUtily.GetTempDirectory(DirectoryCalling);
                    if (_square != null) _square.DirectoryTemp = _directoryTempAux;
                    if (_shape != null) _shape.DirectoryTemp = _directoryTempAux;
                } else {
                    if (_square != null) _square.DirectoryTemp = value;
                    if (_shape != null) _shape.DirectoryTemp = value;
                }
            }
        }  // DirectoryTemp

        /// <summary>
        /// The directory actually used for temp files: the caller's directory if one was set,
        /// otherwise the auxiliary one.
        /// </summary>
        internal string DirectoryTempReal {
            get { return string.IsNullOrEmpty(_directoryTemp) ? _directoryTempAux : _directoryTemp; }
        }  // DirectoryTempReal

        internal int TimerProgres {
            get { return _timerProgres; }
            set {
                // Values of zero or below become 0, and positive values are raised to at least 5.
                // Example: -2 gives 0, 3 gives 5, 12 stays 12.
                _timerProgres = value <= 0 ? 0 : Math.Max(value, 5);
                if (_square != null) _square.TimerProgres = _timerProgres;
                if (_shape != null) _shape.TimerProgres = _timerProgres;
            }
        }  // TimerProgres

        internal int TimeNesting {
            get { return _timeNesting; }
            set {
                // Bounded to 0..600 by MinMax before being stored and forwarded, and also written
                // into the shape project file.
                _timeNesting = RalneVo.ClassCommon.ClassUtily.MinMax(value, 0, 600);
                if (_square != null) _square.TimeNesting = _timeNesting;
                if (_shape != null) _shape.TimeNesting = _timeNesting;
            }
        }  // TimeNesting

        internal int Unit {
            get { return _unit; }
            // Only two unit codes exist: 0 stays 0 and any other value becomes 1. With 1,
            // SetJobSquare and SetJobShape multiply tool and overrun values by MyMath.InchMM
            // before handing them to the engines.
            set { _unit = value == 0 ? 0 : 1; }
        }  // Unit

        internal double MinResolution {
            get { return _epsQuote; }
            // Bounded to 1e-05..1. Used as the tolerance for thickness matching, for the minimum
            // part size, and, times 50, for the minimum sheet size.
            set { _epsQuote = RalneVo.ClassCommon.ClassUtily.MinMax(value, 1e-05, 1d); }
        }  // MinResolution

        internal double CutterDiameter {
            get { return _fiTool; }
            // Forwarded only to the rectangle engine. The shape engine receives a cutter value per
            // part inside the project file.
            set {
                _fiTool = value;
                if (_square != null) _square.FiTool = value;
            }
        }  // CutterDiameter

        internal double OverrunSecurity {
            get { return _overrunSecurity; }
            set {
                // Bounded to 0..10, then forwarded to both engines as OverrunBorder. SetJobSquare
                // and SetJobShape forward it again, converted when Unit is 1.
                _overrunSecurity = RalneVo.ClassCommon.ClassUtily.MinMax(value, 0d, 10d);
                if (_square != null) _square.OverrunBorder = _overrunSecurity;
                if (_shape != null) _shape.OverrunBorder = _overrunSecurity;
            }
        }  // OverrunSecurity

        internal double ConcaveDimension {
            get { return _concaveDimension; }
            set {
                // Only the shape engine uses it; SetJobShape forwards it again, converted when
                // Unit is 1.
                _concaveDimension = value;
                if (_shape != null) _shape.ConcaveDimension = value;
            }
        }  // ConcaveDimension

        /// <summary>
        /// The four outer margins are only stored here; SetJobSquare takes the larger of each one
        /// and the tool-based minimum, while SetJobShape writes them unchanged.
        /// </summary>
        internal double MarginLeft { get { return _marginLeft; } set { _marginLeft = value; } }
        internal double MarginRight { get { return _marginRight; } set { _marginRight = value; } }
        internal double MarginBottom { get { return _marginBottom; } set { _marginBottom = value; } }
        internal double MarginTop { get { return _marginTop; } set { _marginTop = value; } }

        /// <summary>
        /// Write-only shortcut that sets all four outer margins to the same value.
        /// </summary>
        internal double MarginOuter {
            set {
                MarginLeft = value;
                MarginRight = value;
                MarginBottom = value;
                MarginTop = value;
            }
        }  // MarginOuter

        internal double MarginInner { get { return _marginInner; } set { _marginInner = value; } }
        internal bool RctMinimize { get { return _RctMinimize; } set { _RctMinimize = value; } }
        internal bool StepByStep { get { return _StepByStep; } set { _StepByStep = value; } }
        internal bool ComputeEvo { get { return _ComputeEvo; } set { _ComputeEvo = value; } }
        internal bool RetryBest { get { return _RetryBest; } set { _RetryBest = value; } }

        #endregion CHIAVI E SETTING

        #region LAVORO

        /// <summary>
        /// With OnlyInfoSolution false, this wipes the whole job: the project file, every result
        /// file, both engines, the loaded XML, and the _opti snapshots. With true, only counters,
        /// results and the current selection are reset. LoadJobSquare and LoadJobShape use true so
        /// the snapshots from SetJobCommon survive. Returns ErrorBusy while a computation runs.
        /// </summary>
        internal NestErrors ClearSolution(bool OnlyInfoSolution = false) {
            if (_isInCompute) return NestErrors.ErrorBusy;
            if (!OnlyInfoSolution) {
                _isNested = false;
                _invalidateCompute = false;
                _modeCompute = false;
                RalneVo.ClassCommon.ClassUtily.EliminaFile(_tmpProject, false);
                _tmpProject = "";
                EliminaFilesSolution();
                if (_square != null) {
                    _square.Clear(false);
                    _square.IsTrace = IsTrace;
                }
                if (_shape != null) {
                    _shape.Clear(false);
                    // The shape engine always comes back with StepByStep off and CanRetry on after
                    // a full clear.
                    _shape.StepByStep = false;
                    _shape.CanRetry = true;
                    _shape.IsTrace = IsTrace;
                }
                if (docXmlShape != null) {
                    docXmlShape.RemoveAll();
                    docXmlShape = null;
                }
                _lstParts_opti = null;
                _lstSheets_opti = null;
            }
            unitSolution = 0;
            fitnessSolution = 0d;
            numSheetSolution = 0;
            numSheetUsedSolution = 0;
            numPartSolution = 0;
            arrUserCluster = null;
            _lstResults = null;
            _actBox_opti.Initialize();
            _actPlaced_opti = null;
            if (_lstSheets != null)
                for (int k = 0; k < _lstSheets.Count; k++) _lstSheets[k].numInSolution = 0;
            return NestErrors.ErrorNone;
        }  // ClearSolution

        /// <summary>
        /// Validates and prepares the job, then loads the chosen engine. With OnlyTest, it only
        /// reports whether the job is valid and in modeSelect which engine would run (0 rectangle,
        /// 1 shape); the engines are left unchanged. Parts and sheets receive nGroup, parent links
        /// and bounding rectangles along the way.
        /// </summary>
        internal NestErrors SetJobCommon(int OptiSelect, bool OnlyTest, ref int modeSelect) {
            NestErrors iRet = NestErrors.ErrorNone;
            // Checks run in order; the first failure wins. OptiSelect > 0 asks for shape nesting
            // and needs NestingLevel; at least one enabled part and one enabled sheet must exist.
            if (_isInCompute) iRet = NestErrors.ErrorBusy;
            else if (!ReadKey(false, true, false)) iRet = NestErrors.ErrorLicense;
            else if (OptiSelect > 0 && !NestingLevel) iRet = NestErrors.ErrorLicenseHight;
            else if (_square == null) iRet = NestErrors.ErrorMemory;
            else if (_lstParts == null || _lstSheets == null) iRet = NestErrors.ErrorMemory;
            else if (_lstParts.Count == 0 || _lstParts.FindIndex(x => x.onePart.Enable) < 0) iRet = NestErrors.ErrorPartsEmpty;
            else if (_lstSheets.Count == 0 || _lstSheets.FindIndex(x => x.onePart.Enable) < 0) iRet = NestErrors.ErrorSheetsEmpty;
            // A full clear happens before the error check, so a non-test call that fails
            // validation still discards any previous solution.
            if (!OnlyTest) ClearSolution(false);
            if (iRet != NestErrors.ErrorNone) return iRet;

            modeSelect = 0;
            bool bShapeGeometry = false;
            // Both lists are put in ascending ID order, so the loops below and the project file
            // process items by ID.
            _lstParts.Sort((p1, p2) => p1 != null && p2 != null ? (p1.onePart.ID < p2.onePart.ID ? -1 : 1) : 0);
            _lstSheets.Sort((s1, s2) => s1 != null && s2 != null ? (s1.onePart.ID < s2.onePart.ID ? -1 : 1) : 0);
            // Gives every sheet a group number; parts later take the group of the first sheet that
            // matches them.
            int nGroups = ComputeGroup();

            // lastre a quantità libera: escluse se nel gruppo ce ne sono altre
            for (int ng = 0; ng < nGroups; ng++) {
                if (_lstSheets.Count(x => x.onePart.Enable && x.nGroup == ng && x.onePart.N == 0) > 1 ||
                    _lstSheets.Count(x => x.onePart.Enable && x.nGroup == ng && x.onePart.N > 0) > 0) {
                    for (int ni = 0; ni < _lstSheets.Count; ni++)
                        if (_lstSheets[ni].onePart.Enable && _lstSheets[ni].nGroup == ng && _lstSheets[ni].onePart.N <= 0)
                            _lstSheets[ni].nGroup = -1;
                }
            }

            int nCount = 0;
            for (int ni = 0; ni < _lstSheets.Count; ni++) {
                if (!_lstSheets[ni].onePart.Enable || _lstSheets[ni].nGroup < 0) continue;
                _lstSheets[ni].ComputeRect();
                // A sheet must be larger than 50 × MinResolution in both directions. Example:
                // MinResolution 0.1 requires more than 5 by 5; smaller sheets are dropped from the
                // job.
                if (_lstSheets[ni].rctPoints.DIMX <= MinResolution * 50d || _lstSheets[ni].rctPoints.DIMY <= MinResolution * 50d)
                    _lstSheets[ni].nGroup = -1;
                else nCount++;
            }
            if (nCount == 0) return NestErrors.ErrorSheetsEmpty;

            nCount = 0;
            // Clears the values derived in earlier calls so each preparation starts from the
            // part's own data.
            for (int ni = 0; ni < _lstParts.Count; ni++) {
                _lstParts[ni].nGroup = -1;
                _lstParts[ni].ID_Parent = 0;
                _lstParts[ni].nSlave = 0;
                _lstParts[ni].angleMinimize = 0d;
                if (_lstParts[ni].onePart.Enable && _lstParts[ni].onePart.ID_parent > 0) nCount++;
            }
            // A child is linked only when its parent exists and is not itself a child. Otherwise
            // ID_Parent becomes -1, which keeps it out of both the top-level loop and every
            // cluster. nSlave counts the linked children of each parent.
            if (nCount > 0) {
                for (int ni = 0; ni < _lstParts.Count; ni++) {
                    if (!_lstParts[ni].onePart.Enable || _lstParts[ni].onePart.ID_parent <= 0) continue;
                    int idParent = _lstParts[ni].onePart.ID_parent;
                    int idx = _lstParts.FindIndex(x => x.onePart.ID == idParent);
                    if (idx < 0 || _lstParts[idx].ID_Parent > 0) _lstParts[ni].ID_Parent = -1;
                    else {
                        _lstParts[ni].ID_Parent = idParent;
                        _lstParts[idx].nSlave++;
                    }
                }
            }

            nCount = 0;
            for (int ni = 0; ni < _lstParts.Count; ni++) {
                // Only top-level parts are matched to sheets; children inherit the group of their
                // parent below.
                if (!_lstParts[ni].onePart.Enable || _lstParts[ni].ID_Parent != 0) continue;
                int ns = SheetMatchItem(ni);
                if (ns < 0) continue;
                _lstParts[ni].ComputeRect();
                // The cluster rectangle starts as the part's own box and grows with each child's
                // box. SetJobSquare and ReadPartInResult use it when the part has children.
                _lstParts[ni].rctCluster = _lstParts[ni].rctPoints;
                // Parts no larger than MinResolution in either direction are skipped and keep
                // group -1.
                if (_lstParts[ni].rctPoints.DIMX <= MinResolution || _lstParts[ni].rctPoints.DIMY <= MinResolution) continue;
                _lstParts[ni].nGroup = _lstSheets[ns].nGroup;
                nCount++;
                if (_lstParts[ni].nSlave > 0) {
                    for (int i = 0; i < _lstParts.Count; i++) {
                        if (_lstParts[i].ID_Parent == _lstParts[ni].onePart.ID) {
                            _lstParts[i].nGroup = _lstSheets[ns].nGroup;
                            _lstParts[i].ComputeRect();
                            _lstParts[ni].rctCluster.RectAdd(_lstParts[i].rctPoints);
                        }
                    }
                }
            }
            if (nCount == 0) return NestErrors.ErrorPartsEmpty;

            // pezzi a quantità libera: esclusi se nel gruppo ce ne sono altri
            for (int ng = 0; ng < nGroups; ng++) {
                if (_lstParts.Count(x => x.onePart.Enable && x.nGroup == ng && x.ID_Parent == 0 && x.onePart.N == 0) > 1 ||
                    _lstParts.Count(x => x.onePart.Enable && x.nGroup == ng && x.ID_Parent == 0 && x.onePart.N > 0) > 0) {
                    for (int ni = 0; ni < _lstParts.Count; ni++)
                        if (_lstParts[ni].onePart.Enable && _lstParts[ni].nGroup == ng && _lstParts[ni].ID_Parent == 0 && _lstParts[ni].onePart.N <= 0)
                            _lstParts[ni].nGroup = -1;
                }
            }

            // Scans the surviving parts and sheets. Any outline or island marks the job as shape
            // geometry, and any VerifyGeometry result below zero is recorded. The error only stops
            // the job if shape nesting is chosen.
            bool bErrGeometry = false;
            nCount = 0;
            for (int ni = 0; ni < _lstParts.Count; ni++) {
                if (!_lstParts[ni].onePart.Enable || _lstParts[ni].nGroup < 0) continue;
                if (_lstParts[ni].IsMainProfile || _lstParts[ni].NumChildren > 0) bShapeGeometry = true;
                if (_lstParts[ni].VerifyGeometry() < 0) bErrGeometry = true;
                nCount++;
            }
            if (nCount == 0) return NestErrors.ErrorPartsEmpty;

            nCount = 0;
            for (int ni = 0; ni < _lstSheets.Count; ni++) {
                if (!_lstSheets[ni].onePart.Enable || _lstSheets[ni].nGroup < 0) continue;
                int nGroupSheet = _lstSheets[ni].nGroup;
                // A sheet whose group received no part is dropped so no engine gets sheets that
                // nothing can use.
                if (_lstParts.FindIndex(x => x.onePart.Enable && x.nGroup == nGroupSheet) < 0) {
                    _lstSheets[ni].nGroup = -1;
                } else {
                    if (_lstSheets[ni].IsMainProfile || _lstSheets[ni].NumChildren > 0) bShapeGeometry = true;
                    if (_lstSheets[ni].VerifyGeometry() < 0) bErrGeometry = true;
                    nCount++;
                }
            }
            if (nCount == 0) return NestErrors.ErrorSheetsMatch;

            // Engine choice: OptiSelect 0 always uses rectangles; OptiSelect > 0 uses shapes;
            // OptiSelect < 0 uses shapes only when some part or sheet has real geometry. All of
            // these need NestingLevel. In shape mode a bad geometry stops the job.
            if (NestingLevel && (OptiSelect > 0 || (OptiSelect < 0 && bShapeGeometry))) {
                if (bErrGeometry) return NestErrors.ErrorInGeometry;
                modeSelect = 1;
                if (!OnlyTest) _modeCompute = true;
            }
            if (OnlyTest) return NestErrors.ErrorNone;

            // _modeCompute, set above only outside test mode, selects the engine. After a
            // successful load the current lists are copied, and every result lookup later works
            // against these copies.
            iRet = !_modeCompute ? SetJobSquare() : SetJobShape();
            if (iRet == NestErrors.ErrorNone) {
                _lstParts_opti = new List<OneNestPart>();
                for (int ni = 0; ni < _lstParts.Count; ni++) _lstParts_opti.Add(new OneNestPart(_lstParts[ni]));
                _lstSheets_opti = new List<OneNestSheet>();
                for (int ni = 0; ni < _lstSheets.Count; ni++) _lstSheets_opti.Add(new OneNestSheet(_lstSheets[ni]));
                unitSolution = _unit;
            }
            return iRet;
        }  // SetJobCommon

        /// <summary>
        /// Loads the rectangle engine. Every enabled top-level part becomes a row sized by its
        /// cluster, outline or minimum rotated rectangle. Every grouped sheet becomes an engine
        /// sheet. Child parts are not sent; they travel inside their parent's row.
        /// </summary>
        private NestErrors SetJobSquare() {
            _square.FileNew(false);
            _square.UnitPiece = (short)Unit;
            // Cutter and overrun are converted by InchMM when Unit is 1. The margin calculations
            // below mix the converted FiTool with unconverted settings.
            _square.FiTool = Unit == 0 ? CutterDiameter : CutterDiameter * RalneVo.CadGeos.MyMath.InchMM;
            _square.OverrunBorder = Unit == 0 ? OverrunSecurity : OverrunSecurity * RalneVo.CadGeos.MyMath.InchMM;
            double margin = MarginInner;
            // Without OverrunPolygon the cutter diameter is added to the inner gap; with it the
            // gap is raised to at least OverrunSecurity. Example: MarginInner 2, cutter 6 gives 8;
            // with OverrunPolygon and overrun 3 it gives 3.
            if (!_square.OverrunPolygon) margin += CutterDiameter;
            else if (margin < OverrunSecurity) margin = OverrunSecurity;
            _square.MarginInner = margin;
            // Each outer margin is at least the tool diameter, or half of it with OverrunSheet.
            // Example: FiTool 6 with OverrunSheet and MarginLeft 2 gives 3.
            margin = _square.OverrunSheet ? _square.FiTool * 0.5 : _square.FiTool;
            _square.MarginLeft = Math.Max(margin, MarginLeft);
            _square.MarginRight = Math.Max(margin, MarginRight);
            _square.MarginBottom = Math.Max(margin, MarginBottom);
            _square.MarginTop = Math.Max(margin, MarginTop);

            int nCount = 0;
            RalneVo.ClsSquare.ClassSquare.NEST_ROW row = default(RalneVo.ClsSquare.ClassSquare.NEST_ROW);
            RalneVo.CadGeos.v2.CAD_RECT3D rctGeo = default(RalneVo.CadGeos.v2.CAD_RECT3D);
            RalneVo.CadGeos.v2.CAD_PNT2D pntGeo = default(RalneVo.CadGeos.v2.CAD_PNT2D);
            // With RctMinimize there are two passes: pass 0 finds each part's minimum rotated
            // rectangle and pass 1 adds the rows. Without it only pass 1 runs, with angleMinimize
            // still 0 from SetJobCommon. nCount is reset per pass, so only rows added count.
            for (int nPass = RctMinimize ? 0 : 1; nPass <= 1; nPass++) {
                nCount = 0;
                for (int nItem = 0; nItem < _lstParts.Count; nItem++) {
                    OneNestPart part = _lstParts[nItem];
                    if (!part.onePart.Enable || part.nGroup < 0 || part.ID_Parent > 0) continue;
                    if (nPass == 0) {
                        // rettangolo minimo ruotato
                        part.angleMinimize = 0d;
                        part.rctMinimize = part.rctPoints;
                        // Clusters, parts without an outline and parts not allowed to rotate keep
                        // their upright box.
                        if (part.nSlave > 0 || !part.IsMainProfile || part.onePart.Rotate == 0) continue;
                        // A grained part is not turned when any sheet in its group also has grain.
                        if (part.onePart.Grain > 0 && _lstSheets.FindIndex(x => x.nGroup == part.nGroup && x.onePart.Grain > 0) >= 0) continue;
                        // Outline as an n×5 matrix: column 0 is the entity code (10 for points and
                        // the first entity, 11 for clockwise arcs, 12 for counter-clockwise arcs),
                        // columns 1-2 the end point and columns 3-4 the arc centre.
                        double[,] geo = new double[part.points.Count, 5];
                        for (int e = 0; e < part.points.Count; e++) {
                            geo[e, 0] = 10d;
                            geo[e, 1] = part.points[e].X;
                            geo[e, 2] = part.points[e].Y;
                            if (e == 0 || part.points[e] is EntityPOINT) {
                                geo[e, 3] = 0d;
                                geo[e, 4] = 0d;
                            } else {
                                EntityARC arc = (EntityARC)part.points[e];
                                geo[e, 0] = arc.CCW ? 12 : 11;
                                geo[e, 3] = arc.Xc;
                                geo[e, 4] = arc.Yc;
                            }
                        }
                        // A return of 1 means success. rctMinimize then takes the rotated
                        // rectangle in the XY plane, and rctAmin stores the part's box computed at
                        // that angle from the part's lower corner. ReadPartInResult uses rctAmin
                        // to undo the shift when placing the part.
                        if (RalneVo.CadGeos.v2.CadGeo.GeometryToRect(geo, ref rctGeo, ref part.angleMinimize, ref pntGeo) == 1) {
                            part.rctMinimize.RectSet(RalneVo.CadGeos.v2.CAD_PLANE.XY, rctGeo);
                            part.rctAmin = part.ComputeRect(part.rctPoints.LX, part.rctPoints.LY, part.angleMinimize);
                        } else {
                            part.angleMinimize = 0d;
                            part.rctMinimize = part.rctPoints;
                        }
                    } else {
                        InitRow(part.onePart, ref row);
                        // Nmax is kept only when it exceeds the required N. Example: N 4 with Nmax
                        // 6 keeps 6; N 4 with Nmax 4, or N 0, clears it.
                        if (row.N == 0 || row.Nmax <= row.N) row.Nmax = 0;
                        if (part.nSlave > 0) {
                            row.L = part.rctCluster.DIMX;
                            row.H = part.rctCluster.DIMY;
                        } else if (part.IsMainProfile) {
                            if (Math.Abs(part.angleMinimize) < 0.01) {
                                row.L = part.rctPoints.DIMX;
                                row.H = part.rctPoints.DIMY;
                            } else {
                                row.L = part.rctMinimize.DIMX;
                                row.H = part.rctMinimize.DIMY;
                            }
                        }
                        _square.AddRow(row);
                        nCount++;
                    }
                }
            }
            // If no row could be built, the parts fit none of the sheets.
            if (nCount == 0) return NestErrors.ErrorSheetsMatch;

            RalneVo.ClsSquare.ClassSquare.NEST_SHEET sheet = default(RalneVo.ClsSquare.ClassSquare.NEST_SHEET);
            nCount = 0;
            for (int nItem = 0; nItem < _lstSheets.Count; nItem++) {
                if (!_lstSheets[nItem].onePart.Enable || _lstSheets[nItem].nGroup < 0) continue;
                InitSheet(_lstSheets[nItem].onePart, ref sheet);
                // Outlined sheets are sent as their bounding box; plain sheets keep the L and H
                // from InitSheet.
                if (_lstSheets[nItem].IsMainProfile) {
                    sheet.L = _lstSheets[nItem].rctPoints.DIMX;
                    sheet.H = _lstSheets[nItem].rctPoints.DIMY;
                }
                _square.AddSheet(sheet);
                nCount++;
            }
            if (nCount == 0) return NestErrors.ErrorSheetsEmpty;
            return NestErrors.ErrorNone;
        }  // SetJobSquare

        /// <summary>
        /// Writes one entity element with its end point. Arcs also get their centre and a direction
        /// flag, which uses the same pair of values the project file uses for other true/false
        /// settings.
        /// </summary>
        private static void WriteEntityXml(XmlWriter xw, Entity ent, string szFormat) {
            xw.WriteStartElement(StringLib.lr.tr(1512));
            xw.WriteAttributeString(StringLib.lr.tr(452), ent.X.ToString(szFormat));
            xw.WriteAttributeString(StringLib.lr.tr(458), ent.Y.ToString(szFormat));
            if (ent is EntityARC) {
                EntityARC arc = (EntityARC)ent;
                xw.WriteAttributeString(StringLib.lr.tr(1526), arc.Xc.ToString(szFormat));
                xw.WriteAttributeString(StringLib.lr.tr(1532), arc.Yc.ToString(szFormat));
                xw.WriteAttributeString(StringLib.lr.tr(1538), arc.CCW ? StringLib.lr.tr(1138) : StringLib.lr.tr(1258));
            }
            xw.WriteEndElement();
        }  // WriteEntityXml

        /// <summary>
        /// Writes the shape-engine project: a settings element, then one element per grouped sheet
        /// and per grouped part with its geometry, quantities and cutter data. The path is kept in
        /// _tmpProject for the engine and removed by ClearSolution or the finalizer. On any write
        /// error the partial file is deleted and ErrorIOfile is returned.
        /// </summary>
        private NestErrors SetJobShape() {
            // Only these two values are converted by InchMM for Unit 1; the margins and cutter
            // values written into the file are left in the job's own unit.
            _shape.OverrunBorder = Unit == 0 ? OverrunSecurity : OverrunSecurity * RalneVo.CadGeos.MyMath.InchMM;
            _shape.ConcaveDimension = Unit == 0 ? ConcaveDimension : ConcaveDimension * RalneVo.CadGeos.MyMath.InchMM;
            _shape.ComputeEvo = ComputeEvo;
            NestErrors iRet = NestErrors.ErrorNone;
            _tmpProject = RalneVo.ClassCommon.ClassUtily.GetTempFile(StringLib.lr.tr(10502), DirectoryTempReal);
            string szFormat = StringLib.lr.tr(270);
            XmlWriter xw = null;
            try {
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Indent = true;
                xw = XmlWriter.Create(_tmpProject, settings);
                xw.WriteStartDocument();
                xw.WriteStartElement(StringLib.lr.tr(1062));
                xw.WriteAttributeString(StringLib.lr.tr(1090), StringLib.lr.tr(470));
                xw.WriteStartElement(StringLib.lr.tr(236));
                xw.WriteElementString(StringLib.lr.tr(1108), Unit.ToString());
                xw.WriteElementString(StringLib.lr.tr(1120), StringLib.lr.tr(1258));
                xw.WriteElementString(StringLib.lr.tr(1144), MarginLeft.ToString(szFormat));
                xw.WriteElementString(StringLib.lr.tr(1158), MarginRight.ToString(szFormat));
                xw.WriteElementString(StringLib.lr.tr(1174), MarginBottom.ToString(szFormat));
                xw.WriteElementString(StringLib.lr.tr(1192), MarginTop.ToString(szFormat));
                xw.WriteElementString(StringLib.lr.tr(280), MarginInner.ToString(szFormat));
                // Direction and corner come from the rectangle engine's settings, so both engines
                // share them.
                xw.WriteElementString(StringLib.lr.tr(298), _square.Direction.ToString());
                xw.WriteElementString(StringLib.lr.tr(1226), _square.Corner.ToString());
                xw.WriteElementString(StringLib.lr.tr(10574), StringLib.lr.tr(1258));
                xw.WriteElementString(StringLib.lr.tr(1242), RctMinimize ? StringLib.lr.tr(1138) : StringLib.lr.tr(1258));
                xw.WriteElementString(StringLib.lr.tr(1264), TimeNesting.ToString());
                xw.WriteEndElement();

                for (int e = 0; e < _lstSheets.Count; e++) {
                    OneNestSheet sheet = _lstSheets[e];
                    if (!sheet.onePart.Enable || sheet.nGroup < 0) continue;
                    xw.WriteStartElement(StringLib.lr.tr(336));
                    xw.WriteAttributeString(StringLib.lr.tr(388), sheet.onePart.ID.ToString());
                    xw.WriteAttributeString(StringLib.lr.tr(396), sheet.onePart.N.ToString());
                    xw.WriteAttributeString(StringLib.lr.tr(1320), sheet.onePart.Grain.ToString());
                    // The order attribute is written only when the rectangle engine has sheet
                    // ordering enabled; parts do the same with OrderRect below.
                    if (_square.OrderSheet) xw.WriteAttributeString(StringLib.lr.tr(1436), sheet.onePart.Order.ToString());
                    xw.WriteAttributeString(StringLib.lr.tr(1306), sheet.nGroup.ToString());
                    // Sheets without an outline are written as a rectangle: origin attributes with
                    // a fixed value plus L and H. Outlined sheets write their entities, and
                    // islands follow as child elements.
                    if (!sheet.IsMainProfile) {
                        xw.WriteAttributeString(StringLib.lr.tr(452), StringLib.lr.tr(10600));
                        xw.WriteAttributeString(StringLib.lr.tr(458), StringLib.lr.tr(10600));
                        xw.WriteAttributeString(StringLib.lr.tr(1276), sheet.onePart.L.ToString(szFormat));
                        xw.WriteAttributeString(StringLib.lr.tr(1290), sheet.onePart.H.ToString(szFormat));
                    } else {
                        for (int j = 0; j < sheet.points.Count; j++) WriteEntityXml(xw, sheet.points[j], szFormat);
                    }
                    if (sheet.NumChildren > 0) {
                        for (int i = 0; i < sheet.children.Count; i++) {
                            xw.WriteStartElement(StringLib.lr.tr(1340));
                            for (int j = 0; j < sheet.children[i].Count; j++) WriteEntityXml(xw, sheet.children[i][j], szFormat);
                            xw.WriteEndElement();
                        }
                    }
                    xw.WriteEndElement();
                }

                for (int e = 0; e < _lstParts.Count; e++) {
                    OneNestPart part = _lstParts[e];
                    if (!part.onePart.Enable || part.nGroup < 0) continue;
                    xw.WriteStartElement(StringLib.lr.tr(440));
                    xw.WriteAttributeString(StringLib.lr.tr(388), part.onePart.ID.ToString());
                    // Child parts name their parent and take quantity, rotation, mirror, order,
                    // group, grain and pairing settings from it, so a cluster is described by its
                    // parent's values.
                    int idParent = part.ID_Parent;
                    int idxMaster;
                    if (idParent > 0) {
                        xw.WriteAttributeString(StringLib.lr.tr(2106), idParent.ToString());
                        idxMaster = _lstParts.FindIndex(x => x.onePart.ID == idParent);
                    } else idxMaster = e;
                    OneNestPart master = _lstParts[idxMaster];
                    xw.WriteAttributeString(StringLib.lr.tr(396), master.onePart.N.ToString());
                    // Nmax is written only when both N and Nmax say there is room above the
                    // required quantity.
                    if (master.onePart.N > 0 && master.onePart.Nmax > master.onePart.N)
                        xw.WriteAttributeString(StringLib.lr.tr(1352), master.onePart.Nmax.ToString());
                    xw.WriteAttributeString(StringLib.lr.tr(1368), master.onePart.Rotate.ToString());
                    if (master.onePart.Mirror > 0) xw.WriteAttributeString(StringLib.lr.tr(1420), master.onePart.Mirror.ToString());
                    if (_square.OrderRect) xw.WriteAttributeString(StringLib.lr.tr(1436), master.onePart.Order.ToString());
                    xw.WriteAttributeString(StringLib.lr.tr(1306), master.nGroup.ToString());
                    if (master.onePart.Grain > 0) xw.WriteAttributeString(StringLib.lr.tr(1320), master.onePart.Grain.ToString());
                    xw.WriteAttributeString(StringLib.lr.tr(1384), master.onePart.AutoPair ? StringLib.lr.tr(1138) : StringLib.lr.tr(1258));
                    xw.WriteAttributeString(StringLib.lr.tr(1402), master.onePart.AutoGrid ? StringLib.lr.tr(1138) : StringLib.lr.tr(1258));
                    // The part's own cutter is used when it exceeds MinResolution, otherwise the
                    // global CutterDiameter. It is written both doubled and as is; example: 0 with
                    // a global 6 writes 12 and 6.
                    double fiCutter = part.pointsCutter <= MinResolution ? CutterDiameter : part.pointsCutter;
                    xw.WriteAttributeString(StringLib.lr.tr(1450), (fiCutter * 2d).ToString(szFormat));
                    xw.WriteAttributeString(StringLib.lr.tr(1474), fiCutter.ToString(szFormat));
                    xw.WriteAttributeString(StringLib.lr.tr(1492), StringLib.lr.tr(1258));
                    // A part without an outline is written as one entity element carrying its L
                    // and H instead of a point list.
                    if (!part.IsMainProfile) {
                        xw.WriteStartElement(StringLib.lr.tr(1512));
                        xw.WriteAttributeString(StringLib.lr.tr(452), StringLib.lr.tr(10600));
                        xw.WriteAttributeString(StringLib.lr.tr(458), StringLib.lr.tr(10600));
                        xw.WriteAttributeString(StringLib.lr.tr(1276), part.onePart.L.ToString(szFormat));
                        xw.WriteAttributeString(StringLib.lr.tr(1290), part.onePart.H.ToString(szFormat));
                        xw.WriteEndElement();
                    } else {
                        for (int j = 0; j < part.points.Count; j++) WriteEntityXml(xw, part.points[j], szFormat);
                        // Islands are exported only when the shape engine supports holes and the
                        // part allows them. Each island uses its own cutter when set, otherwise
                        // the part's cutter.
                        if (_shape.ShapeHole && part.onePart.UseIsle && part.NumChildren > 0) {
                            for (int i = 0; i < part.children.Count; i++) {
                                xw.WriteStartElement(StringLib.lr.tr(1340));
                                if (part.isleCutter > MinResolution) {
                                    xw.WriteAttributeString(StringLib.lr.tr(1450), (part.isleCutter * 2d).ToString(szFormat));
                                    xw.WriteAttributeString(StringLib.lr.tr(1474), part.isleCutter.ToString(szFormat));
                                } else {
                                    xw.WriteAttributeString(StringLib.lr.tr(1450), (fiCutter * 2d).ToString(szFormat));
                                    xw.WriteAttributeString(StringLib.lr.tr(1474), fiCutter.ToString(szFormat));
                                }
                                xw.WriteAttributeString(StringLib.lr.tr(1492), StringLib.lr.tr(1258));
                                for (int j = 0; j < part.children[i].Count; j++) WriteEntityXml(xw, part.children[i][j], szFormat);
                                xw.WriteEndElement();
                            }
                        }
                    }
                    xw.WriteEndElement();
                }
                xw.WriteEndDocument();
                xw.Flush();
                xw.Close();
            } catch (System.Exception) {
                // Closes the writer so the partial file can be deleted; _tmpProject is cleared so
                // later clean-ups do not touch the path.
                if (xw != null) xw.Close();
                RalneVo.ClassCommon.ClassUtily.EliminaFile(_tmpProject, false);
                _tmpProject = string.Empty;
                iRet = NestErrors.ErrorIOfile;
            }
            return iRet;
        }  // SetJobShape

        /// <summary>
        /// Rebuilds _lstResults from the rectangle engine, one entry per pallet, counting each part
        /// ID per pallet. Part counts come from ReadPartInResult, which returns false unless
        /// _isNested is set and no computation runs. This method must therefore be called after
        /// _isNested is set, or every count stays zero.
        /// </summary>
        internal Nesting.TYPE_ERROR_NEST LoadJobSquare() {
            ClearSolution(true);
            Nesting.TYPE_ERROR_NEST iRet = Nesting.TYPE_ERROR_NEST.ERR_NONE;
            fitnessSolution = _square.SolutionUtilization;
            numSheetSolution = _square.NumPallet;
            _lstResults = new List<OneNestResult>();
            int nSheetsUsed = _square.NumPallet;
            int idSheet = 0, itemSheet = 0, nParts = 0, nRepeat = 0;
            bool bPallet = false;
            double areaPercent = 0d;
            NestBox boxItem = default(NestBox);
            for (int nPallet = 0; _square.GetPallet(nPallet, ref idSheet, ref itemSheet, ref areaPercent, ref nParts, ref bPallet, ref nRepeat); nPallet++) {
                // Repeated pallets add to the sheets-used total. Example: 3 pallets, one repeated
                // 4 times, gives 3 + 3 = 6.
                if (nRepeat > 1) nSheetsUsed += nRepeat - 1;
                _lstResults.Add(new OneNestResult(_lstParts_opti.Count));
                OneNestResult res = _lstResults[_lstResults.Count - 1];
                res.ID_sheet = idSheet;
                res.Item_Sheet = itemSheet;
                res.N_sheet = nRepeat > 1 ? nRepeat : 1;
                res.AreaPercent = RalneVo.ClassCommon.ClassUtily.MinMax(areaPercent, 0d, 100d);
                res.Nmain_parts = nParts;
                // Column 0 of arr_Parts holds each snapshot part ID and column 1 its count on this
                // pallet, both in _lstParts_opti order.
                for (int n = 0; n < _lstParts_opti.Count; n++) res.arr_Parts[n, 0] = _lstParts_opti[n].onePart.ID;
                int nPart = 0;
                // nParts first receives the engine's main-part count (stored as Nmain_parts), then
                // is reused to count every placement, including cluster members.
                nParts = 0;
                while (ReadPartInResult(nPallet, nPart++, ref boxItem)) {
                    int idBox = boxItem.ID;
                    res.arr_Parts[_lstParts_opti.FindIndex(x => x.onePart.ID == idBox), 1]++;
                    nParts++;
                    if (boxItem.CountSlave > 0) {
                        int nSlave = 0;
                        // ReadAddedPartInResult reads arrUserCluster filled by the
                        // ReadPartInResult call just before it, so the two must stay paired in
                        // this order.
                        while (ReadAddedPartInResult(nSlave++, ref boxItem)) {
                            int idSlave = boxItem.ID;
                            res.arr_Parts[_lstParts_opti.FindIndex(x => x.onePart.ID == idSlave), 1]++;
                            nParts++;
                        }
                    }
                }
                res.N_parts = nParts;
                // Placements are weighted by pallet repetition. Example: 5 parts on a pallet used
                // twice adds 10.
                numPartSolution += nParts * res.N_sheet;
            }
            numSheetUsedSolution = nSheetsUsed;
            return iRet;
        }  // LoadJobSquare

        /// <summary>
        /// With addSolution, the current _tmpResult is registered as a new stored solution and then
        /// loaded. Without it, a stored solution is selected by index and loaded. Loading parses
        /// the result XML into _lstResults and keeps docXmlShape open for ReadPartInResult.
        /// </summary>
        internal Nesting.TYPE_ERROR_NEST LoadJobShape(bool addSolution, int nSolution = 0) {
            if (addSolution) {
                if (string.IsNullOrEmpty(_tmpResult) || !File.Exists(_tmpResult)) return Nesting.TYPE_ERROR_NEST.ERR_NONE_SOLUTION;
                if (maxSolution < 1 || _arrResult == null) {
                    // Stored solutions live in a fixed array of 20 paths. The first registration
                    // starts it at index 0, and later ones append at maxSolution.
                    _arrResult = new string[20];
                    actSolution = 0;
                    maxSolution = 1;
                } else {
                    actSolution = maxSolution;
                    maxSolution++;
                }
                _arrResult[actSolution] = _tmpResult;
            } else {
                if (maxSolution < 1) return Nesting.TYPE_ERROR_NEST.ERR_NONE_SOLUTION;
                // The requested index is clamped into range. Example: with 3 stored solutions, 5
                // selects index 2 and -1 selects index 0.
                if (nSolution <= 0 || maxSolution == 1) actSolution = 0;
                else if (nSolution >= maxSolution) actSolution = maxSolution - 1;
                else actSolution = nSolution;
                _tmpResult = _arrResult[actSolution];
            }
            if (docXmlShape != null) {
                docXmlShape.RemoveAll();
                docXmlShape = null;
            }
            // Partial clear only, so stored result files and _opti snapshots survive switching
            // between solutions.
            ClearSolution(true);
            if (string.IsNullOrEmpty(_tmpResult) || !File.Exists(_tmpResult)) return Nesting.TYPE_ERROR_NEST.ERR_NONE_SOLUTION;

            docXmlShape = new XmlDocument();
            // With a null resolver, XmlDocument does not load external resources referenced by the
            // file.
            docXmlShape.XmlResolver = null;
            FileStream fs = null;
            try {
                fs = new FileStream(_tmpResult, FileMode.Open, FileAccess.Read, FileShare.Read);
                docXmlShape.Load(fs);
            } catch (System.Exception) {
                docXmlShape.RemoveAll();
                docXmlShape = null;
            } finally {
                if (fs != null) fs.Close();
            }
            if (docXmlShape == null) return Nesting.TYPE_ERROR_NEST.ERR_XMLIN_IOERROR;

            Nesting.TYPE_ERROR_NEST iRet = Nesting.TYPE_ERROR_NEST.ERR_NONE;
            _lstResults = new List<OneNestResult>();
            try {
                XmlNode root = docXmlShape.SelectSingleNode(StringLib.lr.tr(1780));
                if (root == null) iRet = Nesting.TYPE_ERROR_NEST.ERR_XMLIN_IOERROR;
                else {
                    // Direct children of the root are either a statistics element, which supplies
                    // fitness bounded to 0..100, or sheet elements. Each sheet element becomes one
                    // result; other elements are skipped.
                    for (XmlNode node = root.FirstChild; node != null; node = node.NextSibling) {
                        if (node.NodeType != XmlNodeType.Element) continue;
                        if (node.Name == StringLib.lr.tr(320)) {
                            for (XmlNode child = node.FirstChild; child != null; child = child.NextSibling)
                                if (child.NodeType == XmlNodeType.Element && !string.IsNullOrEmpty(child.InnerText) && child.Name == StringLib.lr.tr(360))
                                    fitnessSolution = RalneVo.CadGeos.v2.CadType.CastToDbl(child.InnerText, 0d, 0d, 100d);
                        } else if (node.Name == StringLib.lr.tr(336)) {
                            _lstResults.Add(new OneNestResult(_lstParts_opti.Count));
                            int nRes = _lstResults.Count - 1;
                            OneNestResult res = _lstResults[nRes];
                            res.ID_sheet = RalneVo.CadGeos.v2.CadType.CastToInt(RalneVo.ClassCommon.ClassUtily.LeggiAttributo(node, StringLib.lr.tr(388)), 1, 1);
                            res.Item_Sheet = 1;
                            // Item_Sheet numbers reuses of the same sheet ID by looking back for
                            // the last result with that ID. Example: IDs 5, 7, 5 give items 1, 1,
                            // 2.
                            for (int p = nRes - 1; p >= 0; p--) {
                                if (_lstResults[p].ID_sheet == res.ID_sheet) {
                                    res.Item_Sheet = _lstResults[p].Item_Sheet + 1;
                                    break;
                                }
                            }
                            res.N_sheet = RalneVo.CadGeos.v2.CadType.CastToInt(RalneVo.ClassCommon.ClassUtily.LeggiAttributo(node, StringLib.lr.tr(396)), 1, 1);
                            numSheetSolution++;
                            numSheetUsedSolution += res.N_sheet;
                            double areaParts = Math.Abs(RalneVo.CadGeos.v2.CadType.CastToDbl(RalneVo.ClassCommon.ClassUtily.LeggiAttributo(node, StringLib.lr.tr(1866)), 0d));
                            double areaSheet = Math.Abs(RalneVo.CadGeos.v2.CadType.CastToDbl(RalneVo.ClassCommon.ClassUtily.LeggiAttributo(node, StringLib.lr.tr(2714)), 0d));
                            // Utilisation is 100 × parts area / sheet area, bounded to 0..100, and
                            // 0 when the sheet area is 0. Example: 300 over 1200 gives 25.
                            res.AreaPercent = areaSheet > 0d ? RalneVo.ClassCommon.ClassUtily.MinMax(100d * (areaParts / areaSheet), 0d, 100d) : 0d;
                            // The declared main-part count is kept separately. ReadPartInResult
                            // uses it to bound IndexPart on this sheet.
                            res.Nmain_parts = RalneVo.CadGeos.v2.CadType.CastToInt(RalneVo.ClassCommon.ClassUtily.LeggiAttributo(node, StringLib.lr.tr(346)), 1, 1);
                            for (int p = 0; p < _lstParts_opti.Count; p++) res.arr_Parts[p, 0] = _lstParts_opti[p].onePart.ID;
                            int nParts = 0;
                            for (XmlNode child = node.FirstChild; child != null; child = child.NextSibling) {
                                if (child.NodeType != XmlNodeType.Element || child.Name != StringLib.lr.tr(440)) continue;
                                int idPart = RalneVo.CadGeos.v2.CadType.CastToInt(RalneVo.ClassCommon.ClassUtily.LeggiAttributo(child, StringLib.lr.tr(388)), 1, 1);
                                int idx = _lstParts_opti.FindIndex(x => x.onePart.ID == idPart);
                                res.arr_Parts[idx, 1]++;
                                nParts++;
                                // A placed cluster parent also counts each of its linked children
                                // once, because the file lists only the parent.
                                if (_lstParts_opti[idx].nSlave > 0) {
                                    for (int t = 0; t < _lstParts_opti.Count; t++) {
                                        if (_lstParts_opti[t].ID_Parent == idPart) {
                                            res.arr_Parts[t, 1]++;
                                            nParts++;
                                        }
                                    }
                                }
                            }
                            res.N_parts = nParts;
                            numPartSolution += nParts * res.N_sheet;
                        }
                    }
                }
            } catch {
                iRet = Nesting.TYPE_ERROR_NEST.ERR_XMLIN_IOERROR;
            }
            // On any parse failure the document is dropped, so ReadPartInResult in shape mode
            // returns false until a successful load.
            if (iRet != Nesting.TYPE_ERROR_NEST.ERR_NONE) {
                docXmlShape.RemoveAll();
                docXmlShape = null;
            }
            return iRet;
        }  // LoadJobShape

        /// <summary>
        /// Index &lt; 0 means the whole solution and ID_Part &lt;= 0 means all parts. Both absent
        /// gives numPartSolution; only Index gives that sheet's N_parts. With ID_Part and Index
        /// &lt; 0, the result is the sum of count × repetition over all sheets; with both, it is
        /// the count on that sheet only. Example: 2 on a sheet used 3 times plus 1 gives 7.
        /// </summary>
        internal int ReadNumPartInResult(int Index, int ID_Part) {
            if (_isInCompute || !_isNested) return 0;
            if (_lstResults == null || _lstResults.Count == 0) return 0;
            // Out-of-range sheets and part IDs missing from the snapshot both give 0 rather than
            // an error.
            if (Index >= 0 && Index >= _lstResults.Count) return 0;
            if (ID_Part > 0 && _lstParts_opti.FindIndex(x => x.onePart.ID == ID_Part) < 0) return 0;
            if (Index < 0 && ID_Part <= 0) return numPartSolution;
            if (Index >= 0 && ID_Part <= 0) return _lstResults[Index].N_parts;
            int idx = _lstParts_opti.FindIndex(x => x.onePart.ID == ID_Part);
            int nTot = 0;
            for (int e = Index < 0 ? 0 : Index; e < _lstResults.Count; e++) {
                if (Index < 0) nTot += _lstResults[e].arr_Parts[idx, 1] * _lstResults[e].N_sheet;
                else {
                    nTot += _lstResults[e].arr_Parts[idx, 1];
                    break;
                }
            }
            return nTot;
        }  // ReadNumPartInResult

        /// <summary>
        /// The outputs are zeroed before any check, so a false return always leaves zeros. The
        /// current part and cluster selection is also cleared, so ReadAddedPartInResult and
        /// AssignGeosInResult fail until another part is read.
        /// </summary>
        internal bool ReadResult(int Index, ref int ID_Sheet, ref int Item_Sheet, ref double AreaPercent, ref int NumPlaces, ref int Repetition) {
            ID_Sheet = 0;
            Item_Sheet = 0;
            AreaPercent = 0d;
            NumPlaces = 0;
            Repetition = 0;
            if (_isInCompute || !_isNested) return false;
            arrUserCluster = null;
            _actBox_opti.Initialize();
            _actPlaced_opti = null;
            if (_lstResults == null || Index < 0 || Index >= _lstResults.Count) return false;
            ID_Sheet = _lstResults[Index].ID_sheet;
            Item_Sheet = _lstResults[Index].Item_Sheet;
            Repetition = _lstResults[Index].N_sheet;
            AreaPercent = _lstResults[Index].AreaPercent;
            NumPlaces = _lstResults[Index].N_parts;
            return true;
        }  // ReadResult

        /// <summary>
        /// Returns the IndexPart-th placed main part on sheet Index. For a cluster parent it also
        /// fills arrUserCluster with the children's placements for ReadAddedPartInResult. On
        /// success the part becomes the current box used by AssignGeosInResult.
        /// </summary>
        internal bool ReadPartInResult(int Index, int IndexPart, ref NestBox Item) {
            Item.Initialize();
            arrUserCluster = null;
            _actBox_opti.Initialize();
            _actPlaced_opti = null;
            if (_isInCompute || !_isNested) return false;
            bool bRet = true;
            // Rectangle mode: the engine reports a box corner and a rotation flag, and the code
            // turns them into the reference position and angle of the part's own geometry.
            if (!_modeCompute) {
                RalneVo.ClsSquare.ClassSquare.NEST_BOX boxItem = default(RalneVo.ClsSquare.ClassSquare.NEST_BOX);
                bRet = _square.GetPallet(Index, IndexPart, ref boxItem);
                if (bRet) {
                    RalneVo.ClsSquare.ClassSquare.NEST_ROW row = default(RalneVo.ClsSquare.ClassSquare.NEST_ROW);
                    _square.GetRow(boxItem.nID, ref row);
                    Item.ID = boxItem.nID;
                    Item.InIsle = false;
                    Item.X = boxItem.qX;
                    Item.Y = boxItem.qY;
                    int idBox = boxItem.nID;
                    int idx = _lstParts_opti.FindIndex(x => x.onePart.ID == idBox);
                    // Parts without a minimum-rotation angle just take the box corner. A box
                    // turned 90° gets A = 90, with X shifted by the row height H.
                    if (idx < 0 || !_lstParts_opti[idx].IsMainProfile || Math.Abs(_lstParts_opti[idx].angleMinimize) < 0.01) {
                        if (boxItem.rotation) {
                            Item.X += row.H;
                            Item.A = 90d;
                        }
                    } else if (!boxItem.rotation) {
                        Item.A = _lstParts_opti[idx].angleMinimize;
                        Item.X -= _lstParts_opti[idx].rctAmin.LX - _lstParts_opti[idx].rctPoints.LX;
                        Item.Y -= _lstParts_opti[idx].rctAmin.LY - _lstParts_opti[idx].rctPoints.LY;
                    } else {
                        // Engine rotation on top of the minimum angle: the total is angleMinimize
                        // + 90 reduced by GeoRiduceAngle, and the box is recomputed at that angle
                        // to find the same corner offset.
                        Item.A = RalneVo.CadGeos.v2.CadGeo.GeoRiduceAngle(RalneVo.CadGeos.v2.CAD_ANGLE.DEGREE, _lstParts_opti[idx].angleMinimize + 90d, true);
                        RalneVo.CadGeos.v2.CAD_RECT2D rct = _lstParts_opti[idx].ComputeRect(_lstParts_opti[idx].rctPoints.LX, _lstParts_opti[idx].rctPoints.LY, Item.A);
                        Item.X -= rct.LX - _lstParts_opti[idx].rctPoints.LX;
                        Item.Y -= rct.LY - _lstParts_opti[idx].rctPoints.LY;
                    }
                    if (idx >= 0 && _lstParts_opti[idx].nSlave > 0) {
                        Item.CountSlave = _lstParts_opti[idx].nSlave;
                        arrUserCluster = new NestBox[Item.CountSlave];
                        for (int k = 0; k < Item.CountSlave; k++) arrUserCluster[k].Initialize();
                        int nSlave = 0;
                        for (int k = 0; k < _lstParts_opti.Count; k++) {
                            if (_lstParts_opti[k].ID_Parent != Item.ID) continue;
                            arrUserCluster[nSlave].ID = _lstParts_opti[k].onePart.ID;
                            arrUserCluster[nSlave].A = Item.A;
                            // Children keep their offset from the cluster box origin. When the box
                            // is turned, X and Y offsets swap. Example: a child starting 10 right
                            // of the cluster origin gets X + 10 unturned, or Y + 10 turned.
                            if (!boxItem.rotation) {
                                arrUserCluster[nSlave].X = Item.X + (_lstParts_opti[k].rctPoints.LX - _lstParts_opti[idx].rctCluster.LX);
                                arrUserCluster[nSlave].Y = Item.Y + (_lstParts_opti[k].rctPoints.LY - _lstParts_opti[idx].rctCluster.LY);
                            } else {
                                arrUserCluster[nSlave].X = Item.X + (_lstParts_opti[k].rctPoints.LY - _lstParts_opti[idx].rctCluster.LY);
                                arrUserCluster[nSlave].Y = Item.Y + (_lstParts_opti[k].rctPoints.LX - _lstParts_opti[idx].rctCluster.LX);
                            }
                            nSlave++;
                        }
                    }
                }
            } else {
                // Shape mode reads from the loaded result XML. Index must be below
                // numSheetSolution, and IndexPart below that sheet's declared main-part count.
                if (docXmlShape == null) return false;
                if (Index < 0 || Index >= numSheetSolution) return false;
                if (IndexPart < 0) return false;
                try {
                    XmlNode root = docXmlShape.SelectSingleNode(StringLib.lr.tr(1780));
                    if (root == null) bRet = false;
                    else {
                        int nSheet = 0, nPart = 0;
                        for (XmlNode node = root.FirstChild; node != null; node = node.NextSibling) {
                            if (node.NodeType != XmlNodeType.Element || node.Name != StringLib.lr.tr(336)) continue;
                            // Sheet elements are counted until the Index-th one; part elements are
                            // then counted only within that sheet until the IndexPart-th one.
                            if (nSheet < Index) { nSheet++; continue; }
                            int nMain = RalneVo.CadGeos.v2.CadType.CastToInt(RalneVo.ClassCommon.ClassUtily.LeggiAttributo(node, StringLib.lr.tr(346)), 1, 1);
                            if (IndexPart >= nMain) { bRet = false; break; }
                            for (XmlNode child = node.FirstChild; child != null; child = child.NextSibling) {
                                if (child.NodeType != XmlNodeType.Element || child.Name != StringLib.lr.tr(440)) continue;
                                if (nPart < IndexPart) { nPart++; continue; }
                                Item.ID = RalneVo.CadGeos.v2.CadType.CastToInt(RalneVo.ClassCommon.ClassUtily.LeggiAttributo(child, StringLib.lr.tr(388)), 1, 1);
                                Item.InIsle = RalneVo.CadGeos.v2.CadType.CastToInt(RalneVo.ClassCommon.ClassUtily.LeggiAttributo(child, StringLib.lr.tr(1910)), 0, 0) > 0;
                                Item.X = RalneVo.CadGeos.v2.CadType.CastToDbl(RalneVo.ClassCommon.ClassUtily.LeggiAttributo(child, StringLib.lr.tr(452)), 0d);
                                Item.Y = RalneVo.CadGeos.v2.CadType.CastToDbl(RalneVo.ClassCommon.ClassUtily.LeggiAttributo(child, StringLib.lr.tr(458)), 0d);
                                Item.A = RalneVo.CadGeos.v2.CadType.CastToDbl(RalneVo.ClassCommon.ClassUtily.LeggiAttributo(child, StringLib.lr.tr(464)), 0d);
                                break;
                            }
                            break;
                        }
                    }
                } catch {
                    bRet = false;
                }
                if (bRet) {
                    int idItem = Item.ID;
                    int idx = _lstParts_opti.FindIndex(x => x.onePart.ID == idItem);
                    if (idx >= 0) {
                        // The file places parts by their geometry origin. The part's rctPoints.LC
                        // point is rotated by A around the origin, only when |A| is at least 0.5,
                        // and added to X and Y.
                        RalneVo.CadGeos.v2.CAD_PNT2D origin = new RalneVo.CadGeos.v2.CAD_PNT2D(0d, 0d);
                        double angle = 0d;
                        RalneVo.CadGeos.v2.CAD_PNT2D pnt = new RalneVo.CadGeos.v2.CAD_PNT2D(_lstParts_opti[idx].rctPoints.LC);
                        if (Math.Abs(Item.A) >= 0.5)
                            RalneVo.CadGeos.v2.CadPnt.PntRotate(RalneVo.CadGeos.v2.CAD_ANGLE.DEGREE, pnt, origin, 1, Item.A, ref pnt, ref angle);
                        if (_lstParts_opti[idx].nSlave == 0) {
                            pnt.x += Item.X;
                            pnt.y += Item.Y;
                            Item.X = pnt.x;
                            Item.Y = pnt.y;
                        } else {
                            // For clusters the unshifted file position is kept as the base, and
                            // each child's lower corner is rotated by the same angle and added to
                            // it, so all members share one transform.
                            double xBase = Item.X;
                            double yBase = Item.Y;
                            Item.X = xBase + pnt.x;
                            Item.Y = yBase + pnt.y;
                            Item.CountSlave = _lstParts_opti[idx].nSlave;
                            arrUserCluster = new NestBox[Item.CountSlave];
                            for (int k = 0; k < Item.CountSlave; k++) arrUserCluster[k].Initialize();
                            int nSlave = 0;
                            for (int k = 0; k < _lstParts_opti.Count; k++) {
                                if (_lstParts_opti[k].ID_Parent != Item.ID) continue;
                                arrUserCluster[nSlave].ID = _lstParts_opti[k].onePart.ID;
                                arrUserCluster[nSlave].A = Item.A;
                                arrUserCluster[nSlave].InIsle = Item.InIsle;
                                pnt.PntSet(_lstParts_opti[k].rctPoints.LX, _lstParts_opti[k].rctPoints.LY);
                                if (Math.Abs(Item.A) >= 0.5)
                                    RalneVo.CadGeos.v2.CadPnt.PntRotate(RalneVo.CadGeos.v2.CAD_ANGLE.DEGREE, pnt, origin, 1, Item.A, ref pnt, ref angle);
                                arrUserCluster[nSlave].X = xBase + pnt.x;
                                arrUserCluster[nSlave].Y = yBase + pnt.y;
                                nSlave++;
                            }
                        }
                    }
                }
            }
            if (bRet) _actBox_opti.Initialize(Item);
            return bRet;
        }  // ReadPartInResult

        /// <summary>
        /// Returns the cluster member at IndexInPart from arrUserCluster. Only the ReadPartInResult
        /// call that filled the array can be followed by this; ReadResult and ReadPartInResult
        /// reset it. The member becomes the current box, and its CountSlave is forced to 0.
        /// </summary>
        internal bool ReadAddedPartInResult(int IndexInPart, ref NestBox Item) {
            Item.Initialize();
            _actBox_opti.Initialize();
            _actPlaced_opti = null;
            if (_isInCompute || !_isNested) return false;
            if (arrUserCluster == null || arrUserCluster.Length <= IndexInPart) return false;
            Item.Initialize(arrUserCluster[IndexInPart]);
            Item.CountSlave = 0;
            _actBox_opti.Initialize(Item);
            return true;
        }  // ReadAddedPartInResult

        /// <summary>
        /// Builds _actPlaced_opti as a copy of the snapshot part for the current box, placed as in
        /// the solution. A part without an outline gets its default main profile first. Mirroring
        /// is applied to the unplaced copy through ExecuteTool code 2, then code 0 with the box
        /// X/Y, then code 1 with X/Y and the angle.
        /// </summary>
        internal bool AssignGeosInResult() {
            _actPlaced_opti = null;
            if (_isInCompute || !_isNested) return false;
            // Needs a box selected by ReadPartInResult or ReadAddedPartInResult; ID 0 means
            // nothing is selected.
            if (_actBox_opti.ID <= 0) return false;
            int idx = _lstParts_opti.FindIndex(x => x.onePart.ID == _actBox_opti.ID);
            if (idx < 0) return false;
            _actPlaced_opti = new OneNestPart(_lstParts_opti[idx]);
            if (!_actPlaced_opti.IsMainProfile) _actPlaced_opti.SetDefaultMainProfile();
            _actPlaced_opti.ComputeRect();
            if (_actPlaced_opti.onePart.Mirror > 0)
                _actPlaced_opti.ExecuteTool(2, (short)(_actPlaced_opti.onePart.Mirror - 1), 0d, 0d, 0d);
            _actPlaced_opti.ExecuteTool(0, 0, _actBox_opti.X, _actBox_opti.Y, 0d);
            _actPlaced_opti.ExecuteTool(1, 0, _actBox_opti.X, _actBox_opti.Y, _actBox_opti.A);
            return true;
        }  // AssignGeosInResult

        /// <summary>
        /// Copies a part's data into an engine row with row type RCT_RCT. The ID is narrowed to
        /// short, so IDs outside the short range do not keep their value in the engine.
        /// </summary>
        private void InitRow(NestPart stFrom, ref RalneVo.ClsSquare.ClassSquare.NEST_ROW stThru) {
            stThru.Initialize();
            stThru.nID = (short)stFrom.ID;
            stThru.bON = stFrom.Enable;
            stThru.rowTipo = RalneVo.ClsSquare.ClassSquare.TYPE_ROW_NEST.RCT_RCT;
            stThru.label = stFrom.Label;
            stThru.L = stFrom.L;
            stThru.H = stFrom.H;
            stThru.S = stFrom.S;
            stThru.N = stFrom.N;
            stThru.Nmax = stFrom.Nmax;
            stThru.fiber = stFrom.Fiber;
            stThru.colore = stFrom.Colour;
            stThru.order = stFrom.Order;
            stThru.grain = stFrom.Grain;
            stThru.rotate = stFrom.Rotate;
        }  // InitRow

        /// <summary>
        /// Same copy for sheets. Sheets carry no Nmax or rotation, and the ID is narrowed to short
        /// in the same way.
        /// </summary>
        private void InitSheet(NestSheet stFrom, ref RalneVo.ClsSquare.ClassSquare.NEST_SHEET stThru) {
            stThru.Initialize();
            stThru.nID = (short)stFrom.ID;
            stThru.bON = stFrom.Enable;
            stThru.label = stFrom.Label;
            stThru.L = stFrom.L;
            stThru.H = stFrom.H;
            stThru.S = stFrom.S;
            stThru.N = stFrom.N;
            stThru.fiber = stFrom.Fiber;
            stThru.colore = stFrom.Colour;
            stThru.order = stFrom.Order;
            stThru.grain = stFrom.Grain;
        }  // InitSheet

        /// <summary>
        /// Gives each sheet a group number and returns how many groups exist; 0 means no enabled
        /// sheet. Every sheet starts in group 0, and with fewer than two enabled sheets or no
        /// active match rule there is a single group. Otherwise sheets that differ on any rule that
        /// actually varies get their own group.
        /// </summary>
        private short ComputeGroup() {
            if (_lstSheets.Count == 0 || _lstSheets.FindIndex(x => x.onePart.Enable) < 0) return 0;
            for (int b = 0; b < _lstSheets.Count; b++) _lstSheets[b].nGroup = 0;
            if (_lstSheets.Count(x => x.onePart.Enable) <= 1) return 1;
            if (!_square.MatchType && !_square.MatchColor && !_square.MatchZeta) return 1;
            int idxFirst = _lstSheets.FindIndex(x => x.onePart.Enable);
            short nFiber = 1, nColor = 1, nZeta = 1;
            // Counts distinct fiber values among enabled sheets; the first enabled sheet is the
            // initial 1. Colours and thicknesses are counted the same way below, with thickness
            // equal within MinResolution.
            if (_square.MatchType) {
                for (int b = idxFirst + 1; b < _lstSheets.Count; b++) {
                    if (!_lstSheets[b].onePart.Enable) continue;
                    short fiber = _lstSheets[b].onePart.Fiber;
                    if (_lstSheets.FindIndex(0, b, x => x.onePart.Enable && x.onePart.Fiber == fiber) < 0) nFiber++;
                }
            }
            if (_square.MatchColor) {
                for (int b = idxFirst + 1; b < _lstSheets.Count; b++) {
                    if (!_lstSheets[b].onePart.Enable) continue;
                    int color = _lstSheets[b].onePart.Colour;
                    if (_lstSheets.FindIndex(0, b, x => x.onePart.Enable && x.onePart.Colour == color) < 0) nColor++;
                }
            }
            if (_square.MatchZeta) {
                for (int b = idxFirst + 1; b < _lstSheets.Count; b++) {
                    if (!_lstSheets[b].onePart.Enable) continue;
                    double qZ = _lstSheets[b].onePart.S;
                    if (_lstSheets.FindIndex(0, b, x => x.onePart.Enable && Math.Abs(qZ - x.onePart.S) <= MinResolution) < 0) nZeta++;
                }
            }
            if (nFiber == 1 && nColor == 1 && nZeta == 1) return 1;

            short nGroup = 0;
            short fiberFirst = _lstSheets[idxFirst].onePart.Fiber;
            int colorFirst = _lstSheets[idxFirst].onePart.Colour;
            double qZFirst = _lstSheets[idxFirst].onePart.S;
            // Each enabled sheet still in group 0 that differs from the first enabled sheet opens
            // a new group, and every later enabled sheet matching it joins. Example with thickness
            // only: 18, 18, 25, 10, 25 gives groups 0, 0, 1, 2, 1 and returns 3.
            for (int b = idxFirst + 1; b < _lstSheets.Count; b++) {
                if (!_lstSheets[b].onePart.Enable || _lstSheets[b].nGroup > 0) continue;
                if ((nFiber > 1 && _lstSheets[b].onePart.Fiber != fiberFirst) ||
                    (nColor > 1 && _lstSheets[b].onePart.Colour != colorFirst) ||
                    (nZeta > 1 && Math.Abs(_lstSheets[b].onePart.S - qZFirst) > MinResolution)) {
                    nGroup++;
                    _lstSheets[b].nGroup = nGroup;
                    for (int d = b + 1; d < _lstSheets.Count; d++) {
                        if (!_lstSheets[d].onePart.Enable) continue;
                        if (nFiber > 1 && _lstSheets[d].onePart.Fiber != _lstSheets[b].onePart.Fiber) continue;
                        if (nColor > 1 && _lstSheets[d].onePart.Colour != _lstSheets[b].onePart.Colour) continue;
                        if (nZeta > 1 && Math.Abs(_lstSheets[d].onePart.S - _lstSheets[b].onePart.S) > MinResolution) continue;
                        _lstSheets[d].nGroup = nGroup;
                    }
                }
            }
            return (short)(nGroup + 1);
        }  // ComputeGroup

        /// <summary>
        /// Returns the index of the first enabled, grouped sheet that matches the part under the
        /// active rules on _square, or -1. The part joins that sheet's group, so when several
        /// sheets match the first in ID order wins.
        /// </summary>
        private int SheetMatchItem(int idxItem) {
            if (!_lstParts[idxItem].onePart.Enable) return -1;
            for (int k = 0; k < _lstSheets.Count; k++) {
                if (!_lstSheets[k].onePart.Enable || _lstSheets[k].nGroup < 0) continue;
                if (_square.MatchType && _lstSheets[k].onePart.Fiber != _lstParts[idxItem].onePart.Fiber) continue;
                if (_square.MatchColor && _lstSheets[k].onePart.Colour != _lstParts[idxItem].onePart.Colour) continue;
                if (_square.MatchZeta && Math.Abs(_lstSheets[k].onePart.S - _lstParts[idxItem].onePart.S) > MinResolution) continue;
                return k;
            }
            return -1;
        }  // SheetMatchItem

        #endregion LAVORO


        #region DICHIARAZIONI

        #region PROPRIETA' privare INIZIALIZZATE UNA VOLTA IN NEW
        /// <summary>
        /// Hardware key object; it can be null when construction failed.
        /// </summary>
        private RalneVo.CadLibrary.v2.CadHWKey _keyHw;
        /// <summary>
        /// True after the first ReadKey; from then on results are cached until the timer expires or
        /// a read is forced.
        /// </summary>
        private bool isKeyLoaded;
        private bool _nestingLevel;
        private bool isKey;
        /// <summary>
        /// Marks that the current license came from the calling-environment check rather than the
        /// hardware key.
        /// </summary>
        private bool isKeyPRINEFEN;

        private RalneVo.DxfLibrary.v2.Converte _importDXF;
        /// <summary>
        /// Extensions the drawing converter accepts, searched by ReadShape.
        /// </summary>
        internal string _importExtension;
        /// <summary>
        /// Result of the last successful ReadShape; null after any failure.
        /// </summary>
        internal OneNestPart _importPart;
        private RalneVo.ClassCommon.ClassStartStop _timeAbs;
        /// <summary>
        /// Seconds-or-ticks threshold on _timeAbs after which ReadKey re-reads the key.
        /// </summary>
        private readonly int timeKeyStep;
        internal RalneVo.ClsSquare.ClassSquare _square;
        internal RalneVo.ClsShape.ClassShape _shape;

        private string NameCalling { get; set; }
        private string DirectoryCalling { get; set; }
        private string GuidCalling { get; set; }
        #endregion PROPRIETA' privare INIZIALIZZATE UNA VOLTA IN NEW

        #region STATO DEL LAVORO
        /// <summary>
        /// Path of the shape project file written by SetJobShape.
        /// </summary>
        internal string _tmpProject;
        /// <summary>
        /// Path of the result file currently loaded by LoadJobShape.
        /// </summary>
        internal string _tmpResult;
        /// <summary>
        /// Parsed shape result that ReadPartInResult reads in shape mode; cleared on every clear or
        /// failed load.
        /// </summary>
        internal XmlDocument docXmlShape;
        internal int actSolution;
        internal int maxSolution;
        /// <summary>
        /// Paths of stored shape solutions, up to 20; actSolution is the loaded index and
        /// maxSolution the count.
        /// </summary>
        internal string[] _arrResult;
        internal bool _isInSetting;
        internal bool _isInParts;
        internal bool _isInSheets;
        internal bool _isInGeometry;
        internal int _indexInGeometry;
        internal bool _isIsleInGeometry;
        internal double _Xlast;
        internal double _Ylast;
        internal bool _invalidateCompute;
        /// <summary>
        /// Set while an engine runs; most entry points return ErrorBusy or false meanwhile.
        /// </summary>
        internal bool _isInCompute;
        /// <summary>
        /// True when SetJobCommon chose the shape engine; it selects the reading path in
        /// ReadPartInResult.
        /// </summary>
        internal bool _modeCompute;
        /// <summary>
        /// Must be true for any result read to return data.
        /// </summary>
        internal bool _isNested;
        internal List<OneNestPart> _lstParts;
        internal List<OneNestSheet> _lstSheets;
        /// <summary>
        /// Snapshots made by SetJobCommon after a successful engine load; all result lookups
        /// resolve part IDs against these.
        /// </summary>
        internal List<OneNestPart> _lstParts_opti;
        internal List<OneNestSheet> _lstSheets_opti;
        internal List<OneNestResult> _lstResults;
        internal int unitSolution;
        internal double fitnessSolution;
        internal int numSheetSolution;
        internal int numSheetUsedSolution;
        internal int numPartSolution;
        /// <summary>
        /// Cluster members filled by ReadPartInResult for the following ReadAddedPartInResult
        /// calls.
        /// </summary>
        internal NestBox[] arrUserCluster;
        /// <summary>
        /// The last part or cluster member returned; AssignGeosInResult places its geometry.
        /// </summary>
        internal NestBox _actBox_opti;
        internal OneNestPart _actPlaced_opti;
        #endregion STATO DEL LAVORO

        #region PROPRIETA' privare INIZIALIZZATE AD ON OGNI SOLUZIONE
        private bool _isTrace;
        private string _directoryTemp;
        private string _directoryTempAux;
        private int _timerProgres;
        private int _timeNesting;
        private int _unit;
        private double _epsQuote;
        private double _fiTool;
        private double _overrunSecurity;
        private double _concaveDimension;

        private double _marginLeft;
        private double _marginRight;
        private double _marginBottom;
        private double _marginTop;
        private double _marginInner;
        private bool _RctMinimize;
        private bool _StepByStep;
        private bool _ComputeEvo;
        private bool _RetryBest;
        #endregion PROPRIETA' privare INIZIALIZZATE AD ON OGNI SOLUZIONE
        #endregion DICHIARAZIONI
    } // ClassData
}
