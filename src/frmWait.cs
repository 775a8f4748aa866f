using System.Drawing;
using System.Windows.Forms;

namespace LorroZa
{
    /// <summary>
    /// Small modal message shown by the command link while the server is busy or the connection
    /// is lost. The link hides it again by setting Visible to false; the user may close it.
    /// </summary>
    public class frmWait : Form
    {
        public frmWait() : this("VelnoNor is busy\n Please Wait ...")
        {
        }

        public frmWait(string strMessage)
        {
            Label lbMessage = new Label();
            lbMessage.Dock = DockStyle.Fill;
            lbMessage.TextAlign = ContentAlignment.MiddleCenter;
            lbMessage.Text = strMessage;
            Controls.Add(lbMessage);
            Text = "LorroZa";
            ClientSize = new Size(260, 90);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
        }
    }
}
