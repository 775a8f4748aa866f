/*
 * Declares the attribute editor types that ManagerLibrary can return through the manager's
 * NewAttr; each constructor hands the VelnonorUC fi it gets on to its base, so what an editor
 * shows and does comes from that base. VelnonorMngrs.NewAttr asks ManagerLibrary first and turns
 * to the custom library only when ManagerLibrary gives null, so a type name ManagerLibrary answers
 * is never looked up in the custom library. All of them but ucAttrNetSmartScan derive from
 * ucAttributes directly.
 */
namespace LorroZa
{
    // Attribute editors that ManagerLibrary.NewAttr creates. The code names no more of them than the constructor the factory calls.

    public class ucAttrVarLog : ucAttributes
    {
        public ucAttrVarLog(VelnonorUC fi)
            : base(fi)
        {
        }
    }

    public class ucAttrConstLog : ucAttributes
    {
        public ucAttrConstLog(VelnonorUC fi)
            : base(fi)
        {
        }
    }

    public class ucAttrBinVarLog : ucAttributes
    {
        public ucAttrBinVarLog(VelnonorUC fi)
            : base(fi)
        {
        }
    }

    /// <summary>
    /// Unlike its neighbours this editor builds on ucAttrNetwork, whose constructor takes a flag
    /// after fi; it passes false there, so what that flag changes is decided inside ucAttrNetwork
    /// and not here.
    /// </summary>
    public class ucAttrNetSmartScan : ucAttrNetwork
    {
        public ucAttrNetSmartScan(VelnonorUC fi)
            : base(fi, false)
        {
        }
    }

    public class ucAttrHyperionMng : ucAttributes
    {
        public ucAttrHyperionMng(VelnonorUC fi)
            : base(fi)
        {
        }
    }

    public class ucAttrHyperionPeak : ucAttributes
    {
        public ucAttrHyperionPeak(VelnonorUC fi)
            : base(fi)
        {
        }
    }

    public class ucAttrNetWithKey : ucAttributes
    {
        public ucAttrNetWithKey(VelnonorUC fi, bool b1, bool b2, bool b3)
            : base(fi)
        {
        }
    }

    public class ucAttrNetNmea : ucAttributes
    {
        public ucAttrNetNmea(VelnonorUC fi, bool bOut)
            : base(fi)
        {
        }
    }

    public class ucAttrATFastNet : ucAttributes
    {
        public ucAttrATFastNet(VelnonorUC fi, bool b1)
            : base(fi)
        {
        }
    }

    public class ucAttrNetLog : ucAttributes
    {
        public ucAttrNetLog(VelnonorUC fi, bool bServer)
            : base(fi)
        {
        }
    }

    public class ucAttrNetDisplayServer : ucAttributes
    {
        public ucAttrNetDisplayServer(VelnonorUC fi)
            : base(fi)
        {
        }
    }

    public class ucAttrNetBinServer : ucAttributes
    {
        public ucAttrNetBinServer(VelnonorUC fi)
            : base(fi)
        {
        }
    }

    /// <summary>
    /// The three stream editors take strType before fi, the reverse of every other editor here, so
    /// a factory call written in the usual (fi, ...) order does not compile, because a string and a
    /// VelnonorUC cannot stand in for each other.
    /// </summary>
    public class ucAttrStreamN2KDev : ucAttributes
    {
        public ucAttrStreamN2KDev(string strType, VelnonorUC fi)
            : base(fi)
        {
        }
    }

    public class ucAttrStreamDev : ucAttributes
    {
        public ucAttrStreamDev(string strType, VelnonorUC fi, bool b1)
            : base(fi)
        {
        }
    }

    public class ucAttrSerialNmea : ucAttributes
    {
        public ucAttrSerialNmea(VelnonorUC fi, bool bOut, bool bNovatel)
            : base(fi)
        {
        }
    }

    public class ucAttrSerialNmeaInOut : ucAttributes
    {
        public ucAttrSerialNmeaInOut(VelnonorUC fi)
            : base(fi)
        {
        }
    }

    public class ucAttrSerialLog : ucAttributes
    {
        public ucAttrSerialLog(VelnonorUC fi, bool bServer)
            : base(fi)
        {
        }
    }

    public class ucAttrSerialDisplayServer : ucAttributes
    {
        public ucAttrSerialDisplayServer(VelnonorUC fi)
            : base(fi)
        {
        }
    }

    public class ucAttrSerial3DM : ucAttributes
    {
        public ucAttrSerial3DM(VelnonorUC fi)
            : base(fi)
        {
        }
    }

    public class ucAttrSerial3DM_MIP : ucAttributes
    {
        public ucAttrSerial3DM_MIP(VelnonorUC fi)
            : base(fi)
        {
        }
    }

    public class ucAttrStream3DM_MIP : ucAttributes
    {
        public ucAttrStream3DM_MIP(string strType, VelnonorUC fi)
            : base(fi)
        {
        }
    }
}
