/*
 * Base for license-checked commands: the constructor checks the license and shows the no-license
 * notice when it is inactive, and subclasses test _lic again before they act.
 */
namespace GM
{
    using ZwSoft.ZwCAD.Internal;

    using Aktywator;
    using UserPC;

    public abstract class GM_cmd
    {
        protected LicenseReader _lic;

        protected GM_cmd()
        {
            _lic = new LicenseReader(new GM2024());
            _lic.Check();
            if (_lic.GetState().IsActive() == false)
            {
                NoLicense.Run();
                return;
            }
        }
    }
}
