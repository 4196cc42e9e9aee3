/*
 * Base for group commands. It holds the target group ids, the selected item ids and the pick-style
 * memory. Init and Finalize bracket the mediator lock around a subclass's Evaluate. Select prompts
 * for entities under a document lock and stores any non-empty result in _items.
 */
namespace GM
{
    using System;
    using System.Linq;

    using ZwSoft.ZwCAD.ApplicationServices;
    using ZwSoft.ZwCAD.DatabaseServices;
    using ZwSoft.ZwCAD.EditorInput;
    using ZwSoft.ZwCAD.Internal;

    using ZWLibrary;

    abstract class GroupManipulation_cmd : GM_cmd
    {
        protected PickStyle _pickmem;
        protected ObjectIdCollection _groups;
        protected ObjectIdCollection _items { get; set; }

        protected GroupManipulation_cmd()
        {
            _pickmem = new PickStyle();
        }

        protected virtual void Init()
        {
            GM_Mediator.Lock();
        }

        protected virtual void Finalize()
        {
            GM_Mediator.UnLock();
        }

        protected abstract void Evaluate();

        protected virtual void Select(string prompt)
        {
            if (_lic.GetState().IsActive() == false) return;
            try
            {
                var doc = Application.DocumentManager.MdiActiveDocument;

                using (doc.LockDocument())
                {
                    Utils.SetFocusToDwgView();
                    // Pick style is forced to single mode only for this prompt; the finally block
                    // restores it even when selection throws or returns nothing.
                    _pickmem.SetMode(PickStyle.modes.Single);
                    SSGet.ClearSelection();

                    var items = SSGet.Select(prompt);

                    // An empty result leaves _items unchanged, null for a fresh command, which
                    // Evaluate then treats as nothing to do.
                    if (null == items || items.Count == 0) return;

                    _items = items;
                }
            }
            catch (Exception e)
            {
                ZWPrinter.Print(e);
            }
            finally
            {
                _pickmem.Restore();
            }
        }
    }

}
