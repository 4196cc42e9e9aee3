// Stand-in for the CAD host's drawing database (ZwSoft.ZwCAD.DatabaseServices), held in memory:
// objects with handles, the group dictionary, transactions, lines, block references and groups.
// Only the members that the GM files call, and what the stand-in itself needs.
namespace ZwSoft.ZwCAD.DatabaseServices
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.InteropServices;
    using ZwSoft.ZwCAD.Geometry;
    using ZwSoft.ZwCAD.Runtime;
    using CadException = ZwSoft.ZwCAD.Runtime.Exception;

    public enum OpenMode { ForRead, ForWrite }

    public struct Handle
    {
        public Handle(long value) { Value = value; }
        public long Value { get; }
        public override string ToString() { return Value.ToString("X"); }
    }

    public struct ObjectId : IEquatable<ObjectId>
    {
        internal ObjectId(DBObject obj) { Object = obj; }
        internal DBObject Object { get; }
        public static ObjectId Null { get { return new ObjectId(); } }
        public bool IsValid { get { return Object != null; } }
        public Handle Handle { get { return Object == null ? new Handle() : Object.Handle; } }
        public bool Equals(ObjectId other) { return ReferenceEquals(Object, other.Object); }
        public override bool Equals(object obj) { return obj is ObjectId && Equals((ObjectId)obj); }
        public override int GetHashCode() { return Object == null ? 0 : Object.GetHashCode(); }
        public override string ToString() { return "(" + Handle.Value + ")"; }
    }

    public class ObjectIdCollection : List<ObjectId>
    {
        public ObjectIdCollection() { }
        public ObjectIdCollection(ObjectId[] ids) : base(ids) { }
    }

    public class DBObjectCollection : List<DBObject>, IDisposable
    {
        public void Dispose() { }
    }

    public class DBObject : IDisposable
    {
        internal Database Db;
        internal int OpenCount;

        public Handle Handle { get; internal set; }
        public ObjectId ObjectId { get { return Db == null ? ObjectId.Null : new ObjectId(this); } }
        public ObjectId Id { get { return ObjectId; } }
        public bool IsErased { get; private set; }
        public bool IsReadEnabled { get { return OpenCount > 0; } }

        public void Erase()
        {
            IsErased = true;
            if (Db != null) { Db.Erased(this); }
        }

        /// <summary>
        /// The groups that hold this object.
        /// </summary>
        public ObjectIdCollection GetPersistentReactorIds()
        {
            ObjectIdCollection ids = new ObjectIdCollection();
            if (Db == null) { return ids; }
            foreach (Group g in Db.Objects.OfType<Group>().Where(g => !g.IsErased && g.Members.Contains(ObjectId))) { ids.Add(g.ObjectId); }
            return ids;
        }

        public void Dispose() { }
    }

    public abstract class Entity : DBObject
    {
        public abstract Extents3d GeometricExtents { get; }
        /// <summary>
        /// Always has a value in this stub, unlike the host's Bounds, which is null for an entity
        /// without valid extents.
        /// </summary>
        public Extents3d? Bounds { get { return GeometricExtents; } }
        internal abstract Entity TransformedCopy(Matrix3d m);
    }

    public class Line : Entity
    {
        public Line(Point3d start, Point3d end) { StartPoint = start; EndPoint = end; }
        public Point3d StartPoint { get; }
        public Point3d EndPoint { get; }

        public override Extents3d GeometricExtents
        {
            get
            {
                Extents3d e = new Extents3d(StartPoint, StartPoint);
                e.AddPoint(EndPoint);
                return e;
            }
        }

        internal override Entity TransformedCopy(Matrix3d m) { return new Line(StartPoint.TransformBy(m), EndPoint.TransformBy(m)); }
        public override string ToString() { return "Line " + StartPoint + " " + EndPoint; }
    }

    /// <summary>
    /// A reference that holds its block's entities itself, placed by a displacement.
    /// </summary>
    public class BlockReference : Entity
    {
        internal List<Entity> Content;
        internal Vector3d Position;

        internal BlockReference(List<Entity> content, Vector3d position) { Content = content; Position = position; }

        public override Extents3d GeometricExtents
        {
            get
            {
                DBObjectCollection pieces = new DBObjectCollection();
                Explode(pieces);
                Extents3d e = ((Entity)pieces[0]).GeometricExtents;
                foreach (Entity piece in pieces) { e.AddExtents(piece.GeometricExtents); }
                return e;
            }
        }

        /// <summary>
        /// New entities, not in the database, for the block's entities at the reference's place.
        /// </summary>
        public void Explode(DBObjectCollection entitySet)
        {
            foreach (Entity e in Content) { entitySet.Add(e.TransformedCopy(Matrix3d.Displacement(Position))); }
        }

        internal override Entity TransformedCopy(Matrix3d m) { return new BlockReference(Content, (Point3d.Origin + Position).TransformBy(m) - Point3d.Origin); }
        public override string ToString() { return "BlockReference of " + Content.Count + " entities at " + (Point3d.Origin + Position); }
    }

    public class BlockTableRecord : DBObject
    {
        public ObjectId AppendEntity(Entity entity)
        {
            Db.Add(entity);
            Db.Appended(entity);
            return entity.ObjectId;
        }
    }

    public class Group : DBObject
    {
        internal ObjectIdCollection Members = new ObjectIdCollection();
        private string _name = "";

        public string Description { get; set; } = "";
        public bool Selectable { get; set; } = true;

        /// <summary>
        /// Renaming a group in the database renames its entry in the group dictionary.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                if (Db != null) { Db.GroupDictionary.Rename(_name, value, ObjectId); }
                _name = value;
            }
        }

        public void Append(ObjectIdCollection ids)
        {
            foreach (ObjectId id in ids) { if (!Members.Contains(id)) Members.Add(id); }
        }

        public void Remove(ObjectId id) { Members.Remove(id); }

        public ObjectId[] GetAllEntityIds() { return Members.Where(id => !id.Object.IsErased).ToArray(); }
    }

    public struct DBDictionaryEntry
    {
        public DBDictionaryEntry(string key, ObjectId value) { Key = key; Value = value; }
        public string Key { get; }
        public ObjectId Value { get; }
    }

    public class DBDictionary : DBObject, IEnumerable<DBDictionaryEntry>
    {
        private SortedDictionary<string, ObjectId> _entries = new SortedDictionary<string, ObjectId>(StringComparer.OrdinalIgnoreCase);

        public int Count { get { return _entries.Count; } }
        public bool Contains(string key) { return _entries.ContainsKey(key); }

        public ObjectId SetAt(string key, DBObject value)
        {
            bool added = value.Db == null;
            if (added) { Db.Add(value); }
            _entries[key] = value.ObjectId;
            if (added) { Db.Appended(value); }
            return value.ObjectId;
        }

        public ObjectId Remove(string key)
        {
            ObjectId id;
            if (!_entries.TryGetValue(key, out id)) { throw new CadException(ErrorStatus.InvalidInput); }
            _entries.Remove(key);
            return id;
        }

        internal void Rename(string oldKey, string newKey, ObjectId id)
        {
            ObjectId held;
            if (!_entries.TryGetValue(oldKey, out held) || !held.Equals(id)) { return; }
            if (!string.Equals(oldKey, newKey, StringComparison.OrdinalIgnoreCase) && Contains(newKey)) { throw new CadException(ErrorStatus.InvalidInput); }
            _entries.Remove(oldKey);
            _entries[newKey] = id;
        }

        public IEnumerator<DBDictionaryEntry> GetEnumerator()
        {
            return _entries.Select(e => new DBDictionaryEntry(e.Key, e.Value)).ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class ViewTableRecord : DBObject
    {
        public Point2d CenterPoint { get; set; }
        public double Width { get; set; } = 100;
        public double Height { get; set; } = 100;
        public Vector3d ViewDirection { get; set; } = new Vector3d(0, 0, 1);
        public Point3d Target { get; set; }
        public double ViewTwist { get; set; }

        internal ViewTableRecord Copy() { return (ViewTableRecord)MemberwiseClone(); }
    }

    public delegate void ObjectEventHandler(object sender, ObjectEventArgs e);
    public delegate void ObjectErasedEventHandler(object sender, ObjectErasedEventArgs e);

    public class ObjectEventArgs : EventArgs
    {
        public ObjectEventArgs(DBObject obj) { DBObject = obj; }
        public DBObject DBObject { get; }
    }

    public class ObjectErasedEventArgs : ObjectEventArgs
    {
        public ObjectErasedEventArgs(DBObject obj, bool erased) : base(obj) { Erased = erased; }
        public bool Erased { get; }
    }

    /// <summary>
    /// A drawing in memory. Objects get handles in the order they are added: the named objects
    /// dictionary is 1, the group dictionary 2, the model space 3.
    /// </summary>
    public class Database
    {
        private List<DBObject> _objects = new List<DBObject>();
        internal DBDictionary GroupDictionary = new DBDictionary();
        private BlockTableRecord _modelSpace = new BlockTableRecord();

        public Database()
        {
            DBDictionary named = new DBDictionary();
            Add(named);
            named.SetAt("GROUP", GroupDictionary);
            Add(_modelSpace);
            TransactionManager = new TransactionManager();
        }

        public event ObjectEventHandler ObjectAppended;
        public event ObjectEventHandler ObjectModified;
        public event ObjectErasedEventHandler ObjectErased;

        public TransactionManager TransactionManager { get; }
        public ObjectId GroupDictionaryId { get { return GroupDictionary.ObjectId; } }
        public ObjectId CurrentSpaceId { get { return _modelSpace.ObjectId; } }
        /// <summary>
        /// Fixed at true in this stub, as if model space were always current. In the host it
        /// follows the TILEMODE system variable.
        /// </summary>
        public bool TileMode { get { return true; } }
        public Point3d Extmin { get { return Extents.MinPoint; } }
        public Point3d Extmax { get { return Extents.MaxPoint; } }
        /// <summary>
        /// Paper-space extents are fixed at the origin in this stub, whereas the host gives the
        /// extents of what is drawn in paper space.
        /// </summary>
        public Point3d Pextmin { get { return Point3d.Origin; } }
        public Point3d Pextmax { get { return Point3d.Origin; } }

        internal IEnumerable<DBObject> Objects { get { return _objects.ToArray(); } }

        private Extents3d Extents
        {
            get
            {
                Entity[] all = _objects.OfType<Entity>().Where(e => !e.IsErased).ToArray();
                if (all.Length == 0) { return new Extents3d(); }
                Extents3d ext = all[0].GeometricExtents;
                foreach (Entity e in all) { ext.AddExtents(e.GeometricExtents); }
                return ext;
            }
        }

        public ObjectId GetObjectId(bool createIfNotFound, Handle objHandle, int identifier)
        {
            DBObject obj = _objects.FirstOrDefault(o => o.Handle.Value == objHandle.Value);
            if (obj == null) { throw new CadException(ErrorStatus.UnknownHandle); }
            return obj.ObjectId;
        }

        internal void Add(DBObject obj)
        {
            obj.Db = this;
            obj.Handle = new Handle(_objects.Count + 1);
            _objects.Add(obj);
        }

        internal void Appended(DBObject obj) { Raise(ObjectAppended, obj); }

        internal void Raise(ObjectEventHandler handler, DBObject obj)
        {
            if (handler != null) { handler(this, new ObjectEventArgs(obj)); }
        }

        internal void Raise(ObjectErasedEventHandler handler, DBObject obj)
        {
            if (handler != null) { handler(this, new ObjectErasedEventArgs(obj, true)); }
        }

        internal void Modified(DBObject obj) { Raise(ObjectModified, obj); }
        internal void Erased(DBObject obj) { Raise(ObjectErased, obj); }
    }

    public class TransactionManager
    {
        internal TransactionManager() { }
        public Transaction StartTransaction() { return new Transaction(); }
    }

    /// <summary>
    /// Opens objects; Commit raises ObjectModified for each object opened for write that is not
    /// erased. The stand-in undoes nothing when a transaction ends without Commit.
    /// </summary>
    public class Transaction : IDisposable
    {
        private List<DBObject> _read = new List<DBObject>();
        private List<DBObject> _written = new List<DBObject>();

        public DBObject GetObject(ObjectId id, OpenMode mode) { return GetObject(id, mode, false); }

        public DBObject GetObject(ObjectId id, OpenMode mode, bool openErased)
        {
            DBObject obj = id.Object;
            if (obj == null) { throw new CadException(ErrorStatus.InvalidInput); }
            if (obj.IsErased && !openErased) { throw new CadException(ErrorStatus.WasErased); }
            Open(obj, mode == OpenMode.ForWrite);
            return obj;
        }

        public void AddNewlyCreatedDBObject(DBObject obj, bool add)
        {
            // The add flag is ignored: the object is always opened for write and reported as
            // modified on Commit. In the host, false takes the object out of the transaction
            // instead.
            Open(obj, true);
        }

        private void Open(DBObject obj, bool write)
        {
            obj.OpenCount++;
            _read.Add(obj);
            if (write && !_written.Contains(obj)) { _written.Add(obj); }
        }

        public void Commit()
        {
            foreach (DBObject obj in _written.Where(o => !o.IsErased && o.Db != null)) { obj.Db.Modified(obj); }
            Dispose();
        }

        public void Dispose()
        {
            foreach (DBObject obj in _read) { obj.OpenCount--; }
            _read.Clear();
            _written.Clear();
        }
    }

    public enum LispDataType
    {
        Text = 5005
    }

    public struct TypedValue
    {
        public TypedValue(int typeCode, object value) { TypeCode = (short)typeCode; Value = value; }
        public short TypeCode { get; }
        public object Value { get; }
    }

    /// <summary>
    /// Its unmanaged form is a handle that the stand-in's native zcedCmd gives back to it.
    /// </summary>
    public class ResultBuffer : IDisposable
    {
        internal List<TypedValue> Values = new List<TypedValue>();
        private GCHandle _handle;

        public ResultBuffer(params TypedValue[] values) { Values.AddRange(values); }

        ~ResultBuffer() { Dispose(); }

        public void Dispose() { if (_handle.IsAllocated) _handle.Free(); }

        public void Add(TypedValue value) { Values.Add(value); }
        public ResultBufferEnumerator GetEnumerator() { return new ResultBufferEnumerator(Values); }

        public IntPtr UnmanagedObject
        {
            get
            {
                if (!_handle.IsAllocated) { _handle = GCHandle.Alloc(this, GCHandleType.Weak); }
                return GCHandle.ToIntPtr(_handle);
            }
        }

        internal static ResultBuffer FromUnmanaged(IntPtr p) { return (ResultBuffer)GCHandle.FromIntPtr(p).Target; }
    }

    public class ResultBufferEnumerator
    {
        private List<TypedValue> _values;
        private int _at = -1;
        internal ResultBufferEnumerator(List<TypedValue> values) { _values = values; }
        public bool MoveNext() { return ++_at < _values.Count; }
        public TypedValue Current { get { return _values[_at]; } }
    }

    public static class SymbolUtilityServices
    {
        /// <summary>
        /// Throws for an empty name, one longer than 255, one with a leading or trailing space, or
        /// one holding any of &lt;&gt;/\":;?*,=` (or | unless allowed).
        /// </summary>
        public static void ValidateSymbolName(string name, bool allowVerticalBar)
        {
            string bad = "<>/\\\":;?*,=`" + (allowVerticalBar ? "" : "|");
            if (string.IsNullOrEmpty(name) || name.Length > 255 || name.Trim() != name || name.IndexOfAny(bad.ToCharArray()) >= 0)
            {
                throw new CadException(ErrorStatus.InvalidInput);
            }
        }
    }
}
