/*
 * Shows an assigned data table in a read-only grid, adding a leading ID column whose cells are
 * filled on demand and treating row 0 as a frozen header. The Load handler binds
 * ExtractedMultipleDataTable, inserts the ID column, spreads the widths and styles row 0. The
 * grid's event handlers then number the rows, hide the focus rectangle and keep row 0 unselected.
 * Copy starts an external process and closes; OK only closes.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using TA.PlayerControls;

namespace TA.Player.WebPlayerCommand
{
    /// <summary>
    /// This form is to show the preview of extracted data during extract operation
    /// </summary>
    public class FrmIEExtractDataPreview : Form
    {
        /// <summary>
        /// System.Components Instance
        /// </summary>
        private IContainer components;

        /// <summary>
        /// Holds the buttons OK
        /// </summary>
        private AACommandButton btnOK;

        /// <summary>
        /// Holds the buttons Copy
        /// </summary>
        private AACommandButton btnCopy;

        private AAPanel aaPanel;

        /// <summary>
        /// Gets and sets the Data grid for window values
        /// </summary>
        private DataGridView dgvWindowValues;
        /// <summary>
        /// Bound to the grid only once, in FrmPreview_Load, so it must be assigned before the form
        /// is shown.
        /// </summary>
        public System.Data.DataTable ExtractedMultipleDataTable;
        private TA.PlayerControls.AALabel lbltext2;
        private TA.PlayerControls.AALabel lbltext1;

        /// <summary>
        /// This method actively cleans up all native and managed resources used by this class instance.
        /// </summary>
        /// <param name="disposing">Indicates the disposing.</param>
        protected override void Dispose(bool disposing)
        {
            // InitializeComponent never assigns components, so the null check keeps this from
            // throwing.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmIEExtractDataPreview));
            this.btnCopy = new TA.PlayerControls.AACommandButton();
            this.btnOK = new TA.PlayerControls.AACommandButton();
            this.aaPanel = new TA.PlayerControls.AAPanel();
            this.dgvWindowValues = new System.Windows.Forms.DataGridView();
            this.lbltext2 = new TA.PlayerControls.AALabel();
            this.lbltext1 = new TA.PlayerControls.AALabel();
            this.aaPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvWindowValues)).BeginInit();
            this.SuspendLayout();
            // 
            // btnCopy
            // 
            this.btnCopy.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(210)))), ((int)(((byte)(190)))));
            this.btnCopy.ButtonBackGroundImage = ((System.Drawing.Image)(resources.GetObject("btnCopy.ButtonBackGroundImage")));
            this.btnCopy.ButtonDisableImage = ((System.Drawing.Image)(resources.GetObject("btnCopy.ButtonDisableImage")));
            this.btnCopy.ButtonEnabled = true;
            this.btnCopy.ButtonText = "Copy";
            this.btnCopy.ButtonTextFont = null;
            this.btnCopy.Cursor = System.Windows.Forms.Cursors.Default;
            this.btnCopy.IsDefault = false;
            this.btnCopy.Location = new System.Drawing.Point(442, 431);
            this.btnCopy.MousePointer = TA.PlayerControls.AACommandButton.MouseSymbol.Hand;
            this.btnCopy.Name = "btnCopy";
            this.btnCopy.Size = new System.Drawing.Size(78, 23);
            this.btnCopy.TabIndex = 6;
            this.btnCopy.Text = "Copy";
            this.btnCopy.ToolTip = TA.Player.Properties.GlobalResources.String1;
            this.btnCopy.UseVisualStyleBackColor = false;
            this.btnCopy.OnButtonClick += new System.EventHandler(this.btnCopy_Click);
            // 
            // btnOK
            // 
            this.btnOK.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(210)))), ((int)(((byte)(190)))));
            this.btnOK.ButtonBackGroundImage = ((System.Drawing.Image)(resources.GetObject("btnOK.ButtonBackGroundImage")));
            this.btnOK.ButtonDisableImage = ((System.Drawing.Image)(resources.GetObject("btnOK.ButtonDisableImage")));
            this.btnOK.ButtonEnabled = true;
            this.btnOK.ButtonText = "OK";
            this.btnOK.ButtonTextFont = null;
            this.btnOK.Cursor = System.Windows.Forms.Cursors.Default;
            this.btnOK.IsDefault = false;
            this.btnOK.Location = new System.Drawing.Point(442, 460);
            this.btnOK.MousePointer = TA.PlayerControls.AACommandButton.MouseSymbol.Hand;
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(78, 23);
            this.btnOK.TabIndex = 7;
            this.btnOK.Text = "OK";
            this.btnOK.ToolTip = TA.Player.Properties.GlobalResources.String1;
            this.btnOK.UseVisualStyleBackColor = false;
            this.btnOK.OnButtonClick += new System.EventHandler(this.btnOK_Click);
            // 
            // aaPanel
            // 
            this.aaPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(210)))), ((int)(((byte)(190)))));
            this.aaPanel.Controls.Add(this.dgvWindowValues);
            this.aaPanel.InnerPanelColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(238)))), ((int)(((byte)(230)))));
            this.aaPanel.IsRoundedPanel = true;
            this.aaPanel.Location = new System.Drawing.Point(2, 5);
            this.aaPanel.Name = "aaPanel";
            this.aaPanel.OuterBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(190)))), ((int)(((byte)(190)))), ((int)(((byte)(160)))));
            this.aaPanel.Size = new System.Drawing.Size(529, 416);
            this.aaPanel.TabIndex = 8;
            this.aaPanel.XPosition = 3;
            this.aaPanel.YPosition = 3;
            // 
            // dgvWindowValues
            // 
            this.dgvWindowValues.AllowUserToAddRows = false;
            this.dgvWindowValues.AllowUserToDeleteRows = false;
            this.dgvWindowValues.AllowUserToResizeRows = false;
            this.dgvWindowValues.BackgroundColor = System.Drawing.Color.White;
            this.dgvWindowValues.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvWindowValues.ColumnHeadersVisible = false;
            this.dgvWindowValues.GridColor = System.Drawing.Color.LightGray;
            this.dgvWindowValues.Location = new System.Drawing.Point(12, 14);
            this.dgvWindowValues.MultiSelect = false;
            this.dgvWindowValues.Name = "dgvWindowValues";
            this.dgvWindowValues.ReadOnly = true;
            this.dgvWindowValues.RowHeadersVisible = false;
            this.dgvWindowValues.RowTemplate.Height = 17;
            this.dgvWindowValues.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvWindowValues.ShowEditingIcon = false;
            this.dgvWindowValues.Size = new System.Drawing.Size(504, 389);
            this.dgvWindowValues.TabIndex = 38;
            this.dgvWindowValues.CellValueNeeded += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.dgcMessage_CellValueNeeded);
            this.dgvWindowValues.RowPrePaint += new System.Windows.Forms.DataGridViewRowPrePaintEventHandler(this.dataGridView_RowPrePaint);
            this.dgvWindowValues.SelectionChanged += new System.EventHandler(this.dgvWindowValues_SelectionChanged);
            // 
            // lbltext2
            // 
            this.lbltext2.AutoSize = true;
            this.lbltext2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(210)))), ((int)(((byte)(190)))));
            this.lbltext2.DoNotChangeFont = false;
            this.lbltext2.Font = new System.Drawing.Font("Verdana", 8F, System.Drawing.FontStyle.Bold);
            this.lbltext2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(64)))), ((int)(((byte)(0)))));
            this.lbltext2.Location = new System.Drawing.Point(12, 424);
            this.lbltext2.Name = "aaLabel1";
            this.lbltext2.Size = new System.Drawing.Size(35, 14);
            this.lbltext2.TabIndex = 9;
            this.lbltext2.Text = "Note:";
            // 
            // lbltext1
            // 
            this.lbltext1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(210)))), ((int)(((byte)(190)))));
            this.lbltext1.DoNotChangeFont = false;
            this.lbltext1.Font = new System.Drawing.Font("Verdana", 8F);
            this.lbltext1.ForeColor = System.Drawing.Color.Black;
            this.lbltext1.Location = new System.Drawing.Point(12, 440);
            this.lbltext1.Name = "aaLabel2";
            this.lbltext1.Size = new System.Drawing.Size(405, 44);
            this.lbltext1.TabIndex = 10;
            this.lbltext1.Text = resources.GetString("lbltext1.Text");
            // 
            // FrmIEExtractDataPreview
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(210)))), ((int)(((byte)(190)))));
            this.ClientSize = new System.Drawing.Size(534, 493);
            this.Controls.Add(this.lbltext1);
            this.Controls.Add(this.lbltext2);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCopy);
            this.Controls.Add(this.aaPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmIEExtractDataPreview";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Extracted Data Preview";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.FrmPreview_Load);
            this.aaPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvWindowValues)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FrmIEExtractDataPreview" /> class.
        /// </summary>
        public FrmIEExtractDataPreview()
        {
            this.InitializeComponent();

            this.Icon = Automation.Common.Routines.GetWindowIcon();
        }

        /// <summary>
        /// Handles the Click event of the btnCopy control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
        private void btnCopy_Click(object sender, EventArgs e)
        {
            // Starts ApplicationHK.exe with the argument " copy" and closes at once without
            // waiting for it.
            System.Diagnostics.Process.Start("ApplicationHK.exe", " copy");
            Close();
        }

        /// <summary>
        /// Handles the Click event of the btnOK control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
        private void btnOK_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Handles the Load event of the FrmPreview control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
        private void FrmPreview_Load(object sender, EventArgs e)
        {
            // Binding comes first so the bound columns already exist when the ID column is
            // inserted at index 0 ahead of them.
            this.dgvWindowValues.DataSource = this.ExtractedMultipleDataTable;

            try
            {
                // In virtual mode CellValueNeeded is raised only for unbound cells, so the ID
                // column gets its values from dgcMessage_CellValueNeeded while bound columns still
                // read the table.
                this.dgvWindowValues.VirtualMode = true;

                DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn();
                column.Name = "hwnd";
                column.HeaderText = "ID";
                column.DisplayIndex = 0;
                column.Width = 60;
                this.dgvWindowValues.Columns.Insert(0, column);
            }
            catch (Exception ex)
            {
                // After a failure here loading continues and the grid has no ID column.
                Automation.Common.Log.Write(Automation.Common.Log.Modules.Player, Automation.Common.Log.LogTypes.Exception, "Error while creating hidden column in messagepreview dgv", string.Empty, ex);
            }

            //To fit the columns in to the datagridview perfectly
            int columnWidth = 0;
            // Widths are spread only for five columns or fewer; otherwise columnWidth stays 0 and
            // the loop below changes nothing.
            if (this.dgvWindowValues.Columns.Count <= 5)
            {
                columnWidth = this.dgvWindowValues.Width / this.dgvWindowValues.Columns.Count;
                int extraColoumnSpace = columnWidth - this.dgvWindowValues.Columns[0].Width;

                if (extraColoumnSpace > 0)
                {
                    // The ID column's unused share goes to the other columns. Example: width 504
                    // with ID plus two data columns gives 504/3 = 168, extra 168 - 60 = 108, 108/2
                    // = 54, so each data column gets 222 and 60 + 222 + 222 = 504.
                    columnWidth = columnWidth + (extraColoumnSpace / (this.dgvWindowValues.Columns.Count - 1));
                }
            }

            for (int columnIndex = 0; columnIndex <= this.dgvWindowValues.Columns.Count - 1; columnIndex++)
            {
                if (columnIndex != 0 && columnWidth != 0)
                {
                    this.dgvWindowValues.Columns[columnIndex].Width = columnWidth;
                }
            }

            //To display header row on dgv
            if (this.dgvWindowValues.Rows.Count > 0)
            {
                // Column headers are hidden, so row 0 stands in as the header and is frozen to
                // stay in view while scrolling.
                this.dgvWindowValues.Rows[0].Frozen = true;

                DataGridViewCellStyle headerCellStyle = new DataGridViewCellStyle() { BackColor = Color.FromArgb(210, 163, 119) };
                this.dgvWindowValues.Rows[0].DefaultCellStyle = headerCellStyle;
                this.dgvWindowValues.Rows[0].Selected = false;
            }

            this.TopMost = true;
        }

        /// <summary>
        /// Handles the CellValueNeeded event of the dgv control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="DataGridViewCellValueEventArgs" /> instance containing the event data.</param>
        private void dgcMessage_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            // Nothing is supplied when the "hwnd" column is absent, as after a failed insert in
            // the Load handler.
            if (!this.dgvWindowValues.Columns.Contains("hwnd"))
            {
                return;
            }

            if (e.RowIndex == 0)
            {
                // Row 0's ID cell shows the header text of the column named "Clipboard Data",
                // which the bound table is expected to have.
                e.Value = dgvWindowValues.Columns["Clipboard Data"].HeaderText;
            }
            else if (e.RowIndex > 0)
            {
                if (e.ColumnIndex == this.dgvWindowValues.Columns["hwnd"].Index)
                {
                    // Other rows show their row index as the ID, so the first row under the header
                    // row is numbered 1.
                    e.Value = e.RowIndex;
                }
            }

        }

        /// <summary>
        /// Removes the focus rectangle of the row
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.DataGridViewRowPrePaintEventArgs" /> instance containing the event data.</param>
        private void dataGridView_RowPrePaint(object sender, DataGridViewRowPrePaintEventArgs e)
        {
            // Clearing the Focus flag stops the dotted focus rectangle from being drawn on the
            // row.
            e.PaintParts &= ~DataGridViewPaintParts.Focus;
        }

        private void dgvWindowValues_SelectionChanged(object sender, EventArgs e)
        {
            if (this.dgvWindowValues.SelectedRows.Count > 0)
            {
                // MultiSelect is off, so at most one row is selected; row 0 is deselected so the
                // header row never shows as selected.
                if (this.dgvWindowValues.SelectedRows[0].Index == 0)
                    if (this.dgvWindowValues.SelectedRows[0].Selected == true)
                    {
                        this.dgvWindowValues.SelectedRows[0].Selected = false;
                    }
            }
        }

    }
}
