/*
 * Combines two selection sets into a new id collection and leaves both sets unchanged.
 */
namespace ZWLibrary
{
    using System.Collections.Generic;
    using ZwSoft.ZwCAD.EditorInput;
    using ZwSoft.ZwCAD.DatabaseServices;

    public static class SelectionSetExtender
    {
        public static ObjectIdCollection Add(this SelectionSet val, SelectionSet that)
        {
            if (that.Count == 0)
            {
                return new ObjectIdCollection(val.GetObjectIds());
            }
            // Appends the ids of that after the ids of val, with no duplicate check.
            ObjectIdCollection res = new ObjectIdCollection(val.GetObjectIds());
            foreach (ObjectId id in that.GetObjectIds())
            {
                res.Add(id);
            }
            return res;
        }
        public static ObjectIdCollection Remove(this SelectionSet val, SelectionSet that)
        {
            if (that.Count == 0)
            {
                return new ObjectIdCollection(val.GetObjectIds());
            }
            ObjectIdCollection res = new ObjectIdCollection(val.GetObjectIds());
            // Each id of that is removed once if present; ids not in val are skipped.
            foreach (ObjectId id in that.GetObjectIds())
            {
                if (res.Contains(id))
                {
                    res.Remove(id);
                }
            }
            return res;
        }
    }
}
