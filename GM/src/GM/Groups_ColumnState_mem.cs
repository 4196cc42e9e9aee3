/*
 * Keeps a static reference to a grid's column collection, not a copy; IsInitialized is false both
 * before Save and when the saved collection holds no columns.
 */
namespace GM
{
    using System.Windows.Forms;

    class Groups_ColumnState_mem
    {
        private static DataGridViewColumnCollection _columns;

        public static void Save(DataGridViewColumnCollection columns)
        {
            _columns = columns;
        }

        internal static bool IsInitialized()
        {
            if(_columns == null)
            {
                return false;
            }
            if (_columns.Count == 0)
            {
                return false;
            }
            return true;
        }

        internal static DataGridViewColumnCollection Get()
        {
            return _columns;
        }
    }
}
