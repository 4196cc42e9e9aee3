/*
 * Holds one shared Transaction reference in a static field; Set replaces it and Get returns it.
 */
namespace GM
{
    using ZwSoft.ZwCAD.DatabaseServices;

    class GM_TransactionMem
    {
        static Transaction _mem;

        internal static void Set(Transaction transaction)
        {
             _mem = transaction;
        }

        internal static Transaction Get()
        {
            return _mem;
        }
    }
}
