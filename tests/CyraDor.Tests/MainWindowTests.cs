using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CyraDor;
using NordeLia;
using Xunit;

// The program's jobs driven through the real frmMain and its dialogs, on the machine without a
// licence. Handlers are called as their controls call them; modal dialogs are answered from a timer.
public class MainWindowTests
{
    const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
    static readonly string Preset = Application.StartupPath + @"\evvirixing.net.pro";

    // The main window as Program.Main creates it, shown so that its Load handler runs.
    static frmMain Open()
    {
        var f = new frmMain();
        f.Show();
        Application.DoEvents();
        return f;
    }

    static T Get<T>(object o, string name)
    {
        var t = o.GetType();
        while (t.GetField(name, Any) == null)
            t = t.BaseType;
        return (T)t.GetField(name, Any).GetValue(o);
    }

    static object Call(object o, string handler, EventArgs e = null)
    {
        return o.GetType().GetMethod(handler, Any).Invoke(o, new object[] { o, e ?? EventArgs.Empty });
    }

    // CommonSet is internal to the program.
    static FieldInfo Common(string name)
    {
        return typeof(frmMain).Assembly.GetType("CyraDor.CommonSet").GetField(name, Any);
    }

    static Nesting Engine { get { return (Nesting)Common("mNestingEOM").GetValue(null); } }

    // Runs act on the next open form of type T (a modal dialog), from a timer of the UI thread.
    static void WhenShown<T>(Action<T> act) where T : Form
    {
        var t = new Timer { Interval = 200 };
        t.Tick += (s, e) =>
        {
            var d = Application.OpenForms.OfType<T>().FirstOrDefault(x => x.Visible && x.Modal);
            if (d == null) return;
            t.Stop();
            act(d);
        };
        t.Start();
    }

    // Answers a file dialog with a path through its file name box and its Open/Save button.
    static void Answer(FileDialog dlg, string path)
    {
        WhenShown<Form>(d =>
        {
            Get<Control>(dlg, "fileNameComboBox").Text = path;
            Get<Button>(dlg, "openSaveButton").PerformClick();
        });
    }

    // Types text into a cell through its editing control, as a user does, then leaves the cell.
    static void TypeAndLeave(DataGridView g, int column, int row, string text)
    {
        g.CurrentCell = g[column, row];
        g.BeginEdit(true);
        g.EditingControl.Text = text;
        g.CurrentCell = g[column - 1, row];
    }

    [Fact]
    public void MainWindowStartsWithGridsAndMenus()
    {
        using (var f = Open())
        {
            var parts = Get<DataGridView>(f, "dtbParts");
            var sheets = Get<DataGridView>(f, "dtbSheets");
            Assert.Equal(17, parts.ColumnCount);
            Assert.Equal(7, parts.Columns["colNumPiece"].Index);
            Assert.Equal(10, sheets.ColumnCount);
            Assert.Equal(6, sheets.Columns["colNumStock"].Index);
            Assert.Equal(new[] { "smiFile", "smiNesting", "smiOptions", "smiHelp" },
                f.MainMenuStrip.Items.OfType<ToolStripMenuItem>().Take(4).Select(i => i.Name));
            Assert.NotNull(Engine);
            f.Close();
        }
    }

    [Fact]
    public void StartShowsLicenceStateAndClosingSavesThePresetForTheNextStart()
    {
        File.Delete(Preset);
        using (var f = Open())
        {
            Assert.False((bool)Common("bLicenceValid").GetValue(null));
            Assert.Equal(Engine.ErrorMessage(NestErrors.ErrorLicense), Get<ToolStripStatusLabel>(f, "lblStatus").Text);
            Engine.IniSettings(0, false, false);
            Engine.CutterDiameter = 2.5;
            Engine.EndSettings();
            f.Close();
        }
        Assert.True(File.Exists(Preset));
        Common("mNestingEOM").SetValue(null, null);            // the next start builds a new engine
        using (var f = Open())
        {
            Assert.Equal(2.5, Engine.CutterDiameter);
            Assert.Equal(2.5, Get<double>(f, "diameter"));
            f.Close();
        }
        File.Delete(Preset);
    }

    [Fact]
    public void ProjectSaveAsNewOpenAndSave()
    {
        string file = Path.Combine(Path.GetTempPath(), "cyrador-project-test.pro");
        File.Delete(file);
        using (var f = Open())
        {
            var parts = Get<DataGridView>(f, "dtbParts");
            var sheets = Get<DataGridView>(f, "dtbSheets");
            Call(f, "btnAddS_Click");
            Call(f, "btnAddP_Click");
            WhenShown<frmProfile>(d => Call(d, "btnOK_Click"));   // the first part gets its outline
            Call(f, "btnEditP_Click");
            Call(f, "btnAddP_Click");
            parts[5, 1].Value = 3;
            parts[10, 1].Value = "90°";
            TypeAndLeave(parts, 5, 0, "1500");                   // quantities above the caps are held at them
            TypeAndLeave(sheets, 5, 0, "250");
            Answer(Get<FileDialog>(f, "dlgSave"), file);
            Call(f, "smiSaveAs_Click");
            Assert.True(File.Exists(file));

            Call(f, "smiNew_Click");
            Assert.Equal(0, parts.RowCount + sheets.RowCount);
            Answer(Get<FileDialog>(f, "dlgOpen"), file);
            Call(f, "btnLoad_Click");                            // the toolbar's Open runs the menu's
            Assert.Equal(2, parts.RowCount);
            Assert.Equal(1, sheets.RowCount);
            Assert.Equal(3u, Get<uint>(parts.Rows[1].Tag, "Quantity"));
            Assert.Equal((ushort)1, Get<ushort>(parts.Rows[1].Tag, "Rotation"));
            Assert.Equal((ushort)1, Get<ushort>(parts.Rows[0].Tag, "Types"));
            Assert.Single(Get<IList>(parts.Rows[0].Tag, "Geometries"));
            Assert.Equal(999u, Get<uint>(parts.Rows[0].Tag, "Quantity"));
            Assert.Equal(100u, Get<uint>(sheets.Rows[0].Tag, "Quantity"));

            parts[5, 0].Value = 6;
            Call(f, "btnSaveStatus_Click");                      // Save writes the opened file again
            Call(f, "smiNew_Click");
            Answer(Get<FileDialog>(f, "dlgOpen"), file);
            Call(f, "smiLoad_Click");
            Assert.Equal(6u, Get<uint>(parts.Rows[0].Tag, "Quantity"));

            // a file that cannot be written: the project stays the opened one
            Answer(Get<FileDialog>(f, "dlgSave"), "/proc/cyrador-project-test.pro");
            Call(f, "smiSaveAs_Click");
            Assert.Equal(file, Common("sLastFilename").GetValue(null));
            f.Close();
        }
        File.Delete(file);
    }

    [Fact]
    public void PartsGridJobs()
    {
        using (var f = Open())
        {
            var g = Get<DataGridView>(f, "dtbParts");
            Call(f, "btnAddP_Click");
            g[5, 0].Value = 3;
            g[10, 0].Value = "90°";
            g[11, 0].Value = "XY";
            g[9, 0].Value = "VERTICAL";
            g[13, 0].Value = true;
            g[8, 0].Value = 4;
            TypeAndLeave(g, 5, 0, "-2");                         // a quantity that is no count keeps the old one
            Assert.Equal(3, g[5, 0].Value);
            Call(f, "btnAddP_Click");
            var first = g.Rows[0].Tag;
            Assert.Equal(2, g.RowCount);
            Assert.Equal(3u, Get<uint>(first, "Quantity"));
            Assert.Equal(4u, Get<uint>(g.Rows[1].Tag, "Material_ID"));
            Assert.Equal((ushort)1, Get<ushort>(first, "Rotation"));
            Assert.Equal((ushort)3, Get<ushort>(first, "Specular"));
            Assert.Equal((ushort)1, Get<ushort>(first, "Grain"));
            Assert.Equal((ushort)1, Get<ushort>(first, "PlaceInIsland"));
            Assert.Equal(3u, Get<uint>(g.Rows[1].Tag, "Quantity"));   // a new row copies the current one

            // Fill a column from its header: the current row's value goes to every row.
            g.CurrentCell = g[5, 1];
            g[5, 1].Value = 8;
            Call(f, "dtbParts_ColumnHeaderMouseDoubleClick", new DataGridViewCellMouseEventArgs(5, -1, 0, 0, new MouseEventArgs(MouseButtons.Left, 2, 0, 0, 0)));
            Assert.Equal(8u, Get<uint>(first, "Quantity"));

            // Move the first part down, then up again.
            g.CurrentCell = g[2, 0];
            Call(f, "btnDown_Click");
            Assert.Same(first, g.Rows[1].Tag);
            Call(f, "btnUp_Click");
            Assert.Same(first, g.Rows[0].Tag);

            // Edit the shape: the profile editor's OK gives the part its outline.
            WhenShown<frmProfile>(d => Call(d, "btnOK_Click"));
            Call(f, "btnEditP_Click");
            Assert.Equal((ushort)1, Get<ushort>(first, "Types"));
            Assert.Equal(5, ((IList)Get<IList>(Get<IList>(first, "Geometries")[0], "Items")).Count);

            // Hover preview of a part with a shape, while the preview button is on: the preview
            // window opens, closes by itself, and the row is marked as previewed.
            Get<ToolStripButton>(f, "btnPreview").Checked = true;
            Call(f, "dtbParts_CellMouseEnter", new DataGridViewCellEventArgs(1, 0));
            Assert.Equal(0, Get<int>(f, "lastRowP"));

            Call(f, "btnRemoveP_Click");
            Assert.Equal(1, g.RowCount);
            Call(f, "btnClearP_Click");
            Assert.Equal(0, g.RowCount);
            f.Close();
        }
    }

    [Fact]
    public void SheetsGridJobs()
    {
        using (var f = Open())
        {
            var g = Get<DataGridView>(f, "dtbSheets");
            Call(f, "btnAddS_Click");
            g[3, 0].Value = 1500;
            g[8, 0].Value = "HORIZONTAL";
            g[7, 0].Value = 5;
            TypeAndLeave(g, 5, 0, "-1");
            Assert.Equal(10, g[5, 0].Value);
            Call(f, "btnAddS_Click");
            var first = g.Rows[0].Tag;
            Assert.Equal(1500.0, Get<double>(first, "Height"));
            Assert.Equal((ushort)2, Get<ushort>(first, "Grain"));
            Assert.Equal(1500.0, Get<double>(g.Rows[1].Tag, "Height"));
            Assert.Equal(5u, Get<uint>(g.Rows[1].Tag, "Material_ID"));

            g.CurrentCell = g[5, 1];
            g[5, 1].Value = 4;
            Call(f, "dtbSheets_ColumnHeaderMouseDoubleClick", new DataGridViewCellMouseEventArgs(5, -1, 0, 0, new MouseEventArgs(MouseButtons.Left, 2, 0, 0, 0)));
            Assert.Equal(4u, Get<uint>(first, "Quantity"));

            g.CurrentCell = g[2, 0];
            Call(f, "btnDownS_Click");
            Assert.Same(first, g.Rows[1].Tag);
            Call(f, "btnUpS_Click");
            Assert.Same(first, g.Rows[0].Tag);

            // The profile editor's Cancel leaves the sheet without a shape, its OK gives it one.
            WhenShown<frmProfile>(d => Call(d, "btnCancel_Click"));
            Call(f, "btnEditS_Click");
            Assert.Equal((ushort)0, Get<ushort>(first, "Types"));
            WhenShown<frmProfile>(d => Call(d, "btnOK_Click"));
            Call(f, "btnEditS_Click");
            Assert.Equal((ushort)1, Get<ushort>(first, "Types"));

            Get<ToolStripButton>(f, "btnPreview").Checked = true;
            Call(f, "dtbSheets_CellMouseEnter", new DataGridViewCellEventArgs(1, 0));
            Assert.Equal(0, Get<int>(f, "lastRowS"));

            Call(f, "btnRemoveS_Click");
            Assert.Equal(1, g.RowCount);
            Call(f, "btnClearS_Click");
            Assert.Equal(0, g.RowCount);
            f.Close();
        }
    }

    [Fact]
    public void ProfileEditorEditsContoursAndPoints()
    {
        using (var d = new frmProfile())
        {
            typeof(frmProfile).GetProperty("ShapeSize", Any).SetValue(d, new SizeF(100, 50));
            d.Show();                                           // Load: the master is a 100 x 50 rectangle
            var grid = Get<DataGridView>(d, "dtbProfile");
            var tree = Get<TreeView>(d, "trvProfile");
            Assert.Equal(5, grid.RowCount);

            Call(d, "btnAddG_Click");                           // two holes; the second is removed
            tree.SelectedNode = tree.Nodes[0];
            Call(d, "btnAddG_Click");
            Call(d, "btnRemoveG_Click");
            tree.SelectedNode = tree.Nodes[0].Nodes[0];
            Assert.Single(tree.Nodes[0].Nodes);
            Assert.Equal(0, grid.RowCount);
            foreach (var p in new[] { new[] { 10, 10 }, new[] { 40, 10 }, new[] { 10, 10 } })
            {
                Call(d, "btnAdd_Click");
                grid[0, grid.RowCount - 1].Value = p[0];
                grid[1, grid.RowCount - 1].Value = p[1];
            }
            // The last point becomes an arc back to the start, centred on (25, 10).
            grid[2, 2].Value = true;
            grid[4, 2].Value = 25;
            grid[5, 2].Value = 10;
            Call(d, "dtbProfile_RowValidated", new DataGridViewCellEventArgs(0, 2));
            Call(d, "btnAdd_Click");
            grid.CurrentCell = grid[0, 3];
            Call(d, "btnRemove_Click");

            Call(d, "btnOK_Click");
            Assert.Equal(DialogResult.OK, d.DialogResult);
            var geos = Get<IList>(d, "_geometries");
            Assert.Equal(2, geos.Count);
            var hole = Get<IList>(geos[1], "Items");
            Assert.Equal(3, hole.Count);
            Assert.Equal(40.0, Get<double>(hole[1], "X"));
            Assert.Equal((ushort)1, Get<ushort>(hole[2], "IsArc"));
            Assert.Equal(25.0, Get<double>(hole[2], "cX"));
        }
        using (var d = new frmProfile())
        {
            d.Show();
            Call(d, "btnClearG_Click");                         // clear every contour, then add a new master
            Assert.Null(Get<IList>(d, "_geometries"));
            Call(d, "btnAddG_Click");
            Assert.Single(Get<IList>(d, "_geometries"));
        }
    }

    [Fact]
    public void SettingsDialogWritesBackOnOkOnly()
    {
        using (var f = Open())
        {
            WhenShown<frmSettings>(d =>
            {
                Get<NumericUpDown>(d, "nMarginOuter").Value = 7;
                Assert.Equal(7, Get<NumericUpDown>(d, "nMarginLeft").Value);   // the outer margin goes to the four sides
                Get<NumericUpDown>(d, "nMinResolution").Value = 0.2M;
                Get<NumericUpDown>(d, "nCutterDiameter").Value = 3;
                Call(d, "btnOK_Click");
            });
            Call(f, "smiSettings_Click");
            Assert.Equal(7.0, Engine.MarginTop);
            Assert.Equal(7.0, Engine.MarginRight);
            Assert.Equal(0.2, Engine.MinResolution);
            Assert.Equal(3.0, Engine.CutterDiameter);

            WhenShown<frmSettings>(d =>
            {
                Assert.Equal(7, Get<NumericUpDown>(d, "nMarginBottom").Value);  // shows the engine's values
                Get<NumericUpDown>(d, "nMarginOuter").Value = 1;
                Call(d, "btnCancel_Click");
            });
            Call(f, "smiSettings_Click");
            Assert.Equal(7.0, Engine.MarginBottom);
            f.Close();
        }
    }

    [Fact]
    public void AboutShowsTheLicenceOfBothEngines()
    {
        using (var f = Open())
        {
            string square = null, shape = null;
            WhenShown<frmAbout>(d => { square = Get<Label>(d, "lblSquare").Text; shape = Get<Label>(d, "lblShape").Text; d.Close(); });
            Call(f, "smiAbout_Click");
            Assert.Equal("Rectangular nesting: not licensed", square);
            Assert.Equal("True shape nesting: not licensed", shape);
            f.Close();
        }
    }

    // Started behind the licence (the test sets the engine's key state itself): a computed layout,
    // its view toggles, placement positions, pan, zoom and zoom all.
    [Fact]
    public void ViewTogglesPanAndZoomOnALayoutComputedBehindTheLicence()
    {
        Common("mNestingEOM").SetValue(null, null);
        using (var f = Open())
        {
            object data = Get<object>(Engine, "_data");
            data.GetType().GetField("isKey", Any).SetValue(data, true);
            data.GetType().GetField("isKeyLoaded", Any).SetValue(data, true);
            object square = Get<object>(data, "_square");
            square.GetType().GetProperty("IsLicenseKey", Any).SetValue(square, true);
            Common("bDemo").SetValue(null, false);
            Call(f, "btnAddS_Click");
            Call(f, "btnAddP_Click");
            Get<DataGridView>(f, "dtbParts")[5, 0].Value = 2;
            Call(f, "smiOptimize_Click");
            var tree = Get<TreeView>(f, "treResults");
            var pic = Get<PictureBox>(f, "picNesting");
            Assert.Single(tree.Nodes);
            Assert.Equal(2, Get<DataGridView>(f, "dtbParts")[7, 0].Value);

            foreach (var v in new[] { "Grid", "Number", "Color", "Tool" })
            {
                Get<ToolStripMenuItem>(f, "smi" + v).PerformClick();
                Assert.True(Get<ToolStripButton>(f, "btn" + (v == "Color" ? "Colors" : v)).Checked, v);
            }
            pic.Refresh();                                      // drawn with every option on

            Call(f, "btnPlacePos_Click");                       // one node for each placed part
            var placed = tree.Nodes[0].Nodes.Cast<TreeNode>().Where(n => (string)n.Tag == "part").ToList();
            Assert.Equal(2, placed.Count);
            tree.SelectedNode = placed[1];                      // points at the part in the drawing
            pic.Refresh();

            Call(f, "picNesting_MouseDown", new MouseEventArgs(MouseButtons.Right, 1, 10, 10, 0));
            Call(f, "picNesting_MouseMove", new MouseEventArgs(MouseButtons.Right, 0, 30, 25, 0));
            Call(f, "picNesting_MouseUp", new MouseEventArgs(MouseButtons.Right, 1, 30, 25, 0));
            Call(f, "PicNesting_MouseWheel", new MouseEventArgs(MouseButtons.None, 0, 30, 25, 120));
            Assert.Equal(20f, Get<float>(f, "deltaX"));
            Assert.Equal(15f, Get<float>(f, "deltaY"));
            Assert.Equal(1.25f, Get<float>(f, "scale"));
            Assert.True(Get<ToolStripItem>(f, "btnZoomAll").Enabled);
            for (int i = 0; i < 3200; i++)                      // zoomed in until a ruler step is below one unit
                Call(f, "PicNesting_MouseWheel", new MouseEventArgs(MouseButtons.None, 0, 30, 25, 120));
            pic.Refresh();
            Call(f, "btnZoomAll_Click");
            Assert.Equal(0f, Get<float>(f, "deltaX"));
            Assert.Equal(1f, Get<float>(f, "scale"));

            // one sheet more than the engine takes: optimise stops with the engine's answer
            for (int i = 0; i < 100; i++)
                Call(f, "btnAddS_Click");
            string answer = null;
            WhenShown<Form>(d => { answer = Get<string>(d, "msgbox_text"); d.Close(); });
            Call(f, "smiOptimize_Click");
            Assert.Equal(Engine.ErrorMessage(NestErrors.ErrorSheetsTomany), answer);
            f.Close();
        }
        Common("mNestingEOM").SetValue(null, null);            // later tests start without the licence
    }

    [Fact]
    public void WithoutLicenceOptimiseAndSolutionJobsAreClosed()
    {
        using (var f = Open())
        {
            Call(f, "btnAddP_Click");
            Call(f, "btnAddS_Click");
            string licence = Engine.ErrorMessage(NestErrors.ErrorLicense);
            Assert.False(string.IsNullOrEmpty(licence));
            Assert.Equal(licence, Get<ToolStripStatusLabel>(f, "lblStatus").Text);
            foreach (var name in new[] { "btnOptimize", "smiOptimize", "smiPrev", "smiNext", "smiSaveSolution", "smiSaveDxfSolution", "smiOprimizeMode" })
                Assert.False(Get<ToolStripItem>(f, name).Enabled, name);
            Assert.False(Get<ToolStripItem>(f, "btnImportMulty").Available);
            Assert.False(Get<ToolStripItem>(f, "staSquareOn").Available);

            // Optimise called anyway answers the licence message.
            string answer = null;
            WhenShown<Form>(d => { answer = Get<string>(d, "msgbox_text"); d.Close(); });
            Call(f, "smiOptimize_Click");
            Assert.Equal(Engine.ErrorMessage(NestErrors.ErrorLicense), answer);
            f.Close();
        }
    }
}
