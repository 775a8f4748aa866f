namespace LorroZa
{
    // Widget editors and widgets that GraphLibrary creates. The code names no more of them than the constructor the factory calls.

    public class ucColor : ucItem
    {
        public ucColor(VelnonorUC fi)
            : base(fi)
        {
        }
    }

    public class ucCustomForm : ucItem
    {
        public ucCustomForm(VelnonorUC fi, VelnonorItem baseItem)
            : base(fi)
        {
        }
    }

    public class ccSingleVarButtons : ccItem
    {
        public ccSingleVarButtons(VelnonorUC fi, VelnonorItem baseItem)
            : base(fi, baseItem)
        {
        }
    }

    public class ccStringVar : ccItem
    {
        public ccStringVar(VelnonorUC fi, VelnonorItem baseItem)
            : base(fi, baseItem)
        {
        }
    }

    /// <summary>
    /// The map of a start: a race map (coast, grid, boats and marks) under its own type.
    /// </summary>
    public class ccStartMap : ccRaceMap
    {
        public ccStartMap(VelnonorUC fi, VelnonorItem baseItem)
            : base(fi, baseItem)
        {
        }
    }

    public class ccSplitPanel : ccItem
    {
        public ccSplitPanel(VelnonorUC fi, VelnonorItem baseItem)
            : base(fi, baseItem)
        {
        }
    }
}
