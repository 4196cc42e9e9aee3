/*
 * Wraps an ObjectId that is either given directly or resolved in the active drawing from a
 * hexadecimal handle string, such as "1A", which is handle 26.
 */
namespace ZWLibrary
{
    using System;

    using ZwSoft.ZwCAD.ApplicationServices;
    using ZwSoft.ZwCAD.DatabaseServices;

    public class ZWObjectId
    {
        ObjectId _id;

        public ZWObjectId(ObjectId id)
        {
            _id = id;
        }

        public ZWObjectId(string handle)
        {
            var db = Application.DocumentManager.MdiActiveDocument.Database;

            // Any failure, such as non-hex text or a handle the database cannot resolve, is
            // swallowed and leaves _id at its default null id.
            try
            {
                var h = new Handle(Convert.ToInt64(handle, 16));
                _id = db.GetObjectId(false, h, 0);
            }
            catch (Exception) { }
        }

        public ObjectId Id()
        {
            return _id;
        }
    }
}
