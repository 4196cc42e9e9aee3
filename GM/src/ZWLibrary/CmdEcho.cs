/*
 * Saves CMDECHO when constructed, so Off or On can change it and Restore writes back the saved
 * value; construct it before changing the variable.
 */
namespace ZWLibrary
{
    internal class CmdEcho
    {
        private static string _NAME = "CMDECHO";
        int _mem;

        internal CmdEcho()
        {
            _mem = Get();
        }
        private int Get()
        {
            return new ZWVariable(_NAME).GetAsInt();
        }
        internal void Restore()
        {
            Set(_mem);
        }
        private void Set(int val)
        {
            new ZWVariable(_NAME).Set(val);
        }
        internal void Off()
        {
            Set(0);
        }
        internal void On()
        {
            Set(1);
        }
    }
}
