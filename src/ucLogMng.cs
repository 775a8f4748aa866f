using System;
using System.Windows.Forms;
using System.Xml;

namespace LorroZa
{
    /// <summary>
    /// Manager window of a family of server objects: lists the objects under the manager object
    /// and opens the host of the one double-clicked. ucNetworkMng, ucSerialMng and ucStreamDevMng
    /// are the same window with their family's host.
    /// </summary>
    public class ucLogMng : ucItem
    {
        private string myHost;
        private VelnonorItem myList;
        private VelnonorListView lvItems;

        public ucLogMng(VelnonorUC fi)
            : this(fi, "ucLog")
        {
        }

        protected ucLogMng(VelnonorUC fi, string strHost)
            : base(fi)
        {
            myHost = strHost;
            lvItems = new VelnonorListView();
            lvItems.Dock = DockStyle.Fill;
            lvItems.HideSelection = false;
            lvItems.DoubleClick += new EventHandler(lvItems_DoubleClick);
            Controls.Add(lvItems);
            Size = new System.Drawing.Size(320, 240);
        }

        public override void OnLoad()
        {
            base.OnLoad();
            SendCommand(UCName, "ls", "ls");
        }

        public override void DecodeResponse(string strId, string strResponse)
        {
            if (strId != "ls") return;
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(strResponse);
            myList = FMng.NewItem(doc.DocumentElement, UCParent);
            lvItems.SetVelnonorItem(myList);
            lvItems.AddColumn("Name", 150);
            lvItems.AddColumn("Type", 150);
            lvItems.UpdateList();
        }

        private void lvItems_DoubleClick(object sender, EventArgs e)
        {
            int[] sel = lvItems.Selection;
            if (sel.Length == 0 || sel[0] < 0) return;
            VelnonorForm ff = new VelnonorForm(myHost, myList[sel[0]].ItemName, FMng);
            ff.Form.Text = ff.ItemName;
            ff.Form.ShowDialog();
            ff.Form.Dispose();
        }
    }
}
