/*
 * Implements the Group:Paste command. It pastes clipboard contents as a block, explodes that block
 * and gathers the exploded entities into a new group. Initialize records the last entity before
 * the paste, so explode can tell whether the paste added one. Evaluate runs the paste
 * synchronously, then explodes the new last entity into _items. CleanUp erases the pasted block
 * only after a group was created.
 */
using System;
using ZWLibrary;

using ZwSoft.ZwCAD.Runtime;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.ApplicationServices;

using ZwSoft.ZwCAD.Geometry;


namespace GM
{
    public class PasteGroup_Cmd : GM_cmd
    {
        ObjectId _last;
        ObjectId _asBlock;
        ObjectIdCollection _items;

        [CommandMethod("Group:Paste")]
        public static void Run()
        {
            PasteGroup_Cmd cmd = new PasteGroup_Cmd();
            if (!cmd.Initialize()) { return; }
            if (!cmd.Evaluate()) { return; }
            cmd.CleanUp();
        }

        private void CleanUp()
        {
            Block block = new Block(_asBlock);
            block.Erase();
        }

        private bool Initialize()
        {
            if (!_lic.GetState().IsActive()) { return false; }
            _last = ZwSoft.ZwCAD.Internal.Utils.EntLast();
            return true;
        }

        private bool Evaluate()
        {
            pasteAsBlock();
            explode();
            if (!joinAsGroup()) { return false; }
            return true;
        }

        private void explode()
        {
            _asBlock = ZwSoft.ZwCAD.Internal.Utils.EntLast();
            // An unchanged last entity means nothing was pasted, so _items stays null.
            if (_last.Equals(_asBlock)) { return; }
            Block block = new Block(_asBlock);
            if (!block.IsInitialized()) { return; }
            block.Explode(out _items);
        }

        private void pasteAsBlock()
        {
            ResultBuffer cmd = new ResultBuffer();
            cmd.Add(new TypedValue((int)LispDataType.Text, "._PASTEBLOCK"));
            Cmd.ExecuteSynchronously(cmd);
        }

        private bool joinAsGroup()
        {
            // Nothing was exploded when nothing was pasted or the last entity is no block; then
            // CleanUp must not erase it.
            if (_items == null) { return false; }
            GroupFactory.Create(_items);
            return true;
        }
    }
}
