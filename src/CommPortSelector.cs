using System.Windows.Forms;

namespace DMR
{
    /// <summary>
    /// Lists the friendly names of the serial ports. SelectedPort is the name picked when OK is
    /// pressed, and null before.
    /// </summary>
    public class CommPortSelector : Form
    {
        private readonly ListBox lstPorts = new ListBox { Dock = DockStyle.Fill };

        public string SelectedPort { get; private set; }

        public CommPortSelector()
        {
            Text = "选择串口";
            Button btnOK = new Button { Text = "确定", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom, Enabled = false };
            Button btnCancel = new Button { Text = "取消", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
            lstPorts.Items.AddRange(SetupDiWrap.FriendlyNames());
            lstPorts.SelectedIndexChanged += (sender, e) => btnOK.Enabled = lstPorts.SelectedIndex >= 0;
            btnOK.Click += (sender, e) => SelectedPort = (string)lstPorts.SelectedItem;
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            Controls.Add(lstPorts);
            Controls.Add(btnOK);
            Controls.Add(btnCancel);
        }
    }
}
