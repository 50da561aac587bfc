/*
 * Turns the sheet and part fields of the main form into Sheet and Part objects and passes their
 * outlines to the nesting engine held in CommonSet.mNestingEOM. Each menu handler first calls a
 * TryAdd method, which leaves its out value null and returns false when the matching CanEnter
 * check fails, so nothing reaches the engine. For every geometry the handlers then call
 * IniGeometry with the first point, then one AddToGeometry_Arc or AddToGeometry_Line per remaining
 * item, then EndGeometry, in that order. The add handlers stop on any engine error, and the edit
 * handlers also accept ErrorInGeometry. A geometry that fails throws an Exception carrying
 * CommonSet's message for the error.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using NordeLia;

namespace CyraDor
{
    /// <summary>
    /// Class frmMain UI of NestingDEMO
    /// </summary>
    public partial class frmMain : Form
    {
        #region Nesting EOM
        /// <summary>
        /// When sheet is valid, try to get sheet data and add to NestingEOM
        /// </summary>
        /// <param name="sheet"> sheet to output </param>
        /// <returns> is success </returns>
        private bool TryAddSheetToNestingDLL(out Sheet sheet)
        {
            // The out value is null on every false return, so callers must test the result before
            // using it.
            sheet = null;
            // For a sheet the only gate is that the engine exists. Numeric fields that do not
            // parse become 0 and do not block the add.
            if (!CanEnterSheet())
            {
                return false;
            }

            // A fresh Sheet is filled from the form on each call, and nothing is kept between
            // clicks. GrainComType takes the combo box position as it is, so it is -1 when nothing
            // is selected.
            Sheet newSheet = new Sheet()
            {
                Geometries = new List<Geometry>(),
                IsFirst = chkFisrt.Checked,
                IsLast = chkLast.Checked,
                Material = FrmCommon.textToShort(txtMaterial.Text),
                Thickness = FrmCommon.textToShort(txtThickness.Text),
                GrainComType = (short)cmbGrainType.SelectedIndex,
                GrainValue = FrmCommon.textToShort(txtGrain.Text),
                GrainXGap = FrmCommon.textToShort(txtGrainXGap.Text),
                GrainYGap = FrmCommon.textToShort(txtGrainYGap.Text),
                Process = FrmCommon.textToShort(txtProcess.Text),
                ProcessPriority = FrmCommon.textToShort(txtPPriority.Text),
                TextureFeedDenied = UpFeedDnied.Checked,
                TextureRotateDenied = UpRotateDenied.Checked,

                IsReverse = chkReverse.Checked
            };

            newSheet.Geometries.ForEach(geometry =>
            {
                Geometry newGeometry = new Geometry()
                {
                    IsHole = geometry.IsHole,
                    Items = new List<GeometryItem>()
                };

                geometry.Items.ForEach(item =>
                {
                    GeometryItem geometryItem = new GeometryItem()
                    {
                        cX = item.cX,
                        cY = item.cY,
                        IsArc = item.IsArc,
                        IsCCW = item.IsCCW,
                        X = item.X,
                        Y = item.Y
                    };
                    newGeometry.Items.Add(geometryItem);
                });

                newSheet.Geometries.Add(newGeometry);
            });

            sheet = newSheet;
            return true;
        }

        /// <summary>
        /// When    part   is valid, try to get   part   data and add to
        /// NestingEOM
        /// </summary>
        /// <param name="part"> part to output </param>
        /// <returns> is success </returns>
        private bool TryAddPartToNestingDLL(out Part part)
        {
            // As for sheets, the out value stays null whenever false is returned.
            part = null;
            // CanEnterPart has already parsed the priority, quantity and over-material fields, so
            // the Convert calls below get text that parsed the same way.
            if (!CanEnterPart())
            {
                return false;
            }

            // IsHorMirrorOK and IsVerMirrorOK are the opposite of the deny check boxes.
            // IsRemainderArea is 0 when chkUseShap is checked and 1 when it is not. Quantity is
            // unsigned, so a negative count is rejected before this point.
            Part newPart = new Part()
            {
                Geometries = new List<Geometry>(),
                PartID = txtPartID.Text,
                APriority = Convert.ToInt32(txtAPriority.Text),
                IsAllowFeedRotation = txtRFAllowed.Checked,
                Quantity = Convert.ToUInt32(txtPieceHad.Text),
                MaxOverMaterialAllowed = Convert.ToInt32(txtOverMaterialAllowed.Text),
                IsDefaultRotOK = chkRotateAllow.Checked,
                IsHorMirrorOK = !MirrorHorDeny.Checked,
                IsVerMirrorOK = !MirrorVerDeny.Checked,
                IsRemainderArea = chkUseShap.Checked ? 0 : 1,
            };

            newPart.Geometries.ForEach(geometry =>
            {
                Geometry newGeometry = new Geometry()
                {
                    IsHole = geometry.IsHole,
                    Items = new List<GeometryItem>()
                };

                geometry.Items.ForEach(item =>
                {
                    GeometryItem geometryItem = new GeometryItem()
                    {
                        cX = item.cX,
                        cY = item.cY,
                        IsArc = item.IsArc,
                        IsCCW = item.IsCCW,
                        X = item.X,
                        Y = item.Y
                    };
                    newGeometry.Items.Add(geometryItem);
                });

                newPart.Geometries.Add(newGeometry);
            });

            part = newPart;
            return true;
        }

        /// <summary>
        /// The sheet fields can be sent once the engine exists; their numbers are read with
        /// FrmCommon.textToShort, which gives 0 for any text that is not a number.
        /// </summary>
        private bool CanEnterSheet()
        {
            return CommonSet.mNestingEOM != null;
        }

        /// <summary>
        /// The part fields can be sent once the engine exists and the priority, quantity and
        /// over-material fields hold whole numbers (the quantity not negative), as
        /// TryAddPartToNestingDLL converts them.
        /// </summary>
        private bool CanEnterPart()
        {
            // n receives both int results. Only the success flags matter, and the parsed values
            // are discarded.
            int n;
            uint q;
            // && stops at the first failure, so without an engine no field is parsed. Example:
            // priority "5", quantity "-1", over-material "0" fails at the quantity, because uint
            // cannot parse a negative number.
            return CommonSet.mNestingEOM != null && int.TryParse(txtAPriority.Text, out n)
                && uint.TryParse(txtPieceHad.Text, out q) && int.TryParse(txtOverMaterialAllowed.Text, out n);
        }
        #endregion

        #region btn Events
        /// <summary>
        /// Display help file
        /// </summary>
        private void btnHelp_Click(object sender, EventArgs e)
        {
            Help.ShowHelp(this, CommonSet.helpFilePath);
        }

        /// <summary>
        /// Exit application
        /// </summary>
        private void btnExit_Click(object sender, System.EventArgs e)
        {
            Application.Exit();
        }

        /// <summary>
        /// Add new sheet
        /// </summary>
        private void mnuAdd_Click(object sender, EventArgs e)
        {
            Sheet newSheet = null;
            // On false the click does nothing and shows no message.
            if (TryAddSheetToNestingDLL(out newSheet))
            {
                NestErrors nstError = NestErrors.ErrorNone;
                // The engine numbers geometries from 1, so index iSheet is passed as iSheet + 1.
                for (int iSheet = 0; iSheet < newSheet.Geometries.Count; iSheet++)
                {
                    Geometry geometry = newSheet.Geometries[iSheet];

                    int i = 1;
                    // Each geometry needs at least one item. Item 0 is the start point given to
                    // IniGeometry, and the segment loop starts at 1 so that point is not sent
                    // twice.
                    GeometryItem item1 = geometry.Items[0];
                    //set start coord
                    bool bOK = CommonSet.mNestingEOM.IniGeometry(iSheet + 1, geometry.IsHole, item1.X, item1.Y);
                    for (; i < geometry.Items.Count; ++i)
                    {
                        GeometryItem item = geometry.Items[i];
                        // IsArc and IsCCW are numeric flags, and only the value 1 counts as true.
                        // An arc item also passes its cX and cY, while a line item sends only its
                        // end point.
                        if (item.IsArc == 1)
                        {
                            nstError = CommonSet.mNestingEOM.AddToGeometry_Arc(item.X, item.Y,
                                    item.cX, item.cY, item.IsCCW == 1);
                        }
                        else
                        {
                            nstError = CommonSet.mNestingEOM.AddToGeometry_Line(item.X, item.Y);
                        }

                        if (nstError != NestErrors.ErrorNone)
                        {
                            // After the first failing segment the rest of the outline is not sent,
                            // but EndGeometry below still runs.
                            break;
                        }
                    }

                    // bOK combines the IniGeometry, segment and EndGeometry results. nstError from
                    // the segment loop also gives the message text.
                    bOK &= CommonSet.mNestingEOM.EndGeometry() && nstError == NestErrors.ErrorNone;
                    // The &= on bool does not short-circuit, so EndGeometry has already run even
                    // when IniGeometry returned false.
                    if (!bOK)
                    {
                        // The exception leaves the click handler, and geometries already sent stay
                        // with the engine. If the failure came from IniGeometry or EndGeometry,
                        // nstError may still be ErrorNone.
                        throw new Exception(CommonSet.GetErrorMessage(nstError));
                    }
                }

                // Shown only when every geometry passed. A throw above skips this message.
                MessageBox.Show("Add Sheet Successful.", "Info");
            }
        }

        /// <summary>
        /// Edit sheet
        /// </summary>
        private void mnuEdit_Click(object sender, EventArgs e)
        {
            Sheet newSheet = null;
            // The edit path builds the sheet the same way and makes the same engine calls as
            // mnuAdd_Click. Only the errors it accepts differ.
            if (TryAddSheetToNestingDLL(out newSheet))
            {
                NestErrors nstError = NestErrors.ErrorNone;
                for (int iSheet = 0; iSheet < newSheet.Geometries.Count; iSheet++)
                {
                    Geometry geometry = newSheet.Geometries[iSheet];

                    int i = 1;
                    GeometryItem item1 = geometry.Items[0];
                    //set start coord
                    bool bOK = CommonSet.mNestingEOM.IniGeometry(iSheet + 1, geometry.IsHole, item1.X, item1.Y);
                    for (; i < geometry.Items.Count; ++i)
                    {
                        GeometryItem item = geometry.Items[i];
                        if (item.IsArc == 1)
                        {
                            nstError = CommonSet.mNestingEOM.AddToGeometry_Arc(item.X, item.Y,
                                    item.cX, item.cY, item.IsCCW == 1);
                        }
                        else
                        {
                            nstError = CommonSet.mNestingEOM.AddToGeometry_Line(item.X, item.Y);
                        }

                        // Editing also accepts ErrorInGeometry, so a repeated coordinate does
                        // not stop the remaining items from being sent.
                        if (nstError != NestErrors.ErrorNone && nstError != NestErrors.ErrorInGeometry)
                        {
                            break;
                        }
                    }

                    // The final check also counts ErrorInGeometry as success, so such an edit ends
                    // with the success message. nstError holds only the last segment's result:
                    // ErrorInGeometry on item 2 followed by ErrorNone on item 3 ends as ErrorNone.
                    bOK &= CommonSet.mNestingEOM.EndGeometry() && (nstError == NestErrors.ErrorNone || nstError == NestErrors.ErrorInGeometry);
                    if (!bOK)
                    {
                        throw new Exception(CommonSet.GetErrorMessage(nstError));
                    }
                }

                MessageBox.Show("Edit Sheet Successful.", "Info");
            }
        }

        /// <summary>
        /// Add new part
        /// </summary>
        private void mnuAddNewPart_Click(object sender, EventArgs e)
        {
            Part newPart = null;
            // The engine calls for a part are the same IniGeometry, segment and EndGeometry
            // sequence as for a sheet. Only the fields read by TryAddPartToNestingDLL differ.
            if (TryAddPartToNestingDLL(out newPart))
            {
                NestErrors nstError = NestErrors.ErrorNone;
                for (int iPart = 0; iPart < newPart.Geometries.Count; iPart++)
                {
                    Geometry geometry = newPart.Geometries[iPart];

                    int i = 1;
                    GeometryItem item1 = geometry.Items[0];
                    //set start coord
                    bool bOK = CommonSet.mNestingEOM.IniGeometry(iPart + 1, geometry.IsHole, item1.X, item1.Y);
                    for (; i < geometry.Items.Count; ++i)
                    {
                        GeometryItem item = geometry.Items[i];
                        if (item.IsArc == 1)
                        {
                            nstError = CommonSet.mNestingEOM.AddToGeometry_Arc(item.X, item.Y,
                                    item.cX, item.cY, item.IsCCW == 1);
                        }
                        else
                        {
                            nstError = CommonSet.mNestingEOM.AddToGeometry_Line(item.X, item.Y);
                        }

                        // Adding a part stops on any error, including ErrorInGeometry.
                        if (nstError != NestErrors.ErrorNone)
                        {
                            break;
                        }
                    }

                    // As in mnuAdd_Click, EndGeometry runs even after a failed IniGeometry, and
                    // any error stored in nstError makes the geometry fail.
                    bOK &= CommonSet.mNestingEOM.EndGeometry() && nstError == NestErrors.ErrorNone;
                    if (!bOK)
                    {
                        throw new Exception(CommonSet.GetErrorMessage(nstError));
                    }
                }

                // Reached only when no geometry threw.
                MessageBox.Show("Add New Part Successful.", "Info");
            }
        }

        /// <summary>
        /// Edit part
        /// </summary>
        private void mnuEditPart_Click(object sender, EventArgs e)
        {
            Part newPart = null;
            // Same flow as mnuAddNewPart_Click, except that ErrorInGeometry is accepted as in
            // mnuEdit_Click.
            if (TryAddPartToNestingDLL(out newPart))
            {
                NestErrors nstError = NestErrors.ErrorNone;
                for (int iPart = 0; iPart < newPart.Geometries.Count; iPart++)
                {
                    Geometry geometry = newPart.Geometries[iPart];

                    int i = 1;
                    GeometryItem item1 = geometry.Items[0];
                    //set start coord
                    bool bOK = CommonSet.mNestingEOM.IniGeometry(iPart + 1, geometry.IsHole, item1.X, item1.Y);
                    for (; i < geometry.Items.Count; ++i)
                    {
                        GeometryItem item = geometry.Items[i];
                        if (item.IsArc == 1)
                        {
                            nstError = CommonSet.mNestingEOM.AddToGeometry_Arc(item.X, item.Y,
                                    item.cX, item.cY, item.IsCCW == 1);
                        }
                        else
                        {
                            nstError = CommonSet.mNestingEOM.AddToGeometry_Line(item.X, item.Y);
                        }

                        if (nstError != NestErrors.ErrorNone && nstError != NestErrors.ErrorInGeometry)
                        {
                            break;
                        }
                    }

                    // ErrorInGeometry counts as success here too, and only the last segment's
                    // result is tested.
                    bOK &= CommonSet.mNestingEOM.EndGeometry() && (nstError == NestErrors.ErrorNone || nstError == NestErrors.ErrorInGeometry);
                    if (!bOK)
                    {
                        throw new Exception(CommonSet.GetErrorMessage(nstError));
                    }
                }

                // Reached only when every geometry passed the check above.
                MessageBox.Show("Edit Part Successful.", "Info");
            }
        }
        #endregion
    }
}
