using System;
using System.Drawing;
using System.Windows.Forms;

namespace TA.PlayerControls
{
    /// <summary>
    /// A group of TotalRadioButtons radio buttons captioned from SetRadioCaption and laid out in
    /// SetTotalColumns columns. SelectedItemIndex counts from 1; checking a button makes its
    /// caption the SelectedItem and the SelectedValue.
    /// </summary>
    public class AARadioButton : UserControl
    {
        private string[] _captions = new string[0];
        private int _totalColumns = 1;
        private int _totalRadioButtons;
        private int _selectedItemIndex;
        private Font _radioButtonFont;
        private RadioButton[] _buttons = new RadioButton[0];

        /// <summary>
        /// The font of the buttons; null keeps the control's font.
        /// </summary>
        public Font RadioButtonFont
        {
            get { return _radioButtonFont; }
            set { _radioButtonFont = value; BuildButtons(); }
        }

        public string[] SetRadioCaption
        {
            get { return _captions; }
            set { _captions = value ?? new string[0]; BuildButtons(); }
        }

        public int SetTotalColumns
        {
            get { return _totalColumns; }
            set { _totalColumns = Math.Max(1, value); BuildButtons(); }
        }

        public int TotalRadioButtons
        {
            get { return _totalRadioButtons; }
            set { _totalRadioButtons = value; BuildButtons(); }
        }

        /// <summary>
        /// The 1-based index of the checked button.
        /// </summary>
        public int SelectedItemIndex
        {
            get { return _selectedItemIndex; }
            set { _selectedItemIndex = value; CheckSelected(); }
        }

        public string SelectedItem { get; set; }

        public string SelectedValue { get; set; }

        private void BuildButtons()
        {
            Controls.Clear();
            _buttons = new RadioButton[_totalRadioButtons];
            int rows = (_totalRadioButtons + _totalColumns - 1) / _totalColumns;
            int width = Width / _totalColumns;
            int height = rows == 0 ? Height : Height / rows;
            for (int i = 0; i < _totalRadioButtons; i++)
            {
                RadioButton button = new RadioButton();
                button.Text = i < _captions.Length ? _captions[i] : string.Empty;
                button.Font = _radioButtonFont ?? Font;
                button.BackColor = BackColor;
                button.Bounds = new Rectangle((i % _totalColumns) * width, (i / _totalColumns) * height, width, height);
                button.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                button.CheckedChanged += RadioButton_CheckedChanged;
                _buttons[i] = button;
                Controls.Add(button);
            }
            CheckSelected();
        }

        /// <summary>
        /// Checks the button at SelectedItemIndex without changing SelectedItem and SelectedValue,
        /// which keep what the form set.
        /// </summary>
        private void CheckSelected()
        {
            for (int i = 0; i < _buttons.Length; i++)
            {
                _buttons[i].CheckedChanged -= RadioButton_CheckedChanged;
                _buttons[i].Checked = i == _selectedItemIndex - 1;
                _buttons[i].CheckedChanged += RadioButton_CheckedChanged;
            }
        }

        private void RadioButton_CheckedChanged(object sender, EventArgs e)
        {
            RadioButton button = (RadioButton)sender;
            if (button.Checked)
            {
                _selectedItemIndex = Array.IndexOf(_buttons, button) + 1;
                SelectedItem = button.Text;
                SelectedValue = button.Text;
            }
        }
    }
}
