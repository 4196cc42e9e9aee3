/*
 * Sets the pickfirst selection from ids supplied by a subclass. SelectorByObjectIds collects ids
 * through Add and hands back a copy with duplicates dropped. Select is the one-call path that
 * builds a selector, fills it and applies it.
 */
namespace ZWLibrary
{
    using ZwSoft.ZwCAD.ApplicationServices;
    using ZwSoft.ZwCAD.DatabaseServices;
    public abstract class Selector
    {
        protected abstract ObjectIdCollection GetIds();

        public virtual void SetPickFirst()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            ObjectIdCollection _items = this.GetIds();
            // An empty result clears the current selection instead of setting an empty one.
            if (_items.Count == 0)
            {
                SSGet.ClearSelection();
                return;
            }
            ObjectId[] ids = new ObjectId[_items.Count];
            _items.CopyTo(ids, 0);
            doc.Editor.SetImpliedSelection(ids);
        }
    }

    public class SelectorByObjectIds : Selector
    {
        protected override ObjectIdCollection GetIds()
        {
            // Keeps the first occurrence of each id in its order, so A, B, A becomes A, B.
            ObjectIdCollection res = new ObjectIdCollection();
            foreach (ObjectId id in _items)
            {
                if (!res.Contains(id))
                {
                    res.Add(id);
                }
            }
            return res;
        }


        public void Add(ObjectIdCollection items)
        {
            foreach (ObjectId id in items)
            {
                _items.Add(id);
            }
        }
        public void Add(ObjectId[] items)
        {
            foreach (ObjectId id in items)
            {
                _items.Add(id);
            }
        }
        private ObjectIdCollection _items = new ObjectIdCollection();

        #region SERVICES

        internal static void Select(ObjectIdCollection entities)
        {
            SelectorByObjectIds sbri = new SelectorByObjectIds();
            sbri.Add(entities);

            sbri.SetPickFirst();
        }

        #endregion
    }
}
