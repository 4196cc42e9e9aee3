/*
 * Asks the active document's editor to redraw the screen.
 */
namespace ZWLibrary
{
    using ZwSoft.ZwCAD.ApplicationServices;

    class Regen
    {
        public static void UpdateScreen()
        {
            Application.DocumentManager.MdiActiveDocument.Editor.UpdateScreen();
        }
    }
}
