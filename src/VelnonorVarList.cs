namespace LorroZa
{
    /// <summary>
    /// The server's variables, as VelnonorVar children in the server's order.
    /// </summary>
    public class VelnonorVarList : VelnonorItem
    {
        public VelnonorVarList(string strName, VelnonorItem fiParent)
            : base("VelnonorItem", strName, fiParent)
        {
        }

        public new VelnonorVar this[int index]
        {
            get { return (VelnonorVar)base[index]; }
        }
    }
}
