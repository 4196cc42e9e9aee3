/*
 * Hooks ZWCAD document-manager, database and editor events and turns them into panel and mediator
 * refreshes. InitDrawingNewOrOpen subscribes to document creation and activation. Each created
 * document then runs InitThisDrawing, which attaches the selection and object append, modify and
 * erase handlers to the active document. Every handler returns at once while the module is
 * disabled. The modify handler also returns while the mediator is locked, and the other handlers
 * lock it around their own forwarding so their side effects are not reported back. Errors go to
 * GM_Panel.Error.
 */
namespace GM
{
    using System;

    using ZwSoft.ZwCAD.ApplicationServices;
    using ZwSoft.ZwCAD.DatabaseServices;
    using ZwSoft.ZwCAD.EditorInput;

    using ZWLibrary;

    public class GM_Reactors
    {
        static bool _isRunning;

        public GM_Reactors() { }

        /// <summary>
        /// Reports every instance as equal, whatever is passed.
        /// </summary>
        public bool Equals(GM_Reactors reactor)
        {
            return true;
        }

        internal static void InitThisDrawing()
        {
            InitSelection();
            InitObjectAddRemove();
        }

        private static void InitObjectAddRemove()
        {
            // Binds handlers to whichever document is active when this is called.
            var doc = Application.DocumentManager.MdiActiveDocument;
            var db = doc.Database;
            db.ObjectAppended += OnObjectAppended;
            db.ObjectModified += OnObjectModified;
            db.ObjectErased += OnObjectErased;
        }

        private static void InitSelection()
        {
            var doc = Application.DocumentManager.MdiActiveDocument;
            var ed = doc.Editor;
            ed.SelectionAdded += OnObjectSelected;
            ed.SelectionRemoved += OnObjectSelectedRemove; 
        }

        /// <summary>
        /// Only the editor selection handlers of the active document are detached here; the
        /// database and document-manager handlers stay attached.
        /// </summary>
        internal static void Terminate()
        {
            var doc = Application.DocumentManager.MdiActiveDocument;
            var ed = doc.Editor;

            ed.SelectionAdded -= OnObjectSelected;
            ed.SelectionRemoved -= OnObjectSelectedRemove;
        }

        internal static void InitDrawingNewOrOpen()
        {
            var docs = Application.DocumentManager;
            docs.DocumentCreated += OnDocumentCreated;
            docs.DocumentActivated += OnDocumentActivated;
        }

        static void OnObjectSelected(object sender, SelectionAddedEventArgs e) 
        {
            if (GM_Module_mem.IsDisabled) return;
            // Reacts only to selections that carry the PreviousSet flag; other selection additions
            // are ignored.
            if (e.Flags != SelectionFlags.PreviousSet) return;

            // Locking while the panel refreshes makes OnObjectModified skip any database changes
            // the refresh causes.
            GM_Mediator.Lock();
            try
            {
                var ids = e.AddedObjects.Add(e.Selection);

                GM_Panel.RefreshSelection(ids);
            }
            finally
            {
                GM_Mediator.UnLock();
            }
        }

        static void OnObjectSelectedRemove(object sender, SelectionRemovedEventArgs e)
        {
            if (GM_Module_mem.IsDisabled) return;
            // Removal passes the event's selection ids to the panel without locking the mediator.
            GM_Panel.RefreshSelection(new ObjectIdCollection(e.Selection.GetObjectIds()));
        }


        static void OnDocumentActivated(object sender, DocumentCollectionEventArgs e)
        {
            // Every activation builds and starts a new panel.
            new GM_Panel().Start();
        }

        static void OnDocumentCreated(object sender, DocumentCollectionEventArgs e)
        {
            InitThisDrawing();
        }

        static void OnObjectModified(object sender, ObjectEventArgs e)
        {
            if (GM_Module_mem.IsDisabled) return;
            // Skips changes made while a command or another handler holds the lock.
            if (GM_Mediator.IsLocked()) return;
            try
            {
                if (e.DBObject == null)
                    return;

                if (e.DBObject is DBDictionary)
                {
                    Database db = (Database)sender;

                    if (db == null)
                        return;

                    DBDictionary dic = (DBDictionary)e.DBObject;

                    // The drawing's group dictionary itself is ignored, as is any empty
                    // dictionary; only other dictionaries with entries trigger a full refresh of
                    // all observers.
                    if (dic.ObjectId.Equals(db.GroupDictionaryId)) return;
                    if (dic.Count == 0) return;
                    GM_Mediator.Lock();
                    try
                    {
                        GM_Mediator.Update();
                    }
                    finally
                    {
                        GM_Mediator.UnLock();
                    }
                }else if (e.DBObject is Group)
                {
                    if (GM_Mediator.IsLocked()) return;

                    Group g = (Group)e.DBObject;

                    GM_Mediator.Lock();
                    try
                    {
                        // A modified group refreshes only that group's view, not every observer's
                        // full state.
                        GM_Mediator.UpdateView(g);
                    }
                    finally
                    {
                        GM_Mediator.UnLock();
                    }
                }
                    
            }
            catch (Exception ex)
            {
                new GM_Panel().Error(ex);
            }
        }

        static void OnObjectAppended(object sender, ObjectEventArgs e)
        {
            if (GM_Module_mem.IsDisabled) return;
            try
            {
                DBObject obj = e.DBObject;

                // Only appended groups are reported; other new objects are ignored.
                if (obj is Group)
                {
                    GM_Mediator.Lock();
                    try
                    {
                        GM_Mediator.Created((Group)obj);
                    }
                    finally
                    {
                        GM_Mediator.UnLock();
                    }
                }
                    
            }
            catch (Exception ex)
            {
                new GM_Panel().Error(ex);
            }
        }

        static void OnObjectErased(object sender, ObjectErasedEventArgs e)
        {
            if (GM_Module_mem.IsDisabled) return;
            try
            {
                DBObject obj = e.DBObject;

                // Unlike append and modify, erasure is forwarded without taking the mediator lock.
                if (obj is Group)
                    GM_Mediator.Erased((Group)obj);
            }
            catch (Exception ex)
            {
                new GM_Panel().Error(ex);
            }
        }

        public static bool IsRunning
        {
            get
            {
                return _isRunning;
            }

            set
            {
                _isRunning = value;
            }
        }
    }
}
