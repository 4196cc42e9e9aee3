[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace GM.Tests
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Windows.Forms;
    using ZwSoft.ZwCAD.ApplicationServices;
    using Application = ZwSoft.ZwCAD.ApplicationServices.Application;
    using ZwSoft.ZwCAD.DatabaseServices;

    /// <summary>
    /// Drives the host stand-in the way its host program does, in this process.
    /// </summary>
    static class Cad
    {
        public const string Sample =
            "line 0 0 10 0\nline 10 0 10 10\nline 0 0 0 10\nline 20 20 30 20\nline 20 20 20 30\nline 50 0 60 5\n" +
            "group Doors 1 1,2 Front and back doors\ngroup Windows 0 4,5 East wall\ngroup Furniture 1 3 Table\ngroup Lamps 1 - Nothing yet\n";

        static Cad()
        {
            ZwCADStandIn.CommandLine.Load(typeof(GM_Module).Assembly);
        }

        public static Document Open(string drawing = Sample)
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, drawing);
            return Application.DocumentManager.Open(path);
        }

        public static Database Db { get { return Application.DocumentManager.MdiActiveDocument.Database; } }

        /// <summary>
        /// Runs a command line as the host does, with its prompts answered by the given lines,
        /// and gives back what it wrote to the command line.
        /// </summary>
        public static string Run(string command, string answers = "")
        {
            TextWriter output = Console.Out;
            StringWriter written = new StringWriter();
            Console.SetOut(written);
            Console.SetIn(new StringReader(answers));
            try { ZwCADStandIn.CommandLine.Run(command); }
            finally { Console.SetOut(output); }
            return written.ToString();
        }

        /// <summary>
        /// Runs the action while a timer on this thread closes each modal box it opens; gives back
        /// the texts that the closed boxes held.
        /// </summary>
        public static List<string> ClosingModalBoxes(Action action)
        {
            List<string> texts = new List<string>();
            using (Timer timer = new Timer { Interval = 100 })
            {
                timer.Tick += (s, e) =>
                {
                    foreach (Form form in new ArrayList(System.Windows.Forms.Application.OpenForms))
                    {
                        if (!form.Modal) { continue; }
                        texts.AddRange(form.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance)
                            .Where(f => f.FieldType == typeof(string)).Select(f => (string)f.GetValue(form)).Where(t => !string.IsNullOrEmpty(t)));
                        form.Close();
                    }
                };
                timer.Start();
                action();
            }
            return texts;
        }

        public static Form Palette
        {
            get { return new ArrayList(System.Windows.Forms.Application.OpenForms).Cast<Form>().FirstOrDefault(f => f.Text == "Group Manager"); }
        }

        public static T Find<T>(string name) where T : Control
        {
            return (T)Palette.Controls.Find(name, true).Single();
        }

        public static Groups_Grid Grid { get { return Find<Groups_Grid>("_groups_grid"); } }

        public static List<string> Rows(string column = "Name")
        {
            return Grid.Rows.Cast<DataGridViewRow>().Select(r => Convert.ToString(r.Cells[column].Value)).ToList();
        }

        public static Group Group(string name)
        {
            using (Transaction tr = Db.TransactionManager.StartTransaction())
            {
                DBDictionary groups = (DBDictionary)tr.GetObject(Db.GroupDictionaryId, OpenMode.ForRead);
                return groups.Contains(name) ? (Group)tr.GetObject(groups.Cast<DBDictionaryEntry>().Single(e => e.Key == name).Value, OpenMode.ForRead) : null;
            }
        }

        public static ObjectId Entity(int handle)
        {
            return Db.GetObjectId(false, new Handle(handle), 0);
        }
    }

    static class Palette
    {
        /// <summary>
        /// Opens a drawing and the palette on it, as a user does with GroupManager:Panel.
        /// </summary>
        public static void Open(string drawing = Cad.Sample)
        {
            Cad.Open(drawing);
            Cad.Run("GroupManager:Panel");
        }

        public static void Click(string name)
        {
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Cad.Find<Control>(name), new object[] { EventArgs.Empty });
        }

        /// <summary>
        /// Clicks the first group's name (the grid raises SelectionChanged), then adds the others
        /// to the selection.
        /// </summary>
        public static void SelectRows(params string[] names)
        {
            Cad.Grid.CurrentCell = Cell(names[0], "Name");
            foreach (string name in names) { Cell(name, "Name").Selected = true; }
        }

        public static DataGridViewCell Cell(string group, string column)
        {
            foreach (DataGridViewRow row in Cad.Grid.Rows)
            {
                if (group.Equals(row.Cells["Name"].Value)) { return row.Cells[column]; }
            }
            return null;
        }
    }
}
