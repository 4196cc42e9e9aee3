// Stand-in for the licence client that GM_Module and GM_cmd create. Its licence server can't be
// had, so this stand-in always refuses: GetState() is never active, whatever the product, setting,
// file or date.
namespace UserPC
{
    using License;

    public class LicenseReader
    {
        private LicenseStateComponent _state = new LicenseStateComponent();

        public LicenseReader(Aktywator.GM2024 product) { }

        /// <summary>
        /// Asks the licence server, which refuses.
        /// </summary>
        public void Check()
        {
            _state = new LicenseStateComponent();
        }

        public LicenseStateComponent GetState()
        {
            return _state;
        }
    }
}

namespace Aktywator
{
    /// <summary>
    /// The product whose licence is read: GM of 2024.
    /// </summary>
    public class GM2024
    {
    }
}
