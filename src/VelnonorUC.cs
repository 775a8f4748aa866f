/*
 * Pairs a tree item with a control made by the manager's NewUC and forwards decoded responses to
 * that control. Delete first drops the item from FMng.FComm when a child with its name is there,
 * closes its tab windows when TabDelete is set, then runs the base Delete.
 */
using System;

namespace LorroZa
{
    public class VelnonorUC : VelnonorItem
    {
        private ucItem myUC;
        private Boolean myTabDelete;

        public VelnonorUC(string strType, string strName, VelnonorItem fiParent)
            : base(strType, strName, fiParent)
        {
            // FMng comes from the parent in the base constructor, so a null parent fails here.
            myUC = FMng.NewUC(strType, this, null);
            myTabDelete = false;
        }
        public VelnonorUC(string strType, VelnonorItem fiParent, VelnonorItem baseItem)
            : base(strType, baseItem.ItemName, fiParent)
        {
            myUC = FMng.NewUC(strType, this, baseItem);
            myTabDelete = false;
        }

        public VelnonorUC(VelnonorUC copy) : base(copy)
        {
            myUC = copy.UC;
            myUC.UCParent = this;
            myTabDelete = false;
        }
        public override void DecodeResponse(string strId, string strResponse)
        {
            myUC.DecodeResponse(strId, strResponse);
        }

        public override void Delete()
        {
            if (FMng.FComm[ItemName] != null) FMng.FComm.DelChild(this);
            if (myTabDelete) FMng.WinMain.DeleteTabWindows(ItemName);
            base.Delete();
        }
        public ucItem UC
        {
            get { return myUC; }
            set { myUC = value; }
        }
        public bool TabDelete
        {
            get { return myTabDelete; }
            set { myTabDelete = value; }
        }
    }
}
