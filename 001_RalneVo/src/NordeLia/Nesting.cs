/*
 * Wraps a nesting job in a stateful API whose lists, flags and engines all live in one ClassData
 * instance. Callers open one section at a time (settings, parts or sheets), add items and build
 * each outline point by point, then call Compute. Compute hands the job to a rectangle engine
 * (_square) or a shape engine (_shape) and loads the placement back. Each opener closes whatever
 * section was open, and the _isIn* flags make calls at the wrong moment fail with ErrorBusy or
 * ErrorContext. SaveSolution and SaveSolutionDXF walk the result readers to write files, and
 * SaveProject and LoadProject round-trip the input job as XML.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Collections.Generic;
using System.Resources;
using System.Threading;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using RalneVo.CadGeos.v2;
using RalneVo.ClassCommon;
using RalneVo.CadLibrary.v2;
using RalneVo.DxfLibrary.v2;
using static RalneVo.ClsSquare.ClassSquare;
using static RalneVo.ClsShape.ClassShape;

namespace NordeLia
{
    public sealed partial class Nesting : INesting
    {
        /// <summary>
        /// Holds every list, section flag, result and engine this class uses. Nearly every public
        /// member checks flags on it and then forwards to it, so the state of a Nesting object is
        /// the state of this ClassData.
        /// </summary>
        private ClassData _data;
        /// <summary>
        /// One-shot flag that ReadGeometry reads and clears at its very start. ReadGeoInShape and
        /// ReadGeoInResult set it just before calling, so that ReadGeometry skips its caller checks
        /// and reads the imported or placed geometry instead of the part and sheet lists. Any other
        /// ReadGeometry call sees it false.
        /// </summary>
        private bool InternalCall = false;

        /// <summary>
        /// Error codes that the engines (_square.Compute, _shape.Start, _shape.Retry) and the
        /// ClassData loaders return. ErrorConvertor turns them into the public NestErrors before
        /// they reach a caller or LastError.
        /// </summary>
        internal enum TYPE_ERROR_NEST
        {
            ERR_NONE,           //NESTING A POSIZIONE TERMINATO CORRETTAMENTE
            ERR_LICENSE,        //ERRORE NELLA CHIAVE DI LICENZA
            ERR_RESET,          //PROCESSO INTERROTTO
            ERR_MEMORY,         //ERRORE DI MEMORIA
            ERR_SHEET_EMPTY,    //LISTA SHEET VUOTA
            ERR_RECT_EMPTY,     //LISTA PEZZI VUOTA
            ERR_RECT_TOOMANY,   //NUMERO PEZZI TROPPO GRANDE
            ERR_SHEET_MATCH,    //TUTTI GLI SHEET NON HANNO SOLUZIONI
            ERR_XMLIN_IOERROR,  //ERRORE DI LETTURA PROGRAMMA DI INTERSCAMBIO XML
            ERR_XMLINVALID,     //PROGRAMMA DI INTERSCAMBIO XML SYNTAX ERROR
            ERR_XMLOUT_IOERROR, //ERRORE DI SCRITTURA PROGRAMMA DI INTERSCAMBIO XML
            ERR_RECT_CLUSTER,   //ERRORE NELLA GEOMETRIA OD ARCO
            ERR_NONE_SOLUTION,  //NESSUNA SOLUZIONE
            /// <summary>
            /// Compute and RetryCompute assign this when an engine call throws. ErrorConvertor has
            /// no case for it, so it comes out through the default branch as ErrorUnexpected.
            /// </summary>
            ERR_UNEXPECTED,
            ERR_CANCEL,         //LAVORO ANNULLATO
            ERR_NOT_END_WORK    //LAVORO IN CORSO
        };

        /// <summary>
        /// Progress callback signature. nValue comes straight from the engine's progress event, and
        /// because bCancel and bPause are passed by reference, a handler can set them to ask the
        /// running engine to stop or pause.
        /// </summary>
        public delegate void ProgresDelegate(int nValue, ref bool bCancel, ref bool bPause);

        /// <summary>Direzione di riempimento del nesting a forma</summary>
        internal enum DIRECTION_TYPE { DIP_FRONT, DIP_BACK };

        // Nomi XML del job a forma: nodo spazio con l'attributo versione, fogli e pezzi
        internal const int SPACE_TAG = 0, SIZE_ATTRIB = 1, MATERIALS_TAG = 2, ITEMS_TAG = 3;
        /// <summary>
        /// Indexed by SPACE_TAG, SIZE_ATTRIB, MATERIALS_TAG and ITEMS_TAG. GetTagXmlName does no
        /// range check, so any index outside 0..3 throws IndexOutOfRangeException.
        /// </summary>
        private static readonly string[] tagXmlNames = { "/MAKETUBE/NESTING", "version", "/MAKETUBE/NESTING/SHEETS", "/MAKETUBE/NESTING/PART" };
        internal static string GetTagXmlName(int tag) { return tagXmlNames[tag]; }

        /// <summary>
        /// Maps engine codes one to one where a public code exists. The three XML input/output
        /// codes collapse into ErrorIOfile, while ERR_UNEXPECTED, ERR_CANCEL and ERR_NOT_END_WORK
        /// have no case of their own and reach the default ErrorUnexpected.
        /// </summary>
        private NestErrors ErrorConvertor(TYPE_ERROR_NEST enValue)
        {
            switch (enValue)
            {
                case TYPE_ERROR_NEST.ERR_NONE:
                    return NestErrors.ErrorNone;
                case TYPE_ERROR_NEST.ERR_LICENSE:
                    return NestErrors.ErrorLicense;
                case TYPE_ERROR_NEST.ERR_RESET:
                    return NestErrors.ErrorReset;
                case TYPE_ERROR_NEST.ERR_MEMORY:
                    return NestErrors.ErrorMemory;
                case TYPE_ERROR_NEST.ERR_SHEET_EMPTY:
                    return NestErrors.ErrorSheetsEmpty;
                case TYPE_ERROR_NEST.ERR_RECT_EMPTY:
                    return NestErrors.ErrorPartsEmpty;
                case TYPE_ERROR_NEST.ERR_RECT_TOOMANY:
                    return NestErrors.ErrorPartsTomany;
                case TYPE_ERROR_NEST.ERR_SHEET_MATCH:
                    return NestErrors.ErrorSheetsMatch;
                case TYPE_ERROR_NEST.ERR_RECT_CLUSTER:
                    return NestErrors.ErrorInGeometry;
                case TYPE_ERROR_NEST.ERR_XMLIN_IOERROR:
                    return NestErrors.ErrorIOfile;
                case TYPE_ERROR_NEST.ERR_XMLINVALID:
                    return NestErrors.ErrorIOfile;
                case TYPE_ERROR_NEST.ERR_XMLOUT_IOERROR:
                    return NestErrors.ErrorIOfile;
                case TYPE_ERROR_NEST.ERR_NONE_SOLUTION:
                    return NestErrors.ErrorNoneSolution;
                default:
                    return NestErrors.ErrorUnexpected;
            }
        }

        /// <summary>
        /// Restores the listed options to their defaults for the given unit. Length defaults are
        /// written for unit 0 and divided by MyMath.InchMM for unit 1, so they describe the same
        /// physical size in either unit. It is called from IniSettings after _isInSetting has been
        /// set, so the property setters used here run with the settings section open.
        /// </summary>
        private void InitializeSettings(int _unit)
        {
            // TimeNesting and TimerProgres only ignore writes during a compute. Because
            // IniSettings refuses to run while computing, these two defaults always apply here.
            TimeNesting = 30;
            TimerProgres = 8;

            // The unit must be set before the lengths that follow, because each of them picks its
            // default from Unit.
            Unit = _unit;
            // MinResolution is the tolerance that every geometry check in this class compares
            // coordinates, segment lengths and radii against.
            MinResolution = Unit == 0 ? 0.1 : 0.1 / RalneVo.CadGeos.MyMath.InchMM;
            SolutionMaxScrap = 2.5;
            SolutionExpected = 75.0;
            OverrunPolygon = false;
            OverrunSheet = true;
            OverrunSecurity = Unit == 0 ? 0.1 : 0.1 / RalneVo.CadGeos.MyMath.InchMM;
            ExtraFiller = false;
            UseOrderPart = true;
            UseOrderSheet = true;
            MatchType = true;
            MatchColor = true;
            CutterDiameter = 0.0;
            RctMinimize = true;
            MarginOuter = 0.0;
            MarginInner = 0.0;
            Direction = 0;
            Corner = 0;
            PartSortMode = 0;
            // Sets _data.StepByStep through TS_Step. Compute and RetryCompute later overwrite that
            // flag with their own StepByStep argument, so this default only holds until the next
            // run.
            TS_Step = true;
            StepAngle = 5.0;
            AutomaticGrid = true;
            PartInHole = true;
            PartInHoleMulti = false;
            PartInHoleBefore = false;
            AutomaticCluster = true;
            ClustersExpected = 50.0;
            ClustersAbsolute = 50.0;
            ExploreConcave = true;
            ConcaveDimension = Unit == 0 ? 1.0 : 1.0 / RalneVo.CadGeos.MyMath.InchMM;
        }
        private void ConvSettings(int _unit)
        {
            // Any nonzero unit is treated as 1. When the target equals the current unit the method
            // returns before scaling, so calling it twice for the same unit never rescales the
            // values twice.
            int new_unit = _unit == 0 ? 0 : 1;
            if (Unit == new_unit)
                return;

            Unit = new_unit; //NOW metri(0) or inch(1), Unit is 0 or 1
            // dConv converts from the old unit to the new one: switching to unit 0 multiplies by
            // InchMM and switching to unit 1 divides by it. Only the lengths listed below are
            // rescaled; percentages, angles and flags carry no unit and stay as they are.
            double dConv = Unit == 0 ? RalneVo.CadGeos.MyMath.InchMM : 1.0 / RalneVo.CadGeos.MyMath.InchMM; //Convertor
            MinResolution *= dConv;
            OverrunSecurity *= dConv;
            CutterDiameter *= dConv;
            ConcaveDimension *= dConv;
            MarginLeft *= dConv;
            MarginRight *= dConv;
            MarginBottom *= dConv;
            MarginTop *= dConv;
            MarginInner *= dConv;
        }

        /// <summary>
        /// Writes the loaded solution as indented XML. A header carries the unit, fitness and
        /// counts, followed by one result element for each entry ReadResult yields, each containing
        /// its placed parts with their slave parts nested inside. It returns ErrorBusy during a
        /// compute, ErrorLicense when ReadKey fails, ErrorNoneSolution when nothing is nested, and
        /// ErrorIOfile for an empty path or any exception while writing.
        /// </summary>
        public NestErrors SaveSolution(string pathName)
        {
            if (IsTrace)
                Trace.WriteLine("#Nesting#SaveSolution(\"" + pathName + "\") ->", "	");

            //CHECK OK.
            if (_data._isInCompute)
                return NestErrors.ErrorBusy;
            if (!_data.ReadKey(true, true, true))
                return NestErrors.ErrorLicense;
            if (!_data._isNested)
                return NestErrors.ErrorNoneSolution;
            if (string.IsNullOrEmpty(pathName))
                return NestErrors.ErrorIOfile;

            NestErrors Error = NestErrors.ErrorNone;
            // Seven-decimal fixed format. Its decimal mark is '.' only on the thread that built
            // this object, because the constructor replaced that thread's culture with a copy
            // using '.' and no group separator.
            string s = "F7";
            NestBox oBox = new NestBox();
            System.Xml.XmlWriter stream = null;

            try
            {
                System.Xml.XmlWriterSettings settings = new System.Xml.XmlWriterSettings();
                settings.Indent = true;
                // XmlWriter.Create creates or overwrites pathName. From here on, any exception
                // sends control to the catch block, which deletes the partial file.
                stream = System.Xml.XmlWriter.Create(pathName, settings);
                stream.WriteStartDocument();
                stream.WriteStartElement("nesting");
                stream.WriteStartElement("header");
                stream.WriteElementString("unitLen", _data.unitSolution.ToString());
                stream.WriteElementString("fitness", Fitness.ToString(s));
                stream.WriteElementString("numSheet", _data.numSheetSolution.ToString());
                stream.WriteElementString("numSheetUsed", _data.numSheetUsedSolution.ToString());
                stream.WriteElementString("numPart", _data.numPartSolution.ToString());
                stream.WriteEndElement();

                // ki walks the results from 0 until ReadResult returns false. Each call fills kj
                // with the sheet ID, kn with the sheet item, ex with the area percentage, kp with
                // the number of placed parts and kc with the repetition count.
                int ki = 0, kj = 0, kn = 0, kp = 0, kc = 0; double ex;
                for (ex = 0.0; ReadResult(ki, ref kj, ref kn, ref ex, ref kp, ref kc); ki++)
                {
                    stream.WriteStartElement("result");
                    stream.WriteAttributeString("sheetId", kj.ToString());
                    // sheetCount appears only when kc is above 1, so a result element without it
                    // stands for a layout used on a single sheet.
                    if (kc > 1)
                        stream.WriteAttributeString("sheetCount", kc.ToString());
                    stream.WriteAttributeString("area", ex.ToString(s));
                    stream.WriteAttributeString("partCount", kp.ToString());

                    int kir = 0;
                    // Parts are read by position within result ki. The loop ends either when
                    // ReadPartInResult fails or once kp parts have been written.
                    while (ReadPartInResult(ki, kir, ref oBox))
                    {
                        stream.WriteStartElement("part");
                        stream.WriteAttributeString("pId", oBox.ID.ToString());					//ID PART
                        stream.WriteAttributeString("x", oBox.X.ToString(s));					//X OF ORIGIN
                        stream.WriteAttributeString("y", oBox.Y.ToString(s));					//Y OF ORIGIN
                        // Rotation is written with two decimals, while coordinates keep the seven
                        // decimals of s.
                        stream.WriteAttributeString("a", oBox.A.ToString("F2"));				//ANGLE ROTATION
                        // The isle attribute is written only when the part sits inside another
                        // part's hole; readers should treat its absence as "not in an island".
                        if (oBox.InIsle)
                            stream.WriteAttributeString("isle", "Y");							//ZERO/ISLE?


                        // CountSlave is copied into ind before the slave loop, because each
                        // ReadAddedPartInResult call overwrites oBox with the slave it reads. That
                        // call takes only a slave index, so the slaves are written directly after
                        // the ReadPartInResult call for their master part.
                        if (oBox.CountSlave > 0)
                        {
                            int ind = oBox.CountSlave;
                            int indo = 0;
                            while (ReadAddedPartInResult(indo, ref oBox))
                            {
                                stream.WriteStartElement("slave");
                                stream.WriteAttributeString("pId", oBox.ID.ToString());					//ID PART
                                stream.WriteAttributeString("x", oBox.X.ToString(s));					//X OF ORIGIN
                                stream.WriteAttributeString("y", oBox.Y.ToString(s));					//Y OF ORIGIN
                                stream.WriteAttributeString("a", oBox.A.ToString("F2"));				//ANGLE ROTATION
                                stream.WriteEndElement();

                                indo++;
                                // Stops after CountSlave slaves even if more could be read. For
                                // example, a part with CountSlave 2 writes slaves 0 and 1 and then
                                // leaves the loop.
                                if (indo >= ind)
                                    break;
                            }
                        }

                        // Closes the part element only after its slaves, so each slave element
                        // nests inside its master part.
                        stream.WriteEndElement();

                        kir++;
                        if (kir >= kp)
                            break;
                    }
                    stream.WriteEndElement();
                }

                stream.WriteEndElement();
                stream.WriteEndDocument();
                stream.Flush();
                stream.Close();
            }
            catch (Exception e)
            {
                // On any failure the writer is closed and the partly written file is deleted, so
                // no truncated XML is left behind. The exception itself is not reported; only
                // ErrorIOfile is returned.
                if (stream != null)
                    stream.Close();

                //Elimino di sicuro il file
                RalneVo.ClassCommon.ClassUtily.EliminaFile(pathName, false);
                Error = NestErrors.ErrorIOfile;
            }

            return Error;
        }
        /// <summary>
        /// Writes each result as a separate minimal DXF file containing only POLYLINE entities.
        /// Each file holds the sheet outline on layerSheet when a layer name is given, then every
        /// placed part's outlines and those of its slaves. Arcs become bulge values on the vertex
        /// before them. The guards match SaveSolution, and writing stops at the first file that
        /// fails, returning ErrorIOfile while files already written stay on disk.
        /// </summary>
        public NestErrors SaveSolutionDXF(string pathName, bool autoClose, string layerSheet)
        {
            if (IsTrace)
                Trace.WriteLine("#Nesting#SaveSolutionDXF(\"" + pathName + "\") ->", "	");

            //CHECK OK.
            if (_data._isInCompute)
                return NestErrors.ErrorBusy;
            if (!_data.ReadKey(true, true, true))
                return NestErrors.ErrorLicense;
            if (!_data._isNested)
                return NestErrors.ErrorNoneSolution;
            if (string.IsNullOrEmpty(pathName))
                return NestErrors.ErrorIOfile;

            // Appends ".dxf" unless the extension already matches it ignoring case, so "plan"
            // becomes "plan.dxf" and "plan.DXF" stays as is. If GetExtension throws on the path,
            // the path is treated as having no extension and gets ".dxf" appended.
            string pathSave = pathName;
            string pathExtension = string.Empty;
            try
            {
                pathExtension = System.IO.Path.GetExtension(pathName);
            }
            catch { pathExtension = string.Empty; }
            if (string.Compare(pathExtension, ".dxf", StringComparison.InvariantCultureIgnoreCase) != 0)
                pathSave += ".dxf";
            //Elimino di sicuro il file
            RalneVo.ClassCommon.ClassUtily.EliminaFile(pathSave, false);

            // pathOpen is recomputed for every result inside the loop below; this first value is
            // only a starting value.
            string pathOpen = pathSave;
            NestErrors Error = NestErrors.ErrorNone;
            NestGeometry oGeo = new NestGeometry();
            NestBox oBox = new NestBox();
            RalneVo.CadGeos.v2.CAD_ARC3D cad_arc = new RalneVo.CadGeos.v2.CAD_ARC3D();
            RalneVo.CadGeos.v2.CAD_PNT2D cad_point = new RalneVo.CadGeos.v2.CAD_PNT2D();
            // ang is reused: first it receives the arc sweep from GeoAngleArc, then it serves as
            // scratch for the coordinates of the extra vertex that splits a full circle.
            double ang = 0.0, bulge = 0.0;
            // bCloseTo marks the first vertex while a sheet outline is being written, and
            // afterwards tells whether the outline already ends at its start point.
            bool bCloseTo = false;
            bool bIsCircle = false;
            // Five-decimal fixed format for every DXF coordinate and bulge, with '.' as decimal
            // mark under the culture the constructor installed.
            string s = "F5";
            // ciclo nei multisheet
            int ki = 0, kj = 0, kn = 0, kp = 0, kc = 0; double ex = 0.0;
            // One DXF file per result. Each iteration writes a whole file and closes it before
            // ReadResult is asked for the next index.
            for (; ReadResult(ki, ref kj, ref kn, ref ex, ref kp, ref kc); ki++)
            {
                // Result 0 is written to the base name and result k above 0 to base_k.dxf, so for
                // "plan.dxf" results 0, 1 and 2 go to plan.dxf, plan_1.dxf and plan_2.dxf. Before
                // each write, the name for index ki + 1 is deleted first, so after the last result
                // the file one index past the end is removed as well.
                pathOpen = pathSave.Substring(0, pathSave.Length - ".dxf".Length) + "_" + (ki + 1).ToString() + ".dxf";
                //Elimino di sicuro i file
                RalneVo.ClassCommon.ClassUtily.EliminaFile(pathOpen, false);
                pathOpen = pathSave;
                if (ki > 0)
                    pathOpen = pathSave.Substring(0, pathSave.Length - ".dxf".Length) + "_" + ki.ToString() + ".dxf";
                // The writer is per file and is closed either at the end of the try block or in
                // the catch block.
                StreamWriter sw = null;
                try
                {
                    sw = new StreamWriter(pathOpen);
                    // Writes a HEADER section with $ACADVER AC1009 and then opens ENTITIES. No
                    // TABLES or BLOCKS section is written, and every line pair is a group code
                    // followed by its value.
                    sw.WriteLine("0");
                    sw.WriteLine("SECTION");
                    sw.WriteLine("  2");
                    sw.WriteLine("HEADER");
                    sw.WriteLine("9");
                    sw.WriteLine("$ACADVER");
                    sw.WriteLine("  1");
                    sw.WriteLine("AC1009");
                    sw.WriteLine("  9");
                    sw.WriteLine("$AUNITS");
                    sw.WriteLine("  70");
                    sw.WriteLine(_data.Unit == 0 ? "100." : "3.9");
                    sw.WriteLine("  0");
                    sw.WriteLine("ENDSEC");
                    sw.WriteLine("  0");
                    sw.WriteLine("SECTION");
                    sw.WriteLine("  2");
                    sw.WriteLine("ENTITIES");

                    int indLay, indPnt, indPart, m;
                    // The sheet outline is written only when a layer name is given; with a null or
                    // empty layerSheet, only part outlines appear.
                    if (!string.IsNullOrEmpty(layerSheet))
                    {
                        // kj, the sheet value filled in by ReadResult, is decremented here and
                        // used as a zero-based index into _lstSheets_opti.
                        kj--;
                        // A sheet without a main profile is drawn as its bounding rectangle from
                        // the origin. It uses five vertices with the first repeated to close it:
                        // (0,0), (0,DIMY), (DIMX,DIMY), (DIMX,0), (0,0).
                        if (!_data._lstSheets_opti[kj].IsMainProfile) //NO MAIN PROFILE
                        {
                            sw.WriteLine("0");
                            sw.WriteLine("POLYLINE");
                            sw.WriteLine("  8");
                            sw.WriteLine(layerSheet);
                            sw.WriteLine("  0");
                            sw.WriteLine("VERTEX");
                            sw.WriteLine(" 10");
                            sw.WriteLine("0");
                            sw.WriteLine(" 20");
                            sw.WriteLine("0");
                            sw.WriteLine("  0");
                            sw.WriteLine("VERTEX");
                            sw.WriteLine(" 10");
                            sw.WriteLine("0");
                            sw.WriteLine(" 20");
                            sw.WriteLine(_data._lstSheets_opti[kj].rctPoints.DIMY.ToString(s));
                            sw.WriteLine("  0");
                            sw.WriteLine("VERTEX");
                            sw.WriteLine(" 10");
                            sw.WriteLine(_data._lstSheets_opti[kj].rctPoints.DIMX.ToString(s));
                            sw.WriteLine(" 20");
                            sw.WriteLine(_data._lstSheets_opti[kj].rctPoints.DIMY.ToString(s));
                            sw.WriteLine("  0");
                            sw.WriteLine("VERTEX");
                            sw.WriteLine(" 10");
                            sw.WriteLine(_data._lstSheets_opti[kj].rctPoints.DIMX.ToString(s));
                            sw.WriteLine(" 20");
                            sw.WriteLine("0");
                            sw.WriteLine("  0");
                            sw.WriteLine("VERTEX");
                            sw.WriteLine(" 10");
                            sw.WriteLine("0");
                            sw.WriteLine(" 20");
                            sw.WriteLine("0");
                            sw.WriteLine("  0");
                            sw.WriteLine("SEQEND");
                        }
                        else // WITH PROFILE
                        {
                            // Outline 0 is the sheet's main profile (points) and outlines 1 to
                            // NumChildren are its islands (children[indLay - 1]). Each one becomes
                            // a separate POLYLINE on layerSheet.
                            Entity item = null;
                            for (indLay = 0; indLay <= _data._lstSheets_opti[kj].NumChildren; indLay++)
                            {
                                sw.WriteLine("0");
                                sw.WriteLine("POLYLINE");
                                sw.WriteLine("  8");
                                sw.WriteLine(layerSheet);
                                // Marks the next vertex as the first one of this outline, which is
                                // handled differently below.
                                bCloseTo = true;
                                for (indPnt = 0; indPnt < (indLay == 0 ? _data._lstSheets_opti[kj].points.Count : _data._lstSheets_opti[kj].children[indLay - 1].Count); indPnt++)
                                {
                                    if (indLay == 0)
                                        item = _data._lstSheets_opti[kj].points[indPnt];
                                    else
                                        item = _data._lstSheets_opti[kj].children[indLay - 1][indPnt];
                                    // The first vertex only records where the outline starts: it
                                    // seeds the arc start and the closing point, and it gets no
                                    // bulge, because a bulge describes the segment leaving the
                                    // vertex before it.
                                    if (bCloseTo) //FIRST POINT
                                    {
                                        cad_arc.sp.PntSet(item.X, item.Y);
                                        cad_point.PntSet(item.X, item.Y);
                                    }
                                    else if (item is EntityARC)
                                    {
                                        // For an arc, group 42 is written before this VERTEX,
                                        // right after the previous vertex's coordinates, so the
                                        // bulge belongs to the segment running from that vertex to
                                        // this one.
                                        cad_arc.ep.PntSet(item.X, item.Y);
                                        cad_arc.cp.PntSet(((EntityARC)item).Xc, ((EntityARC)item).Yc);
                                        // sr is 1 for counter-clockwise and 0 for clockwise. Only
                                        // the sign of the bulge depends on it.
                                        cad_arc.sr = ((EntityARC)item).CCW ? (short)1 : (short)0; //NON SONO INVERTITI
                                        bulge = 0.0;
                                        // An arc whose end lies within MinResolution of its start
                                        // in both axes is a full circle and is split in two below.
                                        bIsCircle = (Math.Abs(item.X - cad_arc.sp.x) <= _data.MinResolution && Math.Abs(item.Y - cad_arc.sp.y) <= _data.MinResolution);
                                        //CALC ANGLE
                                        if (CadGeo.GeoAngleArc(CAD_ANGLE.RADIANT, cad_arc, ref ang) != 0)
                                        {
                                            // Reached only when GeoAngleArc returned nonzero;
                                            // otherwise no group 42 is written and the vertex
                                            // joins the previous one with a straight segment. The
                                            // sweep is made positive because the direction is
                                            // carried by the sign of the bulge instead.
                                            ang = Math.Abs(ang);
                                            // A single bulge segment cannot describe a full
                                            // circle, so the circle becomes two half circles of
                                            // bulge 1 or -1. An extra vertex is placed opposite
                                            // the start at 2*centre - start: with centre (10,0)
                                            // and start (15,0) it is (5,0). The second half then
                                            // closes at the end vertex written after this block.
                                            if (bIsCircle)
                                            {
                                                //CIRCLE
                                                bulge = (cad_arc.sr == 0) ? -1.0 : 1.0;
                                                //CCW or CW
                                                sw.WriteLine("42");
                                                sw.WriteLine(bulge.ToString(s));
                                                sw.WriteLine("  0");
                                                sw.WriteLine("VERTEX");
                                                sw.WriteLine(" 10");
                                                // ang now holds a coordinate of the opposite vertex
                                                // rather than an angle.
                                                ang = ((2.0 * cad_arc.cp.x) - cad_arc.sp.x);
                                                sw.WriteLine(ang.ToString(s));
                                                sw.WriteLine(" 20");
                                                ang = ((2.0 * cad_arc.cp.y) - cad_arc.sp.y);
                                                sw.WriteLine(ang.ToString(s));
                                            }
                                            else
                                            {
                                                // For an ordinary arc the bulge is tan(sweep/4),
                                                // negated for clockwise arcs. A 90 degree arc (sweep
                                                // pi/2) gives tan(pi/8), about 0.4142, and it
                                                // becomes -0.4142 when the arc runs clockwise.
                                                bulge = Math.Abs(Math.Tan(ang / 4.0));
                                                bulge = Math.Abs(bulge);
                                                if (cad_arc.sr == 0) bulge = -bulge;
                                            }
                                            // For a full circle this second group 42 gives the
                                            // bulge of the second half and attaches to the extra
                                            // opposite vertex. For an ordinary arc it is the only
                                            // bulge and attaches to the previous vertex.
                                            sw.WriteLine("42");
                                            sw.WriteLine(bulge.ToString(s));
                                        }
                                    }

                                    sw.WriteLine("  0");
                                    sw.WriteLine("VERTEX");
                                    sw.WriteLine(" 10");
                                    sw.WriteLine(item.X.ToString(s));
                                    sw.WriteLine(" 20");
                                    sw.WriteLine(item.Y.ToString(s));

                                    // The vertex just written becomes the start of the next
                                    // segment, for both the arc maths and the closing test.
                                    cad_arc.sp.PntSet(item.X, item.Y);
                                    bCloseTo = false;
                                }
                                //AUTOCLOSE CLOSED POLYLINE
                                if (autoClose || !autoClose)
                                {
                                    // Adds a final vertex at the first point unless the last
                                    // vertex already lies within MinResolution of it in both axes.
                                    // With MinResolution 0.1 and a start of (0,0), a last vertex
                                    // at (0.05,0) adds nothing, while a last vertex at (5,0) adds
                                    // (0,0).
                                    bCloseTo = (Math.Abs(cad_point.x - cad_arc.sp.x) <= _data.MinResolution && Math.Abs(cad_point.y - cad_arc.sp.y) <= _data.MinResolution);
                                    if (!bCloseTo)
                                    {
                                        sw.WriteLine("  0");
                                        sw.WriteLine("VERTEX");
                                        sw.WriteLine(" 10");
                                        sw.WriteLine(cad_point.x.ToString(s));
                                        sw.WriteLine(" 20");
                                        sw.WriteLine(cad_point.y.ToString(s));
                                    }
                                }
                                // SEQEND ends the current POLYLINE; the next outline, if any,
                                // opens its own.
                                sw.WriteLine("  0");
                                sw.WriteLine("SEQEND");

                            }//NEXT SOTTOPEZZO
                        }
                    }
                    //PEZZI
                    indPart = 0;
                    // Walks the parts of result ki, stopping at kp or at the first failed read.
                    // Each part's outlines are fetched with ReadGeoInResult, whose (0,0) call runs
                    // AssignGeosInResult, so indLay and m must restart at 0 for every part.
                    while (ReadPartInResult(ki, indPart, ref oBox))
                    {
                        //LAYER
                        indLay = 0;
                        m = 0;
                        // indLay picks the outline (the main profile first when there is one, then
                        // the islands) and m the element within it. The loop ends when element 0
                        // of the next outline cannot be read.
                        while (ReadGeoInResult(indLay, m, ref oGeo))//PUNTI
                        {
                            // Part polylines are written without a layer group 8, unlike the sheet
                            // outline, which names layerSheet.
                            sw.WriteLine("0");
                            sw.WriteLine("POLYLINE");
                            sw.WriteLine("0");
                            sw.WriteLine("VERTEX");
                            sw.WriteLine(" 10");
                            sw.WriteLine(oGeo.X.ToString(s));
                            sw.WriteLine(" 20");
                            sw.WriteLine(oGeo.Y.ToString(s));
                            // Element 0 is the start point of the outline: it seeds both the arc
                            // start and the point the outline may be closed back to.
                            cad_arc.sp.PntSet(oGeo.X, oGeo.Y);
                            cad_point.PntSet(oGeo.X, oGeo.Y);

                            m++;
                            // Elements from 1 on are segments ending at the point read; the loop
                            // stops at the first index ReadGeoInResult cannot read.
                            while (ReadGeoInResult(indLay, m, ref oGeo))
                            {
                                //CALC SIGNED DIMY
                                if (oGeo.Type == 2 || oGeo.Type == 3)
                                {
                                    // Types 2 and 3 are arcs ending at this element, as
                                    // ReadGeometry reports them: 2 is clockwise (sr 0) and 3
                                    // counter-clockwise (sr 1). Type 1 is a straight segment and
                                    // writes only the vertex.
                                    cad_arc.ep.PntSet(oGeo.X, oGeo.Y);
                                    cad_arc.cp.PntSet(oGeo.Xc, oGeo.Yc);
                                    cad_arc.sr = (oGeo.Type == 2) ? (short)0 : (short)1; //NON SONO INVERTITI
                                    bulge = 0.0;
                                    // Same full-circle test as for the sheet outline: the arc ends
                                    // where it starts, within MinResolution in both axes.
                                    bIsCircle = (Math.Abs(oGeo.X - cad_arc.sp.x) <= _data.MinResolution && Math.Abs(oGeo.Y - cad_arc.sp.y) <= _data.MinResolution);
                                    //CALC ANGLE
                                    if (CadGeo.GeoAngleArc(CAD_ANGLE.RADIANT, cad_arc, ref ang) != 0)
                                    {
                                        // The same bulge rules as the sheet outline apply: full
                                        // circles are split at 2*centre - start with bulge 1 or
                                        // -1, and other arcs get tan(sweep/4), negated when
                                        // clockwise.
                                        ang = Math.Abs(ang);
                                        if (bIsCircle)
                                        {
                                            //CIRCLE
                                            bulge = (cad_arc.sr == 0) ? -1.0 : 1.0;
                                            //CCW or CW
                                            sw.WriteLine("42");
                                            sw.WriteLine(bulge.ToString(s));
                                            sw.WriteLine("  0");
                                            sw.WriteLine("VERTEX");
                                            sw.WriteLine(" 10");
                                            ang = ((2.0 * cad_arc.cp.x) - cad_arc.sp.x);
                                            sw.WriteLine(ang.ToString(s));
                                            sw.WriteLine(" 20");
                                            ang = ((2.0 * cad_arc.cp.y) - cad_arc.sp.y);
                                            sw.WriteLine(ang.ToString(s));
                                        }
                                        else
                                        {
                                            bulge = Math.Abs(Math.Tan(ang / 4.0));
                                            bulge = Math.Abs(bulge);
                                            if (cad_arc.sr == 0) bulge = -bulge;
                                        }
                                        sw.WriteLine("42");
                                        sw.WriteLine(bulge.ToString(s));
                                    }
                                }

                                sw.WriteLine("  0");
                                sw.WriteLine("VERTEX");
                                sw.WriteLine(" 10");
                                sw.WriteLine(oGeo.X.ToString(s));
                                sw.WriteLine(" 20");
                                sw.WriteLine(oGeo.Y.ToString(s));

                                // Each written vertex becomes the start of the next arc, so bulges
                                // always describe the segment between consecutive vertices.
                                cad_arc.sp.PntSet(oGeo.X, oGeo.Y);
                                m++;
                            }
                            //AUTOCLOSE CLOSED POLYLINE
                            if (autoClose)
                            {
                                // Unlike the sheet outline, part outlines are closed back to their
                                // start only when autoClose is set; otherwise they end at their
                                // last element.
                                bCloseTo = (Math.Abs(cad_point.x - cad_arc.sp.x) <= _data.MinResolution && Math.Abs(cad_point.y - cad_arc.sp.y) <= _data.MinResolution);
                                if (!bCloseTo)
                                {
                                    sw.WriteLine("  0");
                                    sw.WriteLine("VERTEX");
                                    sw.WriteLine(" 10");
                                    sw.WriteLine(cad_point.x.ToString(s));
                                    sw.WriteLine(" 20");
                                    sw.WriteLine(cad_point.y.ToString(s));
                                }
                            }
                            sw.WriteLine("  0");
                            sw.WriteLine("SEQEND");

                            // Moves on to the next outline. Resetting m to 0 makes its first read
                            // return that outline's start point.
                            indLay++;
                            m = 0;
                        }//NEXT GEOMETRIA
                        // Slave parts of this part are written the same way, each after its own
                        // ReadAddedPartInResult call. That call overwrites oBox, which is why
                        // CountSlave is copied into ind first.
                        if (oBox.CountSlave > 0)
                        {
                            int ind = oBox.CountSlave;
                            int indo = 0;
                            while (ReadAddedPartInResult(indo, ref oBox))
                            {
                                // indLay and m restart at 0 for each slave, so its first geometry
                                // read is the (0,0) call that makes ReadGeoInResult run
                                // AssignGeosInResult again.
                                indLay = 0;
                                m = 0;
                                while (ReadGeoInResult(indLay, m, ref oGeo))//PUNTI
                                {
                                    sw.WriteLine("0");
                                    sw.WriteLine("POLYLINE");
                                    sw.WriteLine("0");
                                    sw.WriteLine("VERTEX");
                                    sw.WriteLine(" 10");
                                    sw.WriteLine(oGeo.X.ToString(s));
                                    sw.WriteLine(" 20");
                                    sw.WriteLine(oGeo.Y.ToString(s));
                                    cad_arc.sp.PntSet(oGeo.X, oGeo.Y);
                                    cad_point.PntSet(oGeo.X, oGeo.Y);

                                    m++;
                                    while (ReadGeoInResult(indLay, m, ref oGeo))
                                    {
                                        //CALC SIGNED DIMY
                                        if (oGeo.Type == 2 || oGeo.Type == 3)
                                        {
                                            cad_arc.ep.PntSet(oGeo.X, oGeo.Y);
                                            cad_arc.cp.PntSet(oGeo.Xc, oGeo.Yc);
                                            cad_arc.sr = (oGeo.Type == 2) ? (short)0 : (short)1; //NON SONO INVERTITI
                                            bulge = 0.0;
                                            bIsCircle = (Math.Abs(oGeo.X - cad_arc.sp.x) <= _data.MinResolution && Math.Abs(oGeo.Y - cad_arc.sp.y) <= _data.MinResolution);
                                            //CALC ANGLE
                                            if (CadGeo.GeoAngleArc(CAD_ANGLE.RADIANT, cad_arc, ref ang) != 0)
                                            {
                                                ang = Math.Abs(ang);
                                                if (bIsCircle)
                                                {
                                                    //CIRCLE
                                                    bulge = (cad_arc.sr == 0) ? -1.0 : 1.0;
                                                    //CCW or CW
                                                    sw.WriteLine("42");
                                                    sw.WriteLine(bulge.ToString(s));
                                                    sw.WriteLine("  0");
                                                    sw.WriteLine("VERTEX");
                                                    sw.WriteLine(" 10");
                                                    ang = ((2.0 * cad_arc.cp.x) - cad_arc.sp.x);
                                                    sw.WriteLine(ang.ToString(s));
                                                    sw.WriteLine(" 20");
                                                    ang = ((2.0 * cad_arc.cp.y) - cad_arc.sp.y);
                                                    sw.WriteLine(ang.ToString(s));
                                                }
                                                else
                                                {
                                                    bulge = Math.Abs(Math.Tan(ang / 4.0));
                                                    bulge = Math.Abs(bulge);
                                                    if (cad_arc.sr == 0) bulge = -bulge;
                                                }
                                                sw.WriteLine("42");
                                                sw.WriteLine(bulge.ToString(s));
                                            }
                                        }

                                        sw.WriteLine("  0");
                                        sw.WriteLine("VERTEX");
                                        sw.WriteLine(" 10");
                                        sw.WriteLine(oGeo.X.ToString(s));
                                        sw.WriteLine(" 20");
                                        sw.WriteLine(oGeo.Y.ToString(s));

                                        cad_arc.sp.PntSet(oGeo.X, oGeo.Y);
                                        m++;
                                    }
                                    //AUTOCLOSE CLOSED POLYLINE
                                    if (autoClose)
                                    {
                                        bCloseTo = (Math.Abs(cad_point.x - cad_arc.sp.x) <= _data.MinResolution && Math.Abs(cad_point.y - cad_arc.sp.y) <= _data.MinResolution);
                                        if (!bCloseTo)
                                        {
                                            sw.WriteLine("  0");
                                            sw.WriteLine("VERTEX");
                                            sw.WriteLine(" 10");
                                            sw.WriteLine(cad_point.x.ToString(s));
                                            sw.WriteLine(" 20");
                                            sw.WriteLine(cad_point.y.ToString(s));
                                        }
                                    }
                                    sw.WriteLine("  0");
                                    sw.WriteLine("SEQEND");

                                    indLay++;
                                    m = 0;
                                }//NEXT GEOMETRIA
                                indo++;
                                // Stops after CountSlave slaves, mirroring the slave loop in
                                // SaveSolution.
                                if (indo >= ind)
                                    break;
                            }
                        }

                        indPart++;
                        // Part loop bound: at most kp parts of result ki are written.
                        if (indPart >= kp)
                            break;
                    }

                    // Closes ENTITIES and ends the file; the writer is closed right after, so the
                    // file is complete before the next result starts.
                    sw.WriteLine("  0");
                    sw.WriteLine("ENDSEC");
                    sw.WriteLine("  0");
                    sw.WriteLine("EOF");
                    sw.Close();
                }
                catch (Exception e)
                {
                    // A file that fails is closed and deleted, and the loop stops at once. Files
                    // for earlier results remain on disk, and the error returned is ErrorIOfile.
                    if (sw != null)
                        sw.Close();
                    //Elimino di sicuro il file
                    RalneVo.ClassCommon.ClassUtily.EliminaFile(pathOpen, false);
                    Error = NestErrors.ErrorIOfile;
                    break;
                }
            }
            return Error;
        }

        /// <summary>
        /// Raised with engine progress during Compute or RetryCompute; subscribers can set the
        /// by-reference flags to cancel or pause.
        /// </summary>
        public event ProgresDelegate Progres;

        /// <summary>
        /// Forwards engine progress only while a compute is running. The handler is copied to a
        /// local first, so an unsubscribe on another thread cannot null it between the null check
        /// and the call.
        /// </summary>
        private void OnProgres(int nValue, ref bool bCancel, ref bool bPause)
        {
            if (_data._isInCompute)
            {
                var pHandler = Progres;
                pHandler?.Invoke(nValue, ref bCancel, ref bPause);
            }
        }
        /// <summary>
        /// Answers the square engine's license query from IsSquareEnabled and always reports the
        /// second flag as false.
        /// </summary>
        private void OnSquareLicense(ref bool bIs, ref bool bIsTs)
        {
            bIs = IsSquareEnabled;
            bIsTs = false;
        }
        /// <summary>
        /// Answers the shape engine's license query from IsShapeEnabled, which also needs
        /// NestingLevel.
        /// </summary>
        private void OnShapeLicense(ref bool bIs)
        {
            bIs = IsShapeEnabled;
        }

        public Nesting()
        {
            //Change Culture Info
            var cfo = (System.Globalization.CultureInfo)Thread.CurrentThread.CurrentCulture.Clone();
            cfo.NumberFormat.NumberDecimalSeparator = ".";
            cfo.NumberFormat.NumberGroupSeparator = string.Empty;
            Thread.CurrentThread.CurrentCulture = cfo;

            //Assembly DLLs of library: one handler for the whole domain, whatever the number of instances
            AppDomain.CurrentDomain.AssemblyResolve -= CurrentDomain_AssemblyResolve;
            // The handler is static, so it is removed and then added again to keep exactly one
            // subscription per AppDomain however many instances are built. Removing a handler that
            // was never added does nothing.
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;

            LastError = NestErrors.ErrorNone;
            //Initialize ClassData
            string licenseKey = "";
            string company = "";
            string copyright = "";
            //company and copyright compared for licenseKey
            foreach (Attribute oa in Attribute.GetCustomAttributes(Assembly.GetCallingAssembly(), false))
            {
                if (oa.GetType() == typeof(GuidAttribute))
                    licenseKey = ((GuidAttribute)oa).Value;
                else if (oa.GetType() == typeof(AssemblyCompanyAttribute))
                    company = ((AssemblyCompanyAttribute)oa).Company;
                else if (oa.GetType() == typeof(AssemblyCopyrightAttribute))
                    copyright = ((AssemblyCopyrightAttribute)oa).Copyright;
            }
            if (string.IsNullOrEmpty(company) || string.IsNullOrEmpty(copyright))
                licenseKey = "";
            else if (company.IndexOf("PRINEFEN") < 0 || copyright.IndexOf("PRINEFEN") < 0 || copyright.IndexOf(company) < 0)
                licenseKey = "";
            // ClassData is given the full name of the assembly whose code called this constructor,
            // the key, and that assembly's folder as the default output directory.
            _data = new ClassData(Assembly.GetCallingAssembly().FullName,//ASSEMBLY NAME
                licenseKey,//VALIDATOR KEY
                Path.GetDirectoryName(Assembly.GetCallingAssembly().Location)); //OUTPUT DIR OF ASSEMBLY AS DEFAULT
            _data.DirectoryTemp = "";
            // Either engine may be absent, and every engine-backed member in this class checks for
            // null in the same way before using it.
            if (_data._square != null)
            {
                _data._square.Progres += OnProgres;
                _data._square.License += OnSquareLicense;
            }
            if (_data._shape != null)
            {
                _data._shape.Progres += OnProgres;
                _data._shape.License += OnShapeLicense;
            }
            // Opens settings with unit 0 and Clear true, which runs InitializeSettings, then
            // closes the section, so a new object starts with defaults and no section open.
            IniSettings(0, true, false);
            EndSettings();
            //Check Trace
            IsTrace = _data.IsPrinefenAmbient(true);
        }
        /// <summary>
        /// Resolves three libraries by a substring match on the requested name and loads them from
        /// resources embedded in this assembly. Any other name, or a resource that cannot be found,
        /// returns null, so the runtime carries on with its normal failure.
        /// </summary>
        private static System.Reflection.Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            //Load assembly used by library to Stream
            byte[] bDll;
            string sName = "";
            if (args.Name.IndexOf("Clipper1.v2") >= 0)
            {
                sName = "NordeLia.DLLs.Clipper1.v2.dll";
            }
            else if (args.Name.IndexOf("RalneVo.CadGeos.v2") >= 0)
            {
                sName = "NordeLia.DLLs.RalneVo.CadGeos.v2.dll";
            }
            else if (args.Name.IndexOf("RalneVo.DxfLibrary.v2") >= 0)
            {
                sName = "NordeLia.DLLs.RalneVo.DxfLibrary.v2.dll";
            }
            if (string.IsNullOrEmpty(sName))
                return null;
            using (Stream s = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(sName))
            {
                if (s == null)
                    return null;
                // The whole resource is read into a byte array and loaded from memory, so no copy
                // of the library is needed on disk.
                bDll = new byte[s.Length];
                s.Read(bDll, 0, (int)s.Length);
                return System.Reflection.Assembly.Load(bDll);
            }
        }

        /// <summary>
        /// Clears the solution and detaches the engine handlers before dropping ClassData. It runs
        /// on the finalizer thread, and any exception is swallowed and written to the trace only
        /// when tracing is on.
        /// </summary>
        ~Nesting()
        {
            try
            {
                ClearSolution();
                if (_data != null)
                {
                    if (_data._square != null)
                    {
                        _data._square.Progres -= OnProgres;
                        _data._square.License -= OnSquareLicense;
                    }
                    if (_data._shape != null)
                    {
                        _data._shape.Progres -= OnProgres;
                        _data._shape.License -= OnShapeLicense;
                    }
                }
                _data = null;
            }
            catch (Exception ex)
            {
                if (IsTrace)
                    Trace.WriteLine("# Nesting # Finalize # " + ex.ToString(), "	");
            }
        }

        /// <summary>
        /// Reports the version of the process entry assembly, not of this library. If there is no
        /// entry assembly or its version cannot be read, the exception is caught and an empty
        /// string returned.
        /// </summary>
        public string Version
        {
            get
            {
                try
                {
                    return Assembly.GetEntryAssembly().GetName().Version.ToString();
                }
                catch
                {
                    return string.Empty;
                }
            }
        }

        public bool IsSquareEnabled
        {
            get
            {
                // ReadKey gets false as its first argument while a compute is running and true
                // otherwise.
                return _data.ReadKey(!_data._isInCompute, true, false);
            }
        }
        public bool IsShapeEnabled
        {
            get
            {
                // Needs the same key check as IsSquareEnabled and, in addition, the NestingLevel
                // flag of ClassData.
                return _data.ReadKey(!_data._isInCompute, true, false) && _data.NestingLevel;
            }
        }

        public NestErrors LastError { get; private set; }

        /// <summary>
        /// Looks up a localized message under "ErrorType_" plus the error's integer value in two
        /// digits, so a value of 7 reads "ErrorType_07". ErrorNone and any exception give an empty
        /// string, while a key missing from the resources gives the null that GetString returns.
        /// </summary>
        public string ErrorMessage(NestErrors Error)
        {
            if (Error == NestErrors.ErrorNone)
                return string.Empty;
            try
            {
                ResourceManager rManager = NordeLia.Properties.Resources.ResourceManager;
                return rManager.GetString("ErrorType_" + ((int)Error).ToString("00"));
            }
            catch
            {
                return string.Empty;
            }
        }


        [System.ComponentModel.DefaultValue(false)]
        private bool IsTrace
        {
            get { return _data.IsTrace; }
            set { _data.IsTrace = value; }
        }

        /// <summary>
        /// Progress interval handed to the engines through ClassData. Writes are ignored while a
        /// compute runs.
        /// </summary>
        [System.ComponentModel.DefaultValue(8)]
        private int TimerProgres
        {
            get { return _data.TimerProgres; }
            set
            {
                if (!_data._isInCompute)
                    _data.TimerProgres = value;
            }
        }
        /// <summary>
        /// Compute time limit. Writes are ignored during a compute, but unlike most settings it is
        /// not gated by IfSettingValidate, so it can be changed outside the settings section.
        /// </summary>
        [System.ComponentModel.DefaultValue(30)]
        public int TimeNesting
        {
            get { return _data.TimeNesting; }
            set
            {
                if (!_data._isInCompute)
                    _data.TimeNesting = value;
            }
        }
        [System.ComponentModel.DefaultValue(true)]
        private bool TS_Step
        {
            // Backs the StepByStep flag in ClassData, which Compute and RetryCompute overwrite
            // from their own argument.
            get { return _data.StepByStep; }
            set { _data.StepByStep = value; }
        }
        [System.ComponentModel.DefaultValue(false)]
        private bool TS_ComputeEvo
        {
            get { return _data.ComputeEvo; }
            set { _data.ComputeEvo = value; }
        }

        /// <summary>
        /// Opens the settings section. It fails with ErrorBusy during a compute and returns true
        /// without change if settings are already open; otherwise it closes an open parts or sheets
        /// section first. Clear resets all values for the new unit, and AutoConv rescales existing
        /// lengths when the unit changes. With neither, only the unit changes and the numbers stay
        /// as they are, so a margin of 10 under unit 0 reads 10 under unit 1.
        /// </summary>
        public bool IniSettings(int Unit, bool Clear, bool AutoConv)
        {
            if (IsTrace)
                Trace.WriteLine("#Nesting#IniSettings(" + Unit.ToString() + ", " + Clear.ToString() + ", " + AutoConv.ToString() + ") ->", "	");

            //CHECK OK.
            LastError = NestErrors.ErrorNone;
            if (_data._isInCompute)
                LastError = NestErrors.ErrorBusy;
            else
                _data.ReadKey(false, true, false);
            if (LastError != NestErrors.ErrorNone)
                return false;

            if (_data._isInSetting) //Already INI
                return true;

            // Only one section may be open at a time, so an open parts or sheets section is closed
            // before settings open.
            if (_data._isInParts)
                EndSetPart();
            else if (_data._isInSheets)
                EndSetSheet();

            _data._isInSetting = true;

            // Any nonzero argument becomes unit 1; for example 2 is treated as 1.
            int new_unit = Unit == 0 ? 0 : 1;

            // The old unit is kept so a change of unit can be detected after the branches below.
            int nOldUnit = _data.Unit; //for change job

            if (Clear)
                InitializeSettings(new_unit);
            else if (new_unit != _data.Unit && AutoConv)
                ConvSettings(new_unit);
            else
                _data.Unit = new_unit;

            //change job parts/sheets
            if (nOldUnit != _data.Unit || Clear)
                _data._invalidateCompute = true;
            return true;
        }

        public bool EndSettings()
        {
            // Returns false when settings are not open, so a repeated call is harmless but reports
            // false.
            if (!_data._isInSetting) //not ini
                return false;

            _data._isInSetting = false;
            return true;
        }

        [System.ComponentModel.DefaultValue("")]
        public string DirectoryTemp
        {
            get { return _data.DirectoryTemp; }
            set
            {
                // Like the other settings, the write is ignored unless ClassData.IfSettingValidate
                // allows it.
                if (_data.IfSettingValidate)
                    _data.DirectoryTemp = value;
            }
        }

        //CONFIG
        public int Unit
        {
            get { return _data.Unit; }
            // The internal setter changes the unit without rescaling any length; LoadProject uses
            // it for the unitLen element.
            internal set { _data.Unit = value; }
        }
        [System.ComponentModel.DefaultValue(0.1)]
        public double MinResolution
        {
            get { return _data.MinResolution; }
            set
            {
                // The write is ignored unless IfSettingValidate allows it; the value is kept in
                // ClassData rather than in an engine.
                if (_data.IfSettingValidate)
                    _data.MinResolution = value;
            }
        }
        [System.ComponentModel.DefaultValue(2.5)]
        public double SolutionMaxScrap
        {
            // The engine-backed settings from here on share one pattern: the setter does nothing
            // unless IfSettingValidate allows it, then writes to _square, _shape or both,
            // whichever exist. The getter reads one engine and returns a fixed fallback when that
            // engine is absent.
            get { return _data._square != null ? _data._square.SolutionMaxScrap : 2.5; }
            set
            {
                if (!_data.IfSettingValidate)
                    return;
                if (_data._square != null)
                    _data._square.SolutionMaxScrap = value;
                if (_data._shape != null)
                    _data._shape.SolutionMaxScrap = value;
            }
        }
        [System.ComponentModel.DefaultValue(75.0)]
        public double SolutionExpected
        {
            get { return _data._square != null ? _data._square.SolutionExpected : 75.0; }
            set
            {
                if (!_data.IfSettingValidate)
                    return;
                if (_data._square != null)
                    _data._square.SolutionExpected = value;
                if (_data._shape != null)
                    _data._shape.SolutionExpected = value;
            }
        }
        [System.ComponentModel.DefaultValue(false)]
        public bool OverrunPolygon
        {
            get { return _data._square != null ? _data._square.OverrunPolygon : false; }
            set
            {
                if (!_data.IfSettingValidate)
                    return;
                if (_data._square != null)
                    _data._square.OverrunPolygon = value;
                if (_data._shape != null)
                    _data._shape.OverrunPolygon = value;
            }
        }
        [System.ComponentModel.DefaultValue(true)]
        public bool OverrunSheet
        {
            get { return _data._square != null ? _data._square.OverrunSheet : false; }
            set
            {
                if (!_data.IfSettingValidate)
                    return;
                if (_data._square != null)
                    _data._square.OverrunSheet = value;
                if (_data._shape != null)
                    _data._shape.OverrunSheet = value;
            }
        }
        [System.ComponentModel.DefaultValue(0.1)]
        public double OverrunSecurity
        {
            get { return _data.OverrunSecurity; }
            set
            {
                if (_data.IfSettingValidate)
                    _data.OverrunSecurity = value;
            }
        }
        [System.ComponentModel.DefaultValue(false)]
        public bool ExtraFiller
        {
            get { return _data._square != null ? _data._square.ExtraFiller : false; }
            set
            {
                if (!_data.IfSettingValidate)
                    return;
                if (_data._square != null)
                    _data._square.ExtraFiller = value;
                if (_data._shape != null)
                    _data._shape.ExtraFiller = value;
            }
        }
        [System.ComponentModel.DefaultValue(false)]
        private bool PlaceSmallInner
        {
            // Not public, and not saved or loaded by the project methods; it is forwarded to both
            // engines like the public options.
            get { return _data._square != null ? _data._square.PlaceSmallInner : false; }
            set
            {
                if (!_data.IfSettingValidate)
                    return;
                if (_data._square != null)
                    _data._square.PlaceSmallInner = value;
                if (_data._shape != null)
                    _data._shape.PlaceSmallInner = value;
            }
        }

        [System.ComponentModel.DefaultValue(true)]
        public bool UseOrderPart
        {
            // Used only by the square engine; the shape engine does not receive this option.
            get { return _data._square != null ? _data._square.OrderRect : true; }
            set
            {
                if (!_data.IfSettingValidate)
                    return;
                if (_data._square != null)
                    _data._square.OrderRect = value;
            }
        }
        [System.ComponentModel.DefaultValue(true)]
        public bool UseOrderSheet
        {
            get { return _data._square != null ? _data._square.OrderSheet : true; }
            set
            {
                if (!_data.IfSettingValidate)
                    return;
                if (_data._square != null)
                    _data._square.OrderSheet = value;
            }
        }
        [System.ComponentModel.DefaultValue(true)]
        public bool MatchType
        {
            get { return _data._square != null ? _data._square.MatchType : true; }
            set
            {
                if (!_data.IfSettingValidate)
                    return;
                if (_data._square != null)
                    _data._square.MatchType = value;
            }
        }
        [System.ComponentModel.DefaultValue(true)]
        public bool MatchColor
        {
            get { return _data._square != null ? _data._square.MatchColor : true; }
            set
            {
                if (!_data.IfSettingValidate)
                    return;
                if (_data._square != null)
                    _data._square.MatchColor = value;
            }
        }
        [System.ComponentModel.DefaultValue(0.0)]
        public double CutterDiameter
        {
            get { return _data.CutterDiameter; }
            set
            {
                if (!_data.IfSettingValidate)
                    return;
                // Negative values are clamped to 0, so -2 is stored as 0.
                _data.CutterDiameter = Math.Max(0.0, value);
            }
        }
        [System.ComponentModel.DefaultValue(0.0)]
        public double MarginLeft
        {
            get { return _data.MarginLeft; }
            set
            {
                // The four side margins clamp negatives to 0 and are rescaled by ConvSettings when
                // the unit changes with AutoConv.
                if (_data.IfSettingValidate)
                    _data.MarginLeft = Math.Max(0.0, value);
            }
        }
        [System.ComponentModel.DefaultValue(0.0)]
        public double MarginRight
        {
            get { return _data.MarginRight; }
            set
            {
                if (_data.IfSettingValidate)
                    _data.MarginRight = Math.Max(0.0, value);
            }
        }
        [System.ComponentModel.DefaultValue(0.0)]
        public double MarginBottom
        {
            get { return _data.MarginBottom; }
            set
            {
                if (_data.IfSettingValidate)
                    _data.MarginBottom = Math.Max(0.0, value);
            }
        }
        [System.ComponentModel.DefaultValue(0.0)]
        public double MarginTop
        {
            get { return _data.MarginTop; }
            set
            {
                if (_data.IfSettingValidate)
                    _data.MarginTop = Math.Max(0.0, value);
            }
        }
        [System.ComponentModel.DefaultValue(0.0)]
        public double MarginOuter
        {
            // Write-only: there is no getter, SaveProject does not write it, and ConvSettings does
            // not rescale it.
            set
            {
                if (_data.IfSettingValidate)
                    _data.MarginOuter = Math.Max(0.0, value);
            }
        }
        [System.ComponentModel.DefaultValue(0.0)]
        public double MarginInner
        {
            get { return _data.MarginInner; }
            set
            {
                // Clamped to 0 like the side margins; stored in ClassData.
                if (_data.IfSettingValidate)
                    _data.MarginInner = Math.Max(0.0, value);
            }
        }
        [System.ComponentModel.DefaultValue(0)]
        public short Direction
        {
            get { return (short)(_data._square != null ? _data._square.Direction : 0); }
            set
            {
                if (!_data.IfSettingValidate)
                    return;
                // Stored as an absolute value, so -2 becomes 2. Only the square engine receives
                // it.
                if (_data._square != null)
                    _data._square.Direction = Math.Abs(value);
            }
        }
        [System.ComponentModel.DefaultValue(0)]
        public short Corner
        {
            get { return (short)(_data._square != null ? _data._square.Corner : 0); }
            set
            {
                if (!_data.IfSettingValidate)
                    return;
                // Stored as an absolute value, like Direction, and sent only to the square engine.
                if (_data._square != null)
                    _data._square.Corner = Math.Abs(value);
            }
        }
        [System.ComponentModel.DefaultValue(true)]
        public bool RctMinimize
        {
            get { return _data.RctMinimize; }
            set
            {
                // Stored in ClassData rather than in an engine; the write is still gated by
                // IfSettingValidate.
                if (_data.IfSettingValidate)
                    _data.RctMinimize = value;
            }
        }
        [System.ComponentModel.DefaultValue(0)]
        public short PartSortMode
        {
            // Reads back 1 only for SORT_SMALL and 0 for everything else.
            get { return (short)(_data._square != null ? (_data._square.SortRect == TYPE_SORT_NEST.SORT_SMALL ? 1 : 0) : 0); }
            set
            {
                if (!_data.IfSettingValidate)
                    return;
                if (_data._square != null)
                    _data._square.SortRect = value > 0 ? TYPE_SORT_NEST.SORT_SMALL : TYPE_SORT_NEST.SORT_DIR_EX;
            }
        }
        [System.ComponentModel.DefaultValue(5.0)]
        public double StepAngle
        {
            // Shape-engine options from here on: with no shape engine, the getters return their
            // fallback and the setters store nothing.
            get { return _data._shape != null ? _data._shape.StepAngle : 5.0; }
            set
            {
                if (!_data.IfSettingValidate)
                    return;
                if (_data._shape != null)
                    _data._shape.StepAngle = value;
            }
        }
        [System.ComponentModel.DefaultValue(true)]
        public bool AutomaticGrid
        {
            get { return _data._square != null ? _data._square.AutomaticGrid : false; }
            set
            {
                if (!_data.IfSettingValidate)
                    return;
                if (_data._square != null)
                    _data._square.AutomaticGrid = value;
                if (_data._shape != null)
                    _data._shape.AutomaticGrid = value;
            }
        }
        [System.ComponentModel.DefaultValue(true)]
        public bool PartInHole
        {
            get { return _data._shape != null ? _data._shape.ShapeHole : false; }
            set
            {
                if (!_data.IfSettingValidate)
                    return;
                if (_data._shape != null)
                    _data._shape.ShapeHole = value;
            }
        }
        [System.ComponentModel.DefaultValue(false)]
        public bool PartInHoleMulti
        {
            get { return _data._shape != null ? _data._shape.ShapeHoleMulti : false; }
            set
            {
                if (!_data.IfSettingValidate)
                    return;
                if (_data._shape != null)
                    _data._shape.ShapeHoleMulti = value;
            }
        }
        [System.ComponentModel.DefaultValue(false)]
        public bool PartInHoleBefore
        {
            get { return _data._shape != null ? _data._shape.ShapeHoleBefore : false; }
            set
            {
                if (!_data.IfSettingValidate)
                    return;
                if (_data._shape != null)
                    _data._shape.ShapeHoleBefore = value;
            }
        }
        [System.ComponentModel.DefaultValue(true)]
        public bool AutomaticCluster
        {
            get { return _data._shape != null ? _data._shape.AutomaticClusters : false; }
            set
            {
                if (!_data.IfSettingValidate)
                    return;
                if (_data._shape != null)
                    _data._shape.AutomaticClusters = value;
            }
        }
        [System.ComponentModel.DefaultValue(50.0)]
        public double ClustersExpected
        {
            get { return _data._shape != null ? _data._shape.ClustersExpected : 50.0; }
            set
            {
                if (!_data.IfSettingValidate)
                    return;
                if (_data._shape != null)
                    _data._shape.ClustersExpected = value;
            }
        }
        [System.ComponentModel.DefaultValue(50.0)]
        public double ClustersAbsolute
        {
            get { return _data._shape != null ? _data._shape.ClustersAbsolute : 50.0; }
            set
            {
                if (!_data.IfSettingValidate)
                    return;
                if (_data._shape != null)
                    _data._shape.ClustersAbsolute = value;
            }
        }
        [System.ComponentModel.DefaultValue(true)]
        public bool ExploreConcave
        {
            get { return _data._shape != null ? _data._shape.ExploreConcave : false; }
            set
            {
                if (!_data.IfSettingValidate)
                    return;
                if (_data._shape != null)
                    _data._shape.ExploreConcave = value;
            }
        }
        [System.ComponentModel.DefaultValue(1.0)]
        public double ConcaveDimension
        {
            get { return _data.ConcaveDimension; }
            set
            {
                if (!_data.IfSettingValidate)
                    return;
                // Stored as an absolute value, so -1.5 becomes 1.5; it is also one of the lengths
                // ConvSettings rescales.
                _data.ConcaveDimension = Math.Abs(value);
            }
        }

        //Part list      
        public bool IniSetPart(bool Clear)
        {
            // Opens the parts section; failing with ErrorBusy during a compute, or ErrorMemory
            // when the part list is missing. Clear empties the list and marks the compute stale;
            // without Clear an open parts section is first closed through EndSetPart, which also
            // ends any outline still being built.
            if (IsTrace)
                Trace.WriteLine("#Nesting#IniSetPart(" + Clear.ToString() + ") ->", "	");

            //CHECK OK.
            LastError = NestErrors.ErrorNone;
            if (_data._isInCompute)
                LastError = NestErrors.ErrorBusy;
            else
            {
                _data.ReadKey(false, true, false);
                if (_data._lstParts == null)
                    LastError = NestErrors.ErrorMemory;
            }
            if (LastError != NestErrors.ErrorNone)
                return false;

            // An open settings or sheets section is closed first, since only one section may be
            // open.
            if (_data._isInSetting)
                EndSettings();
            else if (_data._isInSheets)
                EndSetSheet();

            if (Clear)
            {
                _data._invalidateCompute = true;
                _data._lstParts.Clear();
            }
            else if (_data._isInParts)
                EndSetPart();

            //start section geometry of part
            LastError = NestErrors.ErrorNone;
            // LastError is reset just before this because the EndSet calls above may leave
            // ErrorPartsEmpty or ErrorContext in it.
            _data._isInParts = true;
            return true;
        }

        public bool EndSetPart()
        {
            // Returns false when the parts section is not open.
            if (!_data._isInParts) //not ini
                return false;

            LastError = NestErrors.ErrorNone;
            // An outline still being built is ended first, and a failure there gives ErrorContext;
            // an empty part list gives ErrorPartsEmpty. The section and geometry flags are cleared
            // in every case, so the return value is the only sign of a problem.
            if (_data._isInGeometry && !EndGeometry()) //NO suspect in geometry
                LastError = NestErrors.ErrorContext;
            else if (_data._lstParts == null || _data._lstParts.Count == 0)
                LastError = NestErrors.ErrorPartsEmpty;

            _data._isInGeometry = false;
            _data._isInParts = false;
            return LastError == NestErrors.ErrorNone;
        }
        public int CountPart
        {
            get { return _data._lstParts.Count; }
        }

        /// <summary>
        /// Adds a part while the parts section is open. At most 300 parts are accepted, N above 999
        /// is refused, and Nmax above 999 is refused only when N is positive, so N 0 with Nmax 5000
        /// passes. The ID must be positive and unused, else ErrorUnexpected.
        /// </summary>
        public NestErrors AddPart(NestPart Item)
        {
            //CHECK OK.
            LastError = NestErrors.ErrorNone;
            if (!_data._isInParts)
                LastError = NestErrors.ErrorContext;
            else if (_data._lstParts.Count == 300)
                LastError = NestErrors.ErrorPartsTomany;
            else if (Item.N > 999 || (Item.N > 0 && Item.Nmax > 999))
                LastError = NestErrors.ErrorPartsTomany;
            else if (Item.ID <= 0 || _data._lstParts.FindIndex(x => x.onePart.ID == Item.ID) >= 0)
                LastError = NestErrors.ErrorUnexpected;

            if (LastError != NestErrors.ErrorNone)
                return LastError;

            // Any change to the part list makes a previous result stale.
            _data._invalidateCompute = true;

            _data._lstParts.Add(new OneNestPart(Item));
            return NestErrors.ErrorNone;
        }

        /// <summary>
        /// With OnlyGeometry the part keeps its entry and attributes and loses only its outlines;
        /// otherwise the entry is removed. The ID must exist in the list.
        /// </summary>
        public NestErrors RemovePart(int ItemID, bool OnlyGeometry)
        {
            //CHECK OK.
            LastError = NestErrors.ErrorNone;
            if (!_data._isInParts)
                LastError = NestErrors.ErrorContext;
            else if (ItemID <= 0 || _data._lstParts.FindIndex(x => x.onePart.ID == ItemID) < 0)
                LastError = NestErrors.ErrorUnexpected;

            if (LastError != NestErrors.ErrorNone)
                return LastError;

            _data._invalidateCompute = true;

            int sIndex = _data._lstParts.FindIndex(x => x.onePart.ID == ItemID);
            if (OnlyGeometry)
                _data._lstParts[sIndex].RemoveGeometry();
            else
                _data._lstParts.RemoveAt(sIndex);
            return NestErrors.ErrorNone;
        }

        /// <summary>
        /// Replaces the attributes of an existing part with the same checks on N and Nmax as
        /// AddPart. Only onePart is re-initialized; the part's outline lists are not touched here.
        /// </summary>
        public NestErrors WritePart(NestPart Item)
        {
            //CHECK OK.
            LastError = NestErrors.ErrorNone;
            if (!_data._isInParts)
                LastError = NestErrors.ErrorContext;
            else if (Item.ID <= 0 || _data._lstParts.FindIndex(x => x.onePart.ID == Item.ID) < 0)
                LastError = NestErrors.ErrorUnexpected;
            else if (Item.N > 999 || (Item.N > 0 && Item.Nmax > 999))
                LastError = NestErrors.ErrorPartsTomany;

            if (LastError != NestErrors.ErrorNone)
                return LastError;

            _data._invalidateCompute = true;

            int sIndex = _data._lstParts.FindIndex(x => x.onePart.ID == Item.ID);
            _data._lstParts[sIndex].onePart.Initialize(Item);
            return NestErrors.ErrorNone;
        }

        /// <summary>
        /// Both outputs are reset before any check, so a failed call returns empty values. Reading
        /// needs no open section, but it fails during a compute or while an outline is being built.
        /// </summary>
        public NestErrors ReadPart(int ItemID, ref NestPart Item, ref NestSize ItemSize)
        {
            //CHECK OK.
            Item.Initialize();
            ItemSize.Initialize();
            LastError = NestErrors.ErrorNone;
            if (_data._isInCompute)
                LastError = NestErrors.ErrorBusy;
            else if (_data._isInGeometry)
                LastError = NestErrors.ErrorContext;
            else if (ItemID <= 0 || _data._lstParts.FindIndex(x => x.onePart.ID == ItemID) < 0)
                LastError = NestErrors.ErrorUnexpected;

            if (LastError != NestErrors.ErrorNone)
                return LastError;

            int sIndex = _data._lstParts.FindIndex(x => x.onePart.ID == ItemID);
            Item.Initialize(_data._lstParts[sIndex].onePart);
            // ComputeRect refreshes rctPoints before its bounds are copied, so the size always
            // reflects the current outline.
            _data._lstParts[sIndex].ComputeRect();

            // LX and LY give the lower corner; UX and UY give the upper corner, returned as HX and
            // HY.
            ItemSize.LX = _data._lstParts[sIndex].rctPoints.LX;
            ItemSize.LY = _data._lstParts[sIndex].rctPoints.LY;
            ItemSize.HX = _data._lstParts[sIndex].rctPoints.UX;
            ItemSize.HY = _data._lstParts[sIndex].rctPoints.UY;
            return NestErrors.ErrorNone;
        }

        /// <summary>
        /// Same as ReadPart but addresses the part by its position 0 to CountPart - 1 in the list
        /// instead of by ID.
        /// </summary>
        public NestErrors ReadPartIndex(int Index, ref NestPart Item, ref NestSize ItemSize)
        {
            //CHECK OK.
            Item.Initialize();
            ItemSize.Initialize();
            LastError = NestErrors.ErrorNone;
            if (_data._isInCompute)
                LastError = NestErrors.ErrorBusy;
            else if (_data._isInGeometry)
                LastError = NestErrors.ErrorContext;
            else if (Index < 0 || Index >= _data._lstParts.Count)
                LastError = NestErrors.ErrorUnexpected;

            if (LastError != NestErrors.ErrorNone)
                return LastError;

            Item.Initialize(_data._lstParts[Index].onePart);
            _data._lstParts[Index].ComputeRect();

            ItemSize.LX = _data._lstParts[Index].rctPoints.LX;
            ItemSize.LY = _data._lstParts[Index].rctPoints.LY;
            ItemSize.HX = _data._lstParts[Index].rctPoints.UX;
            ItemSize.HY = _data._lstParts[Index].rctPoints.UY;
            return NestErrors.ErrorNone;
        }

        /// <summary>
        /// Starts a new outline at (X,Y) for the part or sheet with ItemID, in whichever section is
        /// open. IsIsle false starts the main profile and fails if the item already has one; IsIsle
        /// true adds one more island and may be repeated. An outline still open is ended first, and
        /// if EndGeometry reports a problem no new outline is started.
        /// </summary>
        public bool IniGeometry(int ItemID, bool IsIsle, double X, double Y)
        {
            //CHECK OK.
            LastError = NestErrors.ErrorNone;
            _data.ReadKey(false, true, false);

            if (!_data._isInParts && !_data._isInSheets)
                LastError = NestErrors.ErrorContext;
            else
            {
                if (ItemID <= 0)
                    LastError = NestErrors.ErrorUnexpected;
                else if (_data._isInParts && _data._lstParts.FindIndex(x => x.onePart.ID == ItemID) < 0)
                    LastError = NestErrors.ErrorUnexpected;
                else if (_data._isInSheets && _data._lstSheets.FindIndex(x => x.onePart.ID == ItemID) < 0)
                    LastError = NestErrors.ErrorUnexpected;
            }
            if (LastError != NestErrors.ErrorNone)
                return false;

            //End Point for open polyline ad point X,Y is last
            if (_data._isInGeometry && !EndGeometry())
                return false;

            // Parts are searched when the parts section is open and sheets otherwise; the index
            // stays in ClassData until EndGeometry resets it to -1.
            _data._indexInGeometry = _data._isInParts ? _data._lstParts.FindIndex(x => x.onePart.ID == ItemID) : _data._lstSheets.FindIndex(x => x.onePart.ID == ItemID);

            if (!IsIsle)
            {
                if (_data._isInParts && _data._lstParts[_data._indexInGeometry].IsMainProfile)
                    LastError = NestErrors.ErrorUnexpected;
                else if (_data._isInSheets && _data._lstSheets[_data._indexInGeometry].IsMainProfile)
                    LastError = NestErrors.ErrorUnexpected;
            }

            if (LastError != NestErrors.ErrorNone)
                return false;

			// Changing any outline makes a previous result stale.
			_data._invalidateCompute = true;
            _data._isInGeometry = true;
            _data._isIsleInGeometry = IsIsle;
            //start point of geometry is first
            AddToGeometry_Line(X, Y, true);
            return true;
        }

        /// <summary>
        /// Closes the outline being built and validates it. Sheets are checked here for degenerate
        /// outlines; parts rely on their own VerifyGeometry. The geometry state is cleared whether
        /// or not the checks pass.
        /// </summary>
        public bool EndGeometry()
        {
            if (!_data._isInGeometry)
                return false;
            int k = 0;
            LastError = NestErrors.ErrorNone;
            if (_data._isInParts)
            {
                k = _data._lstParts[_data._indexInGeometry].VerifyGeometry();
            }
            else
            {
                k = _data._lstSheets[_data._indexInGeometry].VerifyGeometry();
                if (_data._lstSheets[_data._indexInGeometry].points != null)
                {
                    // A sheet outline made of a single start point, or of a start point plus one
                    // straight segment, is rejected; a start point plus one arc is allowed. A
                    // sheet with no main profile must have at least one island.
                    if (_data._lstSheets[_data._indexInGeometry].points.Count == 1 ||
                        (_data._lstSheets[_data._indexInGeometry].points.Count == 2 && (_data._lstSheets[_data._indexInGeometry].points[1] is EntityPOINT)))
                        LastError = NestErrors.ErrorInGeometry;
                }
                else if (_data._lstSheets[_data._indexInGeometry].children == null ||
                     _data._lstSheets[_data._indexInGeometry].children.Count == 0)
                    LastError = NestErrors.ErrorInGeometry;
                if (LastError == NestErrors.ErrorNone && _data._lstSheets[_data._indexInGeometry].children != null)
                {
                    k = 0;
                    // Every island of the sheet gets the same check, stopping at the first one
                    // that fails.
                    while (k < _data._lstSheets[_data._indexInGeometry].children.Count && LastError == NestErrors.ErrorNone)
                    {
                        if (_data._lstSheets[_data._indexInGeometry].children[k].Count == 1 ||
                            (_data._lstSheets[_data._indexInGeometry].children[k].Count == 2 && (_data._lstSheets[_data._indexInGeometry].children[k][1] is EntityPOINT)))
                            LastError = NestErrors.ErrorInGeometry;
                        k++;
                    }
                }
            }

            // The outline is closed in every case, so a failed check cannot leave later calls
            // appending to it.
            _data._isInGeometry = false;
            _data._indexInGeometry = -1;
            _data._isIsleInGeometry = false;
            return LastError == NestErrors.ErrorNone;
        }

        /// <summary>
        /// Adds a straight segment from the last point to (Xend,Yend). A segment shorter than
        /// MinResolution in both axes is refused: with MinResolution 0.1 and a last point (10,10),
        /// an end of (10.05,10.08) gives ErrorInGeometry.
        /// </summary>
        public NestErrors AddToGeometry_Line(double Xend, double Yend)
        {
            //CHECK OK.
            LastError = NestErrors.ErrorNone;
            if (!_data._isInGeometry)
                LastError = NestErrors.ErrorContext;
            else if (Math.Abs(Xend - _data._Xlast) <= _data.MinResolution && Math.Abs(Yend - _data._Ylast) <= _data.MinResolution)
                LastError = NestErrors.ErrorInGeometry;
            if (LastError != NestErrors.ErrorNone)
                return LastError;

            LastError = AddToGeometry_Line(Xend, Yend, false);
            return LastError;
        }
        /// <summary>
        /// Appends (Xend,Yend) as an EntityPOINT to the outline being built, with no checks. With
        /// IniGeo true it first creates the target: for a main profile the point list is replaced
        /// by a new one and its cutter value set, and for an island the children list is created on
        /// first use and a new empty island appended.
        /// </summary>
        private NestErrors AddToGeometry_Line(double Xend, double Yend, bool IniGeo, double cutterDiameter = 0.0)
        {
            //NO CHECK
            int ind = 0;
            if (_data._isInParts)
            {
                if (!_data._isIsleInGeometry)
                {
                    if (IniGeo)
                    {
                        _data._lstParts[_data._indexInGeometry].pointsCutter = cutterDiameter;
                        _data._lstParts[_data._indexInGeometry].points = new List<Entity>();
                    }
                    if (_data._lstParts[_data._indexInGeometry].points == null)
                        return NestErrors.ErrorUnexpected;
                    _data._lstParts[_data._indexInGeometry].points.Add(new EntityPOINT(Xend, Yend));
                }
                else
                {
                    if (IniGeo)
                    {
                        if (_data._lstParts[_data._indexInGeometry].NumChildren == 0)
                        {
                            _data._lstParts[_data._indexInGeometry].isleCutter = cutterDiameter;
                            _data._lstParts[_data._indexInGeometry].children = new List<List<Entity>>();
                        }
                        _data._lstParts[_data._indexInGeometry].children.Add(new List<Entity>());
                    }
                    if (_data._lstParts[_data._indexInGeometry].NumChildren == 0)
                        return NestErrors.ErrorUnexpected;
                    // Points always go to the last island list, which is the one opened by the
                    // latest IniGeometry call.
                    ind = _data._lstParts[_data._indexInGeometry].children.Count - 1;
                    _data._lstParts[_data._indexInGeometry].children[ind].Add(new EntityPOINT(Xend, Yend));
                }
            }
            else
            {
                if (!_data._isIsleInGeometry)
                {
                    if (IniGeo)
                    {
                        _data._lstSheets[_data._indexInGeometry].points = new List<Entity>();
                        _data._lstSheets[_data._indexInGeometry].pointsCutter = cutterDiameter;
                    }
                    if (_data._lstSheets[_data._indexInGeometry].points == null)
                        return NestErrors.ErrorUnexpected;
                    _data._lstSheets[_data._indexInGeometry].points.Add(new EntityPOINT(Xend, Yend));
                }
                else
                {
                    if (IniGeo)
                    {
                        if (_data._lstSheets[_data._indexInGeometry].NumChildren == 0)
                        {
                            _data._lstSheets[_data._indexInGeometry].isleCutter = cutterDiameter;
                            _data._lstSheets[_data._indexInGeometry].children = new List<List<Entity>>();
                        }
                        _data._lstSheets[_data._indexInGeometry].children.Add(new List<Entity>());
                    }
                    if (_data._lstSheets[_data._indexInGeometry].NumChildren == 0)
                        return NestErrors.ErrorUnexpected;
                    ind = _data._lstSheets[_data._indexInGeometry].children.Count - 1;
                    _data._lstSheets[_data._indexInGeometry].children[ind].Add(new EntityPOINT(Xend, Yend));
                }
            }
            // The last point is what the public line and arc methods measure zero length and
            // radius against.
            _data._Xlast = Xend;
            _data._Ylast = Yend;

            return NestErrors.ErrorNone;
        }

        /// <summary>
        /// Adds an arc from the last point to (Xend,Yend) around the given centre. When the end
        /// equals the last point it is a full circle and only its radius must exceed MinResolution.
        /// Otherwise both radii must exceed MinResolution and differ by at most MinResolution: last
        /// (10,0), end (0,10) and centre (0,0) pass, while an end of (0,10.3) differs by 0.3 and is
        /// refused.
        /// </summary>
        public NestErrors AddToGeometry_Arc(double Xend, double Yend, double Xcentre, double Ycentre, bool IsCCW)
        {
            //CHECK OK.
            LastError = NestErrors.ErrorNone;
            if (!_data._isInGeometry)
                LastError = NestErrors.ErrorContext;
            if (LastError != NestErrors.ErrorNone)
                return LastError;

            bool isFullCircle = Math.Abs(Xend - _data._Xlast) <= _data.MinResolution && Math.Abs(Yend - _data._Ylast) <= _data.MinResolution;
            double distanceEnd = CadGeo.GeoDistancePntToPnt(Xend, Yend, Xcentre, Ycentre);
            double distanceLast = CadGeo.GeoDistancePntToPnt(_data._Xlast, _data._Ylast, Xcentre, Ycentre);
            if (!isFullCircle)
            {
                if (Math.Abs(distanceEnd - distanceLast) > _data.MinResolution || distanceEnd <= _data.MinResolution || distanceLast <= _data.MinResolution)
                    LastError = NestErrors.ErrorInGeometry;
            }
            else
                if (distanceEnd <= _data.MinResolution)
                    LastError = NestErrors.ErrorInGeometry;
            if (LastError != NestErrors.ErrorNone)
                return LastError;

            int ind = 0;
            if (_data._isInParts)
            {
                if (!_data._isIsleInGeometry)
                {
                    if (_data._lstParts[_data._indexInGeometry].points == null)
                        LastError = NestErrors.ErrorUnexpected;
                    else
                        _data._lstParts[_data._indexInGeometry].points.Add(new EntityARC(Xend, Yend, Xcentre, Ycentre, IsCCW));
                }
                else
                {
                    if (_data._lstParts[_data._indexInGeometry].NumChildren == 0)
                        LastError = NestErrors.ErrorUnexpected;
                    else
                    {
                        ind = _data._lstParts[_data._indexInGeometry].children.Count - 1;
                        _data._lstParts[_data._indexInGeometry].children[ind].Add(new EntityARC(Xend, Yend, Xcentre, Ycentre, IsCCW));
                    }
                }
            }
            else
            {
                if (!_data._isIsleInGeometry)
                {
                    if (_data._lstSheets[_data._indexInGeometry].points == null)
                        LastError = NestErrors.ErrorUnexpected;
                    else
                        _data._lstSheets[_data._indexInGeometry].points.Add(new EntityARC(Xend, Yend, Xcentre, Ycentre, IsCCW));
                }
                else
                {
                    if (_data._lstSheets[_data._indexInGeometry].NumChildren == 0)
                        LastError = NestErrors.ErrorUnexpected;
                    else
                    {
                        ind = _data._lstSheets[_data._indexInGeometry].children.Count - 1;
                        _data._lstSheets[_data._indexInGeometry].children[ind].Add(new EntityARC(Xend, Yend, Xcentre, Ycentre, IsCCW));
                    }
                }
            }
            // The last point moves only when the arc was stored, so a refused arc leaves the
            // outline where it was.
            if (LastError == NestErrors.ErrorNone)
            {
                _data._Xlast = Xend;
                _data._Ylast = Yend;
            }
            return LastError;
        }

        /// <summary>
        /// Adds a full circle starting and ending at the last point, refused when that point is
        /// within MinResolution of the centre.
        /// </summary>
        public NestErrors AddToGeometry_Circle(double Xcentre, double Ycentre, bool IsCCW)
        {
            //CHECK OK.
            LastError = NestErrors.ErrorNone;
            if (!_data._isInGeometry)
                LastError = NestErrors.ErrorContext;
            if (LastError != NestErrors.ErrorNone)
                return LastError;

            if(CadGeo.GeoDistancePntToPnt(_data._Xlast, _data._Ylast, Xcentre, Ycentre) <= _data.MinResolution)
                LastError = NestErrors.ErrorInGeometry;
            if (LastError != NestErrors.ErrorNone)
                return LastError;

            // Passing the last point as both start and end makes AddToGeometry_Arc take its
            // full-circle branch.
            return AddToGeometry_Arc(_data._Xlast, _data._Ylast, Xcentre, Ycentre, IsCCW);
        }

        /// <summary>
        /// Adds one element described by a NestGeometry: type 1 is a line, 2 a clockwise arc and 3
        /// a counter-clockwise arc. Any other type, including 0 for a start point, gives
        /// ErrorUnexpected, since outlines are started by IniGeometry.
        /// </summary>
        public NestErrors AddToGeometry(NestGeometry Item)
        {
            //CHECK OK.
            LastError = NestErrors.ErrorNone;
            if (!_data._isInGeometry)
                LastError = NestErrors.ErrorContext;
            if (LastError != NestErrors.ErrorNone)
                return LastError;

            // Type 1 goes straight to the private line overload.
            if (Item.Type == 1)
                LastError = AddToGeometry_Line(Item.X, Item.Y, false);
            else if (Item.Type == 2 || Item.Type == 3)
                LastError = AddToGeometry_Arc(Item.X, Item.Y, Item.Xc, Item.Yc, Item.Type == 3);
            else
                LastError = NestErrors.ErrorUnexpected;
            return LastError;
        }

        /// <summary>
        /// Reads one element of one outline. Mode 0 reads parts and Mode 1 sheets, both by ItemID.
        /// IndexItem picks the outline, IndexElement the element within it, and reading past either
        /// end gives ErrorUnexpected, which callers use as their loop stop. When InternalCall was
        /// set, the read goes instead to the placed geometry (Mode 0 or above) or to the imported
        /// shape (Mode below 0).
        /// </summary>
        public NestErrors ReadGeometry(int Mode, int ItemID, int IndexItem, int IndexElement, ref NestGeometry Item)
        {
            //CHECK OK.
            Item.Initialize();
            // Reads and clears the flag at once, so it applies to this call only, whatever the
            // outcome.
            bool bInt = InternalCall;
            InternalCall = false;
            LastError = NestErrors.ErrorNone;
            if (_data._isInCompute)
                LastError = NestErrors.ErrorBusy;
            else if (!bInt && _data._isInGeometry)
                LastError = NestErrors.ErrorContext;
            else if ((!bInt && (ItemID <= 0 || Mode < 0 || Mode > 1)) ||
                     IndexItem < 0 || IndexElement < 0)
                LastError = NestErrors.ErrorUnexpected;
            else if (Mode == 0 && !bInt && _data._lstParts.FindIndex(x => x.onePart.ID == ItemID) < 0)
                LastError = NestErrors.ErrorUnexpected;
            else if (Mode == 1 && _data._lstSheets.FindIndex(x => x.onePart.ID == ItemID) < 0)
                LastError = NestErrors.ErrorUnexpected;
            else if (bInt && Mode >= 0 && _data._actPlaced_opti == null)
                LastError = NestErrors.ErrorUnexpected;
            else if (bInt && Mode < 0 && _data._importPart == null)
                LastError = NestErrors.ErrorUnexpected;

            if (LastError != NestErrors.ErrorNone)
                return LastError;

            // For internal reads this index is not used, since those read from _actPlaced_opti or
            // _importPart.
            int sIndex = Mode == 0 ? _data._lstParts.FindIndex(x => x.onePart.ID == ItemID)
                                    : _data._lstSheets.FindIndex(x => x.onePart.ID == ItemID);

            bool IsPoints = false;
            int currIndex = -1;
            List<Entity> currList = null;


            //READ FROM PLACEMENT
            if (bInt && Mode >= 0)
            {
                // The same addressing holds in all four branches. With a main profile, IndexItem 0
                // is that profile and IndexItem k is island k - 1; without one, IndexItem k is
                // island k directly. A part with a main profile and 2 islands answers IndexItem 0,
                // 1 and 2, and IndexItem 3 fails because its island index 2 is not below
                // NumChildren.
                if (!_data._actPlaced_opti.IsMainProfile && _data._actPlaced_opti.NumChildren == 0)
                    LastError = NestErrors.ErrorUnexpected;
                else
                {
                    //ZERO POINTS
                    if (IndexItem == 0 && _data._actPlaced_opti.IsMainProfile)
                        IsPoints = true;
                    else
                        //MAIN
                        currIndex = _data._actPlaced_opti.IsMainProfile ? IndexItem - 1 : IndexItem;
                    //PERIMETER GEO
                    if (IsPoints && IndexElement >= _data._actPlaced_opti.points.Count)
                        LastError = NestErrors.ErrorUnexpected;
                    else if (!IsPoints && currIndex >= _data._actPlaced_opti.NumChildren)
                        LastError = NestErrors.ErrorUnexpected;
                    else if (!IsPoints && IndexElement >= _data._actPlaced_opti.children[currIndex].Count)
                        LastError = NestErrors.ErrorUnexpected;

                    if (LastError != NestErrors.ErrorNone)
                        return LastError;

                    currList = IsPoints ? _data._actPlaced_opti.points : _data._actPlaced_opti.children[currIndex];
                }
            }
            //READ FROM IMPORT
            else if (bInt)
            {
                if (!_data._importPart.IsMainProfile && _data._importPart.NumChildren == 0)
                    LastError = NestErrors.ErrorUnexpected;
                else
                {
                    //ZERO POINT
                    if (IndexItem == 0 && _data._importPart.IsMainProfile)
                        IsPoints = true;
                    else
                        //MAIN
                        currIndex = _data._importPart.IsMainProfile ? IndexItem - 1 : IndexItem;
                    //PERIMETER GEO
                    if (IsPoints && IndexElement >= _data._importPart.points.Count)
                        LastError = NestErrors.ErrorUnexpected;
                    else if (!IsPoints && currIndex >= _data._importPart.NumChildren)
                        LastError = NestErrors.ErrorUnexpected;
                    else if (!IsPoints && IndexElement >= _data._importPart.children[currIndex].Count)
                        LastError = NestErrors.ErrorUnexpected;

                    if (LastError != NestErrors.ErrorNone)
                        return LastError;

                    currList = IsPoints ? _data._importPart.points : _data._importPart.children[currIndex];
                }
            }
            //READ FROM PARTS
            else if (Mode == 0)
            {
                if (!_data._lstParts[sIndex].IsMainProfile && _data._lstParts[sIndex].NumChildren == 0)
                    LastError = NestErrors.ErrorUnexpected;
                else
                {
                    //ZERO POINT
                    if (IndexItem == 0 && _data._lstParts[sIndex].IsMainProfile)
                        IsPoints = true;
                    else
                        //MAIN
                        currIndex = _data._lstParts[sIndex].IsMainProfile ? IndexItem - 1 : IndexItem;
                    //PERIMETER GEO
                    if (IsPoints && IndexElement >= _data._lstParts[sIndex].points.Count)
                        LastError = NestErrors.ErrorUnexpected;
                    else if (!IsPoints && currIndex >= _data._lstParts[sIndex].NumChildren)
                        LastError = NestErrors.ErrorUnexpected;
                    else if (!IsPoints && IndexElement >= _data._lstParts[sIndex].children[currIndex].Count)
                        LastError = NestErrors.ErrorUnexpected;

                    if (LastError != NestErrors.ErrorNone)
                        return LastError;

                    currList = IsPoints ? _data._lstParts[sIndex].points : _data._lstParts[sIndex].children[currIndex];
                }
            }
            //READ FROM SHEETS
            else
            {
                if (!_data._lstSheets[sIndex].IsMainProfile && _data._lstSheets[sIndex].NumChildren == 0)
                    LastError = NestErrors.ErrorUnexpected;
                else
                {
                    //ZERO POINT
                    if (IndexItem == 0 && _data._lstSheets[sIndex].IsMainProfile)
                        IsPoints = true;
                    else
                        //MAIN
                        currIndex = _data._lstSheets[sIndex].IsMainProfile ? IndexItem - 1 : IndexItem;
                    //PERIMETER GEO
                    if (IsPoints && IndexElement >= _data._lstSheets[sIndex].points.Count)
                        LastError = NestErrors.ErrorUnexpected;
                    else if (!IsPoints && currIndex >= _data._lstSheets[sIndex].NumChildren)
                        LastError = NestErrors.ErrorUnexpected;
                    else if (!IsPoints && IndexElement >= _data._lstSheets[sIndex].children[currIndex].Count)
                        LastError = NestErrors.ErrorUnexpected;

                    if (LastError != NestErrors.ErrorNone)
                        return LastError;

                    currList = IsPoints ? _data._lstSheets[sIndex].points : _data._lstSheets[sIndex].children[currIndex];
                }
            }

            // Element 0 keeps the type Item.Initialize gave it and marks an outline start. Later
            // elements are type 1 lines unless the stored entity is an arc, reported as 3 for
            // counter-clockwise or 2 for clockwise together with its centre. Isle is set for every
            // element of an island.
            if (LastError == NestErrors.ErrorNone)
            {
                //Line Arc
                if (IndexElement > 0)
                    Item.Type = 1;
                if (!IsPoints)
                    Item.Isle = true; //ZERO IS PROFILE
                Item.X = currList[IndexElement].X;
                Item.Y = currList[IndexElement].Y;
                if (currList[IndexElement] is EntityARC)
                {
                    Item.Type = ((EntityARC)currList[IndexElement]).CCW ? 3 : 2;
                    Item.Xc = ((EntityARC)currList[IndexElement]).Xc;
                    Item.Yc = ((EntityARC)currList[IndexElement]).Yc;
                }
            }
            return LastError;
        }

        //Shape
        public string ShapeExtension
        {
            // The extension value comes from ClassData and is read only.
            get { return _data._importExtension; }
        }
        public NestErrors ReadShape(string pathOpen)
        {
            // The import is loaded by ClassData into _importPart, which ReadGeoInShape then reads.
            return _data.ReadShape(pathOpen);
        }
        /// <summary>
        /// Reads the imported shape through ReadGeometry with Mode -1, which together with
        /// InternalCall selects _importPart. LastError is saved and restored, so the read leaves
        /// the caller's last error unchanged. IndexItem 0 is the main profile when the import has
        /// one.
        /// </summary>
        public bool ReadGeoInShape(int IndexItem, int IndexElement, ref NestGeometry Item)
        {
            Item.Initialize();
            if (_data._importPart == null)
                return false;

            //Error
            NestErrors saveError = LastError;
            //Read
            InternalCall = true;
            NestErrors res = ReadGeometry(-1, 1, IndexItem, IndexElement, ref Item);
            LastError = saveError;
            return res == NestErrors.ErrorNone;
        }

        //Sheet list
        public bool IniSetSheet(bool Clear)
        {
            // Opens the sheets section, mirroring IniSetPart: it fails with ErrorBusy during a
            // compute or ErrorMemory when the list is missing, closes an open settings or parts
            // section, and with Clear empties the sheet list and marks the compute stale.
            if (IsTrace)
                Trace.WriteLine("#Nesting#IniSetSheet(" + Clear.ToString() + ") ->", "	");

            //CHECK OK.
            LastError = NestErrors.ErrorNone;
            if (_data._isInCompute)
                LastError = NestErrors.ErrorBusy;
            else
            {
                _data.ReadKey(false, true, false);
                if (_data._lstSheets == null)
                    LastError = NestErrors.ErrorMemory;
            }
            if (LastError != NestErrors.ErrorNone)
                return false;

            if (_data._isInSetting)
                EndSettings();
            else if (_data._isInParts)
                EndSetPart();

            if (Clear)
            {
                _data._invalidateCompute = true;
                _data._lstSheets.Clear();
            }
            else if (_data._isInSheets)
                EndSetSheet();

            // Reset because the EndSet calls above may have left ErrorPartsEmpty, ErrorSheetsEmpty
            // or ErrorContext in LastError.
            LastError = NestErrors.ErrorNone;
            _data._isInSheets = true;
            return true;
        }

        public bool EndSetSheet()
        {
            // Returns false when the sheets section is not open.
            if (!_data._isInSheets) //not ini
                return false;

            LastError = NestErrors.ErrorNone;
            // An open outline is ended first, and a failure there gives ErrorContext; an empty
            // sheet list gives ErrorSheetsEmpty. The flags are cleared either way.
            if (_data._isInGeometry && !EndGeometry()) //NO suspect in geometry
                LastError = NestErrors.ErrorContext;
            else if (_data._lstSheets == null || _data._lstSheets.Count == 0)
                LastError = NestErrors.ErrorSheetsEmpty;

            _data._isInGeometry = false;
            _data._isInSheets = false;
            return LastError == NestErrors.ErrorNone;
        }

        public int CountSheet
        {
            get { return _data._lstSheets.Count; }
        }
        /// <summary>
        /// Same as RemovePart for sheets: OnlyGeometry keeps the sheet entry and drops only its
        /// outlines.
        /// </summary>
        public NestErrors RemoveSheet(int ItemID, bool OnlyGeometry)
        {
            //CHECK OK.
            LastError = NestErrors.ErrorNone;
            if (!_data._isInSheets)
                LastError = NestErrors.ErrorContext;
            else if (ItemID <= 0 || _data._lstSheets.FindIndex(x => x.onePart.ID == ItemID) < 0)
                LastError = NestErrors.ErrorUnexpected;

            if (LastError != NestErrors.ErrorNone)
                return LastError;

            _data._invalidateCompute = true;

            int sIndex = _data._lstSheets.FindIndex(x => x.onePart.ID == ItemID);
            if (OnlyGeometry)
                _data._lstSheets[sIndex].RemoveGeometry();
            else
                _data._lstSheets.RemoveAt(sIndex);
            return NestErrors.ErrorNone;
        }
        /// <summary>
        /// Adds a sheet while the sheets section is open. At most 100 sheets are accepted, N above
        /// 100 is refused with ErrorSheetsTomany, and the ID must be positive and unused.
        /// </summary>
        public NestErrors AddSheet(NestSheet Item)
        {
            //CHECK OK.
            LastError = NestErrors.ErrorNone;
            if (!_data._isInSheets)
                LastError = NestErrors.ErrorContext;
            else if (_data._lstSheets.Count == 100)
                LastError = NestErrors.ErrorSheetsTomany;
            else if (Item.N > 100)
                LastError = NestErrors.ErrorSheetsTomany;
            else if (Item.ID <= 0 || _data._lstSheets.FindIndex(x => x.onePart.ID == Item.ID) >= 0)
                LastError = NestErrors.ErrorUnexpected;

            if (LastError != NestErrors.ErrorNone)
                return LastError;

            _data._invalidateCompute = true;

            _data._lstSheets.Add(new OneNestSheet(Item));
            return NestErrors.ErrorNone;
        }
        /// <summary>
        /// Replaces the attributes of an existing sheet, with the same N limit as AddSheet; its
        /// outlines stay as they are.
        /// </summary>
        public NestErrors WriteSheet(NestSheet Item)
        {
            //CHECK OK.
            LastError = NestErrors.ErrorNone;
            if (!_data._isInSheets)
                LastError = NestErrors.ErrorContext;
            else if (Item.ID <= 0 || _data._lstSheets.FindIndex(x => x.onePart.ID == Item.ID) < 0)
                LastError = NestErrors.ErrorUnexpected;
            else if (Item.N > 100)
                LastError = NestErrors.ErrorSheetsTomany;

            if (LastError != NestErrors.ErrorNone)
                return LastError;

            _data._invalidateCompute = true;

            int sIndex = _data._lstSheets.FindIndex(x => x.onePart.ID == Item.ID);
            _data._lstSheets[sIndex].onePart.Initialize(Item);
            return NestErrors.ErrorNone;
        }
        /// <summary>
        /// Same as ReadPart for sheets: outputs are reset first, and the size comes from a fresh
        /// ComputeRect.
        /// </summary>
        public NestErrors ReadSheet(int ItemID, ref NestSheet Item, ref NestSize ItemSize)
        {
            //CHECK OK.
            Item.Initialize();
            ItemSize.Initialize();
            LastError = NestErrors.ErrorNone;
            if (_data._isInCompute)
                LastError = NestErrors.ErrorBusy;
            else if (_data._isInGeometry)
                LastError = NestErrors.ErrorContext;
            else if (ItemID <= 0 || _data._lstSheets.FindIndex(x => x.onePart.ID == ItemID) < 0)
                LastError = NestErrors.ErrorUnexpected;

            if (LastError != NestErrors.ErrorNone)
                return LastError;

            int sIndex = _data._lstSheets.FindIndex(x => x.onePart.ID == ItemID);
            Item.Initialize(_data._lstSheets[sIndex].onePart);
            _data._lstSheets[sIndex].ComputeRect();

            ItemSize.LX = _data._lstSheets[sIndex].rctPoints.LX;
            ItemSize.LY = _data._lstSheets[sIndex].rctPoints.LY;
            ItemSize.HX = _data._lstSheets[sIndex].rctPoints.UX;
            ItemSize.HY = _data._lstSheets[sIndex].rctPoints.UY;
            return NestErrors.ErrorNone;
        }
        /// <summary>
        /// Same as ReadSheet but addresses the sheet by position 0 to CountSheet - 1.
        /// </summary>
        public NestErrors ReadSheetIndex(int Index, ref NestSheet Item, ref NestSize ItemSize)
        {
            //CHECK OK.
            Item.Initialize();
            ItemSize.Initialize();
            LastError = NestErrors.ErrorNone;
            if (_data._isInCompute)
                LastError = NestErrors.ErrorBusy;
            else if (_data._isInGeometry)
                LastError = NestErrors.ErrorContext;
            else if (Index < 0 || Index >= _data._lstSheets.Count)
                LastError = NestErrors.ErrorUnexpected;

            if (LastError != NestErrors.ErrorNone)
                return LastError;

            Item.Initialize(_data._lstSheets[Index].onePart);
            _data._lstSheets[Index].ComputeRect();

            ItemSize.LX = _data._lstSheets[Index].rctPoints.LX;
            ItemSize.LY = _data._lstSheets[Index].rctPoints.LY;
            ItemSize.HX = _data._lstSheets[Index].rctPoints.UX;
            ItemSize.HY = _data._lstSheets[Index].rctPoints.UY;
            return NestErrors.ErrorNone;
        }

        //NESTING
        public NestErrors Compute(int OptiSelect, bool OnlyTest, bool StepByStep)
        {
            // Runs the nesting. An open section is closed first and ErrorBusy is returned if a
            // compute is already running. SetJobCommon validates and prepares the job; with
            // OnlyTest the call stops there and LastError is left as it was. Otherwise the square
            // engine computes directly or the shape engine runs on a temporary project file, and
            // its result is loaded back from a temporary result file. Any failure clears the
            // solution.
            if (IsTrace)
                Trace.WriteLine("#Nesting#Compute(" + OptiSelect.ToString() + ", " + OnlyTest.ToString() + ") ->", "	");

            // The section flags exclude each other, so at most one of these closers runs.
            if (_data._isInSetting)
                EndSettings();
            else if (_data._isInParts)
                EndSetPart();
            else if (_data._isInSheets)
                EndSetSheet();
            else if (_data._isInCompute)
                return NestErrors.ErrorBusy;

            if (!OnlyTest) // Check Trace
                IsTrace = _data.IsPrinefenAmbient(true);

            //COMPUTE.
            //First SETTINGS
            int countTotalArea = 0;
            // The job is built from the current lists and settings. countTotalArea is filled by
            // this call.
            NestErrors res = _data.SetJobCommon(OptiSelect, OnlyTest, ref countTotalArea);
            if (!OnlyTest)
                LastError = res;
            if (res != NestErrors.ErrorNone || OnlyTest)
                return res;

            // From here until it is cleared, setters and most calls answer ErrorBusy or do
            // nothing, and OnProgres forwards engine progress.
            _data._isInCompute = true;
            _data.StepByStep = StepByStep;
            _data.RetryBest = true;
            TYPE_ERROR_NEST NestingError = TYPE_ERROR_NEST.ERR_NONE;
            // _modeCompute false selects the square engine, true the shape engine. The choice is
            // made by ClassData, not by a caller argument.
            if (!_data._modeCompute)
            {
                try
                {
                    NestingError = _data._square.Compute();
                }
                catch
                {
                    NestingError = TYPE_ERROR_NEST.ERR_UNEXPECTED;
                }
            }
            else
            {
                try
                {
                    // The shape engine writes its result to a fresh temporary file in the real
                    // temp directory; the loader reads it back below.
                    _data._tmpResult = RalneVo.ClassCommon.ClassUtily.GetTempFile("CLIPPER", _data.DirectoryTempReal);
                    _data._shape.StepByStep = _data.StepByStep;
                    _data._shape.RetryBest = _data.RetryBest;
                    NestingError = _data._shape.Start(_data._tmpProject, _data._tmpResult);
                }
                catch
                {
                    NestingError = TYPE_ERROR_NEST.ERR_UNEXPECTED;
                }
            }

            // _isNested is updated only on success; on failure ClearSolution below resets the
            // solution.
            if (NestingError == TYPE_ERROR_NEST.ERR_NONE)
                _data._isNested = !_data._modeCompute ? _data._square.IsNested : _data._shape.IsNested;

            // Cleared before the results are loaded, so the loaders run with compute marked as
            // finished.
            _data._isInCompute = false;

            //Load results
            if (!_data._modeCompute)
            {
                if (NestingError == TYPE_ERROR_NEST.ERR_NONE)
                    NestingError = _data.LoadJobSquare();
            }
            else
            {
                // The temporary project is deleted after every shape run, whether it succeeded or
                // not; the result file is kept only on success.
                RalneVo.ClassCommon.ClassUtily.EliminaFile(_data._tmpProject, false);
                _data._tmpProject = "";

                if (NestingError == TYPE_ERROR_NEST.ERR_NONE)
                    NestingError = _data.LoadJobShape(true, 0);
                if (NestingError != TYPE_ERROR_NEST.ERR_NONE)
                {
                    //Elimino di sicuro il file
                    RalneVo.ClassCommon.ClassUtily.EliminaFile(_data._tmpResult, false);
                    _data._tmpResult = "";
                }
            }
            // Any error, including one from loading, clears the solution, so a failed call never
            // leaves a partial result readable.
            if (NestingError != TYPE_ERROR_NEST.ERR_NONE)
                ClearSolution();
            LastError = ErrorConvertor(NestingError);
            return LastError;
        }

        public bool IsComputed
        {
            get
            {
                // True only after a successful compute and while no other compute runs.
                if (_data._isInCompute || !_data._isNested)
                    return false;
                else
                    return true;
            }
        }

        public int ModeCompute
        {
            get
            {
                // 1 when the shape engine ran, 0 for the square engine.
                return _data._modeCompute ? 1 : 0;
            }
        }

        public bool TimeOut
        {
            get
            {
                // Asks whichever engine ran whether it stopped on its time limit; false when there
                // is no result or a compute is running.
                if (_data._isInCompute || !_data._isNested)
                    return false;
                if (_data._modeCompute)
                    return _data._shape.TimeOut;
                else
                    return _data._square.TimeOut;
            }
        }

        public bool CanRetry // - > ACTUALLY, NEW RETRY FOR SHAPE ONLY.
        {
            get
            {
                // Retry needs a fresh shape result: it is refused during a compute, without a
                // solution, after the job changed, in square mode, and once 20 solutions exist.
                // Last, the engine is asked for a dry Retry with no file, and only a clean answer
                // allows it.
                if (_data._isInCompute || !_data._isNested)
                    return false;
                if (_data._invalidateCompute)
                    return false;
                if (!_data._modeCompute)
                    return false;
                if (_data.maxSolution == 20)
                    return false;
                //FIRST ZERO COMPUTE
                if (_data._shape.Retry("", true) != TYPE_ERROR_NEST.ERR_NONE)
                    return false;
                return true;
            }
        }

        public NestErrors RetryCompute(bool StepByStep, bool RetryBest)
        {
            if (IsTrace)
                Trace.WriteLine("#Nesting#RetryCompute(" + StepByStep.ToString() + ", " + RetryBest.ToString() + ") ->", "	");

            // The same conditions as CanRetry, so a refused retry returns ErrorUnexpected without
            // touching the current solutions.
            if (!CanRetry)
                return NestErrors.ErrorUnexpected;

            // The selected solution and the solution count are saved so the earlier state can be
            // reloaded if the retry fails.
            int oldSelect = _data.actSolution;//save solution selected
            int oldLen = _data.maxSolution;
            string oldFile = _data._tmpResult;

            _data.StepByStep = StepByStep;
            _data.RetryBest = RetryBest;
            _data._isInCompute = true;
            TYPE_ERROR_NEST NestingError = TYPE_ERROR_NEST.ERR_NONE;
            try
            {
                // The retry writes to a new temporary result file, which is kept on success and
                // deleted on failure.
                _data._tmpResult = RalneVo.ClassCommon.ClassUtily.GetTempFile("CLIPPER", _data.DirectoryTempReal);
                _data._shape.StepByStep = _data.StepByStep;
                _data._shape.RetryBest = _data.RetryBest;
                NestingError = _data._shape.Retry(_data._tmpResult, false);
            }
            catch
            {
                NestingError = TYPE_ERROR_NEST.ERR_UNEXPECTED;
            }
            finally
            {
                // The finally block ends the compute state and loads the result even when the
                // retry threw.
                _data._isInCompute = false;

                //LOAD Result
                if (NestingError == TYPE_ERROR_NEST.ERR_NONE)
                    NestingError = _data.LoadJobShape(true, 0);

                // On failure the new file is deleted, the old solution count restored, and the
                // solution selected before the retry reloaded.
                if (NestingError != TYPE_ERROR_NEST.ERR_NONE)
                {
                    //Elimino di sicuro il file
                    RalneVo.ClassCommon.ClassUtily.EliminaFile(_data._tmpResult, false);
                    _data._tmpResult = "";
                    _data.maxSolution = oldLen;
                    _data.LoadJobShape(false, oldSelect);
                }
            }
            _data._isInCompute = false;
            LastError = ErrorConvertor(NestingError);
            return LastError;
        }

        public NestErrors ClearSolution()
        {
            return _data.ClearSolution(false);
        }
        /// <summary>
        /// One-based number of the solution on display; 0 when there is no result.
        /// </summary>
        public int Solution
        {
            get
            {
                if (_data._isInCompute || !_data._isNested)
                    return 0;

                return _data.actSolution + 1;
            }
            set
            {
                if (_data._isInCompute || !_data._isNested)
                    return;
                // The setter does nothing during a compute, with one solution or none, for a value
                // outside 1 to OfSolution, or for the solution already shown.
                if (_data.maxSolution <= 1)
                    return;
                if (value < 1 || value > _data.maxSolution)
                    return;
                if (value == _data.actSolution + 1)
                    return;
                // Converts back to the zero-based index: with 3 solutions, setting 2 loads
                // solution index 1.
                _data.LoadJobShape(false, value - 1);
            }
        }
        public int OfSolution
        {
            get
            {
                if (_data._isInCompute || !_data._isNested)
                    return 0;

                return _data.maxSolution;
            }
        }

        public double Fitness
        {
            get
            {
                return (_data._isInCompute || !_data._isNested) ? 0.0 : _data.fitnessSolution;
            }
        }

        /// <summary>
        /// With ID_Sheet 0 or below it returns the total number of sheets used. Otherwise it sums
        /// N_sheet over the results on that sheet, so two results on sheet 4 with N_sheet 2 and 3
        /// give 5.
        /// </summary>
        public int ReadNumResult(int ID_Sheet)
        {
            if (_data._isInCompute || !_data._isNested)
                return 0;
            if (ID_Sheet <= 0)
                return _data.numSheetUsedSolution;
            if (_data._lstResults == null || _data._lstResults.Count == 0)
                return 0;
            int nret = 0;
            for (int i = 0; i < _data._lstResults.Count; i++)
            {
                if (_data._lstResults[i].ID_sheet == ID_Sheet)
                    nret += _data._lstResults[i].N_sheet;
            }
            return nret;
        }

        public int ReadNumPartInResult(int Index, int ID_Part)
        {
            // Forwards to ClassData unchanged; it has no busy or nested check of its own.
            return _data.ReadNumPartInResult(Index, ID_Part);
        }

        public bool ReadResult(int Index, ref int ID_Sheet, ref int Item_Sheet, ref double AreaPercent, ref int NumPlaces, ref int Repetition)
        {
            // Returns false once Index passes the last result; the save methods use this as their
            // loop stop.
            return _data.ReadResult(Index, ref ID_Sheet, ref Item_Sheet, ref AreaPercent, ref NumPlaces, ref Repetition);
        }

        public bool ReadPartInResult(int Index, int IndexPart, ref NestBox Item)
        {
            return _data.ReadPartInResult(Index, IndexPart, ref Item);
        }
        /// <summary>
        /// Takes only a slave index and forwards it to ClassData.
        /// </summary>
        public bool ReadAddedPartInResult(int IndexInPart, ref NestBox Item)
        {
            return _data.ReadAddedPartInResult(IndexInPart, ref Item);
        }

        /// <summary>
        /// Reads an element of the placed outline. The call with IndexItem 0 and IndexElement 0
        /// first runs AssignGeosInResult, so every outline walk must begin with that call. It then
        /// goes through ReadGeometry as an internal call, and LastError is saved and restored so
        /// the read leaves it unchanged.
        /// </summary>
        public bool ReadGeoInResult(int IndexItem, int IndexElement, ref NestGeometry Item)
        {
            bool bOk = true;

            //Assign Geo OPTI
            if (bOk && IndexItem == 0 && IndexElement == 0)
                bOk = _data.AssignGeosInResult();
            if (bOk && _data._actPlaced_opti == null)
                bOk = false;
            if (!bOk)
            {
                Item.Initialize();
                return false;
            }

            //Error
            NestErrors saveError = LastError;
            //Read
            InternalCall = true;
            NestErrors res = ReadGeometry(0, _data._actPlaced_opti.onePart.ID, IndexItem, IndexElement, ref Item);
            LastError = saveError;
            return res == NestErrors.ErrorNone;
        }

        //Project
        public NestErrors SaveProject(string PathName, bool bMode) // Mode 1-> All, 0-> Sheets/Parts
        {
            // Writes the job as XML: optionally a Settings block, then every sheet and every part
            // with their attributes and outlines. It is refused during a compute or while any
            // section is open; the open-section case also sets LastError. The outlines are read
            // back through ReadGeometry, which needs no outline being built, and that holds once
            // every section is closed.
            if (IsTrace)
                Trace.WriteLine("#Nesting#SaveProject(\"" + PathName + "\", " + bMode.ToString() + ") ->", "	");

            //CHECK OK.
            if (_data._isInCompute)
                return NestErrors.ErrorBusy;
            if (_data._isInSetting || _data._isInSheets || _data._isInParts)
                return LastError = NestErrors.ErrorContext;
            if (string.IsNullOrEmpty(PathName))
                return NestErrors.ErrorIOfile;

            NestErrors Error = NestErrors.ErrorNone;
            string s = "F7";
            int koi = 0, kor = 0, kor1;
            NestGeometry oGeo = new NestGeometry();
            System.Xml.XmlWriter stream = null;

            try
            {
                System.Xml.XmlWriterSettings settings = new System.Xml.XmlWriterSettings();
                settings.Indent = true;
                stream = System.Xml.XmlWriter.Create(PathName, settings);
                stream.WriteStartDocument();
                stream.WriteStartElement("Job");
                // Settings are written only when bMode is true, but LoadProject still expects a
                // Settings element to exist.
                if (bMode)
                {
                    stream.WriteStartElement("Settings");
                    stream.WriteElementString("enabled", "Y");
                    stream.WriteElementString("timeout", TimeNesting.ToString());
                    stream.WriteElementString("unitLen", Unit.ToString());
                    stream.WriteElementString("resolution", MinResolution.ToString(s));
                    stream.WriteElementString("maxScrap", SolutionMaxScrap.ToString("F2"));
                    stream.WriteElementString("expected", SolutionExpected.ToString("F2"));
                    stream.WriteElementString("overrunPoly", OverrunPolygon ? "Y" : "N");
                    stream.WriteElementString("overrunSheet", OverrunSheet ? "Y" : "N");
                    stream.WriteElementString("overrunMargin", OverrunSecurity.ToString(s));
                    stream.WriteElementString("extraFiller", ExtraFiller ? "Y" : "N");
                    stream.WriteElementString("useOrderPart", UseOrderPart ? "Y" : "N");
                    stream.WriteElementString("useOrderSheet", UseOrderSheet ? "Y" : "N");
                    stream.WriteElementString("matchType", MatchType ? "Y" : "N");
                    stream.WriteElementString("matchColor", MatchColor ? "Y" : "N");
                    stream.WriteElementString("cutterDiameter", CutterDiameter.ToString(s));
                    stream.WriteElementString("rctMinimize", RctMinimize ? "Y" : "N");
                    stream.WriteElementString("marginLeft", MarginLeft.ToString(s));
                    stream.WriteElementString("marginRight", MarginRight.ToString(s));
                    stream.WriteElementString("marginBottom", MarginBottom.ToString(s));
                    stream.WriteElementString("marginTop", MarginTop.ToString(s));
                    stream.WriteElementString("marginInner", MarginInner.ToString(s));
                    stream.WriteElementString("direction", Direction.ToString());
                    stream.WriteElementString("corner", Corner.ToString());
                    stream.WriteElementString("sortparts", PartSortMode.ToString());
                    stream.WriteElementString("stepAngle", StepAngle.ToString("F2"));
                    stream.WriteElementString("autoGrid", AutomaticGrid ? "Y" : "N");
                    stream.WriteElementString("partHole", PartInHole ? "Y" : "N");
                    stream.WriteElementString("partMulti", PartInHoleMulti ? "Y" : "N");
                    stream.WriteElementString("partBefore", PartInHoleBefore ? "Y" : "N");
                    stream.WriteElementString("autoCluster", AutomaticCluster ? "Y" : "N");
                    stream.WriteElementString("clusterExpected", ClustersExpected.ToString("F2"));
                    stream.WriteElementString("clusterAbsolute", ClustersAbsolute.ToString("F2"));
                    stream.WriteElementString("exploreConcave", ExploreConcave ? "Y" : "N");
                    stream.WriteElementString("concaveDimension", ConcaveDimension.ToString(s));
                    stream.WriteEndElement();
                }
                stream.WriteStartElement("Sheets");
                for (koi = 0; koi < _data._lstSheets.Count; koi++)
                {
                    stream.WriteStartElement("Item");
                    stream.WriteAttributeString("pId", _data._lstSheets[koi].onePart.ID.ToString());
                    stream.WriteAttributeString("pEnable", _data._lstSheets[koi].onePart.Enable ? "Y" : "N");
                    if (!string.IsNullOrEmpty(_data._lstSheets[koi].onePart.Label))
                        stream.WriteAttributeString("pLabel", _data._lstSheets[koi].onePart.Label);
                    stream.WriteAttributeString("pDimX", _data._lstSheets[koi].onePart.L.ToString(s));
                    stream.WriteAttributeString("pDimY", _data._lstSheets[koi].onePart.H.ToString(s));
                    stream.WriteAttributeString("pThick", _data._lstSheets[koi].onePart.S.ToString(s));
                    stream.WriteAttributeString("pNum", _data._lstSheets[koi].onePart.N.ToString());
                    // Optional attributes appear only when they differ from their defaults: fiber,
                    // order and grain above 0, and colour from 0 upward.
                    if (_data._lstSheets[koi].onePart.Fiber > 0)
                        stream.WriteAttributeString("pFiber", _data._lstSheets[koi].onePart.Fiber.ToString());
                    if (_data._lstSheets[koi].onePart.Colour >= 0)
                        stream.WriteAttributeString("pColor", _data._lstSheets[koi].onePart.Colour.ToString());
                    if (_data._lstSheets[koi].onePart.Order > 0)
                        stream.WriteAttributeString("pOrder", _data._lstSheets[koi].onePart.Order.ToString());
                    if (_data._lstSheets[koi].onePart.Grain > 0)
                        stream.WriteAttributeString("pGrain", _data._lstSheets[koi].onePart.Grain.ToString());

                    // An item with no main profile and no islands gets no Points element.
                    if (_data._lstSheets[koi].IsMainProfile || _data._lstSheets[koi].NumChildren > 0)
                    {
                        stream.WriteStartElement("Points");

                        kor = 0; kor1 = 0;
                        // The outer loop walks the outlines and the inner one their elements; each
                        // loop ends when ReadGeometry fails past the last index. kor1 is reset to
                        // 0 for each outline, and its start point is written with pType "N" plus
                        // pIsle when it is an island.
                        while (ReadGeometry(1, _data._lstSheets[koi].onePart.ID, kor, (kor1 = 0), ref oGeo) == NestErrors.ErrorNone)
                        {
                            stream.WriteStartElement("Point");
                            stream.WriteAttributeString("pType", "N");
                            if (oGeo.Isle)
                                stream.WriteAttributeString("pIsle", "Y");
                            stream.WriteAttributeString("pX", oGeo.X.ToString(s));
                            stream.WriteAttributeString("pY", oGeo.Y.ToString(s));
                            stream.WriteEndElement();

                            while (ReadGeometry(1, _data._lstSheets[koi].onePart.ID, kor, ++kor1, ref oGeo) == NestErrors.ErrorNone)
                            {
                                stream.WriteStartElement("Point");
                                stream.WriteAttributeString("pType", oGeo.Type.ToString());
                                stream.WriteAttributeString("pX", oGeo.X.ToString(s));
                                stream.WriteAttributeString("pY", oGeo.Y.ToString(s));
                                // Arc centres are written only for types 2 and 3.
                                if (oGeo.Type > 1)
                                {
                                    stream.WriteAttributeString("pXc", oGeo.Xc.ToString(s));
                                    stream.WriteAttributeString("pYc", oGeo.Yc.ToString(s));
                                }
                                stream.WriteEndElement();
                            }
                            kor++;
                        }
                        stream.WriteEndElement();
                    }

                    stream.WriteEndElement();
                }
                stream.WriteEndElement();

                // Parts follow the sheets in the document, with the same outline layout and a few
                // part-only attributes.
                stream.WriteStartElement("Parts");
                for (koi = 0; koi < _data._lstParts.Count; koi++)
                {
                    stream.WriteStartElement("Item");
                    stream.WriteAttributeString("pId", _data._lstParts[koi].onePart.ID.ToString());
                    stream.WriteAttributeString("pEnable", _data._lstParts[koi].onePart.Enable ? "Y" : "N");
                    if (!string.IsNullOrEmpty(_data._lstParts[koi].onePart.Label))
                        stream.WriteAttributeString("pLabel", _data._lstParts[koi].onePart.Label);
                    if (_data._lstParts[koi].onePart.ID_parent > 0)
                        stream.WriteAttributeString("pParent", _data._lstParts[koi].onePart.ID_parent.ToString());
                    stream.WriteAttributeString("pDimX", _data._lstParts[koi].onePart.L.ToString(s));
                    stream.WriteAttributeString("pDimY", _data._lstParts[koi].onePart.H.ToString(s));
                    stream.WriteAttributeString("pThick", _data._lstParts[koi].onePart.S.ToString(s));
                    stream.WriteAttributeString("pNum", _data._lstParts[koi].onePart.N.ToString());
                    if (_data._lstParts[koi].onePart.Nmax > 0)
                        stream.WriteAttributeString("pMax", _data._lstParts[koi].onePart.Nmax.ToString());
                    if (_data._lstParts[koi].onePart.Rotate > 0)
                        stream.WriteAttributeString("pRotate", _data._lstParts[koi].onePart.Rotate.ToString());
                    if (_data._lstParts[koi].onePart.Mirror > 0)
                        stream.WriteAttributeString("pMirror", _data._lstParts[koi].onePart.Mirror.ToString());
                    if (_data._lstParts[koi].onePart.Fiber > 0)
                        stream.WriteAttributeString("pFiber", _data._lstParts[koi].onePart.Fiber.ToString());
                    if (_data._lstParts[koi].onePart.Colour >= 0)
                        stream.WriteAttributeString("pColor", _data._lstParts[koi].onePart.Colour.ToString());
                    if (_data._lstParts[koi].onePart.Order > 0)
                        stream.WriteAttributeString("pOrder", _data._lstParts[koi].onePart.Order.ToString());
                    if (_data._lstParts[koi].onePart.Grain > 0)
                        stream.WriteAttributeString("pGrain", _data._lstParts[koi].onePart.Grain.ToString());

                    // The three flags are written only as "Y"; LoadProject falls back to the
                    // part's default when an attribute is absent.
                    if (_data._lstParts[koi].onePart.UseIsle)
                        stream.WriteAttributeString("pUseIsle", "Y");
                    if (_data._lstParts[koi].onePart.AutoPair)
                        stream.WriteAttributeString("pAutoPair", "Y");
                    if (_data._lstParts[koi].onePart.AutoGrid)
                        stream.WriteAttributeString("pAutoGrid", "Y");

                    if (_data._lstParts[koi].IsMainProfile || _data._lstParts[koi].NumChildren > 0)
                    {
                        stream.WriteStartElement("Points");

                        kor = 0; kor1 = 0;
                        while (ReadGeometry(0, _data._lstParts[koi].onePart.ID, kor, (kor1 = 0), ref oGeo) == NestErrors.ErrorNone)
                        {
                            stream.WriteStartElement("Point");
                            stream.WriteAttributeString("pType", "N");
                            if (oGeo.Isle)
                                stream.WriteAttributeString("pIsle", "Y");
                            stream.WriteAttributeString("pX", oGeo.X.ToString(s));
                            stream.WriteAttributeString("pY", oGeo.Y.ToString(s));
                            stream.WriteEndElement();

                            while (ReadGeometry(0, _data._lstParts[koi].onePart.ID, kor, ++kor1, ref oGeo) == NestErrors.ErrorNone)
                            {
                                stream.WriteStartElement("Point");
                                stream.WriteAttributeString("pType", oGeo.Type.ToString());
                                stream.WriteAttributeString("pX", oGeo.X.ToString(s));
                                stream.WriteAttributeString("pY", oGeo.Y.ToString(s));
                                if (oGeo.Type > 1)
                                {
                                    stream.WriteAttributeString("pXc", oGeo.Xc.ToString(s));
                                    stream.WriteAttributeString("pYc", oGeo.Yc.ToString(s));
                                }
                                stream.WriteEndElement();
                            }
                            kor++;
                        }
                        stream.WriteEndElement();
                    }

                    stream.WriteEndElement();
                }
                stream.WriteEndElement();

                stream.WriteEndElement();
                stream.WriteEndDocument();
                stream.Flush();
                stream.Close();
            }
            catch (Exception e)
            {
                // On failure the writer is closed, the partial file deleted and the exception
                // written to the trace when tracing is on.
                if (stream != null)
                    stream.Close();

                //Elimino di sicuro il file
                RalneVo.ClassCommon.ClassUtily.EliminaFile(PathName, false);
                Error = NestErrors.ErrorIOfile;
                if (IsTrace)
                    Trace.WriteLine("#Nesting#SaveProject # " + e.ToString() + " ->", "	");
            }

            return Error;
        }
        /// <summary>
        /// Replaces the job with the contents of an XML project. The file must hold Job with Parts,
        /// Sheets and Settings children, even when bMode is false and settings are skipped. Both
        /// lists are emptied first, then sections are read in document order through the public
        /// setters and Add methods, so their checks and limits apply. An unreadable or malformed
        /// file gives ErrorIOfile.
        /// </summary>
        public NestErrors LoadProject(string PathName, bool bMode) // Mode 1-> All, 0-> Sheets/Parts
        {
            if (IsTrace)
                Trace.WriteLine("#Nesting#LoadProject(\"" + PathName + "\", " + bMode.ToString() + ") ->", "	");

            //CHECK OK.
            if (_data._isInCompute)
                return NestErrors.ErrorBusy;
            if (_data._isInSetting || _data._isInSheets || _data._isInParts)
                LastError = NestErrors.ErrorContext;
            if (string.IsNullOrEmpty(PathName) || !File.Exists(PathName))
                return NestErrors.ErrorIOfile;

            System.Xml.XmlDocument docXml = new System.Xml.XmlDocument();
            // With no resolver, external entities and DTDs referenced by the file are not fetched.
            docXml.XmlResolver = null;
            FileStream fs = null;
            try
            {
                fs = new FileStream(PathName, FileMode.Open, FileAccess.Read, FileShare.Read);
                docXml.Load(fs);
            }
            catch (Exception e)
            {
                docXml.RemoveAll();
                docXml = null;
            }
            finally
            {
                if (fs != null)
                    fs.Close();
            }
            if (docXml == null)
                return NestErrors.ErrorIOfile;
            System.Xml.XmlNode nodeJob = docXml.SelectSingleNode("Job");
            if (nodeJob == null ||
                docXml.SelectSingleNode("Job/Parts") == null ||
                docXml.SelectSingleNode("Job/Sheets") == null ||
                docXml.SelectSingleNode("Job/Settings") == null)
            {
                docXml.RemoveAll();
                docXml = null;
                return NestErrors.ErrorIOfile;
            }

            NestErrors Error = NestErrors.ErrorNone;

            // Both lists are emptied before reading, so an item missing from the file is not left
            // over from the old job.
            IniSetPart(true);
            EndSetPart();
            IniSetSheet(true);
            EndSetSheet();

            try
            {
                System.Xml.XmlNode nodeSection, nodeItem;

                NestSheet oItems = new NestSheet();
                NestPart oItemp = new NestPart();
                NestGeometry oItemg = new NestGeometry();
                for (nodeSection = nodeJob.FirstChild; nodeSection != null; nodeSection = nodeSection.NextSibling)
                {
                    if (nodeSection.NodeType != System.Xml.XmlNodeType.Element)
                        continue;
                    if (nodeSection.Name == "Settings" && bMode)
                    {
                        // Opened without Clear and with AutoConv for unit 0, so current lengths
                        // are rescaled to unit 0 if needed. Each element then sets its property
                        // directly, unitLen without rescaling.
                        IniSettings(0, false, true);
                        for (nodeItem = nodeSection.FirstChild; nodeItem != null; nodeItem = nodeItem.NextSibling)
                        {
                            if (nodeItem.NodeType != System.Xml.XmlNodeType.Element)
                                continue;
                            // Empty elements and unknown names are skipped, leaving those settings
                            // at their current values.
                            if (string.IsNullOrEmpty(nodeItem.InnerText))
                                continue;
                            if (nodeItem.Name == "timeout")
                                TimeNesting = CadType.CastToInt(nodeItem.InnerText, 30);
                            else if (nodeItem.Name == "unitLen")
                                Unit = CadType.CastToInt(nodeItem.InnerText, 0);
                            else if (nodeItem.Name == "resolution")
                                MinResolution = CadType.CastToDbl(nodeItem.InnerText, 0.1);
                            else if (nodeItem.Name == "maxScrap")
                                SolutionMaxScrap = CadType.CastToDbl(nodeItem.InnerText);
                            else if (nodeItem.Name == "expected")
                                SolutionExpected = CadType.CastToDbl(nodeItem.InnerText);
                            else if (nodeItem.Name == "overrunPoly")
                                OverrunPolygon = CadType.CastToBool(nodeItem.InnerText);
                            else if (nodeItem.Name == "overrunSheet")
                                OverrunSheet = CadType.CastToBool(nodeItem.InnerText);
                            else if (nodeItem.Name == "overrunMargin")
                                OverrunSecurity = CadType.CastToDbl(nodeItem.InnerText);
                            else if (nodeItem.Name == "extraFiller")
                                ExtraFiller = CadType.CastToBool(nodeItem.InnerText);
                            else if (nodeItem.Name == "useOrderPart")
                                UseOrderPart = CadType.CastToBool(nodeItem.InnerText);
                            else if (nodeItem.Name == "useOrderSheet")
                                UseOrderSheet = CadType.CastToBool(nodeItem.InnerText);
                            else if (nodeItem.Name == "matchType")
                                MatchType = CadType.CastToBool(nodeItem.InnerText);
                            else if (nodeItem.Name == "matchColor")
                                MatchColor = CadType.CastToBool(nodeItem.InnerText);
                            else if (nodeItem.Name == "cutterDiameter")
                                CutterDiameter = CadType.CastToDbl(nodeItem.InnerText);
                            else if (nodeItem.Name == "rctMinimize")
                                RctMinimize = CadType.CastToBool(nodeItem.InnerText);
                            else if (nodeItem.Name == "marginLeft")
                                MarginLeft = CadType.CastToDbl(nodeItem.InnerText);
                            else if (nodeItem.Name == "marginRight")
                                MarginRight = CadType.CastToDbl(nodeItem.InnerText);
                            else if (nodeItem.Name == "marginBottom")
                                MarginBottom = CadType.CastToDbl(nodeItem.InnerText);
                            else if (nodeItem.Name == "marginTop")
                                MarginTop = CadType.CastToDbl(nodeItem.InnerText);
                            else if (nodeItem.Name == "marginInner")
                                MarginInner = CadType.CastToDbl(nodeItem.InnerText);
                            else if (nodeItem.Name == "direction")
                                Direction = (short)CadType.CastToInt(nodeItem.InnerText, 0);
                            else if (nodeItem.Name == "corner")
                                Corner = (short)CadType.CastToInt(nodeItem.InnerText, 0);
                            else if (nodeItem.Name == "sortparts")
                                PartSortMode = (short)CadType.CastToInt(nodeItem.InnerText, 0);
                            else if (nodeItem.Name == "stepAngle")
                                StepAngle = CadType.CastToDbl(nodeItem.InnerText);
                            else if (nodeItem.Name == "autoGrid")
                                AutomaticGrid = CadType.CastToBool(nodeItem.InnerText);
                            else if (nodeItem.Name == "partHole")
                                PartInHole = CadType.CastToBool(nodeItem.InnerText);
                            else if (nodeItem.Name == "partMulti")
                                PartInHoleMulti = CadType.CastToBool(nodeItem.InnerText);
                            else if (nodeItem.Name == "partBefore")
                                PartInHoleBefore = CadType.CastToBool(nodeItem.InnerText);
                            else if (nodeItem.Name == "autoCluster")
                                AutomaticCluster = CadType.CastToBool(nodeItem.InnerText);
                            else if (nodeItem.Name == "clusterExpected")
                                ClustersExpected = CadType.CastToDbl(nodeItem.InnerText, 50.0);
                            else if (nodeItem.Name == "clusterAbsolute")
                                ClustersAbsolute = CadType.CastToDbl(nodeItem.InnerText, 95.0);
                            else if (nodeItem.Name == "exploreConcave")
                                ExploreConcave = CadType.CastToBool(nodeItem.InnerText);
                            else if (nodeItem.Name == "concaveDimension")
                                ConcaveDimension = CadType.CastToDbl(nodeItem.InnerText);
                        }
                        EndSettings();
                    }
                    else if (nodeSection.Name == "Sheets" || nodeSection.Name == "Parts")
                    {
                        // Sheets and parts share one reader. Both structures are filled from the
                        // same attributes and only the one that matches the section is added.
                        bool isParts = nodeSection.Name == "Parts";
                        if (isParts)
                            IniSetPart(true);
                        else
                            IniSetSheet(true);

                        for (nodeItem = nodeSection.FirstChild; nodeItem != null; nodeItem = nodeItem.NextSibling)
                        {
                            if (nodeItem.NodeType != System.Xml.XmlNodeType.Element)
                                continue;
                            if (nodeItem.Attributes == null || nodeItem.Attributes.Count == 0 || nodeItem.Name != "Item")
                                continue;
                            // Items without a positive pId are skipped entirely.
                            oItems.ID = CadType.CastToInt(ClassUtily.LeggiAttributo(nodeItem, "pId"), 0);
                            if (oItems.ID <= 0)
                                continue;
                            // Both are initialized with the same pId, so oItemp's ID is valid for
                            // sheets too and is used below to start outlines in either section.
                            oItems.Initialize(oItems.ID);
                            oItemp.Initialize(oItems.ID);
                            oItemp.Enable = oItems.Enable
                                = CadType.CastToBool(ClassUtily.LeggiAttributo(nodeItem, "pEnable"), true);
                            oItemp.Label = oItems.Label = ClassUtily.LeggiAttributo(nodeItem, "pLabel");
                            oItemp.L = oItems.L
                                = CadType.CastToDbl(ClassUtily.LeggiAttributo(nodeItem, "pDimX"), 0.0);
                            oItemp.H = oItems.H
                                = CadType.CastToDbl(ClassUtily.LeggiAttributo(nodeItem, "pDimY"), 0.0);
                            oItemp.S = oItems.S
                                = CadType.CastToDbl(ClassUtily.LeggiAttributo(nodeItem, "pThick"), 0.0);
                            oItemp.N = oItems.N
                                = CadType.CastToInt(ClassUtily.LeggiAttributo(nodeItem, "pNum"), 0);
                            oItemp.Fiber = oItems.Fiber
                                = (short)CadType.CastToInt(ClassUtily.LeggiAttributo(nodeItem, "pFiber"), 0);
                            oItemp.Colour = oItems.Colour
                                = CadType.CastToInt(ClassUtily.LeggiAttributo(nodeItem, "pColor"), -1);
                            oItemp.Order = oItems.Order
                                = (short)CadType.CastToInt(ClassUtily.LeggiAttributo(nodeItem, "pOrder"), 0);
                            oItemp.Grain = oItems.Grain
                                = (short)CadType.CastToInt(ClassUtily.LeggiAttributo(nodeItem, "pGrain"), 0);
                            if (isParts)
                            {
                                oItemp.ID_parent = CadType.CastToInt(ClassUtily.LeggiAttributo(nodeItem, "pParent"), 0);
                                oItemp.Nmax = CadType.CastToInt(ClassUtily.LeggiAttributo(nodeItem, "pMax"), 0);
                                oItemp.Rotate = (short)CadType.CastToInt(ClassUtily.LeggiAttributo(nodeItem, "pRotate"), 0);
                                oItemp.Mirror = (short)CadType.CastToInt(ClassUtily.LeggiAttributo(nodeItem, "pMirror"), 0);
                                oItemp.UseIsle = CadType.CastToBool(ClassUtily.LeggiAttributo(nodeItem, "pUseIsle"), oItemp.UseIsle);
                                oItemp.AutoPair = CadType.CastToBool(ClassUtily.LeggiAttributo(nodeItem, "pAutoPair"), oItemp.AutoPair);
                                oItemp.AutoGrid = CadType.CastToBool(ClassUtily.LeggiAttributo(nodeItem, "pAutoGrid"), oItemp.AutoGrid);
                                Error = AddPart(oItemp);
                            }
                            else
                                Error = AddSheet(oItems);
                            // An item that AddPart or AddSheet refuses (duplicate ID, or too many
                            // items or pieces) is skipped together with its outlines.
                            if (Error != NestErrors.ErrorNone)
                                continue;

                            System.Xml.XmlNode nodePoints;
                            for (nodePoints = nodeItem.FirstChild; nodePoints != null; nodePoints = nodePoints.NextSibling)
                            {
                                if (nodePoints.NodeType != System.Xml.XmlNodeType.Element || nodePoints.Name != "Points")
                                    continue;
                                oItemg.Initialize();
                                // Counts the start points seen in this Points block. Only the
                                // first start uses its pIsle attribute, defaulting to false; every
                                // later start is forced to be an island. Starts at elements 1 and
                                // 6 therefore give the main profile first (when pIsle is absent)
                                // and then an island.
                                int isSkipElem = 0;
                                for (System.Xml.XmlNode nodePoint = nodePoints.FirstChild; nodePoint != null; nodePoint = nodePoint.NextSibling)
                                {
                                    if (nodePoint.NodeType != System.Xml.XmlNodeType.Element || nodePoint.Name != "Point")
                                        continue;
                                    oItemg.Type = CadType.CastToInt(ClassUtily.LeggiAttributo(nodePoint, "pType"), 0);
                                    // A point type outside 0 to 3 ends the reading of the whole
                                    // Points block, and the outline read so far is closed by
                                    // EndGeometry.
                                    if (oItemg.Type < 0 || oItemg.Type > 3)
                                        break;
                                    if (oItemg.Type == 0)
                                    {
                                        oItemg.Isle = (isSkipElem == 0) ? CadType.CastToBool(ClassUtily.LeggiAttributo(nodePoint, "pIsle"), false) : true;
                                        ++isSkipElem;
                                    }
                                    oItemg.X = CadType.CastToDbl(ClassUtily.LeggiAttributo(nodePoint, "pX"), 0.0);
                                    oItemg.Y = CadType.CastToDbl(ClassUtily.LeggiAttributo(nodePoint, "pY"), 0.0);
                                    oItemg.Xc = CadType.CastToDbl(ClassUtily.LeggiAttributo(nodePoint, "pXc"), 0.0);
                                    oItemg.Yc = CadType.CastToDbl(ClassUtily.LeggiAttributo(nodePoint, "pYc"), 0.0);

                                    // Type 0 starts an outline, type 1 adds a line, type 2 a
                                    // clockwise arc and type 3 a counter-clockwise arc. Their
                                    // return values are not checked, so a refused element is
                                    // simply missing from the outline.
                                    if (oItemg.Type == 0)
                                        IniGeometry(oItemp.ID, oItemg.Isle, oItemg.X, oItemg.Y);
                                    else if (oItemg.Type == 1)
                                        AddToGeometry_Line(oItemg.X, oItemg.Y);
                                    else
                                        AddToGeometry_Arc(oItemg.X, oItemg.Y, oItemg.Xc, oItemg.Yc, oItemg.Type == 2 ? false : true);
                                }
                                // Each Points block ends with its outline closed, so the next
                                // block or item starts clean.
                                EndGeometry();
                            }
                        }
                        // Closing the section sets LastError, for example ErrorPartsEmpty when no
                        // part was added, but not the value this method returns.
                        if (isParts)
                            EndSetPart();
                        else
                            EndSetSheet();
                    }
                }
            }
            catch
            {
                Error = NestErrors.ErrorIOfile;
            }
            // Apart from an exception, the value returned is the result of the last AddPart or
            // AddSheet, so one refused item earlier in the file is not reported here.
            return Error;
        }
    }
}
