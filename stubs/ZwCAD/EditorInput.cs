// Stand-in for the CAD host's editor (ZwSoft.ZwCAD.EditorInput): the command line's messages,
// selection prompts answered on standard input, the pickfirst set and the current view. Only the
// members that the GM files call.
namespace ZwSoft.ZwCAD.EditorInput
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using ZwSoft.ZwCAD.ApplicationServices;
    using ZwSoft.ZwCAD.DatabaseServices;

    public enum PromptStatus { OK, Error, Cancel }

    [Flags]
    public enum SelectionFlags { Normal = 0, PreviousSet = 1 }

    public class SelectionSet
    {
        private ObjectId[] _ids;
        internal SelectionSet(IEnumerable<ObjectId> ids) { _ids = ids.Distinct().ToArray(); }
        public int Count { get { return _ids.Length; } }
        public ObjectId[] GetObjectIds() { return (ObjectId[])_ids.Clone(); }
    }

    public class PromptSelectionResult
    {
        internal PromptSelectionResult(SelectionSet value)
        {
            Value = value.Count == 0 ? null : value;
            Status = Value == null ? PromptStatus.Error : PromptStatus.OK;
        }

        public PromptStatus Status { get; }
        public SelectionSet Value { get; }
    }

    public class PromptSelectionOptions
    {
        public string MessageForAdding { get; set; } = "Select objects: ";
    }

    public delegate void SelectionAddedEventHandler(object sender, SelectionAddedEventArgs e);
    public delegate void SelectionRemovedEventHandler(object sender, SelectionRemovedEventArgs e);

    public class SelectionAddedEventArgs : EventArgs
    {
        internal SelectionAddedEventArgs(SelectionSet selection, SelectionSet added, SelectionFlags flags) { Selection = selection; AddedObjects = added; Flags = flags; }
        /// <summary>The set before these objects were added.</summary>
        public SelectionSet Selection { get; }
        public SelectionSet AddedObjects { get; }
        public SelectionFlags Flags { get; }
    }

    public class SelectionRemovedEventArgs : EventArgs
    {
        internal SelectionRemovedEventArgs(SelectionSet selection, SelectionSet removed, SelectionFlags flags) { Selection = selection; RemovedObjects = removed; Flags = flags; }
        /// <summary>The set after these objects were removed.</summary>
        public SelectionSet Selection { get; }
        public SelectionSet RemovedObjects { get; }
        public SelectionFlags Flags { get; }
    }

    public class Editor
    {
        private ObjectId[] _pickfirst = new ObjectId[0];
        private ObjectId[] _previous = new ObjectId[0];
        private ViewTableRecord _view = new ViewTableRecord();

        internal Editor(Document document) { Document = document; }

        public Document Document { get; }

        public event SelectionAddedEventHandler SelectionAdded;
        public event SelectionRemovedEventHandler SelectionRemoved;

        public void WriteMessage(string message) { Console.Write(message); }

        /// <summary>
        /// The body is empty, so nothing on screen is refreshed. In ZwCAD, this call redraws the
        /// drawing window.
        /// </summary>
        public void UpdateScreen() { }

        public ViewTableRecord GetCurrentView() { return _view.Copy(); }

        public void SetCurrentView(ViewTableRecord value) { _view = value.Copy(); }

        public PromptSelectionResult SelectImplied() { return new PromptSelectionResult(new SelectionSet(_pickfirst)); }

        public void SetImpliedSelection(ObjectId[] selectedObjects) { _pickfirst = (ObjectId[])selectedObjects.Clone(); }

        internal ObjectId[] PickFirst { get { return _pickfirst; } }

        /// <summary>
        /// Prints the prompt and reads one line of standard input: hex handles of the entities to
        /// add, P for the previous selection set, R to remove the handles that follow. Each step
        /// raises SelectionAdded or SelectionRemoved. An empty answer selects nothing.
        /// </summary>
        public PromptSelectionResult GetSelection(PromptSelectionOptions options)
        {
            WriteMessage(options.MessageForAdding);
            string answer = Console.In.ReadLine() ?? "";
            List<ObjectId> set = new List<ObjectId>();
            bool removing = false;
            foreach (string token in answer.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (token.Equals("R", StringComparison.OrdinalIgnoreCase)) { removing = true; continue; }
                bool previous = token.Equals("P", StringComparison.OrdinalIgnoreCase);
                ObjectId[] ids = previous ? _previous : Entities(token);
                if (removing)
                {
                    set.RemoveAll(id => ids.Contains(id));
                    if (SelectionRemoved != null) { SelectionRemoved(this, new SelectionRemovedEventArgs(new SelectionSet(set), new SelectionSet(ids), SelectionFlags.Normal)); }
                    continue;
                }
                SelectionSet before = new SelectionSet(set);
                set.AddRange(ids.Where(id => !set.Contains(id)));
                if (SelectionAdded != null) { SelectionAdded(this, new SelectionAddedEventArgs(before, new SelectionSet(ids), previous ? SelectionFlags.PreviousSet : SelectionFlags.Normal)); }
            }
            if (set.Count > 0) { _previous = set.ToArray(); }
            return new PromptSelectionResult(new SelectionSet(set));
        }

        private ObjectId[] Entities(string handle)
        {
            try
            {
                ObjectId id = Document.Database.GetObjectId(false, new Handle(Convert.ToInt64(handle, 16)), 0);
                if (id.Object is Entity && !id.Object.IsErased) { return new[] { id }; }
            }
            catch (Exception) { }
            WriteMessage("No entity " + handle + "\n");
            return new ObjectId[0];
        }
    }
}
