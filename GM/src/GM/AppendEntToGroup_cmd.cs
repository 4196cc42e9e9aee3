/*
 * Appends entities the user picks to each group in a given set of group ids. Run stores the ids,
 * prompts through the inherited Select, which fills _items, and then calls Evaluate. Evaluate
 * locks the mediator, opens each group for write in its own transaction and appends the whole
 * selection to it. An empty or cancelled selection skips the appending but still unlocks the
 * mediator through Finalize.
 */
namespace GM
{
    using System;

    using ZwSoft.ZwCAD.ApplicationServices;
    using ZwSoft.ZwCAD.DatabaseServices;

    using ZWLibrary;

    class AppendEntToGroup_cmd : GroupManipulation_cmd
    {
        public static void Run(ObjectIdCollection groups)
        {
            var gr = new AppendEntToGroup_cmd()
            {
                _groups = groups
            };

            gr.Select(GMText.Get("IDS_SelectEntitiesToAppendToGroup"));
            gr.Evaluate();
        }

        protected override void Evaluate()
        {
            // An inactive license returns before Init, so the mediator is never locked and
            // Finalize is not needed.
            if (_lic.GetState().IsActive() == false) return;

            Init();
            if (_items == null || _items.Count == 0)
            {
                Finalize();
                return;
            }
            try
            {
                var doc = Application.DocumentManager.MdiActiveDocument;
                Database db = doc.Database;
                using (doc.LockDocument())
                {
                    foreach (ObjectId groupId in _groups)
                    {
                        // Each group gets its own transaction, so if a later group throws, appends
                        // already committed to earlier groups stay in the drawing.
                        Transaction tr = db.TransactionManager.StartTransaction();
                        using (tr)
                        {
                            Group group = (Group)tr.GetObject(groupId, OpenMode.ForWrite);
                            group.Append(_items);
                            tr.Commit();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ZWPrinter.Print(ex);
            }
            // Every exception is caught and printed above, so this unlock is reached whether or
            // not an append fails.
            Finalize();
        }
    }
}
