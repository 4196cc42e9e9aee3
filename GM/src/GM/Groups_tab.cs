/*
 * Provides the palette's user control: a grid of drawing groups, toolbar images that launch group
 * commands, a pick-style toggle, a name filter and a count line. Grid edits go through the event
 * handlers to the grid's own OnCheckBoxClicked and OnCellChanged, and the buttons pass the grid's
 * selected groups to command classes. The control registers itself with GM_Mediator as an
 * IMediable, so creating or erasing groups updates the count. While the mediator is locked, grid
 * value handling and refreshes are skipped.
 */
using System;
using System.Resources;
using System.Windows.Forms;
using ZWLibrary;
using ZwSoft.ZwCAD.DatabaseServices;

namespace GM
{
    public partial class Groups_tab : UserControl, IMediable
    {

        #region Constructor

        public Groups_tab()
        {
            InitializeComponent();

            _groups_grid.InitGroupColumns();

            _toolTip.SetToolTip( this._create_img, GMText.Get( "IDS_CreateGroupButtonTooltip" ) );
            _toolTip.SetToolTip( this._explode_img, GMText.Get( "IDS_ExplodeGroupButtonTooltip" ) );
            _toolTip.SetToolTip( this._add_img, GMText.Get( "IDS_AddGroupButtonTooltip" ) );
            _toolTip.SetToolTip( this._remove_img, GMText.Get( "IDS_RemoveGroupButtonTooltip" ) );
            _toolTip.SetToolTip( this._zoom_img, GMText.Get( "IDS_ZoomButtonTooltip" ) );
            _toolTip.SetToolTip( this._paste_img, GMText.Get( "IDS_PasteAsGroupButtonTooltip" ) );
            _toolTip.SetToolTip( this._groups_grid, "_TEST" );
            _toolTip.SetToolTip( this.Filter_label, GMText.Get( "IDS_FilterTooltip" ) );
            _toolTip.SetToolTip( this.Filter_txt, GMText.Get( "IDS_FilterTooltip" ) );

            this.Filter_label.Text = GMText.Get( "IDS_FilterLabel" );

            _pickstyle_check.Text = GMText.Get( "IDS_GroupOnOff" );
            // The checkbox starts out showing the current pick mode; switching it to Checked here
            // raises CheckedChanged, which writes the same Group mode back.
            if ( (new PickStyle()).GetMode() == PickStyle.modes.Group )
            {
                _pickstyle_check.CheckState = CheckState.Checked;
            }
            else
            {
                _pickstyle_check.CheckState = CheckState.Unchecked;
            }

            // calback registering
            GM_Mediator.Add( this );
            
            // Fills the count line once, so it is correct before any mediator callback arrives.
            MiUpdate();
        }

        #endregion Constructor

        #region Events

        private void OnCellValueChanged( object sender, DataGridViewCellEventArgs e )
        {
            // Changes raised while the mediator is locked are dropped and not forwarded to the
            // grid.
            if ( GM_Mediator.IsLocked() ) return;

            try
            {
                // The checkbox column goes to the selectable-flag path; every other column goes to
                // the general cell-change path.
                if ( e.ColumnIndex == _groups_grid.Columns[ Groups_Grid.SELECTABLE ].Index )
                {
                    _groups_grid.OnCheckBoxClicked( _groups_grid.Rows[ e.RowIndex ].Cells[ e.ColumnIndex ] );
                    return;
                }

                DataGridViewCell cell = _groups_grid.Rows[ e.RowIndex ].Cells[ e.ColumnIndex ];

                _groups_grid.OnCellChanged( cell );
            }
            catch ( Exception ex )
            {
                // Exceptions are printed instead of rethrown, so a failed edit does not escape the
                // grid's event.
                ZWPrinter.Print( ex );
            }
        }

        private void _createGroup_btn_Click( object sender, EventArgs e )
        {
            // The control stays disabled while the command runs, which blocks other clicks until
            // Run returns.
            Enabled = false;
            GroupCreator_cmd.Run();
            Enabled = true;
        }

        private void _explode_btn_Click( object sender, EventArgs e )
        {
            GroupExploder_cmd.Run( _groups_grid.SelectedGroups() );
        }

        private void _add_btn_Click( object sender, EventArgs e )
        {
            Enabled = false;
            AppendEntToGroup_cmd.Run( _groups_grid.SelectedGroups() );
            Enabled = true;
        }

        private void _remove_btn_Click( object sender, EventArgs e )
        {
            Enabled = false;
            RemoveEntFromGroup_cmd.Run( _groups_grid.SelectedGroups() );
            Enabled = true;
        }

        internal void RefreshGroups()
        {
            if( GM_Mediator.IsLocked() ) return;

            _groups_grid.RefreshGroups();
            MiUpdate();
        }

        private void grid_SelectionChanged( object sender, EventArgs e )
        {
            _groups_grid.OnSelChanged();
        }

        private void _pickstyle_check_CheckedChanged( object sender, EventArgs e )
        {
            if ( _pickstyle_check.CheckState == CheckState.Checked )
            {
                (new PickStyle()).SetMode( PickStyle.modes.Group );
            }
            else
            {
                (new PickStyle()).SetMode( PickStyle.modes.Single );
            }
            
        }

        internal void RefreshSelection( ObjectIdCollection sset )
        {
            // Clearing first means a null or empty selection leaves no row marked.
            _groups_grid.ClearSelection();

            if( sset == null ) return;
            if( sset.Count == 0 ) return;

            // Looks up the groups for the selected entity ids; a null result marks nothing.
            ObjectIdCollection selgroups = Groups.GetByItems( sset );
            if( selgroups == null ) return;

            _groups_grid.MarkSelected( selgroups );
        }

        private void OnCheckBoxClicked( object sender, EventArgs e )
        { }

        private void OnValidating( object sender, DataGridViewCellValidatingEventArgs e )
        {
            // Clears the message line on every validation, before any early return.
            Error( "" );

            if ( string.IsNullOrEmpty( e.FormattedValue.ToString() ) ) return;

            _groups_grid.Rows[ e.RowIndex ].ErrorText = "";

            if ( _groups_grid.Rows[ e.RowIndex ].IsNewRow ) return;

            // Checkbox validations are forwarded to OnCheckBoxClicked as well, in addition to the
            // CellValueChanged path.
            if( e.ColumnIndex == _groups_grid.Columns[ Groups_Grid.SELECTABLE ].Index )
            {
                _groups_grid.OnCheckBoxClicked( _groups_grid.Rows[e.RowIndex].Cells[e.ColumnIndex] );
                return;
            }
        }

        #endregion Events

        #region Support

        internal void Error( string txt )
        {
            _tip.Text = txt;
        }

        internal void Error( Exception ex )
        {
            Error( ex.ToString() );
        }

        private void OnCellContentClicked( object sender, DataGridViewCellEventArgs e )
        {
            if ( e.ColumnIndex == _groups_grid.Columns[ Groups_Grid.SELECTABLE ].Index )
            {
                // A checkbox cell's new value is normally held until the cell loses focus;
                // committing here raises CellValueChanged at once.
                _groups_grid.CommitEdit( DataGridViewDataErrorContexts.Commit );
            }
        }

        #endregion Support

        private void _zoom_btn_Click( object sender, EventArgs e )
        {
            _groups_grid.ZoomSelected();
        }

        #region IMediable

        public void MiUpdate()
        {
            RefreshGroupsCount();
        }

        private void RefreshGroupsCount()
        {
            // The count is read from the drawing again each time rather than tracked
            // incrementally.
            _GroupCount_txt.Text = GMText.Get( "IDS_GroupsCount" ) + Groups.Count().ToString();
        }

        public void MiUpdate( Group gr )
        { }

        public void Erased( Group gr )
        { 
            RefreshGroupsCount(); 
        }

        public void Created( Group gr )
        {
            RefreshGroupsCount(); 
        }

        #endregion IMediable

        private void _paste_btn_Click( object sender, EventArgs e )
        {
            Enabled = false;

            var doc = ZwSoft.ZwCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            using ( doc.LockDocument() )
            {
                // The trailing space ends the command name as Enter would. The command is queued
                // and runs after this handler, so Enabled is restored before the paste happens.
                doc.SendStringToExecute( "Group:Paste ", true, false, true );
            }

            Enabled = true;
        }

        private string Filter
        {
            get{ return this.Filter_txt.Text; }
        }

        private void Filter_txt_TextChanged( object sender, EventArgs e )
        {
            // A filter of one or two characters leaves the grid unchanged: typing "a" and then
            // "ab" does nothing, while "abc" triggers a filtered reload. Clearing the box reloads
            // every group.
            if ( this.Filter.Length > 0 && this.Filter.Length < 3 ) return;
            Model.GroupsDataToDisplay data;

            if ( string.IsNullOrEmpty( Filter ) )
            {
                data = Services.DataReader.GetGroups();
            }
            else
            {
                data = Services.DataReader.GetGroups( Filter );
            }

            Display( data );
        }

        private void Display( Model.GroupsDataToDisplay data )
        {
            // Rows are cleared first so the grid shows only the new data set.
            this._groups_grid.Rows.Clear();
            this._groups_grid.Display( data );
        }
    }
}
