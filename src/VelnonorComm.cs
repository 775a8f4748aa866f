/*
 * Keeps a command link to one remote host, either over a TCP stream or over UDP datagrams that
 * carry sequence-numbered, checksummed frames with acknowledgements and resending. UserConnect
 * picks the transport from OldTCP. A Windows Forms timer then drives the link: it polls the TCP
 * stream every 10 ms or, for UDP, repeats the hello frame and pings about once a second, while a
 * background thread receives datagrams and hands them to the window thread with Invoke. Incoming
 * text collects in myRecvBuff and is split into '#name,code#' sentences. ExecuteSentence routes
 * each one to the child item it names, or treats an untagged 'ACK' as the ping reply. Both
 * transports share myState, the ping counters and the receive buffer.
 */
using System;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.IO.Ports;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using Timer = System.Windows.Forms.Timer;


// Delegates
public delegate void DelegateString(ref string sFrame);


namespace LorroZa
{
	/// <summary>
	/// myState moves from Disconnected to Connecting to Connected; a failure after connecting moves
	/// it to Lost, UserReconnect moves Lost to Reconnecting, and a completed handshake returns it
	/// to Connected. Disconnect stops both timers and releases both transports, while LoseUDP keeps
	/// the UDP socket and reader running.
	/// </summary>
	public class VelnonorComm : VelnonorItem
	{   
		/// <summary>
		/// Bound once so GetUDPIn can pass each verified frame to DecodeRecvUDP on the window
		/// thread through Invoke.
		/// </summary>
		DelegateString d_DecodeRecvUDP;

		// Constants
		const ushort UDP_CLIENT_WINSIZE = 1024;
		/// <summary>
		/// Default limit on the payload of one UDP frame; SendCommandUDP splits longer sentences
		/// into chunks of myMaxResp characters, and the MaxResp property can change that size.
		/// </summary>
		const ushort UDP_CLIENT_MAXRESP = 65485; 

		ushort myMaxResp;
		

		/// <summary>
		/// Modal notice shown while the last ping reply reported status 1, 2 or 3, and hidden again
		/// on status 0.
		/// </summary>
		frmWait	        myFrmWait;
		/// <summary>
		/// Modal notice shown once ten UDP timer ticks (about five seconds) pass without a valid
		/// datagram.
		/// </summary>
		frmWait	        myFrmProblems;
		NetworkStream   myTCPStream;
		TcpClient       myTCPClient;
		Timer           myTCPTimer;
		/// <summary>
		/// True selects the TCP stream and false the UDP frame protocol; it is read on each
		/// connect, reconnect, send and ping call.
		/// </summary>
		bool            myOldTCP;

		UdpClient       myUDPRecv;
		IPEndPoint      myUDPIPend;
		Thread          myUDPThread;
		Timer           myUDPTimer;
		bool            myUDPReading;


		public VelnonorComm(string strName, VelnonorItem fiParent) : base("VelnonorComm", strName, fiParent)
		{
			d_DecodeRecvUDP = new DelegateString(DecodeRecvUDP);

			myFrmWait = new frmWait();
			myFrmProblems = new frmWait("Connection Problems\n Please Wait ...");
			myFrmWait.MinimizeBox = false;
			myFrmWait.MaximizeBox = false;
			myFrmProblems.MinimizeBox = false;
			myFrmProblems.MaximizeBox = false;

			myTCPStream = null;
			myTCPClient = null;
			myTCPTimer = new Timer();
			// The TCP link is polled every 10 ms, and OnTCPTimer counts these ticks to pace its
			// pings.
			myTCPTimer.Interval = 10;
			myTCPTimer.Enabled = false;
			myTCPTimer.Tick += new EventHandler(OnTCPTimer);
			myOldTCP = false;
			

			myMaxResp = UDP_CLIENT_MAXRESP;

			myUDPRecv   = null;
			myUDPIPend  = new IPEndPoint(IPAddress.Any, 0);
			myUDPThread = null;
			myUDPTimer = new Timer();
			// OnUDPTimer acts on every second 500 ms tick, so hellos and pings go out about once a
			// second.
			myUDPTimer.Interval = 500;
			myUDPTimer.Enabled = false;
			myUDPTimer.Tick += new EventHandler(OnUDPTimer);
			myUDPReading = false;
			

			myState = CommState.Disconnected;
			myIsAutoConnect = false;
			myPingCount = 0;
			mySilentTicks = 0;
			myPingWait = false;
			myPingStr = "ping.net";
			myRecvBuff = "";
		}

		~ VelnonorComm()
		{
			Disconnect();
		}


		/// <summary>
		/// Full teardown back to Disconnected: it clears the ping and buffer state, stops both
		/// timers, closes the TCP stream and client, ends the UDP reader and closes its socket,
		/// then drops the references so a later UserConnect builds new objects.
		/// </summary>
		void Disconnect()
		{
			myState = CommState.Disconnected;
			myPingCount = 0;
			mySilentTicks = 0;
			myPingWait = false;
			myRecvBuff = "";
			
			myTCPTimer.Enabled = false;
			if (myTCPStream != null)  { try { myTCPStream.Close();  } catch { } }	
			if (myTCPClient != null)  { try { myTCPClient.Close();  } catch { } }	
			myTCPClient   = null; 
			myTCPStream   = null;

			myUDPTimer.Enabled = false;
			myUDPReading = false;
			if (myUDPThread != null) myUDPThread.Abort();
			if (myUDPRecv != null)   myUDPRecv.Close();
			myUDPRecv = null;
			myUDPThread = null;	
		}

		/// <summary>
		/// Marks a dropped TCP link as Lost rather than Disconnected and closes the stream and
		/// client, but keeps the endpoint settings so UserReconnect can open a new client. The
		/// modal notice holds the window thread until it is dismissed.
		/// </summary>
		void LoseTCP()
		{
			myPingCount = 0;
			mySilentTicks = 0;
			myPingWait = false;
			myTCPTimer.Enabled = false;
			myRecvBuff = "";
			myState = CommState.Lost;
			try { myTCPStream.Close();  } catch { }	
			try { myTCPClient.Close();  } catch { }	

			frmWait myFrm = new frmWait("Connection Lost!!");
			myFrm.MinimizeBox = false;
			myFrm.MaximizeBox = false;
			myFrm.ShowDialog();
		}

		/// <summary>
		/// Marks the UDP link Lost without closing the socket or stopping the timer and reader, so
		/// frames still arrive and ReconnectUDP only has to restart the hello exchange.
		/// </summary>
		void LoseUDP()
		{
			myState = CommState.Lost;
			myPingCount = 0;
			mySilentTicks = 0;
			myPingWait = false;
			myRecvBuff = "";
			
			frmWait myFrm = new frmWait("Connection Lost!!");
			myFrm.MinimizeBox = false;
			myFrm.MaximizeBox = false;
			myFrm.ShowDialog();
		}

		/// <summary>
		/// Connects synchronously and then enables the poll timer; the password and 'Connected to:'
		/// exchange happens afterwards in ExecuteConnectingTCP, as the timer reads the server's
		/// lines. On a socket error everything is torn down and the error code picks the message.
		/// </summary>
		void ConnectTCP()
		{	
			try
			{
				myTCPClient = new TcpClient();
				myTCPClient.Connect(myRemoteIp, iSendPort);
				myTCPStream = myTCPClient.GetStream();
				// With five-second limits a stalled peer raises an exception, which the send and
				// read paths turn into a lost or closed link.
				myTCPStream.WriteTimeout = 5000;
				myTCPStream.ReadTimeout = 5000;		
				myState = CommState.Connecting;
				myTCPTimer.Enabled = true;
			}
			catch (SocketException SErr)
			{
				Disconnect();
				switch (SErr.ErrorCode)
				{
					case (int)SocketError.TimedOut:
						MessageBox.Show("Remote host not found!!");
						break;
					case (int)SocketError.ConnectionRefused:
						MessageBox.Show("Remote host denied the connection!!");
						break;
					default:
						MessageBox.Show("SocketException: " + SErr.ErrorCode.ToString());
						break;
				}
			}
		}

		/// <summary>
		/// Binds a UdpClient to the local receive port and starts the reader thread and the timer,
		/// which then resends the hello frame until a hello reply moves the state to Connected. Any
		/// failure, including a receive port that is not a number, ends in Disconnect.
		/// </summary>
		void ConnectUDP()
		{
			try
			{
				myState = CommState.Connecting;
				FMng.OnConnecting();
				myUDPRecv = new UdpClient(Convert.ToInt32(myRecvPort));
				myUDPThread = new Thread(new ThreadStart(GetUDPIn));
				myUDPThread.Start();
				myUDPTimer.Enabled = true;
			}
			catch(Exception Err)
			{
				Disconnect();
				MessageBox.Show("Connecting Exception: " + Err.Message);
			}
		}

		/// <summary>
		/// Enters Reconnecting, which makes a failed handshake or write fall back to Lost rather
		/// than Disconnected. If the connect itself fails, the state stays Lost so another attempt
		/// is possible.
		/// </summary>
		void ReconnectTCP()
		{
			try
			{
				myTCPClient = new TcpClient();
				myTCPClient.Connect(myRemoteIp, iSendPort);
				myTCPStream = myTCPClient.GetStream();
				myState = CommState.Reconnecting;
				myTCPTimer.Enabled = true;
			}
			catch (SocketException SErr)
			{
				try { myTCPClient.Close();  } catch { }	
				myTCPClient = null; 
				myTCPStream = null;
				myState = CommState.Lost;
				myTCPTimer.Enabled = false;

				switch (SErr.ErrorCode)
				{
					case (int)SocketError.TimedOut:
						MessageBox.Show("Remote host not found!!");
						break;
					case (int)SocketError.ConnectionRefused:
						MessageBox.Show("Remote host denied the connection!!");
						break;
					default:
						MessageBox.Show("SocketException: " + SErr.ErrorCode.ToString());
						break;
				}
			}
		}

		/// <summary>
		/// Only changes the state; OnUDPTimer then resends the hello frame on the existing socket,
		/// and the hello reply restores Connected.
		/// </summary>
		void ReconnectUDP()
		{
			myState = CommState.Reconnecting;
		}

		#region Send / Receive 
		/// <summary>
		/// Sends while Connected and also during the handshake states, so ExecuteConnectingTCP can
		/// send the password through here. A write failure is handled by state: Connected reports
		/// the loss and goes Lost, Reconnecting goes Lost quietly, and Connecting disconnects.
		/// </summary>
		void SendCommandTCP(ref string strSentence)
		{
			if ((myState == CommState.Connected)||
				(myState == CommState.Connecting)||
				(myState == CommState.Reconnecting))
			{
				try 
				{	
					string newRes = strSentence + "\n";
					Byte[] bFrame = System.Text.Encoding.ASCII.GetBytes(newRes);
					// The appended newline is replaced by a zero byte, so each sentence goes out
					// NUL-terminated; 'ping.net', for example, is 8 characters followed by 0.
					bFrame[bFrame.Length-1] = 0;
					myTCPStream.Write(bFrame, 0, bFrame.Length);
					if ((myState == CommState.Connected)&&(strSentence != "ping.net"))
					{
						FMng.WinMain.StatusTCP(System.DateTime.Now.ToString() + " >> " + newRes);
					}
				}		
				catch
				{
					if (myState == CommState.Connected)
					{
						FMng.OnLostConnection();
						LoseTCP();	
					}
					else if (myState == CommState.Reconnecting)
					{
						LoseTCP();	
					}
					else
					{
						Disconnect();
					}
				}
			}			
		}


		/// <summary>
		/// Fills the last four bytes of a frame that was built with a '*FF0' placeholder. They
		/// become '*', the XOR of every byte between the leading '$' and the '*' written as two
		/// uppercase hex digits, and a zero terminator. Example: an XOR of 0x3A gives '*3A'
		/// followed by 0.
		/// </summary>
		void CreateCheckUDP(ref Byte[] bFrame)
		{
			byte newCheck = 0;

			for (int i=1; i<bFrame.Length-4; i++)
			{
				newCheck ^= bFrame[i];
			}

			byte Msb, Lsb;
			Msb = 0;
			Lsb = newCheck;
			// Splits the XOR into its high and low nibbles; a value up to 0x0F keeps a zero high
			// nibble.
			if (newCheck > 0x0F) 
			{
				Msb = (byte)(newCheck / 0x10);
				Lsb = (byte)(newCheck - (Msb * 0x10));
			}

			// Turns each nibble into an ASCII hex digit: 0 to 9 add 0x30 ('0'), and 10 to 15 add
			// 0x37, so 10 becomes 0x41 ('A').
			if (Msb > 9) Msb += 0x37; else Msb += 0x30;
			if (Lsb > 9) Lsb += 0x37; else Lsb += 0x30;

			bFrame[bFrame.Length-4] = (byte)'*';
			bFrame[bFrame.Length-3] = Msb;
			bFrame[bFrame.Length-2] = Lsb;
			bFrame[bFrame.Length-1] = 0x00;
		}


		/// <summary>
		/// Accepts a datagram only if it is longer than 9 bytes, starts with '$', ends with a zero
		/// byte, has '*' four bytes from the end, and its two digits match the XOR recomputed
		/// exactly as CreateCheckUDP does. Lowercase hex digits therefore never match.
		/// </summary>
		bool VerifyCheckUDP(ref Byte[] bFrame, int iLen)
		{
			bool ret = false;
			if ((iLen > 9)&&(bFrame[0] == (byte)'$')&&(bFrame[iLen-1] == 0x00)&&(bFrame[iLen-4] == (byte)'*'))
			{
				byte newCheck = 0;

				for (int i=1; i<iLen-4; i++)
				{
					newCheck ^= bFrame[i];
				}

				byte Msb, Lsb;
				Msb = 0;
				Lsb = newCheck;
				if (newCheck > 0x0F) 
				{
					Msb = (byte)(newCheck / 0x10);
					Lsb = (byte)(newCheck - (Msb * 0x10));
				}

				if (Msb > 9) Msb += 0x37; else Msb += 0x30;
				if (Lsb > 9) Lsb += 0x37; else Lsb += 0x30;

				ret = ((Msb == bFrame[iLen-3])&&(Lsb == bFrame[iLen-2]));
			}
			return ret;
		}

		/// <summary>
		/// MyRecvFirst is the next sequence number expected and MyRecvWinOff is its slot in these
		/// circular arrays. Frames that arrive ahead of it are parked in MyRecvWinStr, with
		/// MyRecvWinEnd marking the last chunk of a message; an empty string with a false flag is a
		/// free slot.
		/// </summary>
		ushort MyRecvWinOff, MyRecvFirst;
		string[] MyRecvWinStr = new string[UDP_CLIENT_WINSIZE];
		bool[] MyRecvWinEnd = new bool[UDP_CLIENT_WINSIZE];

		/// <summary>
		/// Empties both windows and restarts both sequence counters at 0. DecodeRecvUDP calls it on
		/// every hello frame, so local numbering starts again from zero.
		/// </summary>
		void ResetWinUDP()
		{
			MyRecvWinOff = 0;
			MyRecvFirst = 0;
			myRecvBuff = "";

			MySendWinOff = 0;
			MySendWinLen = 0;
			MySendFirst = 0;

			for (int i=0; i<UDP_CLIENT_WINSIZE; i++)
			{
				MyRecvWinStr[i] = "";
				MyRecvWinEnd[i] = false;
				MySendWinStr[i] = "";
				MySendWinAck[i] = false;
			}
		}

		/// <summary>
		/// Maps a position relative to the next expected frame onto its circular slot; with an
		/// offset of 1020, for example, uPos 6 checks slot 2.
		/// </summary>
		bool IsRecvWin(ushort uPos)
		{
			uPos += MyRecvWinOff;
			if (uPos >= UDP_CLIENT_WINSIZE) uPos -= UDP_CLIENT_WINSIZE; 
			return  (MyRecvWinStr[uPos].Length > 0)||(MyRecvWinEnd[uPos]);
		}


		/// <summary>
		/// A frame reads '$port,F,payload*XX' plus a zero byte. The port must equal mySendPort, F
		/// selects the handler, and the payload that is passed on loses 'port,F,' and the four
		/// trailing bytes. Example: '$5000,A,12*3F' with its zero byte is 14 characters with the
		/// comma at 5, so Substring(8, 2) gives '12'.
		/// </summary>
		void DecodeRecvUDP(ref string sFrame)
		{
			char newFcn = '\0';

			int iPos = sFrame.IndexOf(',');
			if ((iPos > 0)&&(mySendPort == sFrame.Substring(1, iPos-1)))
			{
				newFcn = sFrame[iPos+1];
				sFrame = sFrame.Substring(iPos+3, (sFrame.Length-iPos-7));

				switch (newFcn)
				{
					// A hello resets both windows before the handshake state is updated.
					case 'H':
						ResetWinUDP();	
						OnRecvHelloUDP(ref sFrame);		
						break;
					case 'C':
						OnRecvCommandUDP(ref sFrame);
						break;
					case 'A':
						OnRecvAckUDP(ref sFrame);
						break;
					case 'N':
						OnRecvNckUDP(ref sFrame);
						break;	
					case 'O':
						OnRecvOorUDP(ref sFrame);
						break;	
					case 'E':
						FMng.OnLostConnection();
						LoseUDP();
						break;	
					default:
						break;
				}
			}
		}

		/// <summary>
		/// Sends an unsequenced control frame (hello, ACK, NACK, out-of-range or error) tagged with
		/// the local receive port; it is neither stored nor resent, and send errors are ignored.
		/// </summary>
		void SendSyncUDP(ref string strSentence)
		{
			try  
			{	
				string newFrame = "$" + myRecvPort + "," + strSentence + "*FF0";
				Byte[] bFrame = System.Text.Encoding.ASCII.GetBytes(newFrame);
				CreateCheckUDP(ref bFrame);
				myUDPRecv.Send(bFrame, bFrame.Length, myRemoteIp, iSendPort);
			}		
			catch
			{

			}
		}

		/// <summary>
		/// MySendFirst is the sequence number of the oldest unacknowledged frame, MySendWinOff is
		/// its slot, and MySendWinLen is the number of frames outstanding. Each slot keeps the full
		/// frame text for resending, and MySendWinAck marks frames acknowledged out of order until
		/// the window can slide past them.
		/// </summary>
		ushort MySendWinOff, MySendWinLen, MySendFirst;
		string[] MySendWinStr = new string[UDP_CLIENT_WINSIZE];
		bool[] MySendWinAck = new bool[UDP_CLIENT_WINSIZE];

		/// <summary>
		/// Queues and sends a sentence as one or more 'C' frames, but only while Connected. ni is
		/// the first free slot and ni2 the sequence number it gets; both are the front of the
		/// window plus the count outstanding.
		/// </summary>
		void SendCommandUDP(ref string newRes)
		{
			if (myState == CommState.Connected)
			{
				try 
				{	
					int iLen = newRes.Length;
					ushort ni  = (ushort)(MySendWinOff+MySendWinLen);
					ushort ni2 = (ushort)(MySendFirst+MySendWinLen);
					if (iLen > myMaxResp)
					{
						// Example: 150000 characters with myMaxResp 65485 are 2 full chunks plus a
						// remainder of 19030, so i = 3 frames with end flags 0, 0 and 1.
						int i = iLen / myMaxResp;
						if ((iLen % myMaxResp) > 0) i++;
						// The whole message has to fit into the free slots at once; if it doesn't,
						// the link is reported lost and nothing is sent.
						if (i < (UDP_CLIENT_WINSIZE-MySendWinLen))
						{
							MySendWinLen += (ushort)i;

							for (int j=0; j<i; j++)
							{
								if (ni >= UDP_CLIENT_WINSIZE) ni -= UDP_CLIENT_WINSIZE; 
								MySendWinAck[ni] = false; 
								MySendWinStr[ni] = "$";
								MySendWinStr[ni] += myRecvPort;
								MySendWinStr[ni] += ",C,";
								// Sequence numbers are ushort and wrap from 65535 to 0; the
								// post-increment numbers each chunk in turn.
								MySendWinStr[ni] += ni2++;
								if (j < (i-1))
								{
									MySendWinStr[ni] += ",0,";
									MySendWinStr[ni] += newRes.Substring(j*myMaxResp, myMaxResp);
								}
								else
								{
									MySendWinStr[ni] += ",1,";
									MySendWinStr[ni] += newRes.Substring(j*myMaxResp, iLen-(j*myMaxResp));
								}
								MySendWinStr[ni] += "*FF0";

								// The stored text keeps the '*FF0' placeholder, and the checksum
								// is written into a fresh byte copy on every send and resend.
								Byte[] bFrame = System.Text.Encoding.ASCII.GetBytes(MySendWinStr[ni]);
								CreateCheckUDP(ref bFrame);
								myUDPRecv.Send(bFrame, bFrame.Length, myRemoteIp, iSendPort);
								ni++;
							}
						}
						else
						{
							FMng.WinMain.StatusMsg("SendCommandUDP: Send Window Overflow!!!");
							FMng.OnLostConnection();
							LoseUDP();
						}
					}
					else
					{
						if (MySendWinLen < UDP_CLIENT_WINSIZE)
						{ 
							MySendWinLen++;
							if (ni >= UDP_CLIENT_WINSIZE) ni -= UDP_CLIENT_WINSIZE; 
							MySendWinAck[ni] = false; 
							MySendWinStr[ni] = "$";
							MySendWinStr[ni] += myRecvPort;
							MySendWinStr[ni] += ",C,";
							MySendWinStr[ni] += ni2.ToString();
							MySendWinStr[ni] += ",1,";
							MySendWinStr[ni] += newRes;
							MySendWinStr[ni] += "*FF0";

							Byte[] bFrame = System.Text.Encoding.ASCII.GetBytes(MySendWinStr[ni]);
							CreateCheckUDP(ref bFrame);
							myUDPRecv.Send(bFrame, bFrame.Length, myRemoteIp, iSendPort);
						}
						else
						{ 
							FMng.WinMain.StatusMsg("SendCommandUDP: Send Window Overflow!!!");
							FMng.OnLostConnection();
							LoseUDP();
						}
					}
					if (newRes != "ping.net")
					{
						FMng.WinMain.StatusTCP(System.DateTime.Now.ToString() + " >> " + newRes);
					}
				}		
				catch
				{

				}
			}
		}
		#endregion 

		#region Specific Send / Receive methods
		/// <summary>
		/// Clears the last ping reply so the first ACK of the next session counts as a new session
		/// and fires OnConnect.
		/// </summary>
		public void UserDisconnect()
		{
			myPingInfo.Status = "";
			myPingInfo.Mode = "";
			myPingInfo.Session = "";
			myPingInfo.Client = "";

			Disconnect();
		}

		public void UserConnect(string ip, string sendPort, string recvPort, string pass)
		{
			myRemoteIp = ip;
			mySendPort = sendPort;
			iSendPort = Convert.ToInt32(sendPort);
			myRecvPort = recvPort;

			if (myOldTCP)
			{
				myPass = pass;
				ConnectTCP();
			}
			else
			{
				// With the 'H,' prefix, SendSyncUDP turns the password into the hello frame
				// '$recvPort,H,password*XX'.
				myPass = "H," + pass;
				ConnectUDP();
			}
		}

		public void UserReconnect()
		{
			if (myOldTCP)
				ReconnectTCP();
			else
				ReconnectUDP();
		}


		/// <summary>
		/// Tag T1, command 5 and 'GET' give '#T1,5# GET'; an empty tag sends the sentence alone.
		/// </summary>
		public void SendCommand(string tagId, string CommandId, string strSentence)
		{
			string newFrame = "";
			if (tagId.Length > 0)
			{
				newFrame = "#" + tagId; 
				newFrame += ",";
				newFrame += CommandId;
				newFrame += "# ";
			}
			newFrame += strSentence;

			if (myOldTCP)
				SendCommandTCP(ref newFrame);
			else
				SendCommandUDP(ref newFrame);
		}

		/// <summary>
		/// myPingWait stays set until ExecuteSentence sees an 'ACK', and the timers pass it to
		/// FMng.OnWaiting before the next ping.
		/// </summary>
		private void SendPing()	
		{
			myPingWait = true;	
			if (myOldTCP)
				SendCommandTCP(ref myPingStr);
			else
				SendCommandUDP(ref myPingStr);
		}
		#endregion

		#region Receive Methods
		/// <summary>
		/// Takes one sentence off the front of myRecvBuff. Text before any '#' comes back untagged.
		/// A tagged sentence is '#name,code#', then its payload, then the same header again:
		/// '#T1,5#OK\n#T1,5#rest' gives name 'T1', code '5', payload 'OK\n', and leaves 'rest'. An
		/// incomplete sentence, or a header that doesn't split into two comma parts, returns false
		/// and stays buffered.
		/// </summary>
		bool GetSentenceTCP(ref string strName, ref string strCode, ref string strRet)
		{
			strRet = "";
			strName = "";
			strCode = "";
			int iNum1 = myRecvBuff.IndexOf('#');
			if (iNum1 < 0)
			{
				strRet = myRecvBuff;
				myRecvBuff = "";
			}
			else if (iNum1 > 0)	
			{
				// Text ahead of the first '#' is returned on its own, so the tagged part starts
				// the buffer on the next call.
				strRet = myRecvBuff.Substring(0, iNum1);
				myRecvBuff = myRecvBuff.Substring(iNum1); 
			}
			else
			{
				int iNum2 = myRecvBuff.IndexOf('#', 1);
				if (iNum2 >= 0)
				{
					string strBeg = myRecvBuff.Substring(0, iNum2+1);
					string[] strTok = strBeg.Split(new char[]{','});
					if (strTok.Length == 2)
					{
						int iNum3 = myRecvBuff.IndexOf(strBeg, 1);
						if (iNum3 >= 0)
						{
							strName = strTok[0].Substring(1, strTok[0].Length-1);
							strCode = strTok[1].Substring(0, strTok[1].Length-1);
							strRet = myRecvBuff.Substring(strBeg.Length, iNum3-strBeg.Length);
							myRecvBuff = myRecvBuff.Substring(iNum3+strBeg.Length); 
						}
					}
				}
			}
			if (strRet.Length > 0) return true;
			else return false;
		}


		/// <summary>
		/// Uses the same tagged format as GetSentenceTCP, but text that doesn't start with '#' is
		/// returned whole. Its callers clear myRecvBuff afterwards, so a completed UDP message
		/// yields at most one sentence.
		/// </summary>
		bool GetSentenceUDP(ref string strName, ref string strCode, ref string strRet)
		{
			strRet = "";
			strName = "";
			strCode = "";
			if ((myRecvBuff.Length == 0)||(myRecvBuff[0] != '#'))
			{
				strRet = myRecvBuff;
				myRecvBuff = "";
			}
			else
			{
				int iNum2 = myRecvBuff.IndexOf('#', 1);
				if (iNum2 >= 0)
				{
					string strBeg = myRecvBuff.Substring(0, iNum2+1);
					string[] strTok = strBeg.Split(new char[]{','});
					if (strTok.Length == 2)
					{
						int iNum3 = myRecvBuff.IndexOf(strBeg, 1);
						if (iNum3 >= 0)
						{
							strName = strTok[0].Substring(1, strTok[0].Length-1);
							strCode = strTok[1].Substring(0, strTok[1].Length-1);
							strRet = myRecvBuff.Substring(strBeg.Length, iNum3-strBeg.Length);
							myRecvBuff = myRecvBuff.Substring(iNum3+strBeg.Length); 
						}
					}
				}
			}
			if (strRet.Length > 0) return true;
			else return false;
		}


		/// <summary>
		/// A tagged sentence goes to the child item of that name, which is taken from FMng on first
		/// use, and any exception from decoding it is only logged. An untagged 'ACK' is the ping
		/// reply.
		/// </summary>
		void ExecuteSentence(ref string strId, ref string strCode, ref string strRet)
		{
			if (strId.Length > 0)
			{
				FMng.WinMain.StatusTCP(System.DateTime.Now.ToString() + " << #" + strId + "," + strCode + "# " + strRet);

				if (strRet.Contains("Unknow Command"))
					FMng.StatusMsg(strId, "Unknown Command!");

				VelnonorItem fitag = this[strId];
				if (fitag == null)
				{
					fitag = FMng[strId];
					AddChild(fitag);
				}

				try
				{
					if (fitag != null)
						fitag.DecodeResponse(strCode, strRet);
				}
				catch (Exception Err)
				{
					FMng.WinMain.StatusMsg(System.DateTime.Now.ToString() + "DecodeResponse Exception:" + Err.Message);
				}
			}
			else
			{
				// Reply layouts are 'ACK status mode session client' (five or more words) or 'ACK
				// status session client' (exactly four, with mode set to '0'). A shorter 'ACK'
				// only clears myPingWait.
				if (strRet.StartsWith("ACK"))
				{
					myPingWait = false;
					string[] strTok = strRet.Split(new char[]{' '});
					if (strTok.Length > 4)
					{
						myPingInfo.Status = strTok[1];
						myPingInfo.Mode = strTok[2];
						if (myPingInfo.Status == "0")
						{
							// Under status '0', a new session id fires OnConnect, and the same
							// session with a new client id fires OnReconnect; stored session 'S1'
							// and client 'C1' followed by 'ACK 0 1 S1 C2' call OnReconnect.
							if (myPingInfo.Session != strTok[3])
								FMng.OnConnect();
							else if (myPingInfo.Client != strTok[4])
								FMng.OnReconnect();					
							myPingInfo.Session = strTok[3];
							myPingInfo.Client = strTok[4];
						}
					}
					else if (strTok.Length > 3)
					{
						myPingInfo.Status = strTok[1];
						myPingInfo.Mode = "0";
						if (myPingInfo.Status == "0")
						{
							if (myPingInfo.Session != strTok[2])
								FMng.OnConnect();
							else if (myPingInfo.Client != strTok[3])
								FMng.OnReconnect();
							myPingInfo.Session = strTok[2];
							myPingInfo.Client = strTok[3];
						}
					}
				}
				else
				{	// Unknown Sentence
					FMng.StatusMsg("VelnonorComm", "Unknown Sentence: " + strRet);  
				}
			}
		}


		/// <summary>
		/// Answers 'Password:' with the password. On 'Connected to: ...' it becomes Connected,
		/// records the local address, adds FMng as a child and pings. Any other line ends the
		/// attempt, going Lost while Reconnecting and Disconnected otherwise.
		/// </summary>
		void ExecuteConnectingTCP(ref string strRet)
		{		
			if (strRet.StartsWith("Password:"))
			{
				SendCommandTCP(ref myPass);
			}
			else if (strRet.StartsWith("Connected to:"))
			{
				myState = CommState.Connected;
				GetLocalAddr(strRet);
				AddChild(FMng);
				SendPing();
			}
			else 
			{
				if (strRet.StartsWith("Password Incorrect!"))
					MessageBox.Show("Password Incorrect!");
				else
					MessageBox.Show("Unknown Connection!");
				if (myState == CommState.Reconnecting)
					LoseTCP();	
				else
					Disconnect();					
			}
		}	


		void ReadTCP(ref string strRet)
		{		
			try
			{
				if (myTCPStream.DataAvailable)
				{
					// One read of at most the socket's receive buffer size can end in the middle
					// of a sentence, which is why OnTCPTimer collects reads into myRecvBuff.
					Byte[] RTData = new Byte[myTCPClient.ReceiveBufferSize]; 
					int numBytesRead = myTCPStream.Read(RTData, 0, myTCPClient.ReceiveBufferSize);	
			
					strRet = System.Text.Encoding.ASCII.GetString(RTData, 0, numBytesRead);
					// Drops carriage returns and collapses blank lines, so 'a\r\n\r\nb' becomes
					// 'a\nb'.
					strRet = strRet.Replace("\r", "");
					while (strRet.Contains("\n\n")) 
						strRet = strRet.Replace("\n\n", "\n"); 
				}			
			}
			catch
			{
				if (myState == CommState.Connected)
				{
					FMng.OnLostConnection();
					LoseTCP();	
				}
				else if (myState == CommState.Reconnecting)
				{
					LoseTCP();	
				}
				else
				{
					Disconnect();
				}	
				strRet = "";	
			}		
		}	

		/// <summary>
		/// While Connecting, 'Connected to:' completes the handshake and any other text is reported
		/// as a wrong password; while Reconnecting, any hello restores Connected.
		/// </summary>
		void OnRecvHelloUDP(ref string recvStr)
		{
			switch (myState)
			{
				case CommState.Connecting:
					if (recvStr.StartsWith("Connected to:"))
					{
						myState = CommState.Connected;
						GetLocalAddr(recvStr);
						AddChild(FMng);
						SendPing();
					}
					else
					{
						MessageBox.Show("Password Incorrect!");
						Disconnect();
					}
					break;
				// A hello while Connected has just reset the windows. With AutoConnect on, the
				// link goes through the hello exchange again; otherwise it is reported lost.
				case CommState.Connected:
					if (myIsAutoConnect)
					{
						myState = CommState.Reconnecting;
					}
					else
					{
						FMng.OnLostConnection();
						LoseUDP();
					}
					break;
				case CommState.Reconnecting:
					myState = CommState.Connected;
					FMng.OnReconnect();
					break;
			}
		}

		/// <summary>
		/// The payload is 'seq,flag,data', where flag '1' marks the last chunk of a message. A
		/// frame inside the window is answered with ACK, or with NACK while the frame before it is
		/// missing; a repeat is acknowledged but not stored again. A frame beyond the window is
		/// answered 'O,&lt;next expected&gt;'.
		/// </summary>
		void OnRecvCommandUDP(ref string recvStr)
		{
			string newRes;

			int iPos = recvStr.IndexOf(',');
			string newKey = recvStr.Substring(0, iPos);
			UInt16 uNum = Convert.ToUInt16(newKey);
			// Offset from the next expected number in ushort arithmetic: expecting 65534 and
			// receiving 2 gives 4, while an old 65533 gives 65535 and falls outside the window.
			UInt16 uNum2 = (UInt16)(uNum - MyRecvFirst);

			if (uNum2 < UDP_CLIENT_WINSIZE)
			{
				// The slot of the next expected frame is never filled ahead of time, so a frame at
				// offset 1 is always NACKed.
				if ((uNum2 != 0)&&(!IsRecvWin((ushort)(uNum2-1))))
				{
					newRes = "N,";
					newRes += newKey;
				}
				else
				{
					newRes = "A,";
					newRes += newKey;
				}
				SendSyncUDP(ref newRes);

				uNum2 += MyRecvWinOff;
				if (uNum2 >= UDP_CLIENT_WINSIZE) uNum2 -= UDP_CLIENT_WINSIZE;
				if ((MyRecvWinStr[uNum2].Length == 0)&&(!MyRecvWinEnd[uNum2]))
				{
					if (uNum2 == MyRecvWinOff)
					{
						string strName = "";
						string strCode = "";
						string strRet = "";

						// The data starts after 'seq,flag,': the comma, one flag character and a
						// second comma.
						myRecvBuff += recvStr.Substring(iPos+3);

						if (recvStr[iPos+1] == '1') 
						{
							myRecvBuff = myRecvBuff.Replace("\r", "");
							while (myRecvBuff.Contains("\n\n"))
								myRecvBuff = myRecvBuff.Replace("\n\n", "\n");
							if (GetSentenceUDP(ref strName, ref strCode, ref strRet))
							{
								ExecuteSentence(ref strName, ref strCode, ref strRet);
							}
							// Clearing the buffer here drops any text that followed the first
							// sentence of this message.
							myRecvBuff = "";
						}

						MyRecvFirst++;
						MyRecvWinOff++;
						if (MyRecvWinOff == UDP_CLIENT_WINSIZE) MyRecvWinOff = 0;

						// Drains the frames parked behind the gap that was just filled, advancing
						// MyRecvFirst once per slot until it reaches a free slot.
						while ((MyRecvWinStr[MyRecvWinOff].Length > 0)||(MyRecvWinEnd[MyRecvWinOff]))
						{
							myRecvBuff += MyRecvWinStr[MyRecvWinOff];
							MyRecvWinStr[MyRecvWinOff] = "";
							if (MyRecvWinEnd[MyRecvWinOff])
							{
								myRecvBuff = myRecvBuff.Replace("\r", "");
								while (myRecvBuff.Contains("\n\n"))
									myRecvBuff = myRecvBuff.Replace("\n\n", "\n");
								if (GetSentenceUDP(ref strName, ref strCode, ref strRet))
								{
									ExecuteSentence(ref strName, ref strCode, ref strRet);
								}
								myRecvBuff = "";
							}
							MyRecvWinEnd[MyRecvWinOff] = false;
							MyRecvFirst++;
							MyRecvWinOff++;
							if (MyRecvWinOff == UDP_CLIENT_WINSIZE) MyRecvWinOff = 0;
						}
					}
					else 
					{
						MyRecvWinStr[uNum2] = recvStr.Substring(iPos+3);
						MyRecvWinEnd[uNum2] = (recvStr[iPos+1] == '1');
					}
				}
			}
			else
			{
				newRes = "O,";
				newRes += MyRecvFirst.ToString();
				SendSyncUDP(ref newRes);
			}
		}

		/// <summary>
		/// Marks the acknowledged frame. If the frame just before it is still unacknowledged, that
		/// frame is marked as well and every unacknowledged frame ahead of the acknowledged one is
		/// resent. Stale or unparsable numbers are ignored.
		/// </summary>
		void OnRecvAckUDP(ref string sRecAck)
		{
			try
			{
				UInt16 uNum = Convert.ToUInt16(sRecAck);
				// Position within the send window; MySendFirst 100 and 'A,103' give 3, which must
				// be below MySendWinLen.
				UInt16 uNum2 = (UInt16)(uNum - MySendFirst);
				if ((uNum2 < UDP_CLIENT_WINSIZE)&&(uNum2 < MySendWinLen))
				{
					UInt16 ni  = (UInt16)(uNum2+MySendWinOff);
					// Slot of the preceding frame, read only when uNum2 is not 0.
					UInt16 ni2 = (UInt16)(ni-1);
					if (ni >= UDP_CLIENT_WINSIZE) ni -= UDP_CLIENT_WINSIZE; 
					if (ni2 >= UDP_CLIENT_WINSIZE) ni2 -= UDP_CLIENT_WINSIZE; 
					MySendWinAck[ni] = true;

					if ((uNum2 != 0)&&(!MySendWinAck[ni2]))
					{
						MySendWinAck[ni2] = true;
						ni2 = MySendWinOff;
						for (int i=0; i<uNum2; i++)
						{
							if (ni2 >= UDP_CLIENT_WINSIZE) ni2 -= UDP_CLIENT_WINSIZE; 
							if (!MySendWinAck[ni2])
							{
								Byte[] bFrame = System.Text.Encoding.ASCII.GetBytes(MySendWinStr[ni2]);
								CreateCheckUDP(ref bFrame);
								myUDPRecv.Send(bFrame, bFrame.Length, myRemoteIp, iSendPort);
							}
							ni2++;
						}
					}
					else if ((MySendWinLen > 0)&&((MySendWinLen%10) == 0))
					{
						// Even with nothing missing, the oldest outstanding frame is resent
						// whenever 10, 20, 30 and so on remain outstanding.
						Byte[] bFrame = System.Text.Encoding.ASCII.GetBytes(MySendWinStr[MySendWinOff]);
						CreateCheckUDP(ref bFrame);
						myUDPRecv.Send(bFrame, bFrame.Length, myRemoteIp, iSendPort);
					}
					
					// Frees each acknowledged frame at the front and advances MySendFirst. Freed
					// slots lose their mark, so the loop stops at the first free or unacknowledged
					// slot.
					while (MySendWinAck[MySendWinOff]) 
					{
						MySendWinStr[MySendWinOff] = "";
						MySendWinAck[MySendWinOff] = false;
						MySendFirst++;
						MySendWinLen--;
						MySendWinOff++;
						if (MySendWinOff == UDP_CLIENT_WINSIZE) MySendWinOff = 0;
					}	
				}
			}		
			catch
			{

			}
		}
		
		void OnRecvNckUDP(ref string recvNck)
		{
			try
			{
				UInt16 uNum = Convert.ToUInt16(recvNck);
				UInt16 uNum2 = (UInt16)(uNum - MySendFirst);
				if ((uNum2 < UDP_CLIENT_WINSIZE)&&(uNum2 < MySendWinLen))
				{
					UInt16 ni  = (UInt16)(uNum2+MySendWinOff);
					if (ni >= UDP_CLIENT_WINSIZE) ni -= UDP_CLIENT_WINSIZE; 
					// The named frame reached the peer, so it is marked, and every unacknowledged
					// frame before it is resent before the window slides.
					MySendWinAck[ni] = true;

					ni = MySendWinOff;
					for (int i=0; i<uNum2; i++)
					{
						if (ni >= UDP_CLIENT_WINSIZE) ni -= UDP_CLIENT_WINSIZE; 
						if (!MySendWinAck[ni])
						{
							Byte[] bFrame = System.Text.Encoding.ASCII.GetBytes(MySendWinStr[ni]);
							CreateCheckUDP(ref bFrame);
							myUDPRecv.Send(bFrame, bFrame.Length, myRemoteIp, iSendPort);
						}
						ni++;
					}
							
					while (MySendWinAck[MySendWinOff]) 
					{
						MySendWinStr[MySendWinOff] = "";
						MySendWinAck[MySendWinOff] = false;
						MySendFirst++;
						MySendWinLen--;
						MySendWinOff++;
						if (MySendWinOff == UDP_CLIENT_WINSIZE) MySendWinOff = 0;
					}	
				}
			}		
			catch
			{
			}		
		}

		// Recv Out Of Range
		void OnRecvOorUDP(ref string recvOor)
		{
			try
			{
				// seq is the peer's next expected frame. Example: with MySendFirst 100 and five
				// outstanding, 'O,103' marks 100 to 102, resends 103 and slides the window so it
				// starts at 103.
				UInt16 uNum = Convert.ToUInt16(recvOor);
				UInt16 uNum2 = (UInt16)(uNum - MySendFirst);
				if ((uNum2 < UDP_CLIENT_WINSIZE)&&(uNum2 <= MySendWinLen))
				{
					UInt16 ni  = MySendWinOff;
					for (int i=0; i<uNum2; i++)
					{
						MySendWinAck[ni++] = true;
						if (ni >= UDP_CLIENT_WINSIZE) ni -= UDP_CLIENT_WINSIZE; 
					}

					if (uNum2 < MySendWinLen)
					{
						Byte[] bFrame = System.Text.Encoding.ASCII.GetBytes(MySendWinStr[ni]);
						CreateCheckUDP(ref bFrame);
						myUDPRecv.Send(bFrame, bFrame.Length, myRemoteIp, iSendPort);
					}

					while (MySendWinAck[MySendWinOff]) 
					{
						MySendWinStr[MySendWinOff] = "";
						MySendWinAck[MySendWinOff] = false;
						MySendFirst++;
						MySendWinLen--;
						MySendWinOff++;
						if (MySendWinOff == UDP_CLIENT_WINSIZE) MySendWinOff = 0;
					}	
				}
				else
				{
					// Reset BUFFER Required!!!
					string newRes = "E,Out Of Range";
					// A number outside the window matches no stored frame, so the peer gets an 'E'
					// frame, the same kind that ends a session in DecodeRecvUDP.
					SendSyncUDP(ref newRes);
				}
			}		
			catch
			{
			}		
		}
		#endregion

		/// <summary>
		/// Takes this computer's address from the server's 'Connected to:' line, using the text
		/// between the first and second colons with spaces removed. Without a colon, it uses the
		/// first DNS address of the local host name and tells the user.
		/// </summary>
		void GetLocalAddr(string strAddr)
		{
			myLocalName = Dns.GetHostName();
			string[] strTok = strAddr.Split(new char[]{':'});
			if (strTok.Length >= 2)
			{
				myLocalIp = strTok[1].Replace(" ", "");
			}
			else
			{
				IPHostEntry myHost = Dns.GetHostEntry(myLocalName);
				IPAddress[] myIP = myHost.AddressList;
				myLocalIp = myIP[0].ToString();
				MessageBox.Show("VELNONOR didn't returned an IP address for this computer. The address " + 
					myLocalIp + " will be used");
			}
		}

		/// <summary>
		/// Each tick appends any waiting stream data to myRecvBuff, pings after more than 100
		/// ticks, and shows or hides the wait dialog from the last ping status. It then executes
		/// every complete buffered sentence, sending them to the handshake handler until the state
		/// is Connected.
		/// </summary>
		private void OnTCPTimer(Object sender, EventArgs e)
		{
			string strName = "";
			string strCode = "";
			string strRet = "";
			ReadTCP(ref strRet);
			myRecvBuff += strRet;
			
			myPingCount++;
			if (myPingCount > 100)
			{
				if (myState == CommState.Connected) 
					FMng.OnWaiting(myPingWait);
				SendPing();
				myPingCount = 0;
			}

			switch (myPingInfo.Status)
			{
				case "0": // Connected
					myFrmWait.Visible = false;
					break;
				case "1": // Reserved
				case "2": // Reserved
				case "3": // Reserved
					if (!myFrmWait.Visible)
						myFrmWait.ShowDialog();
					break;
			}

			// Loops until no complete sentence is left, so a single read carrying several
			// sentences is fully handled.
			while (GetSentenceTCP(ref strName, ref strCode, ref strRet))
			{
				if (myState == CommState.Connected)
				{
					ExecuteSentence(ref strName, ref strCode, ref strRet);
				}
				else
				{
					ExecuteConnectingTCP(ref strRet);
				}
			}
		}

		/// <summary>
		/// While handshaking, the hello frame is resent every second tick. While Connected, pings
		/// go out every second tick until mySilentTicks reaches 10. From then on the problems
		/// dialog is shown and the oldest outstanding frame is resent on every tick, until the
		/// reader resets the count.
		/// </summary>
		private void OnUDPTimer(Object sender, EventArgs e)
		{
			myPingCount++;
			switch (myState)
			{
				case CommState.Connecting:
				case CommState.Reconnecting:
					if (myPingCount > 1)
					{
						myPingCount = 0;
						SendSyncUDP(ref myPass);
					}
					break;
				case CommState.Connected:
					if (myPingCount > 1)
					{
						myPingCount = 0;
						FMng.OnWaiting(myPingWait);
						if (mySilentTicks < 10) SendPing();
					}
					if (mySilentTicks > 9)
					{
						// At 20 the counter drops to 9 and the increment below makes it 10 again,
						// so the dialog check repeats every ten ticks, about every five seconds.
						if (mySilentTicks == 10 && !myFrmProblems.Visible)
							myFrmProblems.ShowDialog();
						else if (mySilentTicks == 20)
							mySilentTicks = 9;
						if (MySendWinLen > 0)
						{
							try
							{
								Byte[] bFrame = System.Text.Encoding.ASCII.GetBytes(MySendWinStr[MySendWinOff]);
								CreateCheckUDP(ref bFrame);
								myUDPRecv.Send(bFrame, bFrame.Length, myRemoteIp, iSendPort);
							}
							catch
							{
							}
						}
					}
					else
					{
						myFrmProblems.Visible = false;
						switch (myPingInfo.Status)
						{
							case "0": // Connected
								myFrmWait.Visible = false;
								break;
							case "1": // Reserved
							case "2": // Reserved
							case "3": // Reserved
								if (!myFrmWait.Visible)
									myFrmWait.ShowDialog();
								break;
						}
					}
					// Counts ticks since GetUDPIn last accepted a frame; only the reader thread
					// resets it to 0.
					mySilentTicks++;
					break;
				case CommState.Lost:
					myPingCount = 0;
					break;
			}
		}

		/// <summary>
		/// A literal IP is compared directly, a host name is resolved again on each call, and a
		/// failed lookup rejects the datagram.
		/// </summary>
		private bool IsRemoteHost(IPAddress addr)
		{
			IPAddress remote;
			if (IPAddress.TryParse(myRemoteIp, out remote))
				return remote.Equals(addr);
			try
			{
				foreach (IPAddress a in Dns.GetHostAddresses(myRemoteIp))
				{
					if (a.Equals(addr)) return true;
				}
			}
			catch
			{
			}
			return false;
		}

		/// <summary>
		/// Blocks in Receive and drops datagrams from other hosts or with a bad checksum. Invoke
		/// waits until DecodeRecvUDP finishes, so frames are handled one at a time, in arrival
		/// order, on the window thread.
		/// </summary>
		private void GetUDPIn()
		{
			myUDPReading = true;
			while(myUDPReading)
			{
				try
				{
					Byte[] Bytebuffer = myUDPRecv.Receive(ref myUDPIPend);
					if (IsRemoteHost(myUDPIPend.Address) && VerifyCheckUDP(ref Bytebuffer, Bytebuffer.Length))
					{
						mySilentTicks = 0;
						string RecvStr = System.Text.Encoding.ASCII.GetString(Bytebuffer); 
						// The string keeps the trailing zero byte, which the length arithmetic in
						// DecodeRecvUDP takes into account.
						FMng.WinMain.Mdi.Invoke(d_DecodeRecvUDP, new object[]{RecvStr});
					}
				}
				catch (Exception e)
				{
					// The status line belongs to the window's thread, so the message goes there,
					// as the frames do; a window already gone shows nothing.
					try { FMng.WinMain.Mdi.BeginInvoke(new MethodInvoker(delegate { FMng.WinMain.StatusMsg("GetUDPIn Exception: " + e.Message); })); }
					catch { }
				}
			}
		}

		#region Properties

		string	myRemoteIp;
		string	mySendPort;
		int     iSendPort;
		string	myRecvPort;
		string  myPass;
		/// <summary>
		/// Text received but not yet split into sentences; both transports share it and every state
		/// reset clears it.
		/// </summary>
		string  myRecvBuff;

		string	myLocalIp;
		string	myLocalName;
		CommState myState;
		bool    myIsAutoConnect;
		int     myPingCount;
		int     mySilentTicks;
		PingInfo myPingInfo;
		bool    myPingWait;
		string  myPingStr;

		public string RemoteIP
		{
			get { return myRemoteIp; }
			set { myRemoteIp = value; }
		}

		public string SendPort
		{
			get { return mySendPort; }
			set { mySendPort = value; }
		}

		public string RecvPort
		{
			get { return myRecvPort; }
			set { myRecvPort = value; }
		}

		public string LocalIP
		{
			get { return myLocalIp; }
			set { myLocalIp = value; }
		}

		public string LocalName
		{
			get { return myLocalName; }
			set { myLocalName = value; }
		}

		/// <summary>
		/// TCP never increments mySilentTicks, so over TCP this depends only on the state; over UDP
		/// it also turns true after more than nine silent ticks.
		/// </summary>
		public bool Waiting
		{
			get { return ((myState != CommState.Connected)||(mySilentTicks > 9)); }
		}

		public bool OldTCP
		{
			get { return myOldTCP; }
			set { myOldTCP = value; }
		}

		public bool AutoConnect
		{
			get { return myIsAutoConnect; }
			set { myIsAutoConnect = value; }
		}

		/// <summary>
		/// Used as a divisor when SendCommandUDP splits long messages into frames.
		/// </summary>
		public UInt16 MaxResp
		{
			get { return myMaxResp; }
			set { myMaxResp = value; }
		}
		#endregion
	}
}
