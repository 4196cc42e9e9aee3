/*
 * Creates one group from the selection that is already active, or prompts for entities when there
 * is none. The work runs inside a document lock with the mediator locked. An empty selection ends
 * silently through NothingSelectedException, while other errors are printed. The finally block
 * always unlocks the mediator and refreshes every panel.
 */
namespace GM
{
    using System;

    using ZwSoft.ZwCAD.ApplicationServices;
    using ZwSoft.ZwCAD.DatabaseServices;
    using ZwSoft.ZwCAD.Internal;

    using ZWLibrary;

    class GroupCreator_cmd : GroupManipulation_cmd
    {
        public static void Run()
        {
            var cmd = new GroupCreator_cmd();
            cmd.Evaluate(); 
        }

        protected override void Evaluate()
        {
            if (_lic.GetState().IsActive() == false) return;

            Init();
            try
            {
                var doc = Application.DocumentManager.MdiActiveDocument;
                using (doc.LockDocument())
                {
                    var groupObjects = SSGet.GetActive();

                    if(null == groupObjects || groupObjects.Count == 0)
                    {
                        Utils.SetFocusToDwgView();
                        groupObjects = SSGet.Select(GMText.Get("IDS_SelectEntitiesToGroup"));
                    }

                    // Throwing here sends the empty case past GroupFactory.Create into the catch,
                    // which prints nothing for this exception type.
                    if (null == groupObjects || groupObjects.Count == 0) throw new NothingSelectedException();

                    GroupFactory.Create(groupObjects);
                }
            }
            catch (Exception e)
            {
                if((e is NothingSelectedException) == false)
                {
                    ZWLibrary.ZWPrinter.Print(e);
                }
            }
            finally
            {
                Finalize();
                // Runs even when creation fails, so panels always reflect the drawing after the
                // command.
                GM_Mediator.Update();
            }
        }
    }
}
