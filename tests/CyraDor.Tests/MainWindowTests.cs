using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CyraDor;
using Xunit;

public class MainWindowTests
{
    // The main window as Program.Main creates it, shown so that its Load handler runs.
    static frmMain Open()
    {
        var f = new frmMain();
        f.Show();
        Application.DoEvents();
        return f;
    }

    const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

    static T Find<T>(Form f, string name) where T : Control
    {
        return (T)f.Controls.Find(name, true).Single();
    }

    // CommonSet is internal to the program.
    static object Common(string name)
    {
        return typeof(frmMain).Assembly.GetType("CyraDor.CommonSet").GetField(name, Any).GetValue(null);
    }

    [Fact]
    public void MainWindowStartsWithGridsAndMenus()
    {
        using (var f = Open())
        {
            var parts = Find<DataGridView>(f, "dtbParts");
            var sheets = Find<DataGridView>(f, "dtbSheets");
            Assert.Equal(17, parts.ColumnCount);
            Assert.Equal(7, parts.Columns["colNumPiece"].Index);
            Assert.Equal(10, sheets.ColumnCount);
            Assert.Equal(6, sheets.Columns["colNumStock"].Index);
            Assert.Equal(new[] { "smiFile", "smiNesting", "smiOptions", "smiHelp" },
                f.MainMenuStrip.Items.OfType<ToolStripMenuItem>().Take(4).Select(i => i.Name));
            Assert.NotNull(Common("mNestingEOM"));
            f.Close();
        }
    }
}
