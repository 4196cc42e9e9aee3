// Stand-in for the CAD host's palette window (ZwSoft.ZwCAD.Windows), shown as a Windows Forms
// window with one tab per added control. Its close button hides it and raises StateChanged with
// Hide. Only the members that the GM files call.
namespace ZwSoft.ZwCAD.Windows
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    [Flags]
    public enum DockSides { None = 0, Left = 1, Right = 2, Top = 4, Bottom = 8 }

    public enum PaletteSetTitleBarLocation { Left, Right }

    [Flags]
    public enum PaletteSetStyles
    {
        ShowCloseButton = 1, ShowAutoHideButton = 2, ShowPropertiesMenu = 4, NameEditable = 8, Snappable = 16, UsePaletteNameAsTitleForSingle = 32
    }

    public enum StateEventIndex { Show, Hide }

    public delegate void PaletteSetStateEventHandler(object sender, PaletteSetStateEventArgs e);

    public class PaletteSetStateEventArgs : EventArgs
    {
        public PaletteSetStateEventArgs(StateEventIndex newState) { NewState = newState; }
        public StateEventIndex NewState { get; }
    }

    public class PaletteSet
    {
        private Form _window;
        private TabControl _tabs = new TabControl { Dock = DockStyle.Fill };

        public PaletteSet(string name)
        {
            _window = new Form { Text = name, ShowInTaskbar = false };
            _window.Controls.Add(_tabs);
            _window.FormClosing += (sender, e) =>
            {
                if (e.CloseReason != CloseReason.UserClosing) { return; }
                e.Cancel = true;
                Visible = false;
            };
        }

        public event PaletteSetStateEventHandler StateChanged;

        /// <summary>
        /// These four settings are only stored and have no effect on the form. The host's palette
        /// set docks and changes its title bar and buttons when they are set.
        /// </summary>
        public DockSides DockEnabled { get; set; }
        public DockSides Dock { get; set; }
        public PaletteSetTitleBarLocation TitleBarLocation { get; set; }
        public PaletteSetStyles Style { get; set; }
        public Size Size { get { return _window.Size; } set { _window.Size = value; } }

        public bool Visible
        {
            get { return _window.Visible; }
            set
            {
                if (_window.Visible == value) { return; }
                _window.Visible = value;
                if (StateChanged != null) { StateChanged(this, new PaletteSetStateEventArgs(value ? StateEventIndex.Show : StateEventIndex.Hide)); }
            }
        }

        /// <summary>
        /// The body is empty, so the window's transparency never changes. The host's palette set
        /// turns transparency on or off with this call.
        /// </summary>
        public void EnableTransparency(bool value) { }

        public void Add(string name, Control control)
        {
            TabPage page = new TabPage(name);
            control.Dock = DockStyle.Fill;
            page.Controls.Add(control);
            _tabs.TabPages.Add(page);
        }
    }
}
