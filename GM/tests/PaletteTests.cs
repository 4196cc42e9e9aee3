/*
 * Drives the Group Manager palette on the sample drawing. It checks how the filter, zoom, cell
 * edits, row selection and pick-style box act on the drawing, and how closing the palette disables
 * the module until the panel command runs again. PaletteRuleTests pins the rules underneath:
 * wildcard matching of names, which group names are valid, the hidden ID column that ties each row
 * to a group, and the mediator lock that turns cell edits into no-ops.
 */
namespace GM.Tests
{
    using System.Linq;
    using System.Windows.Forms;
    using Xunit;
    using ZwSoft.ZwCAD.ApplicationServices;
    using ZwSoft.ZwCAD.DatabaseServices;
    using ZWLibrary;
    using Application = ZwSoft.ZwCAD.ApplicationServices.Application;

    public class PaletteTests
    {
        [Fact]
        public void FilterShowsTheGroupsWhoseNamesMatchFromThreeCharacters()
        {
            Palette.Open();
            TextBox filter = Cad.Find<TextBox>("Filter_txt");

            // With fewer than three characters the filter is not applied, so "?o" keeps all four
            // rows.
            filter.Text = "?o";
            Assert.Equal(4, Cad.Rows().Count);
            // With three characters it applies: ? takes one character and * the rest. Only Doors
            // has o second, while Furniture, Lamps and Windows do not.
            filter.Text = "?o*";
            Assert.Equal(new[] { "Doors" }, Cad.Rows());
            // Clearing the filter brings back every group, sorted by name.
            filter.Text = "";
            Assert.Equal(new[] { "Doors", "Furniture", "Lamps", "Windows" }, Cad.Rows());
        }

        [Fact]
        public void ZoomFitsTheViewToTheSelectedGroups()
        {
            Palette.Open();
            Palette.SelectRows("Doors", "Furniture");

            // Doors spans (0,0) to (10,10) and Furniture's line runs (0,0) to (0,10). Their joined
            // extents are 0 to 10 on both axes, giving centre (5,5) and width and height 10,
            // checked to 9 decimal places.
            Palette.Click("_zoom_img");

            ViewTableRecord view = Application.DocumentManager.MdiActiveDocument.Editor.GetCurrentView();
            Assert.Equal(5, view.CenterPoint.X, 9);
            Assert.Equal(5, view.CenterPoint.Y, 9);
            Assert.Equal(10, view.Width, 9);
            Assert.Equal(10, view.Height, 9);
        }

        [Fact]
        public void EditingACellChangesTheGroup()
        {
            Palette.Open();

            Palette.Cell("Doors", "Name").Value = "Entrances";
            // Bad*Name is refused, so the row and the group keep Entrances.
            Palette.Cell("Entrances", "Name").Value = "Bad*Name";
            Palette.Cell("Furniture", "Description").Value = "Table and chairs";
            Palette.Cell("Lamps", "Selectable").Value = false;

            Assert.Null(Cad.Group("Doors"));
            Assert.Equal("Entrances", Cad.Group("Entrances").Name);
            Assert.Equal("Table and chairs", Cad.Group("Furniture").Description);
            Assert.False(Cad.Group("Lamps").Selectable);
            // LIST reads the drawing, so this shows the rename was stored there and not only in
            // the grid.
            Assert.Contains("Entrances", Cad.Run("LIST"));
        }

        [Fact]
        public void SelectingRowsMakesTheirEntitiesThePickfirstSet()
        {
            Palette.Open();

            Palette.SelectRows("Doors");
            Assert.Equal(new long[] { 4, 5 }, PickFirst());

            // Selecting Windows replaces the set rather than adding to it, leaving only 7 and 8,
            // its two members.
            Palette.SelectRows("Windows");
            Assert.Equal(new long[] { 7, 8 }, PickFirst());
        }

        static long[] PickFirst()
        {
            var pickfirst = Application.DocumentManager.MdiActiveDocument.Editor.SelectImplied().Value.GetObjectIds();
            // Sorted so that the comparison does not depend on the order in which the editor
            // returns ids.
            return pickfirst.Select(id => id.Handle.Value).OrderBy(h => h).ToArray();
        }

        [Fact]
        public void GroupCheckBoxSwitchesPickStyle()
        {
            Palette.Open();
            CheckBox check = Cad.Find<CheckBox>("_pickstyle_check");

            // The box writes PICKSTYLE: unticked gives 0, ticked gives 1.
            check.Checked = false;
            Assert.Equal("0", Application.GetSystemVariable("PICKSTYLE").ToString());
            check.Checked = true;
            Assert.Equal("1", Application.GetSystemVariable("PICKSTYLE").ToString());

            // A freshly built Groups_tab reads PICKSTYLE to set its starting tick.
            Application.SetSystemVariable("PICKSTYLE", 1);
            Assert.True(((CheckBox)new Groups_tab().Controls.Find("_pickstyle_check", true)[0]).Checked);
            Application.SetSystemVariable("PICKSTYLE", 0);
            Assert.False(((CheckBox)new Groups_tab().Controls.Find("_pickstyle_check", true)[0]).Checked);
        }

        [Fact]
        public void ClosingThePaletteDisablesItUntilThePanelCommand()
        {
            Palette.Open();

            // Closing hides the form, which stays among the open forms, and disables both the
            // module and the panel.
            Cad.Palette.Close();

            Assert.False(Cad.Palette.Visible);
            Assert.True(GM_Module_mem.IsDisabled);
            Assert.True(GM_Mediator.IsPanelDisabled());

            // The panel command on another drawing shows the form again, re-enables both, and
            // fills the rows from the new drawing only.
            Cad.Open("line 0 0 1 1\ngroup Other 1 1 Another drawing\n");
            Cad.Run("GroupManager:Panel");

            Assert.True(Cad.Palette.Visible);
            Assert.False(GM_Module_mem.IsDisabled);
            Assert.False(GM_Mediator.IsPanelDisabled());
            Assert.Equal(new[] { "Other" }, Cad.Rows());
            new GM_Module().Terminate();
        }
    }

    public class PaletteRuleTests
    {
        [Fact]
        public void WCMatchMatchesTheWholeNameWithWildcards()
        {
            // Pins the rules: * covers any run of characters, ? exactly one, and the pattern must
            // match the whole name. Regex characters such as + and parentheses are taken
            // literally, D\.ors does not match D.ors, and null never matches.
            Assert.True(QUATEZO.stringExtender.WCMatch("Doors", "D*s"));
            Assert.True(QUATEZO.stringExtender.WCMatch("Doors", "?oors"));
            Assert.False(QUATEZO.stringExtender.WCMatch("Doors", "?ors"));
            Assert.False(QUATEZO.stringExtender.WCMatch("Doors", "oor"));
            Assert.False(QUATEZO.stringExtender.WCMatch("D.ors", "D\\.ors"));
            Assert.True(QUATEZO.stringExtender.WCMatch("a+b(c)", "a+b(*)"));
            Assert.False(QUATEZO.stringExtender.WCMatch(null, "*"));
        }

        [Fact]
        public void NameIsValidRefusesWhatTheHostRefuses()
        {
            // Spaces and a leading * are accepted. Null, empty text, < and | are refused.
            Assert.True(GroupExpander.NameIsValid("Doors 2"));
            Assert.True(GroupExpander.NameIsValid("*A3"));
            Assert.False(GroupExpander.NameIsValid(null));
            Assert.False(GroupExpander.NameIsValid(""));
            Assert.False(GroupExpander.NameIsValid("a<b"));
            Assert.False(GroupExpander.NameIsValid("a|b"));
        }

        [Fact]
        public void IdColumnMapsRowsToGroupsAndMarksTheSelectedOnes()
        {
            Palette.Open();
            Groups_Grid grid = Cad.Grid;
            // Rows are sorted by name, so the last row is Windows. GetId reads that row's group
            // id.
            ObjectId windows = grid.GetId(grid.Rows.Count - 1);

            grid.ClearSelection();
            // Marking selects the Windows row's cells in columns 1 to 3 and nothing else, and it
            // leaves the pickfirst set empty.
            grid.MarkSelected(new ObjectIdCollection(new[] { windows }));

            Assert.Equal("Windows", Cad.Group("Windows").Name);
            Assert.Equal(windows, Cad.Group("Windows").ObjectId);
            Assert.Equal(new[] { 1, 2, 3 }, grid.SelectedCells.Cast<DataGridViewCell>().Where(c => c.RowIndex == grid.Rows.Count - 1).Select(c => c.ColumnIndex).OrderBy(c => c));
            Assert.Equal(3, grid.SelectedCells.Count);
            Assert.Null(Application.DocumentManager.MdiActiveDocument.Editor.SelectImplied().Value);

            // A second row carrying the Windows handle makes Display throw ArgumentException, so
            // row ids must be unique.
            grid.Rows.Add();
            grid.Rows[grid.Rows.Count - 1].Cells["ID"].Value = windows.Handle.ToString();
            Assert.Throws<System.ArgumentException>(() => grid.Display(new Model.GroupsDataToDisplay()));
            // The grid still applies edits after that failed Display.
            Palette.Cell("Doors", "Name").Value = "Entrances";
            Assert.NotNull(Cad.Group("Entrances"));
        }

        [Fact]
        public void EditsAreIgnoredWhileTheMediatorIsLocked()
        {
            Palette.Open();

            // A locked mediator drops the edit, so Doors keeps its name, and UnLock leaves it
            // unlocked.
            GM_Mediator.Lock();
            Palette.Cell("Doors", "Name").Value = "Entrances";
            GM_Mediator.UnLock();

            Assert.NotNull(Cad.Group("Doors"));
            Assert.False(GM_Mediator.IsLocked());
        }
    }
}
