// Stand-in for the CAD host's runtime API (ZwSoft.ZwCAD.Runtime): the plug-in interface, the
// command attribute and the host's exception. Only the members that the GM files call.
namespace ZwSoft.ZwCAD.Runtime
{
    public enum ErrorStatus
    {
        OK,
        WasErased,
        UnknownHandle,
        InvalidInput
    }

    /// <summary>
    /// The host's exception; its message is the status name with an 'e' before it, as "eWasErased".
    /// </summary>
    public class Exception : System.Exception
    {
        public Exception(ErrorStatus status) : base("e" + status) { ErrorStatus = status; }
        public ErrorStatus ErrorStatus { get; }
    }

    public interface IExtensionApplication
    {
        void Initialize();
        void Terminate();
    }

    [System.AttributeUsage(System.AttributeTargets.Method)]
    public class CommandMethodAttribute : System.Attribute
    {
        public CommandMethodAttribute(string globalName) { GlobalName = globalName; }
        public string GlobalName { get; }
    }
}

namespace ZwSoft.ZwCAD.Internal
{
    using ZwSoft.ZwCAD.ApplicationServices;
    using ZwSoft.ZwCAD.DatabaseServices;

    public static class Utils
    {
        /// <summary>
        /// The stand-in has no drawing window to focus.
        /// </summary>
        public static void SetFocusToDwgView() { }

        /// <summary>
        /// The last entity added to the drawing that is not erased, or ObjectId.Null.
        /// </summary>
        public static ObjectId EntLast()
        {
            ObjectId last = ObjectId.Null;
            foreach (DBObject obj in Application.DocumentManager.MdiActiveDocument.Database.Objects)
            {
                if (obj is Entity && !obj.IsErased) { last = obj.ObjectId; }
            }
            return last;
        }
    }
}
