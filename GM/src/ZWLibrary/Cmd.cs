/*
 * Sends command lines to the native command entry point of the running CAD application, then keeps
 * feeding it until the command name is no longer listed in CMDNAMES. Execute builds the argument
 * buffer from a space-separated string, and ExecuteSynchronously takes a ready buffer whose first
 * value is the command name. Both go through Command, which skips the native call in application
 * context.
 */
namespace ZWLibrary
{
    using System.Runtime.InteropServices;
    using ZwSoft.ZwCAD.ApplicationServices;
    using ZwSoft.ZwCAD.Runtime;
    using ZwSoft.ZwCAD.DatabaseServices;

    internal class Cmd
    {
        [DllImport("ZWCAD.exe", EntryPoint = "zcedCmd", CallingConvention = CallingConvention.Cdecl)]
        static extern private int acedCmd(System.IntPtr resbufPtr);

        public const int RTREAL = 5001;
        public const int RTSTR = 5005;
        public const int RT3DPOINT = 5009;

        /// <summary>
        /// Runs the string's words through the native command call and then blocks until the
        /// command finishes; any exception is printed together with the command text.
        /// </summary>
        internal static void Execute(string p)
        {
            try
            {
                // Each space-separated word becomes one string argument, so "_.ZOOM _E" is sent as
                // two values.
                using (ResultBuffer args = new ResultBuffer(System.Array.ConvertAll(p.Split(' '), word => new TypedValue(RTSTR, word))))
                {
                    Command(args);
                }
                waitToTheEnd(p);
            }
            catch (System.Exception err)
            {
                ZWPrinter.Print(err);
                ZWPrinter.NewLine();
                ZWPrinter.Print(p);
            }
        }

        /// <summary>
        /// Each round passes a lone backslash string to the command call. The loop ends only when
        /// CmdNames.Has no longer finds the first word of p.
        /// </summary>
        private static void waitToTheEnd(string p)
        {
            while (CmdNames.Has(p))
            {
                using (ResultBuffer args = new ResultBuffer())
                {
                    args.Add(new TypedValue(RTSTR, "\\"));
                    acedCmd(args.UnmanagedObject);
                }
            }
        }

        internal static void ExecuteSynchronously(ResultBuffer cmd)
        {

            // The buffer must hold at least one value; its first value is taken as the command
            // name for the wait loop.
            ResultBufferEnumerator bufferEnum = cmd.GetEnumerator();
            bufferEnum.MoveNext();
            string commandName = bufferEnum.Current.Value.ToString();

            Command(cmd);
            waitToTheEnd(commandName);
        }
        private static int Command(ResultBuffer args)
        {
            // The native call is made only outside application context; in application context
            // nothing runs and 0 is returned.
            if (!Application.DocumentManager.IsApplicationContext){
                return acedCmd(args.UnmanagedObject);
            }
            return 0;
        }
    }


}
