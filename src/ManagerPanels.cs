/*
 * Declares the panel and dialog types that ManagerLibrary can return through the manager's NewUC;
 * each constructor hands the VelnonorUC fi on to its base, so what a panel shows and does comes
 * from ucItem, ucLogMng or ucLog. VelnonorMngrs.NewUC tries ManagerLibrary before GraphLibrary and
 * the custom library, so a type name ManagerLibrary answers is never looked up there. The three
 * ucLogMng panels are paired by name with the three ucLog panels: each manager passes its
 * partner's type name to ucLogMng as a string.
 */
namespace LorroZa
{
    // Panels of server objects and dialogs that ManagerLibrary creates. Most hold no more than the constructor the
    // factory calls; the managers and object windows of the Setup menu are ucLogMng and ucLog (their own files)
    // for the serial, stream device and network families.

    public class ucShell : ucItem
    {
        public ucShell(VelnonorUC fi)
            : base(fi)
        {
        }
    }

    public class ucHardware : ucItem
    {
        public ucHardware(VelnonorUC fi)
            : base(fi)
        {
        }
    }

    /// <summary>
    /// The string is the type name of ucSerial, the ucLog panel of the same family, and reaches
    /// ucLogMng as its second argument; the compiler does not check a string, so renaming ucSerial
    /// needs this literal changed with it.
    /// </summary>
    public class ucSerialMng : ucLogMng
    {
        public ucSerialMng(VelnonorUC fi)
            : base(fi, "ucSerial")
        {
        }
    }

    /// <summary>
    /// The same pairing for the stream device family: the string matches the type name of
    /// ucStreamDev.
    /// </summary>
    public class ucStreamDevMng : ucLogMng
    {
        public ucStreamDevMng(VelnonorUC fi)
            : base(fi, "ucStreamDev")
        {
        }
    }

    /// <summary>
    /// The same pairing for the network family: the string matches the type name of ucNetwork.
    /// </summary>
    public class ucNetworkMng : ucLogMng
    {
        public ucNetworkMng(VelnonorUC fi)
            : base(fi, "ucNetwork")
        {
        }
    }

    /// <summary>
    /// Unlike the three managers above, ucCalcMng builds on ucItem rather than ucLogMng, so it
    /// gives its base no partner type name.
    /// </summary>
    public class ucCalcMng : ucItem
    {
        public ucCalcMng(VelnonorUC fi)
            : base(fi)
        {
        }
    }

    /// <summary>
    /// A plain ucItem, not part of the ucNetworkMng and ucNetwork pair that carries the network
    /// family.
    /// </summary>
    public class ucBGNetwork : ucItem
    {
        public ucBGNetwork(VelnonorUC fi)
            : base(fi)
        {
        }
    }

    public class ucNexusDev : ucItem
    {
        public ucNexusDev(VelnonorUC fi)
            : base(fi)
        {
        }
    }

    /// <summary>
    /// Derives from ucItem, not ucLog, so it is not the ucSerial type whose name ucSerialMng passes
    /// on, even though it sits in the serial family by name.
    /// </summary>
    public class ucSerialN2KInOut : ucItem
    {
        public ucSerialN2KInOut(VelnonorUC fi)
            : base(fi)
        {
        }
    }

    public class ucSmartScanRaw : ucItem
    {
        public ucSmartScanRaw(VelnonorUC fi)
            : base(fi)
        {
        }
    }

    public class ucHyperionRaw : ucItem
    {
        public ucHyperionRaw(VelnonorUC fi)
            : base(fi)
        {
        }
    }

    public class ucIDList : ucItem
    {
        public ucIDList(VelnonorUC fi)
            : base(fi)
        {
        }
    }

    public class ucSimulation : ucItem
    {
        public ucSimulation(VelnonorUC fi)
            : base(fi)
        {
        }
    }

    public class ucFFTRaw : ucItem
    {
        public ucFFTRaw(VelnonorUC fi)
            : base(fi)
        {
        }
    }

    public class ucKeyboard : ucItem
    {
        public ucKeyboard(VelnonorUC fi)
            : base(fi)
        {
        }
    }

    public class ucChoose : ucItem
    {
        public ucChoose(VelnonorUC fi)
            : base(fi)
        {
        }
    }

    public class ucChooseGarmin : ucItem
    {
        public ucChooseGarmin(VelnonorUC fi)
            : base(fi)
        {
        }
    }

    public class ucChooseBandG : ucItem
    {
        public ucChooseBandG(VelnonorUC fi)
            : base(fi)
        {
        }
    }

    public class ucDisplaysBandG : ucItem
    {
        public ucDisplaysBandG(VelnonorUC fi)
            : base(fi)
        {
        }
    }

    public class ucEditDisplayBandG : ucItem
    {
        public ucEditDisplayBandG(VelnonorUC fi)
            : base(fi)
        {
        }
    }

    public class ucProfile : ucItem
    {
        public ucProfile(VelnonorUC fi)
            : base(fi)
        {
        }
    }

    public class ucShowVars : ucItem
    {
        public ucShowVars(VelnonorUC fi)
            : base(fi)
        {
        }
    }

    /// <summary>
    /// ucNetwork, ucStreamDev and ucSerial are the ucLog panels whose type names the three ucLogMng
    /// panels carry as strings; each hands fi to ucLog, whose constructor takes no other argument.
    /// </summary>
    public class ucNetwork : ucLog
    {
        public ucNetwork(VelnonorUC fi)
            : base(fi)
        {
        }
    }

    public class ucStreamDev : ucLog
    {
        public ucStreamDev(VelnonorUC fi)
            : base(fi)
        {
        }
    }

    public class ucSerial : ucLog
    {
        public ucSerial(VelnonorUC fi)
            : base(fi)
        {
        }
    }

    public class ucGroupVars : ucItem
    {
        public ucGroupVars(VelnonorUC fi)
            : base(fi)
        {
        }
    }

    public class ucFNetMenu : ucItem
    {
        public ucFNetMenu(VelnonorUC fi)
            : base(fi)
        {
        }
    }

    public class ucFNetDisplay : ucItem
    {
        public ucFNetDisplay(VelnonorUC fi)
            : base(fi)
        {
        }
    }

    public class ucFNetVar : ucItem
    {
        public ucFNetVar(VelnonorUC fi)
            : base(fi)
        {
        }
    }

    public class ucNexusVar : ucItem
    {
        public ucNexusVar(VelnonorUC fi)
            : base(fi)
        {
        }
    }

    public class ucShowInputs : ucItem
    {
        public ucShowInputs(VelnonorUC fi)
            : base(fi)
        {
        }
    }

    public class ucShowTasks : ucItem
    {
        public ucShowTasks(VelnonorUC fi)
            : base(fi)
        {
        }
    }

    public class ucCalcItem : ucItem
    {
        public ucCalcItem(VelnonorUC fi)
            : base(fi)
        {
        }
    }

    public class ucChooseCalc : ucItem
    {
        public ucChooseCalc(VelnonorUC fi)
            : base(fi)
        {
        }
    }

    public class ucNmeaOut : ucItem
    {
        public ucNmeaOut(VelnonorUC fi)
            : base(fi)
        {
        }
    }

    public class ucPgnOut : ucItem
    {
        public ucPgnOut(VelnonorUC fi)
            : base(fi)
        {
        }
    }

    public class ucPgnGarmin : ucItem
    {
        public ucPgnGarmin(VelnonorUC fi)
            : base(fi)
        {
        }
    }

    public class ucPgnBandG : ucItem
    {
        public ucPgnBandG(VelnonorUC fi)
            : base(fi)
        {
        }
    }

    public class ucEditGarmin : ucItem
    {
        public ucEditGarmin(VelnonorUC fi)
            : base(fi)
        {
        }
    }

    public class ucEditBandG : ucItem
    {
        public ucEditBandG(VelnonorUC fi)
            : base(fi)
        {
        }
    }

    public class ucViewPgnTraffic : ucItem
    {
        public ucViewPgnTraffic(VelnonorUC fi)
            : base(fi)
        {
        }
    }

    public class ucViewPgnTrafficSN : ucItem
    {
        public ucViewPgnTrafficSN(VelnonorUC fi)
            : base(fi)
        {
        }
    }

    public class ucWinManager : ucItem
    {
        public ucWinManager(VelnonorUC fi)
            : base(fi)
        {
        }
    }

    public class ucEditToggle : ucItem
    {
        public ucEditToggle(VelnonorUC fi)
            : base(fi)
        {
        }
    }

    /// <summary>
    /// ucEditAvg takes fi alone, while ucAvgMng further down also takes baseItem, so the two
    /// averaging panels are built with different argument lists.
    /// </summary>
    public class ucEditAvg : ucItem
    {
        public ucEditAvg(VelnonorUC fi)
            : base(fi)
        {
        }
    }

    public class ucSelectVelnonorFile : ucItem
    {
        public ucSelectVelnonorFile(VelnonorUC fi)
            : base(fi)
        {
        }
    }

    public class ucChooseSimu : ucItem
    {
        public ucChooseSimu(VelnonorUC fi)
            : base(fi)
        {
        }
    }

    /// <summary>
    /// ucCompassBsResults is built from fi alone, while ucCompassBsCal takes baseItem as well; a
    /// factory creating either must use the matching constructor.
    /// </summary>
    public class ucCompassBsResults : ucItem
    {
        public ucCompassBsResults(VelnonorUC fi)
            : base(fi)
        {
        }
    }

    public class ucTimeSettings : ucItem
    {
        public ucTimeSettings(VelnonorUC fi)
            : base(fi)
        {
        }
    }

    public class ucUpdates : ucItem
    {
        public ucUpdates(VelnonorUC fi)
            : base(fi)
        {
        }
    }

    public class ucBckMng : ucItem
    {
        public ucBckMng(VelnonorUC fi)
            : base(fi)
        {
        }
    }

    public class ucExpedReadOptions : ucItem
    {
        public ucExpedReadOptions(VelnonorUC fi)
            : base(fi)
        {
        }
    }

    public class ucExpedWriteOptions : ucItem
    {
        public ucExpedWriteOptions(VelnonorUC fi)
            : base(fi)
        {
        }
    }

    public class ucManageAlarms : ucItem
    {
        public ucManageAlarms(VelnonorUC fi)
            : base(fi)
        {
        }
    }

    public class ucEditAlarm : ucItem
    {
        public ucEditAlarm(VelnonorUC fi)
            : base(fi)
        {
        }
    }

    /// <summary>
    /// From ucEthercat to the end of the file every constructor takes baseItem after fi, the same
    /// pair of arguments VelnonorMngrs.NewUC receives besides the type name.
    /// </summary>
    public class ucEthercat : ucItem
    {
        public ucEthercat(VelnonorUC fi, VelnonorItem baseItem)
            : base(fi)
        {
        }
    }

    public class ucTask : ucItem
    {
        public ucTask(VelnonorUC fi, VelnonorItem baseItem)
            : base(fi)
        {
        }
    }

    public class ucAvgMng : ucItem
    {
        public ucAvgMng(VelnonorUC fi, VelnonorItem baseItem)
            : base(fi)
        {
        }
    }

    public class ucCompassBsCal : ucItem
    {
        public ucCompassBsCal(VelnonorUC fi, VelnonorItem baseItem)
            : base(fi)
        {
        }
    }

    public class ucCalibration : ucItem
    {
        public ucCalibration(VelnonorUC fi, VelnonorItem baseItem)
            : base(fi)
        {
        }
    }

    public class ucOffset : ucItem
    {
        public ucOffset(VelnonorUC fi, VelnonorItem baseItem)
            : base(fi)
        {
        }
    }

    /// <summary>
    /// ucToggleInstr takes baseItem, while ucEditToggle earlier takes fi alone, so the two toggle
    /// panels are created with different argument lists.
    /// </summary>
    public class ucToggleInstr : ucItem
    {
        public ucToggleInstr(VelnonorUC fi, VelnonorItem baseItem)
            : base(fi)
        {
        }
    }

    public class ucShowProperties : ucItem
    {
        public ucShowProperties(VelnonorUC fi, VelnonorItem baseItem)
            : base(fi)
        {
        }
    }

    public class ucSettings : ucItem
    {
        public ucSettings(VelnonorUC fi, VelnonorItem baseItem)
            : base(fi)
        {
        }
    }

    public class ucWhatIf : ucItem
    {
        public ucWhatIf(VelnonorUC fi, VelnonorItem baseItem)
            : base(fi)
        {
        }
    }

    public class ucShowUdpAlarms : ucItem
    {
        public ucShowUdpAlarms(VelnonorUC fi, VelnonorItem baseItem)
            : base(fi)
        {
        }
    }

    /// <summary>
    /// ucPgnIn and ucPgnInSN take baseItem, while the output and traffic panels ucPgnOut,
    /// ucViewPgnTraffic and ucViewPgnTrafficSN take fi alone, so the input and output groups are
    /// built differently.
    /// </summary>
    public class ucPgnIn : ucItem
    {
        public ucPgnIn(VelnonorUC fi, VelnonorItem baseItem)
            : base(fi)
        {
        }
    }

    public class ucPgnInSN : ucItem
    {
        public ucPgnInSN(VelnonorUC fi, VelnonorItem baseItem)
            : base(fi)
        {
        }
    }
}
