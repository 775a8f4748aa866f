/*
 * Maps type strings from configuration XML to the concrete tree item, panel and attribute-editor
 * classes, by overriding three factory methods of VelnonorLibrary. NewItem reads a node's Type
 * attribute and builds an item under a parent. NewUC builds the user control shown for a type,
 * handing baseItem to some of them. NewAttr builds the attribute editor for a device, log or
 * network type. The three switches are independent, so one type string can give different results
 * in each, and a type missing from a switch makes that method return null.
 */
using System;

using  System.Windows.Forms;

using System.Xml;

namespace LorroZa
{
    /// <summary>
    /// Declares no fields, so each factory call depends only on its arguments.
    /// </summary>
    class ManagerLibrary : VelnonorLibrary
    {

        /// <summary>
        /// Builds the tree item for newNode under newParent, or returns null when the node has no
        /// Type attribute or its value matches no case. Matching is exact and case-sensitive, as C#
        /// string switches are: "average" yields null while "Average" yields a VelnonorAvg. newNode
        /// should be an element, because XmlNode.Attributes is null for other node kinds and the
        /// lookup would then throw.
        /// </summary>
        public override VelnonorItem NewItem(XmlNode newNode, VelnonorItem newParent)
        {
            if (newNode.Attributes["Type"] == null)
                return null;
            // Stays null unless a case below matches, because the switch has no default branch.
            VelnonorItem fi = null;
            XmlAttribute att = newNode.Attributes["Type"];
            string newType = att.Value;

            switch (newType)
            {
                // Adding a type to this group only makes it a VelnonorLog item. If it needs a
                // panel or an editor, it must also be added to NewUC or NewAttr, since those
                // switches never consult this one.
                case "ShowVars":
                case "SpVarLogTxt":
                case "SpVarLogGZip":
                case "SpVarLogPrivate":
                case "SpVarLogBinGZip":
                case "SpVarLogGZipNz":
                case "SpConstLogTxt":
                case "SpVarLogCommand":
                case "SpVarLogUDPServer":
                case "SpVarLogUDPClient":
                case "SpUDPDisplayServer":
                case "SpSailmonNet":
                case "SpUDPBinServer":
                case "SpFloatLogUDPClient":
                case "SpFloatLogUDPServer":
                case "SpDoubleLogUDPClient":
                case "SpDoubleLogUDPServer":
                case "VplpServer":
                case "VplpClient":
                case "FMngSettings":
                case "FMngCalibs":
                case "ucCreateHtm":
                case "SpGTFUdpOut":
                    // Log, network-log, display-server and settings types all share the VelnonorLog
                    // item class. The differences between them are handled by the panel and
                    // attribute factories below.
                    fi = new VelnonorLog(newNode, newParent);
                    break;
                case "Average":
                case "Average360":
                case "Average180":
                case "BS":
                case "SOG":
                case "Compass":
                case "COG":
                    // Every averaging variant, including the 360 and 180 forms, shares VelnonorAvg.
                    // The variants differ only in their type string.
                    fi = new VelnonorAvg(newNode, newParent);
                    break;
                // Static and dynamic menus get the same class and the same node, Type attribute
                // included.
                case "StaticMenu":
                case "DynamicMenu":
                    fi = new VelnonorMenuItem(newNode, newParent);
                    break;
            }
            return fi;

        }

        /// <summary>
        /// Builds the control shown for newType inside newParent, or returns null for an unmatched
        /// type. Only the cases from "ucTable" onward and "ucEditCustomWin" use baseItem; every
        /// other case ignores it.
        /// </summary>
        public override ucItem NewUC(string newType, VelnonorUC newParent, VelnonorItem baseItem)
        {
            ucItem tmp = null;
            switch (newType)
            {
                // Builds a ucChooseLog and fills its favorites at once. The "ucChooseLog" case
                // further down builds the same control without that step.
                case "SpVarMng":
                    tmp = new ucChooseLog(newParent);
                    ((ucChooseLog)tmp).InitFavorites();
                    break;
                case "SpShellMng":
                    tmp = new ucShell(newParent);
                    break;
                case "TCatMng":
                    tmp = new ucHardware(newParent);
                    break;
                case "SpSerialMng":
                    tmp = new ucSerialMng(newParent);
                    break;
                case "SpStreamDevMng":
                    tmp = new ucStreamDevMng(newParent);
                    break;
                case "SpNetworkMng":
                    tmp = new ucNetworkMng(newParent);
                    break;
                case "SpCalcMng":
                    tmp = new ucCalcMng(newParent);
                    break;
                // SpLogMng and SpUdpMng both open ucLogMng through two separate cases with
                // identical bodies.
                case "SpLogMng":
                    tmp = new ucLogMng(newParent);
                    break;
                case "SpUdpMng":
                    tmp = new ucLogMng(newParent);
                    break;
                // ATFnetUDPOut and SpFastNet share one panel here but get different editors in
                // NewAttr: ucAttrATFastNet and ucAttrSerialWithUC.
                case "ATFnetUDPOut":
                case "SpFastNet":
                    tmp = new ucBGNetwork(newParent);
                    break;
                case "SpNexusFDX":
                    tmp = new ucNexusDev(newParent);
                    break;
                // All six N2K type strings in this and the next three cases build
                // ucSerialN2KInOut. They differ only in NewAttr, where for example
                // "ActisenseN2KUdpIn" gets ucAttrNetWithUC with flags false, false and
                // "ActisenseN2KTcpIn" gets true, false.
                case "ActisenseN2KSN":
                case "SpGenericN2KDev":
                case "ActisenseN2K":
                    tmp = new ucSerialN2KInOut(newParent);
                    break;
                case "ActisenseN2KUdpIn":
                    tmp = new ucSerialN2KInOut(newParent);
                    break;
                case "ActisenseN2KTcpIn":
                    tmp = new ucSerialN2KInOut(newParent);
                    break;
                case "YachtN2KUdp":
                    tmp = new ucSerialN2KInOut(newParent);
                    break;
                // The raw SmartScan and Hyperion types have a panel here and also an editor in
                // NewAttr that presets a port.
                case "SpSmartScanRawUDP":
                    tmp = new ucSmartScanRaw(newParent);
                    break;
                case "SpHyperionRawTCP":
                    tmp = new ucHyperionRaw(newParent);
                    break;
                // These variable types build ucTable from the parent alone. The "ucTable" case
                // further down builds the same class with baseItem as well.
                case "SpCurve1DVar":
                case "SpCurve2DVar":
                case "SpPolarVar":
                case "SpWtpTableVar":
                case "SpDynXCurve1DVar":
                    tmp = new ucTable(newParent);
                    break;
                // ID-list and CLM8 variables share the ucIDList panel.
                case "SpIDListVar":
                case "SpCLM8Var":
                    tmp = new ucIDList(newParent);
                    break;
                case "SpSimuCalcTxt":
                case "SpSimuCalcGZip":
                    tmp = new ucSimulation(newParent);
                    break;
                // All five FFT and moving-buffer variable types share the ucFFTRaw panel.
                case "SpFFTVar":
                case "SpRealFFTVar":
                case "SpMovingBufferVar":
                case "SpHighPassFFTVar":
                case "SpLowPassFFTVar":
                    tmp = new ucFFTRaw(newParent);
                    break;
                // From here most keys are the class name of the control they build. "ShowVarsMng"
                // (ucShowVars), "ShowVars" (ucGroupVars), "SpWinManager", "SpUpdates" and
                // "SpBckMng" break that pattern, so check the case rather than trusting the name.
                case "ucConnect":
                    tmp = new ucConnect(newParent);
                    break;
                case "ucKeypad":
                    tmp = new ucKeypad(newParent);
                    break;
                case "ucKeyboard":
                    tmp = new ucKeyboard(newParent);
                    break;
                case "ucChoose":
                    tmp = new ucChoose(newParent);
                    break;
                case "ucChooseGarmin":
                    tmp = new ucChooseGarmin(newParent);
                    break;
                case "ucChooseBandG":
                    tmp = new ucChooseBandG(newParent);
                    break;
                case "ucDisplaysBandG":
                    tmp = new ucDisplaysBandG(newParent);
                    break;
                case "ucEditDisplayBandG":
                    tmp = new ucEditDisplayBandG(newParent);
                    break;
                // Unlike "SpVarMng", this key does not load favorites.
                case "ucChooseLog":
                    tmp = new ucChooseLog(newParent);
                    break;
                case "ucProfile":
                    tmp = new ucProfile(newParent);
                    break;
                case "ShowVarsMng":
                    tmp = new ucShowVars(newParent);
                    break;
                case "ucLog":
                    tmp = new ucLog(newParent);
                    break;
                case "ucNetwork":
                    tmp = new ucNetwork(newParent);
                    break;
                case "ucStreamDev":
                    tmp = new ucStreamDev(newParent);
                    break;
                case "ucSerial":
                    tmp = new ucSerial(newParent);
                    break;
                // ShowVars is a VelnonorLog type in NewItem. Here it maps to ucGroupVars, not
                // ucShowVars.
                case "ShowVars":
                    tmp = new ucGroupVars(newParent);
                    break;
                case "ucFNetMenu":
                    tmp = new ucFNetMenu(newParent);
                    break;
                case "ucFNetDisplay":
                    tmp = new ucFNetDisplay(newParent);
                    break;
                case "ucFNetVar":
                    tmp = new ucFNetVar(newParent);
                    break;
                case "ucNexusVar":
                    tmp = new ucNexusVar(newParent);
                    break;
                case "ucShowInputs":
                    tmp = new ucShowInputs(newParent);
                    break;
                case "ucShowTasks":
                    tmp = new ucShowTasks(newParent);
                    break;

                case "ucCalcItem":
                    tmp = new ucCalcItem(newParent);
                    break;
                case "ucChooseCalc":
                    tmp = new ucChooseCalc(newParent);
                    break;
                case "ucNmeaOut":
                    tmp = new ucNmeaOut(newParent);
                    break;
                case "ucPgnOut":
                    tmp = new ucPgnOut(newParent);
                    break;
                case "ucPgnGarmin":
                    tmp = new ucPgnGarmin(newParent);
                    break;
                case "ucPgnBandG":
                    tmp = new ucPgnBandG(newParent);
                    break;
                case "ucEditGarmin":
                    tmp = new ucEditGarmin(newParent);
                    break;
                case "ucEditBandG":
                    tmp = new ucEditBandG(newParent);
                    break;
                case "ucViewPgnTraffic":
                    tmp = new ucViewPgnTraffic(newParent);
                    break;
                case "ucViewPgnTrafficSN":
                    tmp = new ucViewPgnTrafficSN(newParent);
                    break;

                case "SpWinManager":
                    tmp = new ucWinManager(newParent);
                    break;

                case "ucEditToggle":
                    tmp = new ucEditToggle(newParent);
                    break;
                case "ucEditAvg":
                    tmp = new ucEditAvg(newParent);
                    break;

                case "ucMsgLog":
                    tmp = new ucMsgLog(newParent);
                    break;
                case "ucStatusInfo":
                    tmp = new ucStatusInfo(newParent);
                    break;

                case "ucSelectVelnonorFile":
                    tmp = new ucSelectVelnonorFile(newParent);
                    break;

                case "ucChooseSimu":
                    tmp = new ucChooseSimu(newParent);
                    break;
                case "ucCompassBsResults":
                    tmp = new ucCompassBsResults(newParent);
                    break;
                case "ucTimeSettings":
                    tmp = new ucTimeSettings(newParent);
                    break;

                case "SpUpdates":
                    tmp = new ucUpdates(newParent);
                    break;
                case "SpBckMng":
                    tmp = new ucBckMng(newParent);
                    break;
                // The only parent-only control that also gets baseItem, passed through
                // InitCustomItem after construction instead of through the constructor.
                case "ucEditCustomWin":
                    tmp = new ucEditCustomWin(newParent);
                    ((ucEditCustomWin)tmp).InitCustomItem(baseItem);
                    break;

                case "ucChooseExped":
                    tmp = new ucChooseExped(newParent);
                    break;
                case "ucExpedReadOptions":
                    tmp = new ucExpedReadOptions(newParent);
                    break;
                case "ucExpedWriteOptions":
                    tmp = new ucExpedWriteOptions(newParent);
                    break;
                case "ucManageAlarms":
                    tmp = new ucManageAlarms(newParent);
                    break;
                case "ucEditAlarm":
                    tmp = new ucEditAlarm(newParent);
                    break;


                // From here on, every case passes baseItem to the control's constructor along with
                // the parent.
                case "ucTable":
                    tmp = new ucTable(newParent,baseItem);
                  break;
                case "TCatEthercat":
                    tmp = new ucEthercat(newParent,baseItem);
                    break;
                case "TCatTask":
                    tmp = new ucTask(newParent,baseItem);
                    break;
                case "AvgVarMng":
                    tmp = new ucAvgMng(newParent, baseItem);
                    break;

                case "AvgCompassBsCals":
                    tmp = new ucCompassBsCal(newParent, baseItem);
                    break;
                case "ucCalibration":
                    tmp = new ucCalibration(newParent, baseItem);
                    break;
                case "ucOffset":
                    tmp = new ucOffset(newParent, baseItem);
                    break;
                // The key FMngToggle does not match its class name, ucToggleInstr.
                case "FMngToggle":
                    tmp = new ucToggleInstr(newParent, baseItem);
                    break;
                case "ucShowProperties":
                    tmp = new ucShowProperties(newParent, baseItem);
                    break;
                // The same two types are VelnonorLog items in NewItem. Here they share one settings
                // panel bound to baseItem.
                case "FMngSettings":
                case "FMngCalibs":
                    tmp = new ucSettings(newParent, baseItem);
                    break;

                case "ucWhatIf":
                    tmp = new ucWhatIf(newParent, baseItem);
                    break;
                case "ucDiagnosis":
                    tmp = new ucDiagnosis(newParent, baseItem);
                    break;
                case "ccRaceMap":
                    tmp = new ccRaceMap(newParent, baseItem);
                    break;


                case "ucShowUdpAlarms":
                    tmp = new ucShowUdpAlarms(newParent, baseItem);
                    break;
                case "ucPgnIn":
                    tmp = new ucPgnIn(newParent, baseItem);
                    break;
                case "ucPgnInSN":
                    tmp = new ucPgnInSN(newParent, baseItem);
                    break;
            }
            // Null when newType matched no case.
            return tmp;
        }

        /// <summary>
        /// Builds the attribute editor for newType, or returns null when it matches no case. That
        /// includes several types that NewItem or NewUC accept, such as "ShowVars". Many editors
        /// take boolean flags whose meaning lies in their own classes, and cases sharing a class
        /// often differ only in those flags, so copy the exact combination when adding a similar
        /// type. Some network editors also get a default Port string straight after construction.
        /// </summary>
        public override ucAttributes NewAttr(string newType, VelnonorUC newParent)
        {
            ucAttributes tmp = null;
            switch (newType)
            {
                // SpVarLogTxt, SpVarLogGZip and SpVarLogPrivate all get ucAttrVarLog through two
                // cases with the same body. SpVarLogBinGZip and SpConstLogTxt each have their own
                // class.
                case "SpVarLogTxt":
                    tmp = new ucAttrVarLog(newParent);
                    break;
                case "SpVarLogGZip":
                case "SpVarLogPrivate":
                    tmp = new ucAttrVarLog(newParent);
                    break;
                case "SpConstLogTxt":
                    tmp = new ucAttrConstLog(newParent);
                    break;
                case "SpVarLogBinGZip":
                    tmp = new ucAttrBinVarLog(newParent);
                    break;
                // These six UDP input types get a plain ucAttrNetwork with one false flag and no
                // preset port.
                case "SpMCOMUDP":
                case "SpINSControlUDP":
                case "SpINSLongBinNavHrUDP":
                case "SpPosMvNavSolutionUDP":
                case "SpUdpPressSensors":
                case "SpANPPUDPIn":
                    tmp = new ucAttrNetwork(newParent, false);
                    break;
                // Preset ports are set through a cast to ucAttrNetwork after construction: 50001
                // here, 30002 for SpSmartScanUDP, 30072 for SpSmartScanRawUDP and 51973 for
                // SpHyperionRawTCP. The cast requires ucAttrNetSmartScan and ucAttrNetWithUC to
                // derive from ucAttrNetwork, otherwise it throws InvalidCastException.
                case "SpUDPDummy":
                    tmp = new ucAttrNetwork(newParent, true, false);
                    ((ucAttrNetwork)tmp).Port = "50001";
                    break;
                case "SpSmartScanUDP":
                    tmp = new ucAttrNetSmartScan(newParent);
                    ((ucAttrNetwork)tmp).Port = "30002";
                    break;
                case "SpSmartScanRawUDP":
                    tmp = new ucAttrNetWithUC(newParent, true, false);
                    ((ucAttrNetwork)tmp).Port = "30072";
                    break;
                case "SpHyperionMngTCP":
                    tmp = new ucAttrHyperionMng(newParent);
                    break;
                case "SpHyperionPeaksTCP":
                    tmp = new ucAttrHyperionPeak(newParent);
                    break;
                case "SpHyperionRawTCP":
                    tmp = new ucAttrNetWithUC(newParent, true, false);
                    ((ucAttrNetwork)tmp).Port = "51973";
                    break;
                // The UDP and TCP Actisense inputs use the same editor class and differ only in
                // the first flag: false for UDP, true for TCP.
                case "ActisenseN2KUdpIn":
                    tmp = new ucAttrNetWithUC(newParent, false, false);
                    break;
                case "ActisenseN2KTcpIn":
                    tmp = new ucAttrNetWithUC(newParent, true, false);
                    break;
                // YachtN2KUdp is the only type using the keyed network editor, with all three
                // flags true.
                case "YachtN2KUdp":
                    tmp = new ucAttrNetWithKey(newParent, true, true, true);
                    break;

                // The NMEA UDP input and output share ucAttrNetNmea and differ only in the flag:
                // false for input, true for output.
                case "SpNmeaUDPIn":
                    tmp = new ucAttrNetNmea(newParent, false);
                    break;
                case "SpNmeaUDPOut":
                    tmp = new ucAttrNetNmea(newParent, true);
                    break;
                case "ATFnetUDPOut":
                    tmp = new ucAttrATFastNet(newParent, true);
                    break;
                // Demux, splitter and UDP log clients take ucAttrNetLog with false. The servers in
                // the next case, and SpGTFUdpOut after them, take it with true.
                case "SpDemuxUDP":
                case "SpSplitterUDP":
                case "SpVarLogUDPClient":
                case "SpFloatLogUDPClient":
                case "SpDoubleLogUDPClient":
                    tmp = new ucAttrNetLog(newParent, false);
                    break;
                case "SpVarLogUDPServer":
                case "SpFloatLogUDPServer":
                case "SpDoubleLogUDPServer":
                    tmp = new ucAttrNetLog(newParent, true);
                    break;
                case "SpGTFUdpOut":
                    tmp = new ucAttrNetLog(newParent, true);
                    break;
                case "SpSailmonNet":
                    tmp = new ucAttrSailmonNet(newParent);
                    break;
                // The UDP display server and both Vplp types share ucAttrNetDisplayServer.
                case "SpUDPDisplayServer":
                case "VplpServer":
                case "VplpClient":
                    tmp = new ucAttrNetDisplayServer(newParent);
                    break;
                case "SpUDPBinServer":
                    tmp = new ucAttrNetBinServer(newParent);
                    break;
                // Both plain stream types take flags true, true, true. The In forms clear the
                // first flag and the Out forms clear the second. Only SpUDPStreamIn also clears
                // the third, so SpTCPStreamIn is false, true, true and SpUDPStreamIn is false,
                // true, false.
                case "SpTCPStream":
                case "SpUDPStream":
                    tmp = new ucAttrNetStream(newParent, true, true, true);
                    break;
                case "SpTCPStreamIn":
                    tmp = new ucAttrNetStream(newParent, false, true, true);
                    break;
                case "SpUDPStreamIn":
                    tmp = new ucAttrNetStream(newParent, false, true, false);
                    break;
                case "SpTCPStreamOut":
                    tmp = new ucAttrNetStream(newParent, true, false, true);
                    break;
                case "SpUDPStreamOut":
                    tmp = new ucAttrNetStream(newParent, true, false, true);
                    break;

                // Together with the next two cases and "Sp3DMDev_MIP", these are the only editors
                // given newType itself, so one class can serve several device types.
                case "YachtN2KDev":
                case "ActisenseDev":
                    tmp = new ucAttrStreamN2KDev(newType, newParent);
                    break;
                case "SpHubDev":
                case "SpSenixDev":
                    tmp = new ucAttrStreamDev(newType, newParent, false);
                    break;
                case "SpGenericN2KDev":
                    tmp = new ucAttrStreamDevUC(newType, newParent);
                    break;
                // The serial stream flags do not follow the network stream pattern. The plain form
                // takes true, true, true, the Out form clears the first two flags (false, false,
                // true), and the In form clears the third (true, true, false).
                case "SpSerialStream":
                    tmp = new ucAttrSerialStream(newParent, true, true, true);
                    break;
                case "SpSerialStreamOut":
                    tmp = new ucAttrSerialStream(newParent, false, false, true);
                    break;
                case "SpSerialStreamIn":
                    tmp = new ucAttrSerialStream(newParent, true, true, false);
                    break;

                // Twelve serial sensor types share ucAttrSerialSettings with its flag false.
                case "SpCDL_MDL":
                case "SpCDL_MiniRLG1":
                case "SpCDL_MiniRLG2":
                case "SpCDL_TOGS":
                case "SpCrossbow_AHRS":
                case "SpLandmark_AHRS":
                case "SpMCOMSerial":
                case "SpMTCOM_COQS":
                case "SpMTCOM_GPS_COQS":
                case "SpRFIDReader":
                case "Sp3DMGX1_GSQV":
                case "SpANPPSerialIn":
                    tmp = new ucAttrSerialSettings(newParent,false);
                    break;
                // The NMEA serial flags are false, false for input, true, false for output and
                // false, true for SpNovatelIn. Combined input and output uses its own class,
                // ucAttrSerialNmeaInOut.
                case "SpNmeaIn":
                    tmp = new ucAttrSerialNmea(newParent, false, false);
                    break;
                case "SpNmeaOut":
                    tmp = new ucAttrSerialNmea(newParent, true, false);
                    break;
                case "SpNmeaInOut":
                    tmp = new ucAttrSerialNmeaInOut(newParent);
                    break;
                case "SpNovatelIn":
                    tmp = new ucAttrSerialNmea(newParent, false, true);
                    break;

                // The serial log client takes false and the server true, mirroring the flags of
                // ucAttrNetLog.
                case "SpVarLogSerialClient":
                    tmp = new ucAttrSerialLog(newParent, false);
                    break;
                case "SpVarLogSerialServer":
                    tmp = new ucAttrSerialLog(newParent, true);
                    break;
                case "SpSerialDisplayServer":
                    tmp = new ucAttrSerialDisplayServer(newParent);
                    break;

                // SpFastNet and SpNexusFDX take ucAttrSerialWithUC with false. The Actisense
                // serial types further down take it with true.
                case "SpFastNet":
                case "SpNexusFDX":
                    tmp = new ucAttrSerialWithUC(newParent, false);
                    break;

                // The five 3DM-GX3 and GX4 variants share ucAttrSerial3DM. The MIP serial form and
                // the MIP device form each have their own class.
                case "Sp3DMGX3_VOM":
                case "Sp3DMGX3_25":
                case "Sp3DMGX3_45":
                case "Sp3DMGX4_25":
                case "Sp3DMGX4_45":
                    tmp = new ucAttrSerial3DM(newParent);
                    break;
                case "Sp3DM_MIP":
                    tmp = new ucAttrSerial3DM_MIP(newParent);
                    break;

                    case "Sp3DMDev_MIP":
                    tmp = new ucAttrStream3DM_MIP(newType,newParent);
                    break;


                case "ActisenseN2KSN":
                case "ActisenseN2K":
                    tmp = new ucAttrSerialWithUC(newParent, true);
                    break;
                // Same class and flags as SpUDPDummy, but no preset port is assigned.
                case "SpFiSensUdp":
                    tmp = new ucAttrNetwork(newParent, true, false);
                    break;
            }
            // Null when newType matched no case.
            return tmp;
        }

    }
}
