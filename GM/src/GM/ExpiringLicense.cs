/*
 * Shows a modal warning box that the license is expiring.
 */
namespace GM
{
    using System.Windows.Forms;

    class ExpiringLicense
    {
        public static void Run()
        {
            MessageBox.Show(GMText.Get("IDS_GMLicenseExpiring"), "", MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }
    }
}
