/*
 * Loads a native library from a path given at runtime, binds its exported functions to delegates,
 * and builds a list with one item per variable name the library reports. It then finds or creates
 * the ExpedWrite and ExpedRead child XML nodes and builds an exchanger on each. ExpedRead's
 * OnTimer passes a start-timer value to the manager as commands. While its UDP client is open, it
 * also reads each selected variable plus four substituted values from the library and sends them
 * as one encoded UDP frame. Switching ExpedRead on registers the same variables remotely in the
 * same order and then opens the socket; Expedition.Enabled only lets the exchangers on when the
 * library loaded.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace LorroZa
{
	/// <summary>
	/// USM from VELNONOR on Expedition software
	/// </summary>
	public class Expedition : VelnonorItem
	{
		/// <summary>
		/// These imports load the library at the path passed to the constructor and resolve its
		/// exports by name; FreeLibrary is called only from the finalizer.
		/// </summary>
		[DllImport("kernel32.dll")]
		internal static extern IntPtr LoadLibrary( string dllToLoad );
		[DllImport( "kernel32.dll" )]
		internal static extern IntPtr GetProcAddress( IntPtr hModule, string procedureName );
		[DllImport("kernel32.dll")]
		internal static extern bool FreeLibrary( IntPtr hModule );

		/// <summary>
		/// Module handle from LoadLibrary; it is zero when loading failed, and then no delegate is
		/// bound.
		/// </summary>
		IntPtr pDll;

		#region DLL DELEGATES
		/// <summary>
		/// The constructor binds the same GetExpVarNum export with both signatures: first as
		/// filling a ref short, and, if that leaves the count at 0, again as returning an int.
		/// </summary>
		delegate void GetExpVarNum( ref short num );
		GetExpVarNum myGetExpVarNum;

		delegate int GetExpVarNum_127();
		GetExpVarNum_127 myGetExpVarNum_127;

		delegate void GetExpVarName( short id, byte[] name );
		GetExpVarName myGetExpVarName;

		/// <summary>
		/// iBoat is passed from myBoatId, which nothing shown changes from 0.
		/// </summary>
		delegate void SetExpVar( short id, double value, short iBoat );
		SetExpVar mySetExpVar;

		delegate void GetExpVar( short id, ref double pValue, short iBoat, ref short pId );
		GetExpVar myGetExpVar;

		delegate void GetSysBool( short id, ref bool pValue );
		GetSysBool myGetSysBool;

		delegate void GetSysVar( short id, ref double pValue );
		GetSysVar myGetSysVar;

		delegate void SetExpMOB( double lat, double lon );
		SetExpMOB mySetExpMOB;
		#endregion

		private ExpedWrite myExpedWrite = null;
		private ExpedRead myExpedRead = null;
		/// <summary>
		/// One child per library variable, in library index order, so a child's position is the id
		/// that GetValue and SetValue pass to the library.
		/// </summary>
		VelnonorItem myExpedList = null;
		/// <summary>
		/// True only when every required export bound and every name was read; Enabled ANDs it into
		/// both exchangers.
		/// </summary>
		private bool myIsLoaded = false;
		private short myBoatId = 0;

		public Expedition(string strFileName, string strDllPath, VelnonorMngrs newFM)
			: base(strFileName, newFM)
		{
			myExpedList = new VelnonorItem("VelnonorItem", "Expedition_List", this);

			pDll = LoadLibrary(strDllPath);
			if (pDll != IntPtr.Zero)
			{
				try
				{
					short siTest = 0;
					myGetExpVarNum = (GetExpVarNum)Marshal.GetDelegateForFunctionPointer
						(GetProcAddress(pDll, "GetExpVarNum"), typeof(GetExpVarNum));
					myGetExpVarNum(ref siTest);
					// If the ref form leaves 0, the count is taken from the return value instead
					// and truncated to short.
					if (siTest == 0)
					{
						myGetExpVarNum_127 = (GetExpVarNum_127)Marshal.GetDelegateForFunctionPointer
						(GetProcAddress(pDll, "GetExpVarNum"), typeof(GetExpVarNum_127));
						siTest = (short)myGetExpVarNum_127();
					}

					// Marshal.GetDelegateForFunctionPointer throws on a zero pointer, so a missing
					// required export lands in the outer catch and leaves myIsLoaded false.
					myGetExpVarName = (GetExpVarName)Marshal.GetDelegateForFunctionPointer
						 (GetProcAddress(pDll, "GetExpVarName"), typeof(GetExpVarName));
					mySetExpVar = (SetExpVar)Marshal.GetDelegateForFunctionPointer
						 (GetProcAddress(pDll, "SetExpVar"), typeof(SetExpVar));
					myGetExpVar = (GetExpVar)Marshal.GetDelegateForFunctionPointer
						 (GetProcAddress(pDll, "GetExpVar"), typeof(GetExpVar));
					// Optional exports each get their own try, so a missing one leaves only its
					// delegate null; SetMOB, GetExpSysBool and GetExpSysValue check for null and
					// fall back to doing nothing, false or 0.0.
					try
					{
						myGetSysBool = (GetSysBool)Marshal.GetDelegateForFunctionPointer
							 (GetProcAddress(pDll, "GetSysBool"), typeof(GetSysBool));
					}
					catch
					{
						FMng.StatusMsg("Expedition", "Error getting SysBool!!");
					}

					try
					{
						myGetSysVar = (GetSysVar)Marshal.GetDelegateForFunctionPointer
							 (GetProcAddress(pDll, "GetSysVar"), typeof(GetSysVar));
					}
					catch
					{
						FMng.StatusMsg("Expedition", "Error getting SysVar!!");
					}

					try
					{
						mySetExpMOB = (SetExpMOB)Marshal.GetDelegateForFunctionPointer
							 (GetProcAddress(pDll, "SetMOB"), typeof(SetExpMOB));
					}
					catch
					{
						FMng.StatusMsg("Expedition", "Error getting SetMOB!!");
					}


					// One 17-byte buffer is reused for every name, and it is decoded as ASCII up to
					// the first null, so neither the padding nor what is left of a longer name
					// before it becomes part of a list item's text.
					byte[] name = new byte[17];
					// With a count of zero or less the list stays empty, and both exchangers'
					// loops then send no library variables.
					for (short i = 0; i < siTest; i++)
					{
						myGetExpVarName(i, name);
						myExpedList.AddChild(new VelnonorItem("#comment", Encoding.ASCII.GetString(name).Split('\0')[0], myExpedList));
					}

					myIsLoaded = true;
				}
				catch (Exception)
				{
					FMng.StatusMsg("Expedition", "Error loading ExpDLL.dll!!");
				}
			}
			else
			{
				FMng.StatusMsg("Expedition", "Error loading ExpDLL!!");
			}

			// Each exchanger node is looked up by name and created and appended when missing, so
			// both exchangers exist after construction even if the library failed to load.
			if (this["ExpedWrite"] != null)
			{
				myExpedWrite = new ExpedWrite(this["ExpedWrite"].XmlNode, this);
			}
			else
			{
				XmlElement xmlNode = XmlNode.OwnerDocument.CreateElement("ExpedWrite");
				XmlNode.AppendChild(xmlNode);
				myExpedWrite = new ExpedWrite(xmlNode, this);
			}

			if (this["ExpedRead"] != null)
			{
				myExpedRead = new ExpedRead(this["ExpedRead"].XmlNode, this);
			}
			else
			{
				XmlElement xmlNode = XmlNode.OwnerDocument.CreateElement("ExpedRead");
				XmlNode.AppendChild(xmlNode);
				myExpedRead = new ExpedRead(xmlNode, this);
			}
		}

		/// <summary>
		/// Runs with a zero handle too when loading failed.
		/// </summary>
		~Expedition()
		{
			FreeLibrary(pDll);
		}
		/// <summary>
		/// Enabled = true after reloading switches both exchangers on again if the library is
		/// loaded, and ExpedRead re-sends its variable list.
		/// </summary>
		public void ReloadIndexes()
		{
			myExpedWrite.LoadVarsIndex();
			myExpedWrite.ReloadMOBIndex();
			myExpedRead.LoadVarsIndex();
			Enabled = true;
		}

		/// <summary>
		/// On OK the choices are saved, and _DisableGps is re-read: "1" means true, and any
		/// exception sets false. The exchanger is not re-enabled here.
		/// </summary>
		public void EditExpedWrite()
		{
			if (myExpedWrite != null)
			{
				string[] saCols = new string[] { "Name", "Value", "Type" };
				int[] iaWid = new int[] { 140, 70, 100 };
				VelnonorForm ffChooser = new VelnonorForm("ucChooseExped", "ChooseExped", FMng);
				((ucChooseExped)ffChooser.UC).InitChooseExped(FMng.VelnonorVars, myExpedList, myExpedWrite, saCols, iaWid, true);
				ffChooser.Form.Text = "Expedition Write";
				if (ffChooser.Form.ShowDialog() == DialogResult.OK)
				{
					myExpedWrite.SaveXmlToFile();
					try { myExpedWrite.DisableGps = myExpedWrite.GetAttribute("_DisableGps") == "1"; }
					catch { myExpedWrite.DisableGps = false; }
					myExpedWrite.LoadVarsIndex();
					myExpedWrite.ReloadMOBIndex();
				}
			}
		}

		public void EditExpedRead()
		{
			if (myExpedRead != null)
			{
				string[] saCols = new string[] { "Name", "Value", "Type" };
				int[] iaWid = new int[] { 140, 70, 100 };
				VelnonorForm ffChooser = new VelnonorForm("ucChooseExped", "ChooseExped", FMng);
				((ucChooseExped)ffChooser.UC).InitChooseExped(FMng.VelnonorVars, myExpedList, myExpedRead, saCols, iaWid, true);
				ffChooser.Form.Text = "Expedition Read";
				if (ffChooser.Form.ShowDialog() == DialogResult.OK)
				{
					myExpedRead.SaveXmlToFile();
					myExpedRead.LoadVarsIndex();
					// A running exchanger gives the server its new list, in the order of the frames.
					if (myExpedRead.Enabled) myExpedRead.Enabled = true;
				}
			}
		}

		public void SetValue(short id, double value)
		{
			mySetExpVar(id, value, myBoatId);
		}
		public void SetMOB(double lat_Deg, double lon_Deg)
		{
			if (mySetExpMOB != null)
				mySetExpMOB(lat_Deg, lon_Deg);
		}
		/// <summary>
		/// dVal starts at 0.0, which is returned if the library does not write it; id is also
		/// passed by ref as pId, so only the local copy can change.
		/// </summary>
		public double GetValue(short id)
		{
			double dVal = 0.0;
			myGetExpVar(id, ref dVal, myBoatId, ref id);
			return dVal;
		}
		public bool GetExpSysBool(short id)
		{
			bool bOk = false;
			if (myGetSysBool != null)
				myGetSysBool(id, ref bOk);
			return bOk;
		}
		public double GetExpSysValue(short id)
		{
			double dVal = 0.0;
			if (myGetSysVar != null)
				myGetSysVar(id, ref dVal);
			return dVal;
		}
		/// <summary>
		/// Write-only; when the library did not load, both exchangers are set off whatever value is
		/// given.
		/// </summary>
		public bool Enabled
		{
			set
			{
				myExpedWrite.Enabled = value && myIsLoaded;
				myExpedRead.Enabled = value && myIsLoaded;
			}
		}
		public bool Loaded { get { return myIsLoaded; } }
		public VelnonorItem List { get { return myExpedList; } }
	}

	/// <summary>
	/// Expedition data exchanger
	/// </summary>
	class ExpedRead : VelnonorExchanger
	{
		#region PRIVATE

		Expedition myExpedition;
		VelnonorUnsafeUdp myUnsafeUdp;
		System.Net.Sockets.UdpClient myUdpClient;
		int myUdpPort;
		byte[] myBuffer;
		/// <summary>
		/// List indices, from _TimeVars, whose library values are in days and are sent as seconds.
		/// </summary>
		List<Int32> myTimeVarIndices;
		/// <summary>
		/// These three lists are read in parallel by slot. For slot j the value of variable
		/// myReplaceVarIndices[j] is sent, unless sys bool mySysBoolVarIndices[j] is true, in which
		/// case sys value mySysVarIndices[j] is sent.
		/// </summary>
		List<Int16> mySysBoolVarIndices;
		List<Int16> mySysVarIndices;
		List<Int16> myReplaceVarIndices;
		/// <summary>
		/// Four remote names appended to the remote list after the selected variables; their four
		/// slots carry the substituted values above.
		/// </summary>
		List<String> myStartVars;
		Int32 myTimerIndex;
		/// <summary>
		/// Last timer value seen, in seconds; starts at 0.0.
		/// </summary>
		double myTimerSeconds;
		bool myTimerStarted;
		string myTimerVarName;
		int myTimerSyncCount;

		#endregion
		#region Constructor
		public ExpedRead(XmlNode pNode, Expedition fiParent)
			: base(pNode, fiParent)
		{
			myExpedition = fiParent;
			myUnsafeUdp = new VelnonorUnsafeUdp();
			myUdpClient = null;
			myBuffer = new byte[myUnsafeUdp.SIMPLY_MAXBUFFER];
			myTimerStarted = false;
			myTimerVarName = GetAttribute("_VelnonorVarName");
			myTimerSyncCount = 0;
			if (myTimerVarName.Length == 0)
				myTimerVarName = "ExpedStartTimer";
			// A missing or non-numeric attribute falls back to the default port or timer index.
			try { myUdpPort = Convert.ToInt32(GetAttribute("_VelnonorReadPort")); }
			catch { myUdpPort = 54322; }
			try { myTimerIndex = Convert.ToInt32(GetAttribute("_ExpTimerIndex")); }
			catch { myTimerIndex = 204; }
			// Non-numeric entries are skipped, e.g. "3,x,7" gives indices 3 and 7.
			string[] saIds = GetAttribute("_TimeVars").Split(new char[] { ',' });
			myTimeVarIndices = new List<int>();
			for (int i = 0; i < saIds.Length; i++)
			{
				int iId = -1;
				if (Int32.TryParse(saIds[i], out iId))
					myTimeVarIndices.Add(iId);
			}

			// The four sys bool ids are consecutive from this attribute, e.g. "36" gives 36, 37,
			// 38, 39.
			if (GetAttribute("_SysBoolIndex").Length == 0) SetAttribute("_SysBoolIndex", "36");
			ushort us = Convert.ToUInt16(GetAttribute("_SysBoolIndex"));
			mySysBoolVarIndices = new List<Int16>(new Int16[] { (Int16)us, (Int16)(us + 1), (Int16)(us + 2), (Int16)(us + 3) });
			mySysVarIndices = new List<Int16>(new Int16[] { 12, 13, 14, 15 });
			myReplaceVarIndices = new List<Int16>(new Int16[] { 6, 5, 11, 12 });

			// Defaults are written back into the XML, so a later save keeps them.
			if (GetAttribute("_TWDStart").Length == 0) SetAttribute("_TWDStart", "ExpedTWDStart");
			if (GetAttribute("_TWSStart").Length == 0) SetAttribute("_TWSStart", "ExpedTWSStart");
			if (GetAttribute("_CurDir").Length == 0) SetAttribute("_CurDir", "ExpedCurDir");
			if (GetAttribute("_CurRate").Length == 0) SetAttribute("_CurRate", "ExpedCurRate");
			myStartVars = new List<string>();
			myStartVars.Add(GetAttribute("_TWDStart"));
			myStartVars.Add(GetAttribute("_TWSStart"));
			myStartVars.Add(GetAttribute("_CurDir"));
			myStartVars.Add(GetAttribute("_CurRate"));

			FMng.AddToComm(this);
		}
		#endregion
		#region Methods
		/// <summary>
		/// The timer part and the UDP part are in separate try blocks, so a failing timer read does
		/// not stop the frame from being sent.
		/// </summary>
		public override void OnTimer(Object sender, EventArgs e)
		{
			// STARTVALUE
			try
			{
				double dSeconds = myExpedition.GetValue((Int16)myTimerIndex);
				// The library value is in days; e.g. 0.5 becomes 43200 seconds, and a negative
				// value or one of 32767 or more is treated as 0.
				if (dSeconds < 0.0 || dSeconds >= 32767.0)
					dSeconds = 0.0;
				else
					dSeconds *= 86400.0;
				// When not started, only a change to a value above zero starts the timer remotely,
				// with its value, _Time and _State set to 1.
				if (myTimerStarted == false)
				{
					if( myTimerSeconds != dSeconds )
					{
						myTimerSeconds = dSeconds;
						if (myTimerSeconds > 0.0)
						{
							myTimerStarted = true;
							myTimerSyncCount = 0;
							FMng.FComm.SendCommand(ItemName, "Start", "VELNONOR.4." + myTimerVarName + ".set " + myTimerSeconds.ToString());
							FMng.FComm.SendCommand(ItemName, "Start", "VELNONOR.4." + myTimerVarName + "_Time.set " + myTimerSeconds.ToString());
							FMng.FComm.SendCommand(ItemName, "Start", "VELNONOR.4." + myTimerVarName + "_State.set 1");
						}
					}
				}
				else
				{
					if (myTimerSeconds != dSeconds)
					{
						myTimerSeconds = dSeconds;
						// Post-increment from 0 means the value is re-sent on the 22nd change
						// after the last send, not on every change.
						if (myTimerSyncCount++ > 20)
						{
							myTimerSyncCount = 0;
							FMng.FComm.SendCommand(ItemName, "Start", "VELNONOR.4." + myTimerVarName + ".set " + myTimerSeconds.ToString());
							FMng.FComm.SendCommand(ItemName, "Start", "VELNONOR.4." + myTimerVarName + "_State.set 1");
						}
					}
					else if (myTimerSeconds == 0.0)
					{
						myTimerStarted = false;
						FMng.FComm.SendCommand(ItemName, "Start", "VELNONOR.4." + myTimerVarName + "_Time.set " + myTimerSeconds.ToString());
						FMng.FComm.SendCommand(ItemName, "Start", "VELNONOR.4." + myTimerVarName + ".set " + myTimerSeconds.ToString());
					}
				}
			}
			catch (Exception ex)
			{
				FMng.StatusMsg(ItemName, ex.Message);
			}
			// UDP?
			try
			{
				if (myUdpClient != null)
				{
					// UNSAFE
					myUnsafeUdp.IsNew = FMng.UdpConn.IsNew;
					myUnsafeUdp.CountFrame++;
					// Reset so each frame fills slots from 0.
					myUnsafeUdp.NumVars = 0;
					// UPDATE VARS
					for (int i = 0; i < VarsIndex.Count && i < myExpedition.List.Count; i++)
					{
						if (VarsIndex[i] > -1)
						{
							double dVal = myExpedition.GetValue((Int16)i);
							for (int j = 0; j < myTimeVarIndices.Count; j++)
							{
								if (myTimeVarIndices[j] == i)
								{
									if (dVal < 0 || dVal >= 32767.0)
										dVal = 0.0;
									else
										dVal *= 86400.0;
									break;
								}
							}
							AddToUdp(dVal);
						}
					}
					// These four values fill the slots of the four start variable names.
					for (int j = 0; j < mySysBoolVarIndices.Count; j++)
					{
						double dVal = myExpedition.GetValue(myReplaceVarIndices[j]);
						if (myExpedition.GetExpSysBool(mySysBoolVarIndices[j]))
							dVal = myExpedition.GetExpSysValue(mySysVarIndices[j]);
						AddToUdp(dVal);
					}
					// SEND UDP
					int iBuf = myUnsafeUdp.CodeUdpStream(ref myBuffer);
					myUdpClient.Send(myBuffer, iBuf);
				}
			}
			catch (Exception ex)
			{
				FMng.StatusMsg(ItemName, ex.Message);
			}
		}
		/// <summary>
		/// Writes at the current NumVars slot and then advances it, so the call order sets the slot
		/// order.
		/// </summary>
		void AddToUdp(double dVal)
		{
			if (myUnsafeUdp.IsNew)
			{
				myUnsafeUdp.NewVars[myUnsafeUdp.NumVars].Value = dVal;
			}
			else
			{
				myUnsafeUdp.OldVars[myUnsafeUdp.NumVars].Value = dVal;
			}
			myUnsafeUdp.NumVars++;
		}
		/// <summary>
		/// Switching on always runs the full setup, even when already on, which rebuilds the remote
		/// list and reopens the socket. Switching off tears down only if the exchanger was on.
		/// base.Enabled is set even after an exception.
		/// </summary>
		public override bool Enabled
		{
			set
			{
				try
				{
					string strRName = "EXPED_" + FMng.FComm.LocalName;
					// Without OldTCP all names are gathered into this one command; with it, one
					// add command is sent per name.
					string strCmd = "VELNONOR.0." + strRName + ".add.list";
					
					if (value) // TURN ON
					{
						FMng.FComm.SendCommand(ItemName, "UDP", "new.hidden SpVarLogUDPClient " + strRName);
						FMng.FComm.SendCommand(ItemName, "Del", "VELNONOR.0." + strRName + ".del.list *");
						myUnsafeUdp.NumVars = 0;
						// ADD VARS
						for (int i = 0; i < VarsIndex.Count && i < myExpedition.List.Count; i++)
						{
							if (VarsIndex[i] > -1)
							{
								if (FMng.FComm.OldTCP)
								{
									FMng.FComm.SendCommand(ItemName, "Add", "VELNONOR.0." + strRName + ".add.list " + FMng.VelnonorVars[VarsIndex[i]].ItemName);
								}
								else
								{
									strCmd += " " + FMng.VelnonorVars[VarsIndex[i]].ItemName;
								}
								myUnsafeUdp.NumVars++;
							}
						}
						// ADD START VALUES
						for (int i = 0; i < myStartVars.Count; i++)
						{
							if (FMng.FComm.OldTCP)
							{
								FMng.FComm.SendCommand(ItemName, "Add", "VELNONOR.0." + strRName + ".add.list " + myStartVars[i]);
							}
							else
							{
								strCmd += " " + myStartVars[i];
							}
							myUnsafeUdp.NumVars++;
						}
						if (!FMng.FComm.OldTCP)
						{
							FMng.FComm.SendCommand(ItemName, "Add", strCmd);
						}

						// OldVars ids run 0 to NumVars-1, one per registered name.
						for (int i = 0; i < myUnsafeUdp.NumVars; i++)
						{
							myUnsafeUdp.OldVars[i].Id = (short)i;
						}
						// ADD UDP COMMANDS
						FMng.FComm.SendCommand(ItemName, "Start", "VELNONOR.0." + strRName + ".set.out " + strRName + "_Port " + myUdpPort.ToString());
						FMng.FComm.SendCommand(ItemName, "Start", "VELNONOR.0." + strRName + ".start");
						// OPEN UDP
						if (myUdpClient != null)
							myUdpClient.Close();
						// The socket is opened toward the remote IP on the same port number given
						// to the remote list as its output port.
						myUdpClient = new System.Net.Sockets.UdpClient(FMng.FComm.RemoteIP, myUdpPort);
					}
					else if (base.Enabled && !value) // TURN OFF
					{
						FMng.FComm.SendCommand(ItemName, "Stop", "VELNONOR.0." + strRName + ".stop");
						FMng.FComm.SendCommand(ItemName, "Del", "VELNONOR.0.del " + strRName);
						// The frame count restarts from 0 on the next switch on.
						myUnsafeUdp.CountFrame = 0;
						// The socket is made again when the exchanger is switched on.
						if (myUdpClient != null)
							myUdpClient.Close();
						myUdpClient = null;
					}
				}
				catch (Exception ex)
				{
					FMng.StatusMsg(ItemName, ex.Message);
				}
				base.Enabled = value;
			}
		}
		#endregion
	}
}
