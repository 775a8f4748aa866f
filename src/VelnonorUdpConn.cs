using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;

namespace LorroZa
{
    /// <summary>
    /// The variable data link. On connect it asks the server for a hidden SpVarLogUDPServer
    /// object that sends the listed variables to this program's UDP port (the profile's
    /// UDP@_Port); AddVarToUDP puts a variable on that list. The frames are coded as
    /// VelnonorUnsafeUdp describes, slot i being the i-th name of the list.
    /// </summary>
    public class VelnonorUdpConn
    {
        private VelnonorMngrs myFMng;
        private List<string> myNames = new List<string>();
        private UdpClient myUdpClient;
        private Thread myThread;
        private string myPort = "55055";
        private bool myIsNew = true;
        private VelnonorUnsafeUdp myCodec = new VelnonorUnsafeUdp();

        public VelnonorUdpConn(VelnonorMngrs fm)
        {
            myFMng = fm;
        }

        private string ObjName
        {
            get { return "VARS_" + myFMng.FComm.LocalName; }
        }

        private void Send(string strCode, string strCommand)
        {
            myFMng.FComm.SendCommand(myFMng.ItemName, strCode, strCommand);
            myFMng.WinMain.StatusUDP(DateTime.Now.ToString() + " >> " + strCommand);
        }

        /// <summary>
        /// Opens the port of the profile and (again) sets up the stream on the server, with every
        /// variable asked for so far.
        /// </summary>
        public void Start(VelnonorItem config)
        {
            string strPort = "55055";
            if (config != null && config["UDP"] != null) strPort = config["UDP"].GetAttribute("_Port");
            if (myUdpClient == null || strPort != myPort)
            {
                Close();
                myPort = strPort;
                myUdpClient = new UdpClient(Convert.ToInt32(myPort));
                myThread = new Thread(new ThreadStart(Receive));
                myThread.IsBackground = true;
                myThread.Start();
            }
            string strObj = ObjName;
            Send("UDP", "VELNONOR.0.new.hidden SpVarLogUDPServer " + strObj);
            Send("UDP", "VELNONOR.0." + strObj + ".del.list *");
            if (myNames.Count > 0) Send("UDP", "VELNONOR.0." + strObj + ".add.list " + String.Join(" ", myNames.ToArray()));
            Send("UDP", "VELNONOR.0." + strObj + ".set.out " + strObj + "_Port " + myPort);
            Send("UDP", "VELNONOR.0." + strObj + ".start");
        }

        /// <summary>
        /// Stops and deletes the stream on the server and closes the port.
        /// </summary>
        public void Stop()
        {
            if (myUdpClient == null) return;
            Send("UDP", "VELNONOR.0." + ObjName + ".stop");
            Send("UDP", "VELNONOR.0.del " + ObjName);
            Close();
        }

        /// <summary>
        /// The port is forgotten before it is closed, so the receiving thread woken by the close
        /// sees it is no longer wanted and ends without a message.
        /// </summary>
        private void Close()
        {
            UdpClient udp = myUdpClient;
            myUdpClient = null;
            if (udp != null) udp.Close();
        }

        /// <summary>
        /// Puts a variable on the stream's list. A variable already there has gone stale: it is
        /// taken off and put on again at the end, on both sides, so the slots stay the same.
        /// </summary>
        public void AddVarToUDP(string strName)
        {
            lock (myNames)
            {
                if (myNames.Remove(strName)) Send("UDP", "VELNONOR.0." + ObjName + ".del.list " + strName);
                myNames.Add(strName);
            }
            Send("UDP", "VELNONOR.0." + ObjName + ".add.list " + strName);
        }

        private void Receive()
        {
            UdpClient udp = myUdpClient;
            IPEndPoint ep = new IPEndPoint(IPAddress.Any, 0);
            while (udp == myUdpClient)
            {
                try
                {
                    byte[] buffer = udp.Receive(ref ep);
                    myFMng.WinMain.BeginInvoke(new MethodInvoker(delegate { SetValues(buffer); }));
                }
                catch (Exception e)
                {
                    if (udp != myUdpClient || myFMng.WinMain.IsDisposed) return;
                    myFMng.WinMain.BeginInvoke(new MethodInvoker(delegate { myFMng.StatusMsg("UdpConn", e.Message); }));
                }
            }
        }

        /// <summary>
        /// Runs on the UI thread, where the variables live.
        /// </summary>
        private void SetValues(byte[] buffer)
        {
            VelnonorUnsafeUdp codec = myCodec;
            if (codec.DecodeUdpStream(buffer, buffer.Length))
            {
                myIsNew = codec.IsNew;
                string strLog = "";
                for (int i = 0; i < codec.NumVars; i++)
                {
                    int iSlot = codec.IsNew ? i : codec.OldVars[i].Id;
                    double dVal = codec.IsNew ? codec.NewVars[i].Value : codec.OldVars[i].Value;
                    string strName;
                    lock (myNames) strName = iSlot >= 0 && iSlot < myNames.Count ? myNames[iSlot] : null;
                    VelnonorVar fv = strName != null ? (VelnonorVar)myFMng.VelnonorVars[strName] : null;
                    if (fv == null) continue;
                    fv.SetValue(dVal);
                    fv.UDPStatus = 0;
                    strLog += " " + strName + "=" + fv.Value;
                }
                myFMng.WinMain.StatusUDP(DateTime.Now.ToString() + " << " + codec.CountFrame + ":" + strLog);
            }
        }

        public string Port
        {
            get { return myPort; }
        }

        public bool IsNew
        {
            get { return myIsNew; }
        }
    }
}
