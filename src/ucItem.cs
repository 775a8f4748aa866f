using System.Windows.Forms;

namespace LorroZa
{
    /// <summary>
    /// Base of every panel hosted by a VelnonorUC. It knows its owning item, the item it shows
    /// (UCProperties) and the life-cycle hooks that the containers call.
    /// </summary>
    public class ucItem : UserControl
    {
        private VelnonorUC myUCParent;
        private VelnonorItem myUCProperties;
        private bool myShowing;

        /// <summary>
        /// Parameterless constructor for the designer.
        /// </summary>
        public ucItem()
        {
        }

        public ucItem(VelnonorUC fi)
        {
            myUCParent = fi;
        }

        /// <summary>
        /// Called on every load of the hosting form and again on each connect, so it must be
        /// safe to run more than once.
        /// </summary>
        public virtual void OnLoad()
        {
            myShowing = true;
        }

        public virtual void OnClose()
        {
            myShowing = false;
        }

        public virtual void DecodeResponse(string strId, string strResponse)
        {
        }

        public virtual void InitUC(ucItem item)
        {
        }

        /// <summary>
        /// Closes the form that hosts this panel with the given result.
        /// </summary>
        public void CloseControl(DialogResult dr)
        {
            Form frm = FindForm();
            if (frm != null)
            {
                frm.DialogResult = dr;
                frm.Close();
            }
        }

        /// <summary>
        /// Sends a command to the server object this panel edits, e.g. "VELNONOR.0.Net1.GetExpVars".
        /// </summary>
        protected void SendCommand(string tagId, string cmdId, string strCommand)
        {
            FMng.FComm.SendCommand(tagId, cmdId, "VELNONOR.0." + UCName + "." + strCommand);
        }

        public VelnonorUC UCParent
        {
            get { return myUCParent; }
            set { myUCParent = value; }
        }
        public VelnonorItem UCProperties
        {
            get { return myUCProperties; }
            set { myUCProperties = value; }
        }
        public string UCName
        {
            get { return myUCParent != null ? myUCParent.ItemName : ""; }
        }
        public VelnonorMngrs FMng
        {
            get { return myUCParent != null ? myUCParent.FMng : null; }
        }
        public bool Showing
        {
            get { return myShowing; }
        }
    }
}
