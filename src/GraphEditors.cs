namespace LorroZa
{
    // Widget editors and widgets that GraphLibrary creates: ucColor holds no more than the constructor the factory
    // calls; ucCustomForm is the root of a user window and ccStartMap a race map.

    public class ucColor : ucItem
    {
        public ucColor(VelnonorUC fi)
            : base(fi)
        {
        }
    }

    /// <summary>
    /// Root of a user window from a DynLocals entry: a panel of widgets. The window places and
    /// sizes it, so only adding widgets and the font are offered.
    /// </summary>
    public class ucCustomForm : ccPanel
    {
        public ucCustomForm(VelnonorUC fi, VelnonorItem baseItem)
            : base(fi, baseItem)
        {
            DockEnabled = AnchorEnabled = LocationEnabled = SizeEnabled = false;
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
}
