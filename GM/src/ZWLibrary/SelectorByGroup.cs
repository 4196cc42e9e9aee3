/*
 * A selector whose ids are all entity ids of one group, read again each time GetIds is called.
 */
namespace ZWLibrary
{
    using ZwSoft.ZwCAD.DatabaseServices;
    using ZwSoft.ZwCAD.EditorInput;

    public class SelectorByGroup : Selector
    {
        Group _group;

        public SelectorByGroup(Group group)
        {
            _group = group;
        }

        protected override ObjectIdCollection GetIds()
        {
            return new ObjectIdCollection(_group.GetAllEntityIds());
        }
    }
}
