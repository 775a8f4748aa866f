using System.Xml;

namespace LorroZa
{
    /// <summary>
    /// The item of every averaging type (Average, Average360, Average180, BS, SOG, Compass, COG).
    /// </summary>
    public class VelnonorAvg : VelnonorItem
    {
        public VelnonorAvg(XmlNode pNode, VelnonorItem fiParent)
            : base(pNode, fiParent)
        {
        }
    }
}
