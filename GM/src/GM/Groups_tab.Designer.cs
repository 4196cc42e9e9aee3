using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZWLibrary;
using ZwSoft.ZwCAD.DatabaseServices;

namespace GM
{
    partial class Groups_tab
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose( bool disposing )
        {
            // components holds only the tooltip. The child controls are disposed by base.Dispose
            // through the Controls collection.
            if( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( Groups_tab ) );
            this._toolTip = new System.Windows.Forms.ToolTip( this.components );
            this._pickstyle_check = new System.Windows.Forms.CheckBox();
            this._tip = new System.Windows.Forms.TextBox();
            this._create_img = new System.Windows.Forms.PictureBox();
            this._explode_img = new System.Windows.Forms.PictureBox();
            this._remove_img = new System.Windows.Forms.PictureBox();
            this._add_img = new System.Windows.Forms.PictureBox();
            this._zoom_img = new System.Windows.Forms.PictureBox();
            this._GroupCount_txt = new System.Windows.Forms.TextBox();
            this._groups_grid = new GM.Groups_Grid();
            this._paste_img = new System.Windows.Forms.PictureBox();
            this.Filter_txt = new System.Windows.Forms.TextBox();
            this.Filter_label = new System.Windows.Forms.Label();
            ( ( System.ComponentModel.ISupportInitialize )( this._create_img ) ).BeginInit();
            ( ( System.ComponentModel.ISupportInitialize )( this._explode_img ) ).BeginInit();
            ( ( System.ComponentModel.ISupportInitialize )( this._remove_img ) ).BeginInit();
            ( ( System.ComponentModel.ISupportInitialize )( this._add_img ) ).BeginInit();
            ( ( System.ComponentModel.ISupportInitialize )( this._zoom_img ) ).BeginInit();
            ( ( System.ComponentModel.ISupportInitialize )( this._groups_grid ) ).BeginInit();
            ( ( System.ComponentModel.ISupportInitialize )( this._paste_img ) ).BeginInit();
            this.SuspendLayout();
            // 
            // _pickstyle_check
            // 
            this._pickstyle_check.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right ) ) );
            this._pickstyle_check.AutoSize = true;
            this._pickstyle_check.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this._pickstyle_check.Location = new System.Drawing.Point( 288, 10 );
            this._pickstyle_check.Name = "_pickstyle_check";
            this._pickstyle_check.Size = new System.Drawing.Size( 109, 17 );
            this._pickstyle_check.TabIndex = 5;
            this._pickstyle_check.Text = "_pickstyle_check";
            this._pickstyle_check.UseVisualStyleBackColor = true;
            this._pickstyle_check.CheckedChanged += new System.EventHandler( this._pickstyle_check_CheckedChanged );
            // 
            // _tip
            // 
            this._tip.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left )
                        | System.Windows.Forms.AnchorStyles.Right ) ) );
            this._tip.BackColor = System.Drawing.Color.FromArgb( ( ( int )( ( ( byte )( 66 ) ) ) ), ( ( int )( ( ( byte )( 76 ) ) ) ), ( ( int )( ( ( byte )( 88 ) ) ) ) );
            this._tip.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._tip.Font = new System.Drawing.Font( "Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( ( byte )( 238 ) ) );
            this._tip.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this._tip.Location = new System.Drawing.Point( 3, 441 );
            this._tip.Multiline = true;
            this._tip.Name = "_tip";
            this._tip.ReadOnly = true;
            this._tip.Size = new System.Drawing.Size( 394, 56 );
            this._tip.TabIndex = 6;
            // 
            // _create_img
            // 
            this._create_img.Image = ( ( System.Drawing.Image )( resources.GetObject( "_create_img.Image" ) ) );
            this._create_img.Location = new System.Drawing.Point( 3, 5 );
            this._create_img.Name = "_create_img";
            this._create_img.Size = new System.Drawing.Size( 27, 22 );
            this._create_img.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this._create_img.TabIndex = 7;
            this._create_img.TabStop = false;
            this._create_img.Click += new System.EventHandler( this._createGroup_btn_Click );
            // 
            // _explode_img
            // 
            this._explode_img.Image = ( ( System.Drawing.Image )( resources.GetObject( "_explode_img.Image" ) ) );
            this._explode_img.InitialImage = null;
            this._explode_img.Location = new System.Drawing.Point( 36, 6 );
            this._explode_img.Name = "_explode_img";
            this._explode_img.Size = new System.Drawing.Size( 27, 22 );
            this._explode_img.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this._explode_img.TabIndex = 8;
            this._explode_img.TabStop = false;
            this._explode_img.Click += new System.EventHandler( this._explode_btn_Click );
            // 
            // _remove_img
            // 
            this._remove_img.Image = ( ( System.Drawing.Image )( resources.GetObject( "_remove_img.Image" ) ) );
            this._remove_img.InitialImage = null;
            this._remove_img.Location = new System.Drawing.Point( 102, 7 );
            this._remove_img.Name = "_remove_img";
            this._remove_img.Size = new System.Drawing.Size( 27, 22 );
            this._remove_img.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this._remove_img.TabIndex = 10;
            this._remove_img.TabStop = false;
            this._remove_img.Click += new System.EventHandler( this._remove_btn_Click );
            // 
            // _add_img
            // 
            this._add_img.Image = ( ( System.Drawing.Image )( resources.GetObject( "_add_img.Image" ) ) );
            this._add_img.InitialImage = null;
            this._add_img.Location = new System.Drawing.Point( 69, 6 );
            this._add_img.Name = "_add_img";
            this._add_img.Size = new System.Drawing.Size( 27, 22 );
            this._add_img.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this._add_img.TabIndex = 9;
            this._add_img.TabStop = false;
            this._add_img.Click += new System.EventHandler( this._add_btn_Click );
            // 
            // _zoom_img
            // 
            this._zoom_img.BackColor = System.Drawing.Color.FromArgb( ( ( int )( ( ( byte )( 66 ) ) ) ), ( ( int )( ( ( byte )( 76 ) ) ) ), ( ( int )( ( ( byte )( 88 ) ) ) ) );
            this._zoom_img.Image = ( ( System.Drawing.Image )( resources.GetObject( "_zoom_img.Image" ) ) );
            this._zoom_img.Location = new System.Drawing.Point( 135, 8 );
            this._zoom_img.Name = "_zoom_img";
            this._zoom_img.Size = new System.Drawing.Size( 27, 22 );
            this._zoom_img.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this._zoom_img.TabIndex = 11;
            this._zoom_img.TabStop = false;
            this._zoom_img.Click += new System.EventHandler( this._zoom_btn_Click );
            // 
            // _GroupCount_txt
            // 
            this._GroupCount_txt.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left )
                        | System.Windows.Forms.AnchorStyles.Right ) ) );
            this._GroupCount_txt.BackColor = System.Drawing.Color.FromArgb( ( ( int )( ( ( byte )( 66 ) ) ) ), ( ( int )( ( ( byte )( 76 ) ) ) ), ( ( int )( ( ( byte )( 88 ) ) ) ) );
            this._GroupCount_txt.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._GroupCount_txt.Font = new System.Drawing.Font( "Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( ( byte )( 238 ) ) );
            this._GroupCount_txt.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this._GroupCount_txt.Location = new System.Drawing.Point( 3, 413 );
            this._GroupCount_txt.Multiline = true;
            this._GroupCount_txt.Name = "_GroupCount_txt";
            this._GroupCount_txt.ReadOnly = true;
            this._GroupCount_txt.Size = new System.Drawing.Size( 394, 25 );
            this._GroupCount_txt.TabIndex = 12;
            // 
            // _groups_grid
            // 
            this._groups_grid.AllowUserToAddRows = false;
            this._groups_grid.AllowUserToDeleteRows = false;
            this._groups_grid.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom )
                        | System.Windows.Forms.AnchorStyles.Left )
                        | System.Windows.Forms.AnchorStyles.Right ) ) );
            this._groups_grid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this._groups_grid.Location = new System.Drawing.Point( 3, 62 );
            this._groups_grid.Name = "_groups_grid";
            this._groups_grid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this._groups_grid.Size = new System.Drawing.Size( 394, 349 );
            this._groups_grid.TabIndex = 0;
            this._groups_grid.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler( this.OnCellContentClicked );
            this._groups_grid.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler( this.OnValidating );
            this._groups_grid.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler( this.OnCellValueChanged );
            this._groups_grid.CurrentCellDirtyStateChanged += new System.EventHandler( this.OnCheckBoxClicked );
            this._groups_grid.SelectionChanged += new System.EventHandler( this.grid_SelectionChanged );
            // 
            // _paste_img
            // 
            this._paste_img.Image = ( ( System.Drawing.Image )( resources.GetObject( "_paste_img.Image" ) ) );
            this._paste_img.Location = new System.Drawing.Point( 168, 7 );
            this._paste_img.Name = "_paste_img";
            this._paste_img.Size = new System.Drawing.Size( 27, 22 );
            this._paste_img.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this._paste_img.TabIndex = 13;
            this._paste_img.TabStop = false;
            this._paste_img.Click += new System.EventHandler( this._paste_btn_Click );
            // 
            // Filter_txt
            // 
            this.Filter_txt.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom )
                        | System.Windows.Forms.AnchorStyles.Left )
                        | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.Filter_txt.Location = new System.Drawing.Point( 102, 36 );
            this.Filter_txt.Name = "Filter_txt";
            this.Filter_txt.Size = new System.Drawing.Size( 295, 20 );
            this.Filter_txt.TabIndex = 14;
            this.Filter_txt.TextChanged += new System.EventHandler( this.Filter_txt_TextChanged );
            // 
            // Filter_label
            // 
            this.Filter_label.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
                        | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.Filter_label.AutoSize = true;
            this.Filter_label.ForeColor = System.Drawing.Color.Gainsboro;
            this.Filter_label.Location = new System.Drawing.Point( 3, 36 );
            this.Filter_label.Name = "Filter_label";
            this.Filter_label.Size = new System.Drawing.Size( 35, 13 );
            this.Filter_label.TabIndex = 15;
            this.Filter_label.Text = "label1";
            // 
            // Groups_tab
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb( ( ( int )( ( ( byte )( 66 ) ) ) ), ( ( int )( ( ( byte )( 76 ) ) ) ), ( ( int )( ( ( byte )( 88 ) ) ) ) );
            this.Controls.Add( this.Filter_label );
            this.Controls.Add( this.Filter_txt );
            this.Controls.Add( this._paste_img );
            this.Controls.Add( this._GroupCount_txt );
            this.Controls.Add( this._zoom_img );
            this.Controls.Add( this._remove_img );
            this.Controls.Add( this._add_img );
            this.Controls.Add( this._explode_img );
            this.Controls.Add( this._create_img );
            this.Controls.Add( this._tip );
            this.Controls.Add( this._pickstyle_check );
            this.Controls.Add( this._groups_grid );
            this.Name = "Groups_tab";
            this.Size = new System.Drawing.Size( 400, 500 );
            ( ( System.ComponentModel.ISupportInitialize )( this._create_img ) ).EndInit();
            ( ( System.ComponentModel.ISupportInitialize )( this._explode_img ) ).EndInit();
            ( ( System.ComponentModel.ISupportInitialize )( this._remove_img ) ).EndInit();
            ( ( System.ComponentModel.ISupportInitialize )( this._add_img ) ).EndInit();
            ( ( System.ComponentModel.ISupportInitialize )( this._zoom_img ) ).EndInit();
            ( ( System.ComponentModel.ISupportInitialize )( this._groups_grid ) ).EndInit();
            ( ( System.ComponentModel.ISupportInitialize )( this._paste_img ) ).EndInit();
            this.ResumeLayout( false );
            this.PerformLayout();

        }

        #endregion

        /// <summary>
        /// The grid has no columns until the constructor calls InitGroupColumns. The handlers that
        /// look up the SELECTABLE column depend on that call.
        /// </summary>
        private Groups_Grid _groups_grid;
        private ToolTip _toolTip;
        private CheckBox _pickstyle_check;
        private TextBox _tip;
        private PictureBox _create_img;
        private PictureBox _explode_img;
        private PictureBox _remove_img;
        private PictureBox _add_img;
        private PictureBox _zoom_img;
        private TextBox _GroupCount_txt;
        private PictureBox _paste_img;
        private TextBox Filter_txt;
        private Label Filter_label;
    }
}
