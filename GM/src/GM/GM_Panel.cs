/*
 * Hosts the group list in a dockable palette window that is created once and kept in static fields
 * for the session. The command entry enables the mediator. The constructor and Start both build
 * the palette on demand, and Start also unlocks the mediator, shows the palette and refreshes the
 * list. Hiding the palette disables both the mediator and the module state. After that, the
 * constructor and Start return early for as long as the module reports itself disabled.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Runtime;
using ZwSoft.ZwCAD.Windows;

namespace GM
{
    public class GM_Panel
    {
        /// <summary>
        /// Shared by every instance, so the static helpers below reach the one tab through it.
        /// </summary>
        private static Groups_tab _groupsTab;
        private static PaletteSet _ps;

        [CommandMethod( "GroupManager:Panel" )]
        public static void Run()
        {
            GM_Mediator.Enable();

            var gm_panel = new GM_Panel();
            gm_panel.Start();
        }

        public GM_Panel()
        {
            if ( GM_Module_mem.IsDisabled ) return;

            Initialize();
        }

        private static void Initialize()
        {
            // This guard makes repeated commands reuse the single palette instead of stacking new
            // windows.
            if ( _ps != null ) return;

            _ps = new PaletteSet( "Group Manager" );
            _ps.DockEnabled = DockSides.Left | DockSides.Right;
            _ps.Dock = DockSides.Left;

            _ps.TitleBarLocation = PaletteSetTitleBarLocation.Right;
            _ps.Style = PaletteSetStyles.ShowCloseButton |
                            PaletteSetStyles.ShowAutoHideButton |
                            PaletteSetStyles.ShowPropertiesMenu |
                            PaletteSetStyles.NameEditable |
                            PaletteSetStyles.Snappable |
                            PaletteSetStyles.UsePaletteNameAsTitleForSingle;

            _ps.EnableTransparency( true );

            _groupsTab = new Groups_tab();

            _ps.Size = new Size( 350, 500 );

            _ps.Add( GMText.Get( "IDS_Groups" ), _groupsTab );

            _ps.Visible = true;
            _ps.Dock = DockSides.Left;

            // Subscribed inside the guard, so the close handler is attached only once.
            _ps.StateChanged += new PaletteSetStateEventHandler( OnPaletteClose );
        }

        public void Start()
        {
            // Unlocking comes before the disabled check, so it happens even when nothing is shown.
            GM_Mediator.UnLock();

            if ( GM_Module_mem.IsDisabled ) return;

            if ( _ps == null )
            {
                Initialize();
            }

            _ps.Visible = true;
            _groupsTab.RefreshGroups();
        }

        private static void OnPaletteClose( object sender, PaletteSetStateEventArgs e )
        {
            // Only a hide counts as closing; other state changes leave the module running.
            if ( e.NewState == StateEventIndex.Hide )
            {
                GM_Mediator.Disable();
                GM_Module_mem.Disable();
            }
        }

        internal static void RefreshSelection( ObjectIdCollection sset )
        {
            _groupsTab.RefreshSelection( sset );
        }

        internal void Error( System.Exception ex )
        {
            _groupsTab.Error( ex );
        }
    }
}
