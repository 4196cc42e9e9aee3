/*
 * Removes the entities a user picks from each of a given set of groups. Run stores the groups,
 * prompts for the pick, then calls Evaluate. Evaluate needs an active license and a non-empty pick
 * after Init, excludes the picked entities from every group while the document is locked, and then
 * calls Finalize.
 */
using System.Linq;
using ZwSoft.ZwCAD.Runtime;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.Geometry;
using ZWLibrary;

namespace GM
{
    class RemoveEntFromGroup_cmd : GroupManipulation_cmd
    {
        public static void Run(ObjectIdCollection groups)
        {
            RemoveEntFromGroup_cmd cmd = new RemoveEntFromGroup_cmd { _groups = groups };
            cmd.Select(GMText.Get("IDS_SelectEntitiesToRemoveFromGroup"));
            cmd.Evaluate();
        }

        /// <summary>
        /// Does nothing without an active license or with an empty pick.
        /// </summary>
        protected override void Evaluate()
        {
            if (!_lic.GetState().IsActive()) { return; }
            Init();
            if (_items == null || _items.Count == 0){return; }
            using (DocumentLock loc = Application.DocumentManager.MdiActiveDocument.LockDocument())
            {
                // The same picked set is excluded from each group in turn.
                foreach (ObjectId gId in _groups)
                {
                    GroupExpander.Exclude(GroupFactory.Get(gId), _items);
                }
            }
            Finalize();
        }
    }



}
