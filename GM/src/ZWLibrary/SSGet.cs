/*
 * Reads selections from the active document's editor. GetActive returns the pickfirst selection
 * already made, and Select asks the user to pick objects under a prompt. The services set or clear
 * the pickfirst selection. Each static call uses a fresh instance, so the prompt and result are
 * not shared between calls.
 */
using System;
using System.Collections.Generic;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.DatabaseServices;

namespace ZWLibrary
{
    public class SSGet
    {
        private string _prompt;
        private PromptSelectionResult _selset;


        private SSGet()
        {
            _prompt = "";
        }
        private SSGet(string prompt)
        {
            _prompt = prompt;
        }


        public static ObjectIdCollection GetActive()
        {
            SSGet instance = new SSGet();
            return instance.getActive();
        }

        private ObjectIdCollection getActive()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            _selset = doc.Editor.SelectImplied();
            // A missing result or a missing selection set gives null, not an empty collection.
            if (_selset == null)
            {
                return null;
            }
            if (_selset.Value == null)
            {
                return null;
            }
            return new ObjectIdCollection(_selset.Value.GetObjectIds());
        }

        public static ObjectIdCollection Select(string prompt)
        {
            SSGet instance = new SSGet(prompt);
            instance.select();
            // A cancelled or failed pick returns null; only an OK status yields ids.
            if (instance._selset.Status == PromptStatus.OK)
            {
                return new ObjectIdCollection(instance._selset.Value.GetObjectIds());
            }
            return null;
        }

        private void select()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            PromptSelectionOptions pso = new PromptSelectionOptions();
            pso.MessageForAdding = _prompt;
            _selset = doc.Editor.GetSelection(pso);
        }

        #region SERVICES

        internal static void SetSelected(ObjectIdCollection selItems)
        {
            // An empty collection leaves the current selection as it is; ClearSelection is the way
            // to empty it.
            if (selItems.Count == 0)
            {
                return;
            }
            Document doc = Application.DocumentManager.MdiActiveDocument;
            ObjectId[] ids = new ObjectId[selItems.Count];
            selItems.CopyTo(ids, 0);
            doc.Editor.SetImpliedSelection(ids);
        }

        internal static void ClearSelection()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            // An empty array sets an empty implied selection.
            ObjectId[] ids = new ObjectId[0];
            doc.Editor.SetImpliedSelection(ids);
        }

        #endregion
    }
}
