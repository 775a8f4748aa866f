// Stand-in for the VELNONOR server (which commands other machines and is not rebuilt here), used to run and test LorroZa.
//
// The command link, as LorroZa's VelnonorComm speaks it: framed UDP ($<port>,<F>,<payload>*HH\0) and the old
// TCP mode (NUL-terminated sentences). Replies are #tag,code#body#tag,code#; ping.net is answered with
// ACK 0 0 <session> <client>.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace VelnonorStandIn
{
	class UdpPeer
	{
		public IPEndPoint Ep;
		public string ClientId;   // given at the first good hello, kept across hellos of the same endpoint
		public bool Authed;
		public ushort RecvNext, SendNext;
		public StringBuilder Partial = new StringBuilder();
		public Dictionary<ushort, KeyValuePair<string, bool>> Early = new Dictionary<ushort, KeyValuePair<string, bool>>();
		public Dictionary<ushort, byte[]> Unacked = new Dictionary<ushort, byte[]>();   // sent C frames not yet acknowledged
		public Dictionary<ushort, DateTime> SentAt = new Dictionary<ushort, DateTime>();

		public void Reset()
		{
			RecvNext = SendNext = 0;
			Partial.Length = 0;
			Early.Clear();
			Unacked.Clear();
			SentAt.Clear();
		}
	}

	class TcpPeer
	{
		public TcpClient Client;
		public NetworkStream Stream;
		public IPAddress Ip;
		public string ClientId;
		public bool Authed;
	}

	class Links
	{
		const int Window = 1024;          // the client's window
		const int MaxFragment = 60000;    // characters of text per C frame

		readonly ServerState state;
		readonly int port;
		readonly string portText, pass;
		readonly string session = (DateTime.UtcNow.Ticks / TimeSpan.TicksPerSecond % 100000000).ToString();
		readonly object gate = new object();
		readonly Dictionary<string, UdpPeer> udpPeers = new Dictionary<string, UdpPeer>();
		readonly List<TcpPeer> tcpPeers = new List<TcpPeer>();
		int nextClient;
		UdpClient udp;
		TcpListener tcp;
		volatile bool closing;

		public Links(ServerState state, int port, string pass)
		{
			this.state = state;
			this.port = port;
			this.portText = port.ToString();
			this.pass = pass;
		}

		public string Session { get { return session; } }

		public void Start()
		{
			udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, port));
			tcp = new TcpListener(IPAddress.Loopback, port);
			tcp.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
			tcp.Start();
			new Thread(UdpLoop) { IsBackground = true }.Start();
			new Thread(AcceptLoop) { IsBackground = true }.Start();
		}

		public void Shutdown()
		{
			lock (gate)
			{
				if (closing) return;
				closing = true;
				foreach (var p in udpPeers.Values)
					if (p.Authed) SendRaw(p.Ep, 'E', "Server shutting down");
				foreach (var p in tcpPeers) p.Client.Close();
				try { tcp.Stop(); } catch (Exception) { }
				try { udp.Close(); } catch (Exception) { }
			}
		}

		// ---- common: one message from a client -> reply text or null ----

		string Answer(string msg, IPAddress from, string clientId)
		{
			if (msg.Trim() == "ping.net") return "ACK 0 0 " + session + " " + clientId;
			string tag = null, code = null, sentence = msg;
			if (msg.StartsWith("#", StringComparison.Ordinal))
			{
				int h = msg.IndexOf('#', 1);
				int c = h > 0 ? msg.IndexOf(',', 1, h - 1) : -1;
				if (c > 0)
				{
					tag = msg.Substring(1, c - 1);
					code = msg.Substring(c + 1, h - c - 1);
					sentence = msg.Substring(h + 1);
					if (sentence.StartsWith(" ", StringComparison.Ordinal)) sentence = sentence.Substring(1);
				}
			}
			string body = state.Execute(sentence, from);
			Log((tag == null ? "" : "#" + tag + "," + code + "# ") + Short(sentence) + "  ->  " + Short(body));
			if (tag == null) return null;   // untagged commands get no reply: the client would call it "Unknown Sentence"
			if (body.Length == 0) body = "OK";
			string head = "#" + tag + "," + code + "#";
			return head + Ascii(body) + head;
		}

		static string Ascii(string s)
		{
			var b = new StringBuilder(s.Length);
			foreach (char ch in s) b.Append((ch >= 32 && ch < 127) || ch == '\t' || ch == '\n' ? ch : '?');
			return b.ToString();
		}

		static string Short(string s)
		{
			s = s.Replace("\n", "\\n").Replace("\t", "\\t");
			return s.Length > 120 ? s.Substring(0, 120) + "..." : s;
		}

		static void Log(string s)
		{
			Console.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff") + " " + s);
		}

		// ---- UDP ----

		// XOR of the bytes after '$' up to '*', as two uppercase hex digits
		static string Checksum(byte[] b)
		{
			byte x = 0;
			for (int i = 1; i < b.Length - 4; i++) x ^= b[i];
			return x.ToString("X2");
		}

		byte[] Frame(char f, string payload)
		{
			byte[] b = Encoding.ASCII.GetBytes("$" + portText + "," + f + "," + payload + "*HH\0");
			string h = Checksum(b);
			b[b.Length - 3] = (byte)h[0];
			b[b.Length - 2] = (byte)h[1];
			return b;
		}

		static bool ChecksumOk(byte[] b)
		{
			int n = b.Length;
			return n > 9 && b[0] == '$' && b[n - 1] == 0 && b[n - 4] == '*' && Checksum(b) == Encoding.ASCII.GetString(b, n - 3, 2);
		}

		void SendRaw(IPEndPoint ep, char f, string payload)
		{
			byte[] b = Frame(f, payload);
			try { udp.Send(b, b.Length, ep); }
			catch (Exception) { }
		}

		// One reply = one message, split in C frames numbered from the peer's SendNext.
		void SendText(UdpPeer p, string text)
		{
			for (int i = 0; i < text.Length; i += MaxFragment)
			{
				int len = Math.Min(MaxFragment, text.Length - i);
				ushort seq = p.SendNext++;
				byte[] b = Frame('C', seq + "," + (i + len >= text.Length ? "1" : "0") + "," + text.Substring(i, len));
				p.Unacked[seq] = b;
				p.SentAt[seq] = DateTime.UtcNow;
				try { udp.Send(b, b.Length, p.Ep); }
				catch (Exception) { }
			}
		}

		void UdpLoop()
		{
			var ep = new IPEndPoint(IPAddress.Any, 0);
			while (!closing)
			{
				byte[] b;
				try { b = udp.Receive(ref ep); }
				catch (ObjectDisposedException) { return; }
				catch (SocketException) { continue; }
				try { lock (gate) if (!closing) OnDatagram(b, ep); }
				catch (Exception e) { Log("UDP: " + e.Message); }
			}
		}

		void OnDatagram(byte[] b, IPEndPoint ep)
		{
			if (!ChecksumOk(b)) return;
			string s = Encoding.ASCII.GetString(b);
			int c = s.IndexOf(',');
			if (c < 2 || s.Length < c + 7 || s[c + 2] != ',') return;
			char f = s[c + 1];
			string payload = s.Substring(c + 3, s.Length - c - 7);
			string key = ep.ToString();
			UdpPeer p;
			udpPeers.TryGetValue(key, out p);

			if (f == 'H')
			{
				if (p == null) udpPeers[key] = p = new UdpPeer { Ep = new IPEndPoint(ep.Address, ep.Port) };
				p.Reset();
				p.Authed = payload == pass;
				if (p.Authed && p.ClientId == null) p.ClientId = Interlocked.Increment(ref nextClient).ToString();
				Log("UDP hello from " + key + (p.Authed ? ": client " + p.ClientId : ": wrong password"));
				SendRaw(p.Ep, 'H', p.Authed ? "Connected to: " + ep.Address : "Password Incorrect!");
				return;
			}
			if (p == null || !p.Authed)
			{
				if (f == 'C') SendRaw(ep, 'E', "Not connected");
				return;
			}
			ushort n;
			int c2 = payload.IndexOf(',');
			if (!ushort.TryParse(c2 < 0 ? payload : payload.Substring(0, c2), out n)) return;
			switch (f)
			{
				case 'C':
					if (c2 < 0 || payload.Length < c2 + 3) return;
					OnCommand(p, n, payload[c2 + 1] == '1', payload.Substring(c2 + 3));
					break;
				case 'A':
					p.Unacked.Remove(n);
					break;
				case 'N':   // got n but not the one before: resend everything older than n
					p.Unacked.Remove(n);
					foreach (var kv in p.Unacked)
						if ((ushort)(p.SendNext - kv.Key) > (ushort)(p.SendNext - n)) Resend(p, kv.Key);
					break;
				case 'O':   // the client expects n next: all before n arrived
					foreach (ushort k in new List<ushort>(p.Unacked.Keys))
					{
						int d = (ushort)(n - k);
						if (d >= 1 && d <= Window) p.Unacked.Remove(k);
					}
					if (p.Unacked.ContainsKey(n)) Resend(p, n);
					break;
			}
		}

		void Resend(UdpPeer p, ushort seq)
		{
			byte[] b = p.Unacked[seq];
			p.SentAt[seq] = DateTime.UtcNow;
			try { udp.Send(b, b.Length, p.Ep); }
			catch (Exception) { }
		}

		void OnCommand(UdpPeer p, ushort seq, bool last, string text)
		{
			ushort d = (ushort)(seq - p.RecvNext);
			if (d >= Window)
			{
				SendRaw(p.Ep, 'A', seq.ToString());   // a resend of a frame already executed: ack, do not run it again
				return;
			}
			bool before = d == 0 || p.Early.ContainsKey((ushort)(seq - 1));
			SendRaw(p.Ep, before ? 'A' : 'N', seq.ToString());
			if (d != 0)
			{
				if (!p.Early.ContainsKey(seq)) p.Early[seq] = new KeyValuePair<string, bool>(text, last);
				return;
			}
			Accept(p, text, last);
			KeyValuePair<string, bool> e;
			while (p.Early.TryGetValue(p.RecvNext, out e))
			{
				p.Early.Remove(p.RecvNext);
				Accept(p, e.Key, e.Value);
			}
		}

		void Accept(UdpPeer p, string text, bool last)
		{
			p.Partial.Append(text);
			p.RecvNext++;
			if (!last) return;
			string msg = p.Partial.ToString();
			p.Partial.Length = 0;
			string reply = Answer(msg, p.Ep.Address, p.ClientId);
			if (!string.IsNullOrEmpty(reply)) SendText(p, reply);
		}

		// About once a second: resend the oldest unacknowledged frame of each client if it waited over 2 s.
		public void Retransmit()
		{
			lock (gate)
			{
				if (closing) return;
				foreach (var p in udpPeers.Values)
				{
					if (!p.Authed || p.Unacked.Count == 0) continue;
					ushort oldest = 0;
					int age = -1;
					foreach (ushort k in p.Unacked.Keys)
						if ((ushort)(p.SendNext - k) > age) { age = (ushort)(p.SendNext - k); oldest = k; }
					if ((DateTime.UtcNow - p.SentAt[oldest]).TotalSeconds > 2) Resend(p, oldest);
				}
			}
		}

		// ---- TCP (old mode) ----

		void AcceptLoop()
		{
			while (!closing)
			{
				TcpClient c;
				try { c = tcp.AcceptTcpClient(); }
				catch (Exception) { return; }
				var p = new TcpPeer { Client = c, Stream = c.GetStream(), Ip = ((IPEndPoint)c.Client.RemoteEndPoint).Address,
					ClientId = Interlocked.Increment(ref nextClient).ToString() };
				lock (gate)
				{
					if (closing) { c.Close(); return; }
					tcpPeers.Add(p);
				}
				Log("TCP connection from " + c.Client.RemoteEndPoint + ": client " + p.ClientId);
				new Thread(() => TcpLoop(p)) { IsBackground = true }.Start();
			}
		}

		void TcpLoop(TcpPeer p)
		{
			Write(p, "Password:");
			var buf = new byte[65536];
			var acc = new MemoryStream();
			try
			{
				int n;
				while ((n = p.Stream.Read(buf, 0, buf.Length)) > 0)
				{
					for (int i = 0; i < n; i++)
					{
						if (buf[i] != 0) { acc.WriteByte(buf[i]); continue; }
						string msg = Encoding.ASCII.GetString(acc.ToArray());
						acc.SetLength(0);
						if (!OnTcpSentence(p, msg)) return;
					}
				}
			}
			catch (Exception) { }
			finally
			{
				lock (gate) tcpPeers.Remove(p);
				p.Client.Close();
				Log("TCP client " + p.ClientId + " closed");
			}
		}

		bool OnTcpSentence(TcpPeer p, string msg)
		{
			if (!p.Authed)
			{
				if (msg == "ping.net") return true;   // the client pings while still connecting: ignore
				p.Authed = msg == pass;
				Write(p, p.Authed ? "Connected to: " + p.Ip : "Password Incorrect!");
				if (!p.Authed) Thread.Sleep(200);
				return p.Authed;
			}
			string reply = Answer(msg, p.Ip, p.ClientId);
			if (reply != null) Write(p, reply);
			return true;
		}

		void Write(TcpPeer p, string text)
		{
			byte[] b = Encoding.ASCII.GetBytes(text);
			lock (p)
			{
				try { p.Stream.Write(b, 0, b.Length); }
				catch (Exception) { }
			}
		}
	}
}
