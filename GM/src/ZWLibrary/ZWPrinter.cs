/*
 * Writes messages to the active document's command line. The error-status, exception, int and
 * newline overloads all convert their value to text and pass it to Print(string).
 */
namespace ZWLibrary
{
    using System;

    using ZwSoft.ZwCAD.ApplicationServices;
    using ZwSoft.ZwCAD.DatabaseServices;
    using ZwSoft.ZwCAD.EditorInput;
    using ZwSoft.ZwCAD.Runtime;
    using Exception = System.Exception;

    public class ZWPrinter
    {
        public static void Print(ErrorStatus val)
        {
            Print(val.ToString());
        }

        public static void Print(Exception val)
        {
            Print(val.ToString());
        }

        internal static void NewLine()
        {
            Print("\n");
        }

        internal static void Print(int p)
        {
            Print(p.ToString());
        }

        public static void Print(string val)
        {
            // If there is no active document or the write throws, the error goes to the console
            // instead, so callers printing from their own catch blocks do not throw again.
            try
            {
                var doc = Application.DocumentManager.MdiActiveDocument;
                var ed = doc.Editor;
                ed.WriteMessage(val);
            }
            catch(Exception ex)
            {
                Console.Write(ex);
            }
            
        }
    }
}
