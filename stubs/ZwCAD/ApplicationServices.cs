// Stand-in for the CAD host's application API (ZwSoft.ZwCAD.ApplicationServices): the document
// manager, documents and system variables. Only the members that the GM files call, and
// Open, which the stand-in host uses to open a drawing.
namespace ZwSoft.ZwCAD.ApplicationServices
{
    using System;
    using System.Collections.Generic;
    using ZwCADStandIn;
    using ZwSoft.ZwCAD.DatabaseServices;
    using ZwSoft.ZwCAD.EditorInput;

    public static class Application
    {
        private static Dictionary<string, object> _variables = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase)
        {
            { "PICKSTYLE", (short)1 }, { "CMDNAMES", "" }, { "CMDECHO", (short)1 }, { "LUPREC", (short)4 }, { "CVPORT", (short)2 }
        };

        public static DocumentCollection DocumentManager { get; } = new DocumentCollection();

        public static object GetSystemVariable(string name)
        {
            object value;
            return _variables.TryGetValue(name, out value) ? value : null;
        }

        public static void SetSystemVariable(string name, object value)
        {
            if (!_variables.ContainsKey(name)) { throw new ArgumentException("unknown system variable " + name); }
            _variables[name] = value is int ? (short)(int)value : value;
        }
    }

    public delegate void DocumentCollectionEventHandler(object sender, DocumentCollectionEventArgs e);

    public class DocumentCollectionEventArgs : EventArgs
    {
        public DocumentCollectionEventArgs(Document document) { Document = document; }
        public Document Document { get; }
    }

    public class DocumentCollection
    {
        public event DocumentCollectionEventHandler DocumentCreated;
        public event DocumentCollectionEventHandler DocumentActivated;

        public Document MdiActiveDocument { get; private set; }

        /// <summary>
        /// Outside a command the code runs in the application's context.
        /// </summary>
        public bool IsApplicationContext { get { return Application.GetSystemVariable("CMDNAMES").ToString().Length == 0; } }

        /// <summary>
        /// Opens a drawing file (Drawing's text format; null for an empty drawing), makes it the
        /// active document and raises DocumentCreated and DocumentActivated.
        /// </summary>
        public Document Open(string path)
        {
            Document doc = new Document(Drawing.Read(path));
            MdiActiveDocument = doc;
            if (DocumentCreated != null) { DocumentCreated(this, new DocumentCollectionEventArgs(doc)); }
            if (DocumentActivated != null) { DocumentActivated(this, new DocumentCollectionEventArgs(doc)); }
            return doc;
        }
    }

    public class Document
    {
        internal Document(Database db)
        {
            Database = db;
            Editor = new Editor(this);
        }

        public Database Database { get; }
        public Editor Editor { get; }
        public TransactionManager TransactionManager { get { return Database.TransactionManager; } }

        public DocumentLock LockDocument() { return new DocumentLock(); }

        /// <summary>
        /// The text runs as typed on the command line once the code that sends it has returned.
        /// </summary>
        public void SendStringToExecute(string command, bool activate, bool wrapUpInactiveDoc, bool echoCommand)
        {
            CommandLine.Post(command);
        }
    }

    /// <summary>
    /// The stand-in runs one document on one thread: the lock guards nothing.
    /// </summary>
    public class DocumentLock : IDisposable
    {
        public void Dispose() { }
    }
}
