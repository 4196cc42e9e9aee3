using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.Runtime;
using ZwSoft.ZwCAD.EditorInput;

using ZwSoft.ZwCAD.DatabaseServices;
using ZWLibrary;

namespace GM
{
    /// <summary>
    /// Checks the license before anything else. Without an active license, no reactors or panel are
    /// started.
    /// </summary>
    public class GM_Module : IExtensionApplication
    {
        public void Initialize()
        {
            // Read before the licence check, so that Terminate writes back the stored state even
            // when the module does not start.
            GM_Module_mem.Initialize();

            UserPC.LicenseReader reader = new UserPC.LicenseReader(new Aktywator.GM2024());
            reader.Check();
            License.LicenseStateComponent state = reader.GetState();

            if (!state.IsActive()) { NoLicense.Run(); return; }
            // An expiring license only warns, and startup continues.
            if (state is License.ExpiringState) { ExpiringLicense.Run(); }

            // The instance is created before the static Init calls.
            new GM_Reactors();
            GM_Reactors.InitThisDrawing();
            GM_Reactors.InitDrawingNewOrOpen();

            new GM_Panel().Start();
        }

        public void Terminate()
        {
            GM_Module_mem.Terminate();
            GM_Reactors.Terminate();
        }
    }
}
