/*
 * Lists each child of the given item as one row with its name, its type and its attributes joined
 * into one text.
 */
using System.Drawing;
using System.Windows.Forms;

namespace LorroZa
{
    /// <summary>
    /// Shows the configured Diagnosis item: one row per entry with its attributes.
    /// </summary>
    public class ucDiagnosis : ucItem
    {
        public ucDiagnosis(VelnonorUC fi, VelnonorItem baseItem)
            : base(fi)
        {
            ListView lv = new ListView();
            lv.View = View.Details;
            lv.Dock = DockStyle.Fill;
            lv.Columns.Add("Name", 150);
            lv.Columns.Add("Type", 100);
            lv.Columns.Add("Attributes", 250);
            for (int i = 0; i < baseItem.Count; i++)
            {
                string strAttr = "";
                // Attributes start at index 2, so the first two are left out. Each pair is written
                // as name=value followed by a space.
                for (int j = 2; j < baseItem[i].AttributesCount; j++)
                    strAttr += baseItem[i].GetAttributeName(j) + "=" + baseItem[i].GetAttribute(j) + " ";
                lv.Items.Add(new ListViewItem(new string[] { baseItem[i].ItemName, baseItem[i].ItemType, strAttr }));
            }
            Controls.Add(lv);
            Size = new Size(520, 300);
        }
    }
}
