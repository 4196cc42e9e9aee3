/*
 * Explodes each group in a given id set through GroupExpander, inside a document lock with the
 * mediator locked. There is no catch, so an exception propagates to the caller after the finally
 * block has unlocked and refreshed.
 */
namespace GM
{
    using ZwSoft.ZwCAD.ApplicationServices;
    using ZwSoft.ZwCAD.DatabaseServices;
    using ZwSoft.ZwCAD.EditorInput;

    using ZWLibrary;

    class GroupExploder_cmd : GroupManipulation_cmd
    {
        public static void Run(ObjectIdCollection groups)
        {

            var cmd = new GroupExploder_cmd()
            {
                _groups = groups
            };
            cmd.Evaluate();
        }

        protected override void Evaluate()
        {
            // An inactive license returns before Init, so nothing is locked and no refresh
            // happens.
            if (_lic.GetState().IsActive() == false) return;

            Init();
            try
            {
                var doc = Application.DocumentManager.MdiActiveDocument;
                using (doc.LockDocument())
                {
                    foreach (ObjectId group in _groups)
                    {
                        GroupExpander.Explode(GroupFactory.Get(group));
                    }
                }
            }
            finally
            {
                // As in the creator command, an exception while exploding still unlocks the
                // mediator and refreshes the panels.
                Finalize();
                GM_Mediator.Update();
            }
        }

        protected override void Finalize()
        {
            // The base call already clears the lock, so the second UnLock finds the flag false and
            // changes nothing.
            base.Finalize();
            GM_Mediator.UnLock();
        }
    }
}
