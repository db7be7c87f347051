using System;
using System.Drawing;
using System.Windows.Forms;

namespace TA.PlayerControls
{
    /// <summary>
    /// A path box with a browse button beside it. The button opens a folder dialog or a file
    /// dialog (DialogType) and puts the chosen path in the box; SelectedPath is the box's text.
    /// </summary>
    public class AABrowseControl : UserControl
    {
        /// <summary>
        /// What the button browses for.
        /// </summary>
        public enum BrowseOption
        {
            BrowseDirectory,
            BrowseFile
        }

        /// <summary>
        /// Whether a path can be typed into the box.
        /// </summary>
        public enum ManualEntry
        {
            ReadOnly,
            Editable
        }

        /// <summary>
        /// The cursor shown over the button.
        /// </summary>
        public enum MouseSymbol
        {
            Default,
            Hand
        }

        private readonly TextBox _textBox = new TextBox();
        private readonly Button _button = new Button();
        private readonly System.Windows.Forms.ToolTip _toolTip = new System.Windows.Forms.ToolTip();
        private Font _textFont;
        private ManualEntry _isTextBoxEnable;
        private MouseSymbol _mousePointer;

        public AABrowseControl()
        {
            _button.Dock = DockStyle.Right;
            _button.Click += Button_Click;
            _textBox.Dock = DockStyle.Fill;
            Controls.Add(_textBox);
            Controls.Add(_button);
        }

        public BrowseOption DialogType { get; set; }

        /// <summary>
        /// The folder the dialog starts in.
        /// </summary>
        public string DefaultDirectory { get; set; }

        /// <summary>
        /// The file dialog's filter.
        /// </summary>
        public string FileFilter { get; set; }

        /// <summary>
        /// Whether the file dialog accepts a file that does not exist.
        /// </summary>
        public bool IsToAllowNonExistFile { get; set; }

        public bool MultiSelect { get; set; }

        public string SelectedPath
        {
            get { return _textBox.Text; }
            set { _textBox.Text = value; }
        }

        public string ButtonText
        {
            get { return _button.Text; }
            set { _button.Text = value; }
        }

        public Font ButtonFont
        {
            get { return _button.Font; }
            set { _button.Font = value; }
        }

        public int ButtonWidth
        {
            get { return _button.Width; }
            set { _button.Width = value; }
        }

        public bool IsButtonEnable
        {
            get { return _button.Enabled; }
            set { _button.Enabled = value; }
        }

        /// <summary>
        /// The font of the box; null keeps the control's font.
        /// </summary>
        public Font TextFont
        {
            get { return _textFont; }
            set
            {
                _textFont = value;
                if (value != null)
                {
                    _textBox.Font = value;
                }
            }
        }

        public ManualEntry IsTextBoxEnable
        {
            get { return _isTextBoxEnable; }
            set
            {
                _isTextBoxEnable = value;
                _textBox.ReadOnly = value == ManualEntry.ReadOnly;
            }
        }

        public MouseSymbol MousePointer
        {
            get { return _mousePointer; }
            set
            {
                _mousePointer = value;
                _button.Cursor = value == MouseSymbol.Hand ? Cursors.Hand : Cursors.Default;
            }
        }

        /// <summary>
        /// The text shown when the mouse rests on the box or the button.
        /// </summary>
        public string ToolTip
        {
            get { return _toolTip.GetToolTip(_textBox); }
            set
            {
                _toolTip.SetToolTip(_textBox, value);
                _toolTip.SetToolTip(_button, value);
            }
        }

        private void Button_Click(object sender, EventArgs e)
        {
            if (DialogType == BrowseOption.BrowseDirectory)
            {
                using (FolderBrowserDialog dialog = new FolderBrowserDialog())
                {
                    dialog.SelectedPath = string.IsNullOrEmpty(SelectedPath) ? DefaultDirectory : SelectedPath;
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                    {
                        SelectedPath = dialog.SelectedPath;
                    }
                }
            }
            else
            {
                using (OpenFileDialog dialog = new OpenFileDialog())
                {
                    dialog.InitialDirectory = DefaultDirectory;
                    dialog.Filter = FileFilter;
                    dialog.CheckFileExists = !IsToAllowNonExistFile;
                    dialog.Multiselect = MultiSelect;
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                    {
                        SelectedPath = dialog.FileName;
                    }
                }
            }
        }
    }
}
