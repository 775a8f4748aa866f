using System.Collections.Generic;
using System.Xml;

namespace LorroZa
{
    /// <summary>
    /// A server object that keeps a list of variables: its comments hold the names, one per slot,
    /// and VarsIndex the position of each name in FMng.VelnonorVars (-1 when not found).
    /// </summary>
    public class VelnonorLog : VelnonorItem
    {
        private List<int> myVarsIndex = new List<int>();

        public VelnonorLog(string strType, string strName, VelnonorItem fiParent)
            : base(strType, strName, fiParent)
        {
        }

        public VelnonorLog(XmlNode pNode, VelnonorItem fiParent)
            : base(pNode, fiParent)
        {
        }

        /// <summary>
        /// One entry per comment, so slot i keeps its place even when its name is unknown.
        /// </summary>
        public void LoadVarsIndex()
        {
            myVarsIndex.Clear();
            for (int i = 0; i < Comments.Count; i++)
                myVarsIndex.Add(FMng.VelnonorVars.IndexOf(Comments[i].ItemName));
        }

        public List<int> VarsIndex
        {
            get { return myVarsIndex; }
        }
    }
}
