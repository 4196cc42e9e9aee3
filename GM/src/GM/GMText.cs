/*
 * Looks up a localized string by resource key in the project's resource manager.
 */
using System.Windows.Forms;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.Runtime;

using ZWLibrary;

namespace GM
{
    public class GMText
    {
        public static string Get( string res )
        {
            return GM.Properties.Resources.ResourceManager.GetString( res );
        }
    }
}
