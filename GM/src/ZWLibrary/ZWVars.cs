/*
 * Reads and writes system variables by name. ZWVariable wraps one name, and PickStyle saves
 * PICKSTYLE on construction so SetMode can change it and Restore writes back the saved value.
 */
namespace ZWLibrary
{
    using System;
    using ZwSoft.ZwCAD.ApplicationServices;

    public class PickStyle
    {
        internal enum modes
        {
            Single = 0,
            Group = 1,
            AssociatedHatch = 2
        }

        modes _mem;
        private static string _NAME = "PICKSTYLE";

        internal PickStyle()
        {
            _mem = (modes)new ZWVariable(_NAME).GetAsInt();
        }
        internal void SetMode(modes mode)
        {
            new ZWVariable(_NAME).Set((int)mode);
        }
        internal void Restore()
        {
            SetMode(_mem);
        }

        internal modes GetMode()
        {
            return (modes)new ZWVariable(_NAME).GetAsInt();
        }
    }
    public class ZWVariable
    {
        private string _name;

        public ZWVariable(string name)
        {
            _name = name;
        }

        internal int GetAsInt()
        {
            // The value is parsed as a short, so a non-numeric value or one outside the short
            // range throws.
            return short.Parse(Application.GetSystemVariable(_name).ToString());
        }

        internal void Set(int val)
        {
            Application.SetSystemVariable(_name, val);
        }
        internal string GetAsString()
        {
            object o = Application.GetSystemVariable(_name);
            // A null value gives an empty string.
            if (o == null)
            {
                return "";
            }
            return o.ToString();
        }
    }
}
