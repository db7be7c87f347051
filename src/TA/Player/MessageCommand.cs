/*
 * Shows a topmost, fixed-border message box for playback and sizes it to its text. The constructor
 * stores the title, message, tip and help index, then showMessage picks the scroll bars, sets the
 * width and then the height, and lays out the optional tips panel, with the OK button placed under
 * the panel. Every sizing step recomputes the outer panel and form height before it calls
 * setButtonLocation, because that method adds to the current height. Closing can leave a window
 * picture in ReturnImg: a timer tick takes the playback window and closes, while a box with no
 * duration but with capture on takes the runtime window in FormClosing.
 */
#region NameSpaces

using System;
using System.Drawing;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.Win32.SafeHandles;
using Automation.PlayerCommon;
using TA.PlayerControls;

#endregion

namespace TA.Player
{
    public class MessageCommand : Form
    {
        #region Protected Members

        /// <summary>
        /// Height given to an empty text box in the last branch of setHeightOfForm.
        /// </summary>
        protected const int TEXTBOXHEIGHT42 = 27;
        /// <summary>
        /// Widest the message text box may grow; text measured wider is cut to this width and
        /// word-wrapped.
        /// </summary>
        protected const int TEXTBOXWIDTH = 930;
        /// <summary>
        /// Narrowest width of the message text box, however short the text.
        /// </summary>
        protected const int MINTEXTBOXWIDTH = 200;
        protected const int PICHWD = 225;

        #endregion

        #region Private Members

        /// <summary>
        /// GDI raster operation passed to BitBlt so the window pixels are copied unchanged.
        /// </summary>
        private const int SRCCOPY = 0x00CC0020;

        /// <summary>
        /// Lines of message the box shows before it scrolls (_noOfLinesHelpShouldHave), the limit
        /// the sizing comments below work with.
        /// </summary>
        private const int MESSAGELINES = 5;

        private readonly string _content;
        /// <summary>
        /// True when a positive duration was given; it selects the timed capture in acbSnap_Click
        /// and stops FormClosing from taking a second picture.
        /// </summary>
        private readonly bool _fromDialogCapture;
        private System.ComponentModel.IContainer components;
        private AACommandButton acbMessageOK;
        private AAPanel pnlMessageRicTxt;
        private System.Windows.Forms.RichTextBox rtxtMessageContents;
        private PictureBox acbLearn;
        private System.Windows.Forms.Timer timer1;
        private PictureBox acbSnap;

        private Panel pnltips;
        private AAPanel pnlsmarttip;
        private Label lblsmart;
        private PictureBox Picosmrt;
        private AALabel lnkTryThese;
        private RichTextBox rtbsmarttip;
        private AALabel lblsmartip;
        private AALabel lblHelp;
        private Image _returnImg;
        private readonly string _contentTitle;
        private string _SMARTTips;
        /// <summary>
        /// Above zero, it shows the More Info label, adds 15 pixels of height and is the topic that
        /// label opens.
        /// </summary>
        private int _helpIndex;
        /// <summary>
        /// Count of "\r\n" breaks and of text lines at which showMessage and setHeightOfForm turn
        /// to scrolling.
        /// </summary>
        private readonly int _noOfLinesHelpShouldHave;
        /// <summary>
        /// Asks for the runtime window picture on close; it has no effect on timed boxes.
        /// </summary>
        private readonly bool _captureRunTimeImage;

        #endregion

        #region Protected Properties

        #endregion

        #region Public Properties

        /// <summary>
        /// Stays null unless a capture ran; callers read it after the box has closed.
        /// </summary>
        public Image ReturnImg
        {
            get { return _returnImg; }
            set { _returnImg = value; }
        }

        /// <summary>
        /// Read only while showMessage lays out the box, so setting it afterwards changes nothing
        /// on screen.
        /// </summary>
        public string SMARTTip
        {
            get { return _SMARTTips; }
            set { _SMARTTips = value; }
        }

        public int HelpIndex
        {
            get { return _helpIndex; }
            set { _helpIndex = value; }
        }

        #endregion

        #region Constructor, Destructor

        /// <summary>
        /// Leaves the timer stopped and the tip null and never calls showMessage, so the designer
        /// layout and text stay as they are.
        /// </summary>
        public MessageCommand()
        {
            _content = string.Empty;
            _contentTitle = string.Empty;
            InitializeComponent();
        }

        /// <summary>
        /// The box of a message step or a timed prompt: the message under the title, sized to the
        /// text. With a duration (seconds) the timer ends the box when it runs out, taking the
        /// playback window's picture into ReturnImg as it closes; with captureImage set, a box
        /// closed otherwise takes the runtime window's picture. The caption is the SMART tip the
        /// tips panel shows and the priority the help index of the More Info link. This box has no
        /// cancel button or skip, so those arguments go unused.
        /// </summary>
        public MessageCommand(string title, string message, int duration, bool captureImage, bool showCancel, bool isSkipRequested, string caption, int priority)
        {
            _contentTitle = title;
            _content = message;
            _noOfLinesHelpShouldHave = MESSAGELINES;
            _fromDialogCapture = duration > 0;
            _captureRunTimeImage = captureImage;
            _SMARTTips = caption;
            _helpIndex = priority;
            InitializeComponent();
            if (_fromDialogCapture)
            {
                // Seconds to milliseconds: a duration of 3 gives a 3000 ms interval before the
                // single capture and close.
                timer1.Interval = duration * 1000;
                timer1.Start();
            }
            // Runs after InitializeComponent because it measures and moves the controls that call
            // creates.
            showMessage();
        }

        /// <summary>
        /// A prompt under the product title that stays until it is closed, then takes the runtime
        /// window's picture into ReturnImg for the caller.
        /// </summary>
        public MessageCommand(string message, bool isSkipRequested)
            : this(CommonMethods.ProductTitle, message, 0, true, false, isSkipRequested, string.Empty, 0)
        {
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Counts only "\r\n" pairs, so a message broken by bare "\n" counts zero and gets no
        /// scroll bars here. With the limit of 5: 4 breaks give none, exactly 5 force a vertical
        /// bar, 6 or more give one that appears as needed. Width comes before height because the
        /// height branches depend on the width and on the word wrap that the width step sets.
        /// </summary>
        private void showMessage()
        {
            this.Text = _contentTitle;
            var regularExp = new Regex("\r\n", RegexOptions.Multiline);
            var mc = regularExp.Matches(_content);

            if (mc.Count == 0 | mc.Count < _noOfLinesHelpShouldHave)
            {
                rtxtMessageContents.ScrollBars = RichTextBoxScrollBars.None;
            }
            else if (mc.Count == _noOfLinesHelpShouldHave)
            {
                rtxtMessageContents.ScrollBars = RichTextBoxScrollBars.ForcedVertical;
            }
            else if (mc.Count > _noOfLinesHelpShouldHave)
            {
                rtxtMessageContents.ScrollBars = RichTextBoxScrollBars.Vertical;
            }

            setWidthOfForm();
            setHeightOfForm();

            showSmart();
        }

        /// <summary>
        /// Places the tips panel 5 pixels under the message, aligned with it, and opens it
        /// collapsed; it must follow the height step because it reads the text box's final height.
        /// </summary>
        private void showSmart()
        {

            if (!string.IsNullOrEmpty(SMARTTip))
            {
                pnltips.Top = rtxtMessageContents.Top + rtxtMessageContents.Height + 5;
                pnltips.Width = rtxtMessageContents.Width;
                pnltips.Left = rtxtMessageContents.Left;
                pnltips.Visible = true;
                rtbsmarttip.Text = SMARTTip;
                reSizeTipsPanel(false);
            }

            else
            {
                pnltips.Visible = false;
            }

        }

        /// <summary>
        /// Open stacks the tip text and its link under the label and grows the inner panel around
        /// them; closed keeps only the label's height. Form height is panel bottom plus the title
        /// bar and border offset plus 12, e.g. 8 + 150 + 30 + 12 = 200, before setButtonLocation
        /// adds the button.
        /// </summary>
        private void reSizeTipsPanel(bool openTips)
        {
            if (openTips)
            {
                pnlsmarttip.Width = pnltips.Width - 20;
                pnlsmarttip.Top = lblsmartip.Height + 2;
                rtbsmarttip.Top = 28;
                rtbsmarttip.Width = pnlsmarttip.Width - rtbsmarttip.Left - 15;
                lnkTryThese.Top = rtbsmarttip.Top + rtbsmarttip.Height + 1;
                lnkTryThese.Left = (pnlsmarttip.Width - lnkTryThese.Width) - 5;
                pnlsmarttip.Height = lnkTryThese.Top + lnkTryThese.Height + 3;
                pnltips.Height = pnlsmarttip.Top + pnlsmarttip.Height;
                pnlMessageRicTxt.Height = rtxtMessageContents.Top + rtxtMessageContents.Height + pnltips.Height + 20;
            }
            else
            {
                pnltips.Height = lblsmartip.Top + lblsmartip.Height;
            }

            pnlMessageRicTxt.Height = rtxtMessageContents.Top + rtxtMessageContents.Height + pnltips.Height + 20;

            Rectangle clientRectangle = RectangleToScreen(ClientRectangle);
            Height = pnlMessageRicTxt.Top + pnlMessageRicTxt.Height + (clientRectangle.Top - Top) + 12;
            setButtonLocation();

        }

        /// <summary>
        /// MeasureText with no width limit breaks only at explicit line breaks, so the widest line
        /// sets the width, plus room for a scroll bar. Example: a line measuring 1000 gives 1017,
        /// which is cut to 930 with wrapping on; one measuring 150 gives 167, which is raised to
        /// 200. The panel is 20 wider than the text box's right edge and the form is 10 wider than
        /// the panel's.
        /// </summary>
        private void setWidthOfForm()
        {
            rtxtMessageContents.Text = _content;

            using (rtxtMessageContents.CreateGraphics())
            {
                SizeF textBoxSize = TextRenderer.MeasureText(rtxtMessageContents.Text,
                        rtxtMessageContents.Font);

                rtxtMessageContents.Width = (int)Math.Round(textBoxSize.Width) + SystemInformation.VerticalScrollBarWidth;

            }

            pnlMessageRicTxt.Width = rtxtMessageContents.Left + rtxtMessageContents.Width + 20;
            Width = pnlMessageRicTxt.Left + pnlMessageRicTxt.Width + 10;

            if (rtxtMessageContents.Width < MINTEXTBOXWIDTH)
            {
                rtxtMessageContents.Width = MINTEXTBOXWIDTH;
                pnlMessageRicTxt.Width = rtxtMessageContents.Left + rtxtMessageContents.Width + 20;
                Width = pnlMessageRicTxt.Left + pnlMessageRicTxt.Width + 10;

            }
            else if (rtxtMessageContents.Width > TEXTBOXWIDTH)
            {

                rtxtMessageContents.WordWrap = true;
                rtxtMessageContents.Width = TEXTBOXWIDTH;
                pnlMessageRicTxt.Width = rtxtMessageContents.Left + rtxtMessageContents.Width + 20;
                Width = pnlMessageRicTxt.Width + pnlMessageRicTxt.Left + 10;

            }
        }

        /// <summary>
        /// Determine the height of the message box based on
        /// the number of lines in the message.
        /// </summary>
        private void setHeightOfForm()
        {
            // Too many lines: the box shows exactly five lines of the font's height, measured on a
            // sample, plus the border, plus 2; with a 15-pixel line and no border that is 77.
            if (rtxtMessageContents.Lines.Length > _noOfLinesHelpShouldHave)
            {
                var boundsBefore = rtxtMessageContents.Bounds;
                // Difference between outer and client height, zero when the control draws no
                // border as here.
                int chromeHeight = boundsBefore.Height - rtxtMessageContents.ClientSize.Height;
                rtxtMessageContents.Height = (TextRenderer.MeasureText("Ty",
                    rtxtMessageContents.Font).Height * _noOfLinesHelpShouldHave) + chromeHeight + 2;
                pnlMessageRicTxt.Height = rtxtMessageContents.Top + rtxtMessageContents.Height + 20;
                var clientRectangle = RectangleToScreen(ClientRectangle);
                Height = pnlMessageRicTxt.Top + pnlMessageRicTxt.Height + (clientRectangle.Top - Top) + 12;
            }
            else if (rtxtMessageContents.Lines.Length == 0 | rtxtMessageContents.WordWrap)
            {
                var boundsBefore = rtxtMessageContents.Bounds;
                int numberOfLines = rtxtMessageContents.GetLineFromCharIndex(rtxtMessageContents.TextLength);
                numberOfLines++;
                int chromeHeight = boundsBefore.Height - rtxtMessageContents.ClientSize.Height;
                rtxtMessageContents.Height = (TextRenderer.MeasureText("Ty",
                    rtxtMessageContents.Font).Height * numberOfLines) + chromeHeight + 2;
                pnlMessageRicTxt.Height = rtxtMessageContents.Top + rtxtMessageContents.Height + 20;
                var clientRectangle = RectangleToScreen(ClientRectangle);
                Height = pnlMessageRicTxt.Top + pnlMessageRicTxt.Height + (clientRectangle.Top - Top) + 12;
            }
            else
            {
                // Here the quotient of text height over width is 0 for normal text, e.g. 45 / 283,
                // so the box becomes one measured text height plus 10, which is 55.
                using (Graphics g = rtxtMessageContents.CreateGraphics())
                {
                    SizeF textBoxSize = TextRenderer.MeasureText(rtxtMessageContents.Text,
                        rtxtMessageContents.Font);

                    int noOfLines = (int)(textBoxSize.Height / (rtxtMessageContents.Width -
                        SystemInformation.VerticalScrollBarWidth)) + 1;
                    rtxtMessageContents.Height = string.IsNullOrEmpty(rtxtMessageContents.Text) ? TEXTBOXHEIGHT42 :
                            ((int)(noOfLines * textBoxSize.Height) + 10);

                }

                pnlMessageRicTxt.Height = rtxtMessageContents.Top + rtxtMessageContents.Height + 20;
                var clientRectangle = RectangleToScreen(ClientRectangle);
                Height = pnlMessageRicTxt.Top + pnlMessageRicTxt.Height + (clientRectangle.Top - Top) + 12;
            }

            // A box taller than the primary screen's working area is cut to that height less 120
            // and made to scroll.
            if (Height > Screen.PrimaryScreen.WorkingArea.Height)
            {
                rtxtMessageContents.Height = Screen.PrimaryScreen.WorkingArea.Height - 120;
                pnlMessageRicTxt.Height = rtxtMessageContents.Top + rtxtMessageContents.Height + 20;
                var clientRectangle = RectangleToScreen(ClientRectangle);
                Height = pnlMessageRicTxt.Top + pnlMessageRicTxt.Height + (clientRectangle.Top - Top) + 12;
                rtxtMessageContents.ScrollBars = RichTextBoxScrollBars.Vertical;

            }

            setButtonLocation();
        }

        /// <summary>
        /// Centres the button across the form and places it 5 pixels under the outer panel, since
        /// the vertical centring just before is overwritten. Adding the button height to the form
        /// on each call means the form height must be recomputed before every call, or the box
        /// grows.
        /// </summary>
        private void setButtonLocation()
        {

            acbMessageOK.Left = (ClientSize.Width - acbMessageOK.Width) / 2;

            acbMessageOK.Top = (ClientSize.Height - acbMessageOK.Height) / 2;

            Height = Height + acbMessageOK.Height;

            if (HelpIndex > 0)
            {
                lblHelp.Visible = true;
                pnlMessageRicTxt.Height += 15;
                Height += 15;
            }

            acbMessageOK.Location = new Point(acbMessageOK.Location.X, pnlMessageRicTxt.Bottom + 5);

        }

        private void clickMessageOk()
        {
            Close();
        }

        private void acbMessageOK_OnButtonClick(object sender, EventArgs e)
        {
            clickMessageOk();
        }

        /// <summary>
        /// The form is topmost with no taskbar entry, so Activate gives it focus as it appears.
        /// </summary>
        private void uMessage_Load(object sender, EventArgs e)
        {
            rtxtMessageContents.TabStop = false;

            this.Icon = Automation.Common.Routines.GetWindowIcon();
            Activate();
        }

        /// <summary>
        /// Reached from the timer's Tick, as wired in InitializeComponent; the check keeps a tick
        /// from closing a box that has no duration.
        /// </summary>
        private void acbSnap_Click(object sender, EventArgs e)
        {
            if (_fromDialogCapture)
            {
                // SnapImage, as frmYesNo uses it: Mono makes no Image from a GDI bitmap, which
                // captureSnapImage relies on.
                ReturnImg = new SnapImage().CaptureWindow(NativeMethods.GetPlaybackWindowHandle());// Output saved
                clickMessageOk();
            }
        }

        /// <summary>
        /// Copies the window's pixels into a compatible bitmap, waiting one second before the copy.
        /// The bitmap is selected out before the memory context is deleted, and Image.FromHbitmap
        /// builds a managed image, so the GDI bitmap can be deleted before returning.
        /// </summary>
        private static Image captureSnapImage(IntPtr hWnd)
        {
            Rectangle windowRect = NativeMethods.GetWindowRectangle(hWnd);
            int width = windowRect.Width;
            int height = windowRect.Height;
            IntPtr hdcWindow = NativeMethods.GetWindowDC(hWnd);
            IntPtr hdcMemory = NativeMethods.CreateCompatibleDC(hdcWindow);
            IntPtr hBitmap = NativeMethods.CreateCompatibleBitmap(hdcWindow, width, height);
            Thread.Sleep(1000);
            IntPtr hOldObject = NativeMethods.SelectObject(hdcMemory, hBitmap);
            NativeMethods.BitBlt(hdcMemory, 0, 0, width, height, hdcWindow, 0, 0, SRCCOPY);
            NativeMethods.SelectObject(hdcMemory, hOldObject);
            NativeMethods.DeleteDC(hdcMemory);
            NativeMethods.ReleaseDC(hWnd, hdcWindow);
            Bitmap snapImage = Image.FromHbitmap(hBitmap);
            NativeMethods.DeleteObject(hBitmap);
            return snapImage;
        }
        
        /// <summary>
        /// KeyPreview is on, so Escape reaches the form from any child and closes it the same way
        /// OK does, FormClosing included.
        /// </summary>
        private void uMessage_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape) Close();
        }

        /// <summary>
        /// Runs on every close path: OK, Escape or the timer; timed boxes skip it because their
        /// picture was taken on the tick.
        /// </summary>
        private void uMessage_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (_captureRunTimeImage && !_fromDialogCapture)
            {
                var snap = new SnapImage();
                IntPtr hWnd = NativeMethods.GetVGWin32ProcessHandle();
                ReturnImg = snap.CaptureRunTimeImage(hWnd);
            }
        }

        /// <summary>
        /// Wired to the Tips label's click. A label starting with "&lt;&lt;" means collapsed, as at
        /// start, so it expands and swaps the label text; any other text collapses it.
        /// </summary>
        private void lnkTryThese_Click(object sender, EventArgs e)
        {
            if (lblsmartip.Text.Trim().StartsWith("<<"))
            {
                reSizeTipsPanel(true);
                lblsmartip.Text = Automation.Common.Routines.TryThese_RemoveLabel;
            }
            else
            {
                reSizeTipsPanel(false);
                lblsmartip.Text = Automation.Common.Routines.TryThese_ShowLabel;
            }
        }

        /// <summary>
        /// Wired to the "Try These!" label's click and opens a fixed help topic.
        /// </summary>
        private void lblHelp_Click(object sender, EventArgs e)
        {
            Automation.Common.Routines.ShowHelp(5265, true);
        }

        /// <summary>
        /// Wired to the More Info label, shown only when HelpIndex is positive, which opens that
        /// help topic.
        /// </summary>
        private void linkLabel1_LinkClicked(object sender, EventArgs e)
        {
            if (HelpIndex > 0) Automation.Common.Routines.ShowHelp(HelpIndex, true);
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// The container holds the timer, so disposing it also stops any pending tick.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Builds the controls and wires the events; both constructors call it before any sizing.
        /// Each clickable label is wired to the handler whose name fits another label, as the
        /// comments above each handler state.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(MessageCommand));
            pnlMessageRicTxt = new AAPanel();
            pnltips = new Panel();
            this.acbSnap = new System.Windows.Forms.PictureBox();
            this.rtxtMessageContents = new System.Windows.Forms.RichTextBox();
            this.acbLearn = new System.Windows.Forms.PictureBox();
            this.lblHelp = new AALabel();
            pnlsmarttip = new AAPanel();
            this.rtbsmarttip = new System.Windows.Forms.RichTextBox();
            this.lnkTryThese = new AALabel();
            this.Picosmrt = new System.Windows.Forms.PictureBox();
            this.lblsmart = new System.Windows.Forms.Label();
            this.lblsmartip = new AALabel();
            this.timer1 = new System.Windows.Forms.Timer(components);
            this.acbMessageOK = new AACommandButton();
            pnlMessageRicTxt.SuspendLayout();
            pnltips.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.acbSnap)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.acbLearn)).BeginInit();
            pnlsmarttip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Picosmrt)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlMessageRicTxt
            // 
            pnlMessageRicTxt.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(210)))), ((int)(((byte)(190)))));
            pnlMessageRicTxt.Controls.Add(this.lblHelp);
            pnlMessageRicTxt.Controls.Add(pnltips);
            pnlMessageRicTxt.Controls.Add(this.acbLearn);
            pnlMessageRicTxt.Controls.Add(this.rtxtMessageContents);
            pnlMessageRicTxt.Controls.Add(this.acbSnap);
            pnlMessageRicTxt.InnerPanelColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(238)))), ((int)(((byte)(230)))));
            pnlMessageRicTxt.IsRoundedPanel = true;
            pnlMessageRicTxt.Location = new System.Drawing.Point(4, 8);
            pnlMessageRicTxt.Name = "pnlMessageRicTxt";
            pnlMessageRicTxt.OuterBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(190)))), ((int)(((byte)(190)))), ((int)(((byte)(160)))));
            pnlMessageRicTxt.Size = new System.Drawing.Size(433, 136);
            pnlMessageRicTxt.TabIndex = 3;
            pnlMessageRicTxt.XPosition = 3;
            pnlMessageRicTxt.YPosition = 3;
            // 
            // pnltips
            // 
            pnltips.BackColor = System.Drawing.Color.Transparent;
            pnltips.Controls.Add(pnlsmarttip);
            pnltips.Controls.Add(this.lblsmartip);
            pnltips.Location = new System.Drawing.Point(61, 56);
            pnltips.Name = "pnltips";
            pnltips.Size = new System.Drawing.Size(566, 127);
            pnltips.TabIndex = 42;
            pnltips.Visible = false;
            // 
            // acbSnap
            // 
            this.acbSnap.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(238)))), ((int)(((byte)(230)))));
            this.acbSnap.Image = global::TA.Player.Properties.Resources.critical1;
            this.acbSnap.Location = new System.Drawing.Point(19, 55);
            this.acbSnap.Name = "acbSnap";
            this.acbSnap.Size = new System.Drawing.Size(33, 33);
            this.acbSnap.TabIndex = 40;
            this.acbSnap.TabStop = false;
            this.acbSnap.Visible = false;
            // 
            // rtxtMessageContents
            // 
            this.rtxtMessageContents.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(238)))), ((int)(((byte)(230)))));
            this.rtxtMessageContents.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.rtxtMessageContents.Cursor = System.Windows.Forms.Cursors.Default;
            this.rtxtMessageContents.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rtxtMessageContents.Location = new System.Drawing.Point(61, 21);
            this.rtxtMessageContents.Name = "rtxtMessageContents";
            this.rtxtMessageContents.ReadOnly = true;
            this.rtxtMessageContents.Size = new System.Drawing.Size(274, 41);
            this.rtxtMessageContents.TabIndex = 4;
            this.rtxtMessageContents.TabStop = false;
            this.rtxtMessageContents.Text = global::TA.Player.Properties.GlobalResources.BlankClipboard;
            // 
            // acbLearn
            // 
            this.acbLearn.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(238)))), ((int)(((byte)(230)))));
            this.acbLearn.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.acbLearn.Image = global::TA.Player.Properties.Resources.info;
            this.acbLearn.InitialImage = global::TA.Player.Properties.Resources.info;
            this.acbLearn.Location = new System.Drawing.Point(19, 15);
            this.acbLearn.Name = "acbLearn";
            this.acbLearn.Size = new System.Drawing.Size(36, 34);
            this.acbLearn.TabIndex = 37;
            this.acbLearn.TabStop = false;
            // 
            // lblHelp
            // 
            this.lblHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lblHelp.AutoSize = true;
            this.lblHelp.BackColor = System.Drawing.Color.Transparent;
            this.lblHelp.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblHelp.DoNotChangeFont = false;
            this.lblHelp.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblHelp.ForeColor = System.Drawing.Color.Blue;
            this.lblHelp.Location = new System.Drawing.Point(348, 108);
            this.lblHelp.Name = "lblHelp";
            this.lblHelp.Size = new System.Drawing.Size(71, 15);
            this.lblHelp.TabIndex = 44;
            this.lblHelp.Text = "More Info";
            this.lblHelp.Visible = false;
            this.lblHelp.Click += new System.EventHandler(this.linkLabel1_LinkClicked);
            // 
            // pnlsmarttip
            // 
            pnlsmarttip.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(238)))), ((int)(((byte)(230)))));
            pnlsmarttip.Controls.Add(this.lblsmart);
            pnlsmarttip.Controls.Add(this.Picosmrt);
            pnlsmarttip.Controls.Add(this.lnkTryThese);
            pnlsmarttip.Controls.Add(this.rtbsmarttip);
            pnlsmarttip.InnerPanelColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(238)))), ((int)(((byte)(230)))));
            pnlsmarttip.IsRoundedPanel = false;
            pnlsmarttip.Location = new System.Drawing.Point(-1, 16);
            pnlsmarttip.Name = "pnlsmarttip";
            pnlsmarttip.OuterBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(190)))), ((int)(((byte)(190)))), ((int)(((byte)(160)))));
            pnlsmarttip.Size = new System.Drawing.Size(561, 108);
            pnlsmarttip.TabIndex = 4;
            pnlsmarttip.XPosition = 3;
            pnlsmarttip.YPosition = 3;
            // 
            // rtbsmarttip
            // 
            this.rtbsmarttip.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(238)))), ((int)(((byte)(230)))));
            this.rtbsmarttip.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.rtbsmarttip.Cursor = System.Windows.Forms.Cursors.Default;
            this.rtbsmarttip.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rtbsmarttip.Location = new System.Drawing.Point(23, 28);
            this.rtbsmarttip.Name = "rtbsmarttip";
            this.rtbsmarttip.ReadOnly = true;
            this.rtbsmarttip.Size = new System.Drawing.Size(570, 50);
            this.rtbsmarttip.TabIndex = 16;
            this.rtbsmarttip.TabStop = false;
            this.rtbsmarttip.Text = global::TA.Player.Properties.GlobalResources.BlankClipboard;
            // 
            // lnkTryThese
            // 
            this.lnkTryThese.AutoSize = true;
            this.lnkTryThese.BackColor = System.Drawing.Color.Transparent;
            this.lnkTryThese.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lnkTryThese.DoNotChangeFont = false;
            this.lnkTryThese.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lnkTryThese.ForeColor = System.Drawing.Color.Blue;
            this.lnkTryThese.Location = new System.Drawing.Point(496, 94);
            this.lnkTryThese.Name = "lnkTryThese";
            this.lnkTryThese.Size = new System.Drawing.Size(71, 15);
            this.lnkTryThese.TabIndex = 15;
            this.lnkTryThese.Text = "Try These!";
            this.lnkTryThese.Click += new System.EventHandler(this.lblHelp_Click);
            // 
            // Picosmrt
            // 
            this.Picosmrt.ErrorImage = null;
            this.Picosmrt.Image = global::TA.Player.Properties.Resources.tips;
            this.Picosmrt.InitialImage = global::TA.Player.Properties.Resources.tips;
            this.Picosmrt.Location = new System.Drawing.Point(8, 6);
            this.Picosmrt.Name = "Picosmrt";
            this.Picosmrt.Size = new System.Drawing.Size(15, 16);
            this.Picosmrt.TabIndex = 13;
            this.Picosmrt.TabStop = false;
            // 
            // lblsmart
            // 
            this.lblsmart.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblsmart.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(102)))), ((int)(((byte)(0)))));
            this.lblsmart.Location = new System.Drawing.Point(23, 8);
            this.lblsmart.Name = "lblsmart";
            this.lblsmart.Size = new System.Drawing.Size(32, 13);
            this.lblsmart.TabIndex = 14;
            this.lblsmart.Text = "Tips!";
            // 
            // lblsmartip
            // 
            this.lblsmartip.AutoSize = true;
            this.lblsmartip.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(238)))), ((int)(((byte)(230)))));
            this.lblsmartip.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblsmartip.DoNotChangeFont = false;
            this.lblsmartip.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblsmartip.ForeColor = System.Drawing.Color.Blue;
            this.lblsmartip.Location = new System.Drawing.Point(-1, 0);
            this.lblsmartip.Name = "lblsmartip";
            this.lblsmartip.Size = new System.Drawing.Size(58, 15);
            this.lblsmartip.TabIndex = 0;
            this.lblsmartip.Text = "<< Tips!";
            this.lblsmartip.Click += new System.EventHandler(this.lnkTryThese_Click);
            // 
            // timer1
            // 
            this.timer1.Tick += new System.EventHandler(this.acbSnap_Click);
            // 
            // acbMessageOK
            // 
            this.acbMessageOK.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(210)))), ((int)(((byte)(190)))));
            this.acbMessageOK.ButtonBackGroundImage = ((System.Drawing.Image)(resources.GetObject("acbMessageOK.ButtonBackGroundImage")));
            this.acbMessageOK.ButtonDisableImage = ((System.Drawing.Image)(resources.GetObject("acbMessageOK.ButtonDisableImage")));
            this.acbMessageOK.ButtonEnabled = true;
            this.acbMessageOK.ButtonText = "OK";
            this.acbMessageOK.ButtonTextFont = null;
            this.acbMessageOK.Cursor = System.Windows.Forms.Cursors.Hand;
            this.acbMessageOK.IsDefault = false;
            this.acbMessageOK.Location = new System.Drawing.Point(231, 150);
            this.acbMessageOK.MousePointer = TA.PlayerControls.AACommandButton.MouseSymbol.Hand;
            this.acbMessageOK.Name = "acbMessageOK";
            this.acbMessageOK.Size = new System.Drawing.Size(59, 23);
            this.acbMessageOK.TabIndex = 1;
            this.acbMessageOK.Text = "OK";
            this.acbMessageOK.ToolTip = global::TA.Player.Properties.GlobalResources.BlankClipboard;
            this.acbMessageOK.UseVisualStyleBackColor = false;
            this.acbMessageOK.OnButtonClick += new System.EventHandler(this.acbMessageOK_OnButtonClick);
            // 
            // uMessage
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(210)))), ((int)(((byte)(190)))));
            this.ClientSize = new System.Drawing.Size(550, 203);
            this.Controls.Add(this.acbMessageOK);
            this.Controls.Add(pnlMessageRicTxt);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "uMessage";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Message";
            this.TopMost = true;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.uMessage_FormClosing);
            this.Load += new System.EventHandler(this.uMessage_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.uMessage_KeyDown);
            pnlMessageRicTxt.ResumeLayout(false);
            pnlMessageRicTxt.PerformLayout();
            pnltips.ResumeLayout(false);
            pnltips.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.acbSnap)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.acbLearn)).EndInit();
            pnlsmarttip.ResumeLayout(false);
            pnlsmarttip.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Picosmrt)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
