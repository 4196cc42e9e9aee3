/*
 * Checks the group commands from two sides. Through the palette with no licence, each command must
 * be refused and must leave the drawing as it was. Past the licence check, GroupFactory,
 * GroupExpander and PasteGroup_Cmd are driven directly on drawings opened from text. ReactorTests
 * starts the plug-in once per process, then asserts that drawing changes reach the palette's rows
 * and group count unless the mediator is locked or the module disabled. The tests share the active
 * document and static module state, and Cad.cs turns off parallel test runs.
 */
namespace GM.Tests
{
    using System.Linq;
    using System.Reflection;
    using System.Windows.Forms;
    using Xunit;
    using ZwSoft.ZwCAD.ApplicationServices;
    using ZwSoft.ZwCAD.DatabaseServices;
    using ZwSoft.ZwCAD.EditorInput;
    using ZWLibrary;
    using Application = ZwSoft.ZwCAD.ApplicationServices.Application;

    public class CommandRefusalTests
    {
        [Fact]
        public void EveryGroupCommandIsRefusedWithoutALicence()
        {
            Palette.Open();
            // Doors is selected so the commands have a group to act on, yet the drawing must still
            // come out unchanged.
            Palette.SelectRows("Doors");
            // The LIST text is the snapshot of the drawing that is compared after the clicks.
            string before = Cad.Run("LIST");

            var shown = Cad.ClosingModalBoxes(() =>
            {
                // Each of the five buttons starts one group command, and with no licence each
                // should raise one modal box.
                foreach (string button in new[] { "_create_img", "_explode_img", "_add_img", "_remove_img", "_paste_img" }) { Palette.Click(button); }
                // Runs what the clicks left pending on the command line, inside the same wrapper,
                // so boxes opened then are closed and their texts counted.
                ZwCADStandIn.CommandLine.RunPending();
            });

            // Exactly five boxes must carry the expired-licence text, one per button. Fewer means
            // some button showed no refusal.
            Assert.Equal(5, shown.Count(text => text == GMText.Get("IDS_GMLicenseExpired")));
            Assert.Equal(before, Cad.Run("LIST"));
            // A refused command must not leave the mediator locked, because a locked mediator
            // drops palette edits and reactor updates, as the lock tests show.
            Assert.False(GM_Mediator.IsLocked());
        }
    }

    /// <summary>
    /// The code that the group commands run once their licence check has passed.
    /// </summary>
    public class GroupCodeTests
    {
        /// <summary>
        /// Maps handles to object ids in the active drawing, so it must be called after Cad.Open.
        /// In the sample, the six lines carry handles 4 to 9 in order.
        /// </summary>
        static ObjectIdCollection Ids(params int[] handles)
        {
            return new ObjectIdCollection(handles.Select(Cad.Entity).ToArray());
        }

        [Fact]
        public void CreateGroupsThePickfirstSetOrThePickedEntitiesUnderTheFirstFreeName()
        {
            // The three lines get handles 4, 5 and 6. *A1 already exists and holds handle 6, so
            // the first group created here is named *A2.
            Cad.Open("line 0 0 1 0\nline 0 0 0 1\nline 5 5 6 6\ngroup *A1 1 3 Taken\n");
            // Handles 4 and 5 become the pickfirst set, which SSGet.GetActive then returns.
            Application.DocumentManager.MdiActiveDocument.Editor.SetImpliedSelection(Ids(4, 5).ToArray());

            Group first = GroupFactory.Create(SSGet.GetActive());
            // Once the selection is cleared GetActive gives null, so the second group has to come
            // from prompting.
            SSGet.ClearSelection();
            Assert.Null(SSGet.GetActive());
            // Select reads its picks from standard input: handle 6, then an empty line that ends
            // picking.
            System.Console.SetIn(new System.IO.StringReader("6\n\n"));
            Group second = GroupFactory.Create(SSGet.Select("Select: "));

            Assert.Equal("*A2", first.Name);
            Assert.Equal(new long[] { 4, 5 }, Cad.Group("*A2").GetAllEntityIds().Select(id => id.Handle.Value));
            // Handle 6 now sits in both *A1 and *A3, so creating a group does not require its
            // entities to be ungrouped.
            Assert.Equal("*A3", second.Name);
            Assert.Equal(new long[] { 6 }, Cad.Group("*A3").GetAllEntityIds().Select(id => id.Handle.Value));
            // The input is used up now, so Select picks nothing and gives null rather than an
            // empty set.
            Assert.Null(SSGet.Select("Select: "));
        }

        [Fact]
        public void ExplodeRemovesTheGroupAndKeepsItsEntities()
        {
            Cad.Open();
            ObjectId doors = Cad.Group("Doors").ObjectId;

            GroupExpander.Explode(GroupFactory.Get(doors));

            Assert.Null(Cad.Group("Doors"));
            // The id kept from before no longer resolves, so Get gives null for a group that is
            // gone.
            Assert.Null(GroupFactory.Get(doors));
            // The members survive as plain lines with their handles 4 and 5.
            Assert.Contains("  4 Line", Cad.Run("LIST"));
            Assert.Contains("  5 Line", Cad.Run("LIST"));
        }

        [Fact]
        public void ExcludeRemovesOnlyMembers()
        {
            Cad.Open();

            // Handle 6 belongs to Furniture, not Doors. Exclude drops only 5 and leaves
            // Furniture's member alone.
            GroupExpander.Exclude(Cad.Group("Doors"), Ids(5, 6));

            Assert.Equal(new long[] { 4 }, Cad.Group("Doors").GetAllEntityIds().Select(id => id.Handle.Value));
            Assert.Equal(new long[] { 6 }, Cad.Group("Furniture").GetAllEntityIds().Select(id => id.Handle.Value));
        }

        /// <summary>
        /// PasteGroup_Cmd.Run behind its licence check (whose box is closed): what Initialize
        /// keeps, then Evaluate and CleanUp, inside the running command.
        /// </summary>
        static bool Paste()
        {
            PasteGroup_Cmd cmd = null;
            // The constructor runs inside ClosingModalBoxes because it opens a modal box, which
            // would otherwise block this thread.
            Cad.ClosingModalBoxes(() => cmd = new PasteGroup_Cmd());
            // _last, Evaluate and CleanUp are non-public instance members, so they are reached by
            // reflection. _last gets the drawing's last entity at the moment Paste is called.
            BindingFlags own = BindingFlags.NonPublic | BindingFlags.Instance;
            typeof(PasteGroup_Cmd).GetField("_last", own).SetValue(cmd, ZwSoft.ZwCAD.Internal.Utils.EntLast());
            // Sets CMDNAMES so that Evaluate runs as if within the GROUP:PASTE command.
            Application.SetSystemVariable("CMDNAMES", "GROUP:PASTE");
            try
            {
                // A false result skips CleanUp and makes Paste report false.
                if (!(bool)typeof(PasteGroup_Cmd).GetMethod("Evaluate", own).Invoke(cmd, null)) { return false; }
                typeof(PasteGroup_Cmd).GetMethod("CleanUp", own).Invoke(cmd, null);
                return true;
            }
            finally
            {
                // Cleared in finally so that a throwing Evaluate, which reflection wraps in
                // TargetInvocationException, does not leave later commands looking as if they ran
                // inside the paste.
                Application.SetSystemVariable("CMDNAMES", "");
            }
        }

        [Fact]
        public void PasteAsGroupGroupsThePiecesOfThePastedBlock()
        {
            Cad.Open();
            Editor editor = Application.DocumentManager.MdiActiveDocument.Editor;
            editor.SetImpliedSelection(new ObjectId[0]);
            Cad.Run("COPYCLIP");
            string before = Cad.Run("LIST");
            // With an empty pickfirst the clipboard copy holds nothing, so Paste must return false
            // and leave the LIST output unchanged.
            Assert.False(Paste());
            Assert.Equal(before, Cad.Run("LIST"));

            editor.SetImpliedSelection(Ids(4, 5).ToArray());
            Cad.Run("COPYCLIP");
            // The block paste runs with the same CMDNAMES value the command would have, and the
            // value is reset right after.
            Application.SetSystemVariable("CMDNAMES", "GROUP:PASTE");
            Cmd.Execute("._PASTEBLOCK");
            Application.SetSystemVariable("CMDNAMES", "");
            Assert.Contains("BlockReference", Cad.Run("LIST"));
            new Block(ZwSoft.ZwCAD.Internal.Utils.EntLast()).Erase();
            Assert.True(Paste());

            string list = Cad.Run("LIST");
            // Each copied Doors line now appears twice at the same coordinates, the original and
            // its pasted piece, for example (0,0,0) to (10,0,0).
            Assert.Equal(2, list.Split('\n').Count(l => l.EndsWith(" Line (0,0,0) (10,0,0)")));
            Assert.Equal(2, list.Split('\n').Count(l => l.EndsWith(" Line (10,0,0) (10,10,0)")));
            Assert.DoesNotContain("BlockReference", list);
            // The block reference is gone, and a new group lists members 10 and 11 with an empty
            // description.
            Assert.Contains(" *A4 description=\"\" selectable=True members: 10 11", list);
        }
    }

    /// <summary>
    /// The plug-in's start past the licence check, then the drawing's events through GM_Reactors.
    /// </summary>
    public class ReactorTests
    {
        /// <summary>
        /// Set after the first Start, so the plug-in is set up once per test process while each
        /// test still opens a fresh drawing.
        /// </summary>
        static bool _started;

        static void Start(string drawing = Cad.Sample)
        {
            // The drawing opens before the check, so every test gets one even when setup is
            // skipped. Later drawings depend on the reactors reaching documents opened after
            // setup.
            Cad.Open(drawing);
            if (_started) { return; }
            _started = true;
            // Module memory is set up first and the panel started last. GM_Reactors is constructed
            // once before its static Init calls.
            GM_Module_mem.Initialize();
            new GM_Reactors();
            GM_Reactors.InitThisDrawing();
            GM_Reactors.InitDrawingNewOrOpen();
            new GM_Panel().Start();
        }

        /// <summary>
        /// Read from the palette on every access, so it shows the latest refresh.
        /// </summary>
        static string Count { get { return Cad.Find<TextBox>("_GroupCount_txt").Text; } }

        [Fact]
        public void AddedAndErasedGroupsChangeTheRowsAndTheCount()
        {
            Start();
            Cad.Run("GroupManager:Panel");

            // Handle 9 is in no sample group, so adding its group raises the count from the
            // sample's 4 to 5.
            Group added = GroupFactory.Create(new ObjectIdCollection(new[] { Cad.Entity(9) }));
            Assert.Contains("*A4", Cad.Rows());
            Assert.Equal("Groups: 5", Count);

            // Exploding Doors erases a group, which takes the count back to 4.
            GroupExpander.Explode(GroupFactory.Get(Cad.Group("Doors").ObjectId));
            Assert.DoesNotContain("Doors", Cad.Rows());
            Assert.Equal("Groups: 4", Count);
        }

        [Fact]
        public void ModifiedGroupsAndDictionariesRefreshTheRows()
        {
            Start();
            Cad.Run("GroupManager:Panel");

            GroupExpander.Rename(Cad.Group("Doors"), "Entrances");
            GroupExpander.SetDescription(Cad.Group("Lamps"), "Two lamps");
            GroupExpander.SetSelectable(Cad.Group("Lamps"), false);
            Assert.Contains("Entrances", Cad.Rows());
            Assert.Equal("Two lamps", Palette.Cell("Lamps", "Description").Value);
            Assert.Equal(false, Palette.Cell("Lamps", "Selectable").Value);

            // While the mediator is locked the rename reaches the drawing, but the rows keep the
            // old name.
            GM_Mediator.Lock();
            GroupExpander.Rename(Cad.Group("Windows"), "Glass");
            GM_Mediator.UnLock();
            Assert.Contains("Windows", Cad.Rows());

            // Opening the object at handle 1 for write and committing is a modification the
            // reactors catch. The rows are then rebuilt from the drawing and pick up the rename
            // made while locked.
            using (Transaction tr = Cad.Db.TransactionManager.StartTransaction())
            {
                tr.GetObject(Cad.Db.GetObjectId(false, new Handle(1), 0), OpenMode.ForWrite);
                tr.Commit();
            }
            Assert.Contains("Glass", Cad.Rows());
        }

        [Fact]
        public void EntitiesPickedAgainAsThePreviousSetMarkTheirGroups()
        {
            Start();
            Cad.Run("GroupManager:Panel");
            // Cleared first, so any marked cell afterwards comes from the selection events.
            Cad.Grid.ClearSelection();

            // A plain pick of handle 7 marks nothing. Reusing it through the Previous option marks
            // the groups that hold it.
            Cad.Run("SELECT", "7\n");
            Assert.Empty(Cad.Grid.SelectedCells);
            Cad.Run("SELECT", "P\n");

            // Handle 7 is a Windows member, so every selected cell must sit in the Windows row.
            Assert.Equal(new[] { "Windows" }, Cad.Grid.SelectedCells.Cast<DataGridViewCell>().Select(c => (string)c.OwningRow.Cells["Name"].Value).Distinct());
        }

        [Fact]
        public void NewAndActivatedDocumentsGetTheReactorsAndThePanel()
        {
            Start();
            Cad.Run("GroupManager:Panel");

            // Opening a second drawing refills the rows from that drawing alone, so the panel
            // follows the active document.
            Cad.Open("line 0 0 1 1\ngroup Other 1 1 Another drawing\n");
            Assert.Equal(new[] { "Other" }, Cad.Rows());

            // A group created in the new drawing appears as *A1, which shows the reactors are
            // attached to that document too.
            GroupFactory.Create(new ObjectIdCollection(new[] { Cad.Entity(4) }));
            Assert.Equal(new[] { "*A1", "Other" }, Cad.Rows().OrderBy(n => n));
        }

        [Fact]
        public void ReactorsDoNothingWhileTheModuleIsDisabled()
        {
            Start();
            Cad.Run("GroupManager:Panel");

            GM_Module_mem.Disable();
            GroupFactory.Create(new ObjectIdCollection(new[] { Cad.Entity(9) }));
            GroupExpander.Rename(Cad.Group("Doors"), "Entrances");
            GM_Module_mem.Enable();

            // Changes made while the module is disabled are not replayed on Enable: the new group
            // and the rename stay out of the rows, and the count stays at 4.
            Assert.DoesNotContain("*A4", Cad.Rows());
            Assert.Contains("Doors", Cad.Rows());
            Assert.Equal("Groups: 4", Count);
        }
    }
}
