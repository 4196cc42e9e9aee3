// Part of the stand-in of the CAD host: its command line, with the host's own commands COPYCLIP,
// PASTEBLOCK, SELECT and LIST, the plug-in's [CommandMethod] commands, and the bridge that lets
// the native zcedCmd (stubs/native/zwcad.c) run a command here.
namespace ZwCADStandIn
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using ZwSoft.ZwCAD.ApplicationServices;
    using ZwSoft.ZwCAD.DatabaseServices;
    using ZwSoft.ZwCAD.Geometry;
    using ZwSoft.ZwCAD.Runtime;

    public static class CommandLine
    {
        private static Dictionary<string, Action> _commands = new Dictionary<string, Action>(StringComparer.OrdinalIgnoreCase)
        {
            { "COPYCLIP", CopyClip }, { "PASTEBLOCK", PasteBlock }, { "SELECT", Select }, { "LIST", List }
        };
        private static List<Entity> _clipboard = new List<Entity>();
        private static Queue<string> _pending = new Queue<string>();

        private delegate int NativeCommand(IntPtr resultBuffer);
        private static NativeCommand _native = RunNative;

        [DllImport("libzwcad.so", EntryPoint = "zw_set_command_runner")]
        private static extern void SetCommandRunner(NativeCommand runner);

        static CommandLine()
        {
            SetCommandRunner(_native);
        }

        /// <summary>
        /// Where the host runs text sent to execute: its message loop. Without it the text waits
        /// for RunPending.
        /// </summary>
        public static Action<Action> Poster { get; set; }

        /// <summary>
        /// Registers the assembly's [CommandMethod] methods and creates its extension applications.
        /// </summary>
        public static List<IExtensionApplication> Load(Assembly plugin)
        {
            foreach (MethodInfo method in plugin.GetTypes().SelectMany(t => t.GetMethods(BindingFlags.Public | BindingFlags.Static)))
            {
                CommandMethodAttribute attribute = method.GetCustomAttribute<CommandMethodAttribute>();
                if (attribute != null) { _commands[attribute.GlobalName] = (Action)Delegate.CreateDelegate(typeof(Action), method); }
            }
            return plugin.GetTypes().Where(t => typeof(IExtensionApplication).IsAssignableFrom(t) && !t.IsAbstract)
                .Select(t => (IExtensionApplication)Activator.CreateInstance(t)).ToList();
        }

        internal static void Post(string text)
        {
            if (Poster == null) { _pending.Enqueue(text); return; }
            Poster(() => Run(text));
        }

        public static void RunPending()
        {
            while (_pending.Count > 0) { Run(_pending.Dequeue()); }
        }

        /// <summary>
        /// Runs a command line: its first word, without leading '.' and '_', names the command.
        /// CMDNAMES names it while it runs.
        /// </summary>
        public static void Run(string text)
        {
            string name = text.Trim().Split(' ')[0].TrimStart('.', '_');
            if (name.Length == 0) { return; }
            Action command;
            if (!_commands.TryGetValue(name, out command))
            {
                Print("Unknown command \"" + name.ToUpperInvariant() + "\".\n");
                return;
            }
            string running = Application.GetSystemVariable("CMDNAMES").ToString();
            Application.SetSystemVariable("CMDNAMES", running.Length == 0 ? name.ToUpperInvariant() : running + "'" + name.ToUpperInvariant());
            try
            {
                command();
            }
            catch (System.Exception e)
            {
                Print(e + "\n");
            }
            finally
            {
                Application.SetSystemVariable("CMDNAMES", running);
            }
        }

        /// <summary>
        /// zcedCmd hands its result buffer here: a text runs as a command, a lone "\" (a pause)
        /// is input for a command that waits for none.
        /// </summary>
        private static int RunNative(IntPtr resultBuffer)
        {
            ResultBuffer args = ResultBuffer.FromUnmanaged(resultBuffer);
            string text = string.Join(" ", args.Values.Select(v => Convert.ToString(v.Value)));
            if (text != "\\") { Run(text); }
            return 5100;
        }

        private static Document Doc { get { return Application.DocumentManager.MdiActiveDocument; } }

        private static void Print(string text) { Doc.Editor.WriteMessage(text); }

        private static void CopyClip()
        {
            _clipboard = Doc.Editor.PickFirst.Select(id => ((Entity)id.Object).TransformedCopy(new Matrix3d())).ToList();
            Print(_clipboard.Count + " entities copied\n");
        }

        /// <summary>
        /// Pastes the clipboard as one block reference, where its entities were copied from.
        /// </summary>
        private static void PasteBlock()
        {
            if (_clipboard.Count == 0) { Print("The clipboard is empty.\n"); return; }
            using (Transaction tr = Doc.Database.TransactionManager.StartTransaction())
            {
                BlockTableRecord space = (BlockTableRecord)tr.GetObject(Doc.Database.CurrentSpaceId, OpenMode.ForWrite);
                BlockReference reference = new BlockReference(_clipboard, new Vector3d());
                space.AppendEntity(reference);
                tr.AddNewlyCreatedDBObject(reference, true);
                tr.Commit();
            }
        }

        private static void Select()
        {
            var result = Doc.Editor.GetSelection(new ZwSoft.ZwCAD.EditorInput.PromptSelectionOptions());
            Doc.Editor.SetImpliedSelection(result.Value == null ? new ObjectId[0] : result.Value.GetObjectIds());
        }

        private static void List()
        {
            Database db = Doc.Database;
            Print("Entities:\n");
            foreach (Entity e in db.Objects.OfType<Entity>().Where(e => !e.IsErased)) { Print("  " + e.Handle + " " + e + "\n"); }
            Print("Groups:\n");
            foreach (DBDictionaryEntry entry in db.GroupDictionary)
            {
                Group g = (Group)entry.Value.Object;
                Print("  " + g.Handle + " " + g.Name + " description=\"" + g.Description + "\" selectable=" + g.Selectable
                    + " members: " + string.Join(" ", g.GetAllEntityIds().Select(id => id.Handle.ToString())) + "\n");
            }
            Print("Pickfirst: " + string.Join(" ", Doc.Editor.PickFirst.Select(id => id.Handle.ToString())) + "\n");
            ViewTableRecord view = Doc.Editor.GetCurrentView();
            Print(FormattableString.Invariant($"View: center {view.CenterPoint} width {view.Width} height {view.Height}\n"));
            Print("PICKSTYLE: " + Application.GetSystemVariable("PICKSTYLE") + "\n");
        }
    }

    /// <summary>
    /// Reads a drawing from plain text, one item a line:
    ///   line X1 Y1 X2 Y2
    ///   group NAME SELECTABLE(1|0) MEMBERS DESCRIPTION...
    /// MEMBERS are the numbers of the file's lines (1 is the first line entity) joined by ',', or
    /// '-' for none. '#' starts a comment.
    /// </summary>
    internal static class Drawing
    {
        internal static Database Read(string path)
        {
            Database db = new Database();
            if (path == null) { return db; }
            List<ObjectId> lines = new List<ObjectId>();
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                BlockTableRecord space = (BlockTableRecord)tr.GetObject(db.CurrentSpaceId, OpenMode.ForWrite);
                DBDictionary groups = (DBDictionary)tr.GetObject(db.GroupDictionaryId, OpenMode.ForWrite);
                foreach (string row in System.IO.File.ReadAllLines(path))
                {
                    string[] f = row.Split(new[] { ' ' }, 5, StringSplitOptions.RemoveEmptyEntries);
                    if (f.Length == 0 || f[0].StartsWith("#")) { continue; }
                    if (f[0] == "line")
                    {
                        double[] c = f.Skip(1).Select(s => double.Parse(s, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
                        lines.Add(space.AppendEntity(new Line(new Point3d(c[0], c[1], 0), new Point3d(c[2], c[3], 0))));
                    }
                    else if (f[0] == "group")
                    {
                        Group g = new Group { Name = f[1], Selectable = f[2] == "1", Description = f.Length > 4 ? f[4] : "" };
                        if (f[3] != "-") { g.Append(new ObjectIdCollection(f[3].Split(',').Select(n => lines[int.Parse(n) - 1]).ToArray())); }
                        groups.SetAt(g.Name, g);
                    }
                }
                tr.Commit();
            }
            return db;
        }
    }
}
