using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace DMR
{
    /// <summary>
    /// Runs the CodeplugComms transfer when it opens and shows its progress. It closes itself
    /// with DialogResult.OK when the transfer succeeded and DialogResult.Abort when it failed.
    /// </summary>
    public class CommPrgForm : Form
    {
        private readonly ProgressBar progressBar = new ProgressBar { Dock = DockStyle.Fill };

        public CommPrgForm(bool isRead)
        {
            Text = isRead ? "读频" : "写频";
            ClientSize = new Size(300, 30);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ControlBox = false;
            Controls.Add(progressBar);
            Shown += (sender, e) => new Thread(Run) { IsBackground = true }.Start();
        }

        private void Run()
        {
            bool ok = true;
            try
            {
                CodeplugComms.Transfer(percent => Invoke(new MethodInvoker(() => progressBar.Value = percent)));
            }
            catch (Exception)
            {
                ok = false;
            }
            Invoke(new MethodInvoker(() => DialogResult = ok ? DialogResult.OK : DialogResult.Abort));
        }
    }
}
