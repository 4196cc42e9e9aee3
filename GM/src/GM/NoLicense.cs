/*
 * Shows the language pack's license-expired message in a modal box.
 */
using System.Windows.Forms;

namespace GM
{
    class NoLicense
    {
        public static void Run()
        {
            MessageBox.Show(GMText.Get("IDS_GMLicenseExpired"), "", MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }
    }
}
