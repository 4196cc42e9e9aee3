/*
 * Looks up localized strings by ID in a resource set held in a separate assembly, GMLP.dll, loaded
 * from the folder of the running assembly. The static ResourceManager is created on the first
 * lookup and shared by all later ones, and load or lookup errors are shown in a message box.
 */
using System;
using System.Text;
using System.Resources;
using System.Windows.Forms;
using System.Reflection;
using System.Runtime.Remoting;
using System.IO;


using ZwSoft.ZwCAD.ApplicationServices;

using System.Security.Permissions;
using System.Runtime;


namespace GM
{
    class GMText
    {
       static System.Resources.ResourceManager resourceManager;

        public static String Get(String ID)
        {
            GMText txt = new GMText();
            return txt.get(ID);
        }

        private String get(String ID)
        {

            // While loading keeps failing, every call tries to load again.
            if(resourceManager == null) {  initResources(); }
            try
            {
                return resourceManager.GetString(ID);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, "", MessageBoxButtons.OK,  MessageBoxIcon.Question);
            }
            // Reached after any caught error, including a null manager after a failed load; the ID
            // is appended with no separator.
            return "failed to load resource" + ID;
        }

        void initResources()
        {
            try
            {
                Assembly a = Assembly.UnsafeLoadFrom(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\GMLP.dll");
                resourceManager = new System.Resources.ResourceManager("LP.Properties.Resources", a);
            }
            catch(Exception e)
            {
                MessageBox.Show(e.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Question);
            }
        }
    }
}
