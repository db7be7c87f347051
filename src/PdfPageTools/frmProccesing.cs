using System.Drawing;
using System.Windows.Forms;

namespace PdfPageTools
{
    /// <summary>
    /// Progress window shown while PDF pages are exported as images.
    /// </summary>
    public class frmProccesing : Form
    {
        private ProgressBar pbProgress;
        private Label lblImageCounter;

        /// <summary>
        /// Builds the window for a bar that runs from 0 to the given count.
        /// </summary>
        public frmProccesing(int maximum)
        {
            InitializeComponent();
            pbProgress.Maximum = maximum;
        }

        /// <summary>
        /// Moves the bar to the value; a value past the count leaves the bar full.
        /// </summary>
        public int IncrementProgressBar
        {
            set { pbProgress.Value = System.Math.Min(value, pbProgress.Maximum); }
        }

        /// <summary>
        /// Text shown under the bar.
        /// </summary>
        public string setImageCounter
        {
            set { lblImageCounter.Text = value; }
        }

        private void InitializeComponent()
        {
            pbProgress = new ProgressBar();
            lblImageCounter = new Label();
            SuspendLayout();
            pbProgress.Location = new Point(12, 12);
            pbProgress.Size = new Size(300, 23);
            lblImageCounter.Location = new Point(12, 44);
            lblImageCounter.Size = new Size(300, 20);
            ClientSize = new Size(324, 74);
            Controls.Add(pbProgress);
            Controls.Add(lblImageCounter);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ControlBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            ResumeLayout(false);
        }
    }
}
