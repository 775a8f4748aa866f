/*
 * Base library whose hooks do nothing, whose LoadConfig returns false and whose item, UC and graph
 * factories return null, so a subclass overrides only what it uses. The manager passed to InitFMng
 * is kept and exposed through FMng.
 */
using System.Windows.Forms;

namespace LorroZa
{
    public class ExternalLibrary : VelnonorLibrary
    {
        private VelnonorMngrs myFMng;

        public void InitFMng(VelnonorMngrs fm)
        {
            myFMng = fm;
        }

        /// <summary>
        /// Returning false declines the node unless a subclass overrides this.
        /// </summary>
        public virtual bool LoadConfig(System.Xml.XmlNode subNode, VelnonorItem fiParent)
        {
            return false;
        }
        public virtual void OnDisconnect() { }

        public virtual void ReloadIndexes() { }

        public virtual void RefreshWindows() { }

        public virtual void OnStatusTimer() { }

        // Implement New Items
        public override VelnonorItem NewItem(System.Xml.XmlNode newNode, VelnonorItem newParent)
        {
            return null;
        }
        public override ucItem NewUC(string newType, VelnonorUC newParent, VelnonorItem baseItem)
        {
            return null;
        }
        public override grItem NewGR(string newType, ccGraph newParent, VelnonorItem baseItem)
        {
            return null;
        }

        /// <summary>
        /// Null until InitFMng has been called.
        /// </summary>
        public VelnonorMngrs FMng { get { return myFMng; } }
    }

}
