using System.Xml;

namespace LorroZa
{
    /// <summary>
    /// Factory base class; every method returns null, so VelnonorItem.AddChild ignores NewItem results
    /// unless a subclass overrides them.
    /// </summary>
    public class VelnonorLibrary
    {
        public virtual VelnonorItem NewItem(XmlNode newNode, VelnonorItem newParent)
        {
            return null;
        }
        public virtual ucItem NewUC(string newType, VelnonorUC newParent,VelnonorItem baseItem)
        {
            return null;
        }
        public virtual ucAttributes NewAttr(string newType, VelnonorUC newParent)
        {
            return null;
        }
        public virtual grItem NewGR(string newType, ccGraph newParent, VelnonorItem baseItem)
        {
            return null;
        }
    }
}
