// Stand-in for the CAD host program, doing its part and no more: it opens a drawing from a text
// file, loads the plug-in and calls Initialize, runs the command names read from standard input
// on the Windows Forms loop that shows the palette and message boxes, and calls Terminate at the
// end of the input.
namespace ZwCADStandIn
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Threading;
    using System.Windows.Forms;
    using ZwSoft.ZwCAD.Runtime;

    static class Program
    {
        /// <summary>
        /// Host.exe DRAWING [PLUGIN]; the plug-in is GM.dll beside the host unless named.
        /// </summary>
        [STAThread]
        static int Main(string[] args)
        {
            if (args.Length < 1) { Console.WriteLine("usage: Host.exe DRAWING [PLUGIN]"); return 1; }
            string plugin = args.Length > 1 ? args[1] : System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GM.dll");

            Control loop = new Control();
            _ = loop.Handle;
            CommandLine.Poster = action => loop.BeginInvoke(action);

            ZwSoft.ZwCAD.ApplicationServices.Application.DocumentManager.Open(args[0]);
            List<IExtensionApplication> apps = CommandLine.Load(Assembly.LoadFrom(plugin));

            loop.BeginInvoke((Action)(() =>
            {
                try
                {
                    foreach (IExtensionApplication app in apps) { app.Initialize(); }
                }
                catch (System.Exception e)
                {
                    Console.WriteLine(e);
                }
                Prompt();
                new Thread(() => ReadCommands(loop)) { IsBackground = true }.Start();
            }));
            System.Windows.Forms.Application.Run();

            foreach (IExtensionApplication app in apps) { app.Terminate(); }
            return 0;
        }

        /// <summary>
        /// Each line runs on the forms loop; the next is read once it has run, so that a command's
        /// own prompts read theirs from the same input.
        /// </summary>
        static void ReadCommands(Control loop)
        {
            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                string command = line;
                loop.Invoke((Action)(() => { CommandLine.Run(command); Prompt(); }));
            }
            loop.BeginInvoke((Action)System.Windows.Forms.Application.ExitThread);
        }

        static void Prompt()
        {
            Console.Write("\nCommand: ");
        }
    }
}
