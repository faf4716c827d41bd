/*
 * Invisible, borderless, minimized form that exists only to receive window messages.
 */
using System.Windows.Forms;

namespace CalreTec.DeviceDetector
{
    internal class HidenForm : Form
    {
        public delegate void WndProcCallback(ref Message m);

        private readonly WndProcCallback _callback;
        
        public HidenForm(WndProcCallback callback)
        {
            InitializeComponent();
            _callback = callback;
        }

        protected override void WndProc(ref Message m)
        {
            // Default processing runs first, then every message is passed on to the detector's
            // callback.
            base.WndProc(ref m);

            _callback(ref m);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            //
            // HidenForm
            //
            this.ClientSize = new System.Drawing.Size(0, 0);
            this.ControlBox = false;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "HidenForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
            this.ShowInTaskbar = false;
            this.ShowIcon = false;
            this.ResumeLayout(false);

        }
    }
}
