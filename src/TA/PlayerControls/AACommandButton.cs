using System;
using System.Drawing;
using System.Windows.Forms;

namespace TA.PlayerControls
{
    /// <summary>
    /// The player's command button. A click raises OnButtonClick; as a Button it also serves as a
    /// form's AcceptButton or CancelButton and gives its DialogResult to a modal form.
    /// </summary>
    public class AACommandButton : Button
    {
        /// <summary>
        /// The cursor shown over the button.
        /// </summary>
        public enum MouseSymbol
        {
            Default,
            Hand
        }

        private readonly System.Windows.Forms.ToolTip _toolTip = new System.Windows.Forms.ToolTip();
        private Image _backGroundImage;
        private Image _disableImage;
        private Font _buttonTextFont;
        private MouseSymbol _mousePointer;

        /// <summary>
        /// Raised when the button is clicked.
        /// </summary>
        public event EventHandler OnButtonClick;

        /// <summary>
        /// The image behind the text while the button is enabled.
        /// </summary>
        public Image ButtonBackGroundImage
        {
            get { return _backGroundImage; }
            set { _backGroundImage = value; ShowImage(); }
        }

        /// <summary>
        /// The image behind the text while the button is disabled.
        /// </summary>
        public Image ButtonDisableImage
        {
            get { return _disableImage; }
            set { _disableImage = value; ShowImage(); }
        }

        public bool ButtonEnabled
        {
            get { return Enabled; }
            set { Enabled = value; ShowImage(); }
        }

        public string ButtonText
        {
            get { return Text; }
            set { Text = value; }
        }

        /// <summary>
        /// The font of the text; null keeps the button's own font.
        /// </summary>
        public Font ButtonTextFont
        {
            get { return _buttonTextFont; }
            set
            {
                _buttonTextFont = value;
                if (value != null)
                {
                    Font = value;
                }
            }
        }

        /// <summary>
        /// Set by the forms on the button meant as the default one.
        /// </summary>
        public bool IsDefault { get; set; }

        public MouseSymbol MousePointer
        {
            get { return _mousePointer; }
            set
            {
                _mousePointer = value;
                Cursor = value == MouseSymbol.Hand ? Cursors.Hand : Cursors.Default;
            }
        }

        /// <summary>
        /// The text shown when the mouse rests on the button.
        /// </summary>
        public string ToolTip
        {
            get { return _toolTip.GetToolTip(this); }
            set { _toolTip.SetToolTip(this, value); }
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            if (OnButtonClick != null)
            {
                OnButtonClick(this, e);
            }
        }

        private void ShowImage()
        {
            BackgroundImage = Enabled ? _backGroundImage : _disableImage;
        }
    }
}
