/*
 * Loads the sheet and part grids into the nesting engine held in CommonSet.mNestingEOM, runs a
 * compute or a retry, and shows the engine's current solution as a tree of placements with per-row
 * counts. Nesting sends sheets, then parts, each between an Ini and an End call, with their
 * contours passed through AddGeometry, then computes and calls ExtractResult. PrevSolution and
 * NextSolution move the engine's solution index and rebuild the tree, and NextSolution runs a
 * retry when it is already on the last solution. UpdateState rebuilds the title, enabled commands
 * and labels from the grids, the CommonSet flags and the engine state. ToPlaneXY maps engine
 * coordinates onto picNesting.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using System.Threading;

using NordeLia;
using CyraDor.Properties;

namespace CyraDor
{
	public partial class frmMain : Form
	{
		#region [Methods]

		/// <summary>
		/// Rebuilds treResults from the engine's current solution and writes usage counts into the
		/// grids. It returns false when there are no placements or when any exception is thrown,
		/// because the catch swallows the exception.
		/// </summary>
		private bool ExtractResult()
		{
			bool bResult = false;
			try
			{
				// The tree and both count columns are cleared first, so any sheet or part absent
				// from this solution shows 0.
				this.treResults.Nodes.Clear();
				for (int s = 0; s < this.dtbSheets.Rows.Count; s++)
				{
					this.dtbSheets.Rows[s].Cells["colNumStock"].Value = 0;
				}
				for (int p = 0; p < this.dtbParts.Rows.Count; p++)
				{
					this.dtbParts.Rows[p].Cells["colNumPiece"].Value = 0;
				}

				// The argument selects what is counted: 0 gives the number of placements looped
				// over here, a sheet ID gives the colNumStock value, and -1 gives the "Used
				// Sheets" figure.
				int nPlacements = CommonSet.mNestingEOM.ReadNumResult(0);
				// With no placements the method returns false, leaving an empty tree and zeroed
				// counts; lblInfo and lblSolution keep their old text.
				if (nPlacements <= 0) return bResult;

				for (int p = 0; p < nPlacements; p++)
				{
					Placement result = new Placement(p);
					List<int> nListNestedId = new List<int>();
					// A placement whose header cannot be read is skipped and gets no tree node.
					if (!CommonSet.mNestingEOM.ReadResult(p, ref result.ID_Sheet, ref result.Item_sheet, ref result.AreaPercent, ref result.NumPlaces, ref result.NumRepetition))
						continue;

					TreeNode tNode = new TreeNode(
						"Stock: " + result.ID_Sheet
						    + " (" + result.Item_sheet.ToString() + ")"
							+ "  Area = " + result.AreaPercent.ToString("N2")
							+ "%  Pieces = " + result.NumPlaces
							+ (result.NumRepetition > 1 ? "  Repetitions = " + result.NumRepetition : ""));
					tNode.Tag = result;

					NestSheet sheet = new NestSheet();
					NestSize size = new NestSize();
					// If the sheet cannot be read, the node already built for this placement is
					// dropped and never added to the tree.
					if (CommonSet.mNestingEOM.ReadSheet(result.ID_Sheet, ref sheet, ref size) != NestErrors.ErrorNone)
						continue;

					// Sheet IDs are the grid row index plus one, as assigned in Nesting, so
					// ID_Sheet - 1 maps back to the row. An ID outside the grid throws, and the
					// catch returns false.
					if (this.dtbSheets.RowCount > 0 && this.dtbSheets.Rows[result.ID_Sheet - 1] != null)
					{
						this.dtbSheets.Rows[result.ID_Sheet - 1].Cells["colNumStock"].Value = CommonSet.mNestingEOM.ReadNumResult(result.ID_Sheet);
					}

					// nLastId holds the previous box ID. It is used together with nListNestedId so
					// each part ID gets one summary child per placement, even when boxes of the
					// same part are read in sequence.
					int nLastId = 0;
					for (int r = 0; r < result.NumPlaces; r++)
					{
						int nRectNesting = 0;
						NestBox box = new NestBox();
						if (!CommonSet.mNestingEOM.ReadPartInResult(p, r, ref box)) continue;
						// Only the first box of each part ID in this placement adds a summary
						// child. Later boxes of the same ID, whether consecutive or not, are
						// skipped.
						if (nListNestedId.Contains(box.ID) || box.ID == nLastId) continue;

						if (this.dtbParts.RowCount > 0 && this.dtbParts.Rows[box.ID - 1] != null)
						{
							// The -1 first argument gives the value shown in colNumPiece, while
							// the call below with p gives the count shown in this placement's
							// node.
							nRectNesting = CommonSet.mNestingEOM.ReadNumPartInResult(-1, box.ID);
							this.dtbParts.Rows[box.ID - 1].Cells["colNumPiece"].Value = nRectNesting;
						}

						nRectNesting = CommonSet.mNestingEOM.ReadNumPartInResult(p, box.ID);

						// Duplicate children are kept out by the nListNestedId check above; this
						// test only decides when to build the node text.
						if (tNode.Nodes.Count == 0 || !tNode.Nodes.Contains(new TreeNode(
							  "Id: " + box.ID + " Nest: " + nRectNesting)))
						{
							TreeNode tPartNode = new TreeNode(
								"Id: " + box.ID + " Nest: " + nRectNesting);
							tPartNode.NodeFont = new Font(this.treResults.Font, FontStyle.Bold);
							// The colour comes from the same index that UpdateColors uses for row
							// ID - 1, so the tree text matches the part's pen colour.
							tPartNode.ForeColor = CommonSet.GetColor(box.ID - 1);
							tNode.Nodes.Add(tPartNode);
							nListNestedId.Add(box.ID);
						}

						nLastId = box.ID;
					}

					// When btnPlacePos is checked, every placed box is listed with its position
					// and angle between two "<-" marker nodes.
					if(btnPlacePos.Checked)
					{
						nLastId = 0;
						// idx numbers only the boxes that were read successfully, starting at 1.
						int idx = 1;
						tNode.Nodes.Add(@"<-");
						for (int r = 0; r < result.NumPlaces; r++)
						{
							NestBox box = new NestBox();
							if (!CommonSet.mNestingEOM.ReadPartInResult(p, r, ref box)) continue;
							TreeNode tChild = new TreeNode();
							// Text and Tag as treResults_AfterSelect reads them: "part", with "x:" and "y:" as
							// the third and fourth words.
							tChild.Text = idx++ + ": Id:" + box.ID + " x:" + box.X.ToString("N2") + " y:" + box.Y.ToString("N2") + " a:" + box.A.ToString("N2");
							tChild.Tag = "part";
							tNode.Nodes.Add(tChild);

							// One slave box is reused across reads; a read that fails adds no
							// child, but the numbering still follows s.
							if(box.CountSlave >  0)
							{
								NestBox slave = new NestBox();
								for (int s = 0; s < box.CountSlave; s++)
								{
									if (CommonSet.mNestingEOM.ReadAddedPartInResult(s, ref slave))
									{
										TreeNode child = new TreeNode((s + 1).ToString() + ":  [Id: " + slave.ID + "," + " " +
										   "x y a: (" + slave.X.ToString("N2") + "," + " " + slave.Y.ToString("N4") + "," + " " + slave.A.ToString("N2"));
										child.Tag = "NestPart";
										tChild.Nodes.Add(child);
									}
								}
							}
						}
						tNode.Nodes.Add(@"<-");
					}

					// A second argument of 0 gives the "Place:" figure for this placement.
					int TotalPlace = CommonSet.mNestingEOM.ReadNumPartInResult(p, 0);

					tNode.Nodes.Add("Place: " + TotalPlace).NodeFont = new Font(this.treResults.Font, FontStyle.Bold | FontStyle.Underline);
					tNode.Nodes.Add("Size: " + sheet.L.ToString("N2") + " x " + sheet.H.ToString("N2"));
					this.treResults.Nodes.Add(tNode);
				}

				// When bCommand is set, the tree selection and labels are left untouched. If every
				// placement was skipped, Nodes[0] throws and the catch returns false.
				if (!bCommand)
				{
					this.treResults.SelectedNode = this.treResults.Nodes[0];

					this.lblInfo.Text = "";
					// ModeCompute 0 is shown as "Pro" and any other value as "Full".
					this.lblInfo.Text += "Mode Search: " + (CommonSet.mNestingEOM.ModeCompute == 0 ? "Pro" : "Full");
					this.lblInfo.Text += "  Time: " + CommonSet.TotalTime.ToString("N2") + " sec. ";
					this.lblInfo.Text += " Used Sheets:  " + CommonSet.mNestingEOM.ReadNumResult(-1).ToString() + " ";
					this.lblInfo.Text += " Total Pieces Nested:  " + CommonSet.mNestingEOM.ReadNumPartInResult(-1, 0).ToString() + " ";
					this.lblInfo.Text += " Result: " + CommonSet.mNestingEOM.Fitness.ToString("N2") + "%";

					this.lblSolution.Text = @" Solution: " + CommonSet.mNestingEOM.Solution + @" / " + CommonSet.mNestingEOM.OfSolution;
				}
				bResult = true;
			}
			catch (Exception)
			{
				bResult = false;
			}
			return bResult;
		}

		/// <summary>
		/// Runs a full compute from the grids, or, when retry is true, asks the engine to retry on
		/// the data it already holds. mode is passed straight to Compute. Any error is reported in
		/// a message box.
		/// </summary>
		private void Nesting(short mode = -1, bool retry = false)
		{
			NestErrors nstError = NestErrors.ErrorNone;
			// bCompiled is set true again only when the compute result is accepted below.
			CommonSet.bCompiled = false;
			this.lblInfo.Text = string.Empty;
			this.Cursor = Cursors.WaitCursor;
			try
			{
				// Verifica se elementi del DLL sono gia' inizializzati
				if (CommonSet.mNestingEOM == null) return;
				if (this.dtbParts.RowCount == 0
					|| this.dtbSheets.RowCount == 0) return;

				if(!retry)
				{
					// Clearing bdataChanged here is what later lets NextSolution and UpdateState
					// offer a retry.
					CommonSet.bdataChanged = false;
					CompileRequest = false;
					UpdateState();

					// Non-numeric text makes Convert.ToInt32 throw; the catch then shows the
					// message and the compute does not run.
					CommonSet.mNestingEOM.TimeNesting = Convert.ToInt32(this.msiTimeNesting.Text);

					// Utilizzo del DllNest 
					// Set del vetore delle sagome da fustellare
					if (this.dtbSheets.IsCurrentCellInEditMode)
						this.dtbSheets.EndEdit();
					// The result of IniSetSheet seeds compile, so a refused start stops the run
					// once EndSetSheet has been called.
					bool compile = CommonSet.mNestingEOM.IniSetSheet(true);
					for (int rect = 0; rect < this.dtbSheets.RowCount; rect++)
					{
						// Each grid row's Tag carries the Sheet object. Its row index plus one
						// becomes the engine ID that ExtractResult maps back.
						Sheet iSheet = (Sheet)this.dtbSheets.Rows[rect].Tag;
						nstError = CommonSet.mNestingEOM.AddSheet(new NestSheet()
						{
							ID = rect + 1,
							Enable = iSheet.Enable == 1,
							L = iSheet.Width,
							H = iSheet.Height,
							S = iSheet.Depth,
							N = (int)iSheet.Quantity,
							Fiber = (short)iSheet.Material_ID,
							Grain = (short)iSheet.Grain,
							Order = (short)iSheet.Priority
						});
						// After a break, EndSetSheet is still called. A sheet the engine refuses
						// makes compile false, so the exception is raised and the run stops.
						compile &= nstError == NestErrors.ErrorNone;
						if (nstError != NestErrors.ErrorNone) break;
						// Contours are sent after AddSheet, under the same ID. A refused contour
						// clears compile but does not stop the loop.
						if (iSheet.Geometries != null)
							iSheet.Geometries.ForEach(p => compile &= AddGeometry(rect + 1, p));
					}
					compile &= CommonSet.mNestingEOM.EndSetSheet();
					// The message comes from nstError, which is still ErrorNone when the failure
					// came from a contour or from the Ini or End call.
					if (!compile)
						throw new Exception(CommonSet.GetErrorMessage(nstError));

					if (this.dtbParts.IsCurrentCellInEditMode)
						this.dtbParts.EndEdit();
					// Parts follow the same Ini, Add with contours, End sequence as sheets, and
					// reuse the same compile and nstError handling.
					compile = CommonSet.mNestingEOM.IniSetPart(true);
					for (int rect = 0; rect < this.dtbParts.RowCount; rect++)
					{
						Part iPart = (Part)this.dtbParts.Rows[rect].Tag;
						nstError = CommonSet.mNestingEOM.AddPart(new NestPart()
						{
							ID = rect + 1,
							Enable = iPart.Enable == 1,
							L = iPart.Width,
							H = iPart.Height,
							S = iPart.Depth,
							N = (int)iPart.Quantity,
							Nmax = (int)iPart.QuantityMax,
							Rotate = (short)iPart.Rotation,
							Mirror = (short)iPart.Specular,
							ID_parent = iPart.Parent,
							AutoPair = iPart.PlaceCluster == 1,
							AutoGrid = iPart.PlaceGrid == 1,
							UseIsle = iPart.PlaceInIsland == 1,
							Fiber = (short)iPart.Material_ID,
							Order = (short)iPart.Priority,
							Grain = (short)iPart.Grain
						});
						compile &= nstError == NestErrors.ErrorNone;
						if (nstError != NestErrors.ErrorNone) break;
						if (iPart.Geometries != null)
							iPart.Geometries.ForEach(p => compile &= AddGeometry(rect + 1, p));
					}
					compile &= CommonSet.mNestingEOM.EndSetPart();
					if (!compile)
						throw new Exception(CommonSet.GetErrorMessage(nstError));

					// Stores the engine's cutter diameter so that Settings can tell whether it
					// changed.
					this.diameter = CommonSet.mNestingEOM.CutterDiameter;
				}

				// Optimizza...
				Stopwatch watch = Stopwatch.StartNew();

				// The splash is shown and closed on the UI thread around a blocking engine call,
				// with a 500 ms pause before and after.
				CadSplashScreen.Progress = 0;
				CadSplashScreen.Show();
				Thread.Sleep(500);
				CadSplashScreen.Step = 1;
				if (retry)
				{
					CadSplashScreen.Status = "Trying to re-compute for a better solution";
					nstError = CommonSet.mNestingEOM.RetryCompute(this.smiStepBySTep.Checked, this.smiBest.Checked);
				}
				else
				{
					CadSplashScreen.Status = "Compute in progress ...";
					nstError = CommonSet.mNestingEOM.Compute(mode, false, this.smiStepBySTep.Checked);
				}
				CadSplashScreen.Progress = 100;
				Thread.Sleep(500);
				CadSplashScreen.Close();

				watch.Stop();
				// Elapsed time in seconds; for example, 2350 ms gives 2.35, which lblInfo shows as
				// "2.35 sec.".
				CommonSet.TotalTime = watch.ElapsedMilliseconds / 1000.0;

				// ErrorNoneSolution is still accepted when Best is checked, because the engine keeps
				// the best solution found so far.
				if (nstError == NestErrors.ErrorNone 
					|| (nstError == NestErrors.ErrorNoneSolution && this.smiBest.Checked))
				{
					this.ExtractResult();
					CommonSet.bCompiled = true;
				}
				else throw new Exception(CommonSet.GetErrorMessage(nstError));
			}
			catch (Exception ex)
			{
				// Closing the splash here covers failures that happen while it is open; TotalTime
				// is reset so no stale time remains.
				CadSplashScreen.Close();
				CommonSet.TotalTime = 0;
				MessageBox.Show(this, ex.Message);
			}
			// Reached after normal completion and after a caught error, but not after the early
			// returns above.
			this.UpdateState();
			this.Cursor = Cursors.Default;
		}

		/// <summary>
		/// Sends one contour of the part or sheet with this ID to the engine, inside IniSetPart or
		/// IniSetSheet: the first item is the start point, each later item a line or an arc ending
		/// at its point. Returns false when the engine refuses any step.
		/// </summary>
		private bool AddGeometry(int id, Geometry geometry)
		{
			// The first item opens the contour as a start point. An empty Items list throws here
			// and propagates to the caller.
			bool bOK = CommonSet.mNestingEOM.IniGeometry(id, geometry.IsHole, geometry.Items[0].X, geometry.Items[0].Y);
			for (int i = 1; bOK && i < geometry.Items.Count; i++)
			{
				GeometryItem item = geometry.Items[i];
				// IsArc == 1 sends an arc ending at X,Y with centre cX,cY, with direction taken
				// from IsCCW; any other value sends a straight line.
				bOK = (item.IsArc == 1
					? CommonSet.mNestingEOM.AddToGeometry_Arc(item.X, item.Y, item.cX, item.cY, item.IsCCW == 1)
					: CommonSet.mNestingEOM.AddToGeometry_Line(item.X, item.Y)) == NestErrors.ErrorNone;
			}
			// EndGeometry is evaluated before bOK, so the contour is always closed, even after a
			// refused step.
			return CommonSet.mNestingEOM.EndGeometry() && bOK;
		}

		private void PrevSolution()
		{
			if (CommonSet.mNestingEOM == null) return;
			this.ResetResult();
			int solution = CommonSet.mNestingEOM.Solution;
			// Steps back one solution but never below 1; for example, 3 becomes 2, while 1 stays
			// 1.
			solution -= CommonSet.mNestingEOM.Solution > 1 ? 1 : 0;
			CommonSet.mNestingEOM.Solution = solution;
			this.ExtractResult();
			CommonSet.bCompiled = true;
			this.UpdateState();
		}

		private void NextSolution()
		{
			if (CommonSet.mNestingEOM == null) return;
			this.ResetResult();
			// On the last solution, with retry allowed and the data unchanged since the last
			// compute, a retry compute runs. Otherwise the index advances, capped at OfSolution.
			if (CommonSet.mNestingEOM.Solution == CommonSet.mNestingEOM.OfSolution
				&& CommonSet.mNestingEOM.CanRetry
				&& !CommonSet.bdataChanged)
				Nesting(this.OptimizeMode, true);
			else
			{
				CommonSet.mNestingEOM.Solution += CommonSet.mNestingEOM.Solution < CommonSet.mNestingEOM.OfSolution ? 1 : 0;
				this.ExtractResult();
				CommonSet.bCompiled = true;
			}
			this.UpdateState();
		}

		private void Settings()
		{
			frmSettings dlg = new frmSettings();
			if (dlg.ShowDialog(this) == DialogResult.OK)
			{
				this.ChangedCfg = dlg.bChangedCfg;
				// |= keeps the flag set once any dialog has changed the diameter away from the
				// value stored by Nesting.
				this.bChangedToolDiameter |= !(CommonSet.mNestingEOM.CutterDiameter == this.diameter);
				this.UpdateState();
			}
		}

		private void UpdateState()
		{
			this.Text = "CYRADOR v" + CommonSet.AppDate;
			this.Text += (IntPtr.Size == 4) ? " [ Ver 32 BIT ]" : " [ Ver 64 BIT ]";
			if (!string.IsNullOrEmpty(CommonSet.sLastFilename))
			{
				FileInfo fileInfo = new FileInfo(CommonSet.sLastFilename);
				if (fileInfo.Exists)
					this.Text += " [ " + fileInfo.Name;
			}

			this.smiNew.Enabled = true;
			this.btnLoad.Enabled = this.smiLoad.Enabled = true;
			this.btnSaveStatus.Enabled = 
				this.smiSave.Enabled = this.SaveRequest;
			this.smiSaveAs.Enabled = (this.dtbParts.RowCount > 0 && this.dtbSheets.RowCount > 0);
			this.btnOptimize.Enabled = this.smiOptimize.Enabled = CommonSet.bLicenceValid && this.dtbParts.RowCount > 0 && this.dtbSheets.RowCount > 0;
			this.smiPrev.Enabled = CommonSet.bLicenceValid && CommonSet.mNestingEOM.Solution > 1;
			// These conditions mirror NextSolution: the command is enabled either to advance
			// within the solutions or to run a retry.
			this.smiNext.Enabled = (CommonSet.bLicenceValid && CommonSet.mNestingEOM.CanRetry && !CommonSet.bdataChanged)
				|| CommonSet.mNestingEOM.Solution < CommonSet.mNestingEOM.OfSolution;
			this.smiStepBySTep.Enabled = CommonSet.bLicenceValid;
			this.smiBest.Enabled = CommonSet.bLicenceValid;
			this.smiPro.Enabled = CommonSet.bLicenceValid;
			this.btnGrid.Enabled = this.smiGrid.Enabled = this.treResults.Nodes.Count > 0 && !this.CompileRequest;
			// Zoom-all is enabled only when the view is zoomed in or panned away from the origin.
			this.btnZoomAll.Enabled = this.treResults.Nodes.Count > 0 && (this.scale > 1 || (this.deltaX != 0 || this.deltaY != 0));
			this.btnPlacePos.Enabled = this.smiPlacePos.Enabled = 
				this.treResults.Nodes.Count > 0 && !CommonSet.bDemo && !this.CompileRequest;
			this.btnNumber.Enabled = this.smiNumber.Enabled = this.treResults.Nodes.Count > 0 && !this.CompileRequest;
			this.btnColors.Enabled = this.smiColor.Enabled = this.treResults.Nodes.Count > 0 && !this.CompileRequest;
			this.btnTool.Enabled = this.smiTool.Enabled = this.treResults.Nodes.Count > 0 && !this.CompileRequest;
			this.btnSettings.Enabled = this.smiSettings.Enabled = true;
			this.btnPreview.Enabled = (this.dtbParts.RowCount > 0 || this.dtbSheets.RowCount > 0) && !this.CompileRequest;

			this.smiOprimizeMode.Enabled = CommonSet.bLicenceValid;
			this.smiSaveSolution.Enabled = CommonSet.mNestingEOM.Solution > 0 && !CommonSet.bDemo;
			this.smiSaveDxfSolution.Enabled = CommonSet.mNestingEOM.Solution > 0 && !CommonSet.bDemo;

			// The grids are capped at 300 parts and 100 sheets through the add buttons.
			this.btnAddP.Enabled = this.dtbParts.RowCount < 300;
			this.btnRemoveP.Enabled = this.dtbParts.RowCount > 0 && this.dtbParts.SelectedRows != null;
			this.btnEditP.Enabled = this.dtbParts.RowCount > 0 && this.dtbParts.SelectedRows != null;
			this.btnClearP.Enabled = this.dtbParts.Rows.Count > 0;
			
			this.btnAddS.Enabled = this.dtbSheets.RowCount < 100;
			this.btnRemoveS.Enabled = this.dtbSheets.RowCount > 0 && this.dtbSheets.SelectedRows != null;
			this.btnEditS.Enabled = this.dtbSheets.RowCount > 0 && this.dtbSheets.SelectedRows != null;
			this.btnClearS.Enabled = this.dtbSheets.Rows.Count > 0;

			this.lblPartChanged.Visible = this.ChangedP;
			this.lblSheetChanged.Visible = this.ChangedS;
			this.btnSettings.Image = (ChangedCfg || this.bChangedToolDiameter) ? Resources.gear_changed : Resources.gear;

			if (this.dtbParts.RowCount == 0)
				this.btnUp.Enabled = this.btnDown.Enabled = false;
			if (this.dtbSheets.RowCount == 0)
				this.btnUpS.Enabled = this.btnDownS.Enabled = false;
			// An invalid licence keeps whatever status text is already shown.
			this.lblStatus.Text = CommonSet.bLicenceValid ? string.Empty : this.lblStatus.Text;
			this.lblUnit.Text = CommonSet.mNestingEOM.Unit == 0 ? "[mm]" : "[inch]";
			this.Refresh();
		}

		/// <summary>
		/// Scales the point in place by the current zoom factor.
		/// </summary>
		private void ApplyScale(ref PointF pnt)
		{
			pnt.X *= this.scale;
			pnt.Y *= this.scale;
		}

		private PointF ToPlaneXY(PointF point, bool bAbs = false)
		{
			return ToPlaneXY(point.X, point.Y, bAbs);
		}

		/// <summary>
		/// With bAbs false, the engine point is divided by aspectXY, scaled, shifted right by half
		/// of picOffset plus sizeRule, and flipped so that Y grows upward from the bottom margin.
		/// For example, with aspectXY 2, scale 1, picOffset 20, sizeRule 15, a Height of 500 and
		/// the point (100,40), the result is X = 50+10+15 = 75 and Y = 500-10-20 = 470.
		/// </summary>
		private PointF ToPlaneXY(double x, double y, bool bAbs = false)
		{
			PointF pnt = new PointF();
			if (!bAbs)
			{
				pnt.X = (float)x / (float)CommonSet.aspectXY;
				pnt.Y = (float)y / (float)CommonSet.aspectXY;

				this.ApplyScale(ref pnt);

				pnt.X += (float)(CommonSet.picOffset * 0.5 + CommonSet.sizeRule);
				pnt.Y = this.picNesting.Height - (float)(CommonSet.picOffset * 0.5) - pnt.Y;
			}
			else
			{
				// With bAbs true, the point is only divided, rounded and scaled, without offset or
				// flip, as suited to lengths. For example, 5 / 2 = 2.5 rounds away from zero to 3
				// before scaling.
				pnt.X = (float)Math.Round((x / CommonSet.aspectXY), MidpointRounding.AwayFromZero);
				pnt.Y = (float)Math.Round((y / CommonSet.aspectXY), MidpointRounding.AwayFromZero);

				this.ApplyScale(ref pnt);
			}
			return pnt;
		}

		/// <summary>
		/// Imports each file as a new part row: frmProfile reads the file, btnAddP_Click adds a
		/// row, and the imported contours replace that row's geometry.
		/// </summary>
		private void Import(string[] filenames)
		{
			if (filenames == null || filenames.Length == 0) return;
			try
			{
				this.Cursor = Cursors.WaitCursor;
				foreach (string filename in filenames)
				{
					frmProfile frm = new frmProfile();
					Part part = new Part();
					// The profile form starts from the geometries and size of a new default Part.
					frm.Geometries = part.Clone().Geometries;
					frm.ShapeSize = new SizeF((float)part.Width, (float)part.Height);
					if (frm.Import(filename, true))
					{
						this.btnAddP_Click(this, new EventArgs());

						part = (Part)this.dtbParts.CurrentRow.Tag;

						// Types is 1 when contours were imported and 0 otherwise; the list is
						// copied into the part.
						part.Types = (ushort)(frm.Geometries == null ? 0 : 1);
						part.Geometries = part.Types == 0 ? null : new List<Geometry>(frm.Geometries);
						// Bounds is reset to empty, so colWidth and colHeigth receive 0 here.
						part.Bounds = RectangleF.Empty;
						this.dtbParts.Rows[this.dtbParts.CurrentRow.Index].Tag = part;
						this.dtbParts.Rows[this.dtbParts.CurrentRow.Index].Cells["colGeos"].Value = part.Types == 1;
						this.dtbParts.Rows[this.dtbParts.CurrentRow.Index].Cells["colWidth"].Value = part.Bounds.Width;
						this.dtbParts.Rows[this.dtbParts.CurrentRow.Index].Cells["colHeigth"].Value = part.Bounds.Height;
						CommonSet.bdataChanged = true;
					}
					else
						MessageBox.Show("The file: " + filename + " not exist !");
				}
				this.UpdateState();
			}
			catch (Exception)
			{
				this.Cursor = Cursors.Default;
			}
			this.Cursor = Cursors.Default;
		}

		/// <summary>
		/// Gives each part row the pen colour for its index, the same index that ExtractResult uses
		/// through box ID - 1, and stores the part back into the row Tag.
		/// </summary>
		private void UpdateColors()
		{
			for (int r = 0; r < this.dtbParts.RowCount; r++)
			{
				Part part = (Part)this.dtbParts.Rows[r].Tag;
				part.PenColor = CommonSet.GetColor(r);
				this.dtbParts.Rows[r].Tag = part;
			}
		}
		#endregion [Methods]

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			// components holds the designer-created components. They are disposed only on the
			// managed path, while base.Dispose runs in both cases.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
