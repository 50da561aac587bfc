/*
 * Declares the COM contract of a nesting engine that places part outlines onto sheets. Callers set
 * margins, cutter diameter, rotation step, time limits and placement options through properties.
 * They add parts, sheets and their geometry, then run Compute or RetryCompute and read placed
 * items and per-sheet results back through the Read methods. Projects and solutions can also be
 * loaded from and saved to files. Most operations report a NestErrors value, while the Ini/End
 * pairs and several Read methods return bool, and the Progres event lets the engine report while
 * it works.
 */
using System;
using System.Runtime.InteropServices;
namespace NordeLia
{
	/// <summary>
	/// InterfaceIsDual exposes members through both a vtable and IDispatch, so early-bound COM
	/// clients depend on the declared member order; reordering or inserting members shifts their
	/// slots.
	/// </summary>
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface INesting
	{
		bool AutomaticCluster
		{
			get;
			set;
		}
		bool AutomaticGrid
		{
			get;
			set;
		}
		bool CanRetry
		{
			get;
		}
		double ClustersExpected
		{
			get;
			set;
		}
		double ClustersAbsolute
		{
			get;
			set;
		}
		double ConcaveDimension
		{
			get;
			set;
		}
		short Corner
		{
			get;
			set;
		}
		int CountPart
		{
			get;
		}
		int CountSheet
		{
			get;
		}
		double CutterDiameter
		{
			get;
			set;
		}
		short Direction
		{
			get;
			set;
		}
		string DirectoryTemp
		{
			get;
			set;
		}
		bool ExploreConcave
		{
			get;
			set;
		}
		bool ExtraFiller
		{
			get;
			set;
		}
		double Fitness
		{
			get;
		}
		bool IsComputed
		{
			get;
		}
		bool IsShapeEnabled
		{
			get;
		}
		bool IsSquareEnabled
		{
			get;
		}
		NestErrors LastError
		{
			get;
		}
		double MarginBottom
		{
			get;
			set;
		}
		double MarginInner
		{
			get;
			set;
		}
		double MarginLeft
		{
			get;
			set;
		}
		/// <summary>
		/// MarginOuter has only a setter, so callers cannot read back through this interface the
		/// value they wrote.
		/// </summary>
		double MarginOuter
		{
			set;
		}
		double MarginRight
		{
			get;
			set;
		}
		double MarginTop
		{
			get;
			set;
		}
		bool MatchColor
		{
			get;
			set;
		}
		bool MatchType
		{
			get;
			set;
		}
		double MinResolution
		{
			get;
			set;
		}
		int ModeCompute
		{
			get;
		}
		int OfSolution
		{
			get;
		}
		bool OverrunPolygon
		{
			get;
			set;
		}
		double OverrunSecurity
		{
			get;
			set;
		}
		bool OverrunSheet
		{
			get;
			set;
		}
		bool PartInHole
		{
			get;
			set;
		}
		bool PartInHoleBefore
		{
			get;
			set;
		}
		bool PartInHoleMulti
		{
			get;
			set;
		}
		short PartSortMode
		{
			get;
			set;
		}
		bool RctMinimize
		{
			get;
			set;
		}
		string ShapeExtension
		{
			get;
		}
		int Solution
		{
			get;
			set;
		}
		double SolutionExpected
		{
			get;
			set;
		}
		double SolutionMaxScrap
		{
			get;
			set;
		}
		double StepAngle
		{
			get;
			set;
		}
		int TimeNesting
		{
			get;
			set;
		}
		bool TimeOut
		{
			get;
		}
		int Unit
		{
			get;
		}
		bool UseOrderPart
		{
			get;
			set;
		}
		bool UseOrderSheet
		{
			get;
			set;
		}
		string Version
		{
			get;
		}
		/// <summary>
		/// The delegate type is declared inside the Nesting class, and subscribers must match its
		/// signature.
		/// </summary>
		event Nesting.ProgresDelegate Progres;
		NestErrors AddPart(NestPart Item);
		NestErrors AddSheet(NestSheet Item);
		NestErrors AddToGeometry(NestGeometry Item);
		/// <summary>
		/// Arc, circle and line segments take only end or centre coordinates; none of these methods
		/// receives a start point.
		/// </summary>
		NestErrors AddToGeometry_Arc(double Xend, double Yend, double Xcentre, double Ycentre, bool IsCCW);
		NestErrors AddToGeometry_Circle(double Xcentre, double Ycentre, bool IsCCW);
		NestErrors AddToGeometry_Line(double Xend, double Yend);
		NestErrors ClearSolution();
		NestErrors Compute(int OptiSelect, bool OnlyTest, bool StepByStep);
		bool EndGeometry();
		bool EndSetPart();
		bool EndSetSheet();
		bool EndSettings();
		/// <summary>
		/// Turns a NestErrors code, such as one returned by another member, into text.
		/// </summary>
		string ErrorMessage(NestErrors Error);
		bool IniGeometry(int ItemID, bool IsIsle, double X, double Y);
		bool IniSetPart(bool Clear);
		bool IniSetSheet(bool Clear);
		bool IniSettings(int Unit, bool Clear, bool AutoConv);
		NestErrors LoadProject(string PathName, bool bMode);
		/// <summary>
		/// The Read methods hand data back through ref parameters, so C# callers must pass
		/// definitely assigned variables.
		/// </summary>
		bool ReadAddedPartInResult(int IndexInPart, ref NestBox Item);
		bool ReadGeoInResult(int IndexItem, int IndexElement, ref NestGeometry Item);
		bool ReadGeoInShape(int IndexItem, int IndexElement, ref NestGeometry Item);
		NestErrors ReadGeometry(int Mode, int ItemID, int IndexItem, int IndexElement, ref NestGeometry Item);
		int ReadNumPartInResult(int Index, int ID_Part);
		int ReadNumResult(int ID_Sheet);
		NestErrors ReadPart(int ItemID, ref NestPart Item, ref NestSize ItemSize);
		NestErrors ReadPartIndex(int Index, ref NestPart Item, ref NestSize ItemSize);
		bool ReadPartInResult(int Index, int IndexPart, ref NestBox Item);
		bool ReadResult(int Index, ref int ID_Sheet, ref int Item_Sheet, ref double AreaPercent, ref int NumPlaces, ref int Repetition);
		NestErrors ReadShape(string pathOpen);
		NestErrors ReadSheet(int ItemID, ref NestSheet Item, ref NestSize ItemSize);
		NestErrors ReadSheetIndex(int Index, ref NestSheet Item, ref NestSize ItemSize);
		NestErrors RemovePart(int ItemID, bool OnlyGeometry);
		NestErrors RemoveSheet(int ItemID, bool OnlyGeometry);
		NestErrors RetryCompute(bool StepByStep, bool RetryBest);
		NestErrors SaveProject(string PathName, bool bMode);
		NestErrors SaveSolution(string pathName);
		NestErrors WritePart(NestPart Item);
		NestErrors WriteSheet(NestSheet Item);
		NestErrors SaveSolutionDXF(string pathName, bool autoClose, string layerSheet);
	}
}
