// Stand-in for the VELNONOR server (which commands other machines and is not rebuilt here), used to run and test LorroZa.
//
// The stand-in's own state (objects and variables, loaded from the state XML), the commands that act on it,
// and the hidden stream objects of the variable data link.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Xml;

namespace VelnonorStandIn
{
	class Variable
	{
		public string Name, Type, Text;
		public bool Overridden;   // set by a client or on the console: wins over the measured value
		public string AlarmOf;    // an alarm variable: 1 while the variable AlarmOf is outside [Min, Max], else 0
		public double Min, Max;
	}

	class ServerObject
	{
		public string Name, Type, Parent, Xml;
		public bool Hidden;
		public List<string> List = new List<string>();   // variables of a stream object, in slot order
		public IPAddress OutIp;
		public int OutPort;
		public bool Started;
		public int CountFrame;
		public UdpClient Listener;   // SpVarLogUDPClient while started
		public List<string[]> Links = new List<string[]>();   // SpSailmonNet: slot name, linked variable ("-_" none), unit
	}

	partial class ServerState
	{
		public const string Unknown = "Unknow Command";   // sic: the client looks for this exact text
		static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

		readonly object sync = new object();
		readonly List<ServerObject> objects = new List<ServerObject>();
		readonly List<Variable> variables = new List<Variable>();
		readonly UdpClient dataOut = new UdpClient();
		readonly bool oldFrames;

		double cpuPercent, diskPercent;
		long lastIdle, lastTotal;

		public ServerState(bool oldFrames) { this.oldFrames = oldFrames; }

		public void Load(string file)
		{
			var doc = new XmlDocument();
			doc.Load(file);
			foreach (XmlNode n in doc.DocumentElement.ChildNodes)
			{
				if (n.NodeType != XmlNodeType.Element) continue;
				foreach (XmlNode c in n.ChildNodes)
				{
					if (c.NodeType != XmlNodeType.Element) continue;
					string type = c.Attributes["Type"] != null ? c.Attributes["Type"].Value : "";
					if (n.Name == "Objects")
						LoadObject(c, "VELNONOR");
					else if (n.Name == "Variables")
						variables.Add(new Variable { Name = c.Name, Type = type,
							Text = c.Attributes["Value"] != null ? c.Attributes["Value"].Value : "0",
							AlarmOf = c.Attributes["AlarmOf"] != null ? c.Attributes["AlarmOf"].Value : null,
							Min = c.Attributes["Min"] != null ? double.Parse(c.Attributes["Min"].Value, Inv) : double.MinValue,
							Max = c.Attributes["Max"] != null ? double.Parse(c.Attributes["Max"].Value, Inv) : double.MaxValue });
				}
			}
			LoadTables(doc);
			SampleSystem();
		}

		public string Summary() { lock (sync) return objects.Count + " objects, " + variables.Count + " variables"; }

		// ---- commands ----

		// Executes one command sentence (without the #tag,code# header); returns the reply body.
		public string Execute(string s, IPAddress from)
		{
			int sp = s.IndexOf(' ');
			string cmd = sp < 0 ? s : s.Substring(0, sp);
			string args = sp < 0 ? "" : s.Substring(sp + 1);
			string[] words = args.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			lock (sync)
			{
				if (cmd == "new.hidden" || cmd == "VELNONOR.0.new.hidden")
					return words.Length == 2 ? NewObject(words[0], words[1], "VELNONOR", true) : Unknown;
				if (!cmd.StartsWith("VELNONOR.", StringComparison.Ordinal)) return Unknown;
				cmd = cmd.Substring(9);
				string buffer = Buffer(cmd, args); if (buffer != null) return buffer;

				if (cmd == "get.deviceID") return DeviceId();
				if (cmd == "1.ls") return Libraries();
				if (cmd == "4.ls") return VariableList();
				if (cmd == "0.ls.type") return ListType(args.Trim());
				if (cmd == "0.del") return words.Length == 1 ? DeleteObject(words[0]) : Unknown;
				int dot = cmd.LastIndexOf('.');
				if (cmd.StartsWith("4.", StringComparison.Ordinal) && dot > 2)
					return VariableCommand(cmd.Substring(2, dot - 2), cmd.Substring(dot + 1), words);
				dot = cmd.IndexOf('.', 2);
				if (cmd.StartsWith("0.", StringComparison.Ordinal) && dot > 2)
					return ObjectCommand(cmd.Substring(2, dot - 2), cmd.Substring(dot + 1), args, words, from);
				return Unknown;
			}
		}

		static string DeviceId()
		{
			string id = "";
			try { id = File.ReadAllText("/etc/machine-id").Trim(); }
			catch (Exception) { }
			return id.Length > 0 ? id : Environment.MachineName;
		}

		static string Libraries()
		{
			var lines = new List<string>();
			foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
			{
				var n = a.GetName();
				lines.Add(lines.Count + "\t" + n.Name + "\t" + n.Version);
			}
			return string.Join("\n", lines);
		}

		string VariableList()
		{
			var lines = new List<string>();
			for (int i = 0; i < variables.Count; i++)
				lines.Add(i + "\t" + variables[i].Name + "\t" + variables[i].Type);
			return lines.Count > 0 ? string.Join("\n", lines) : "Id\tName\tType";
		}

		string ListType(string type)
		{
			var lines = new List<string>();
			for (int i = 0; i < objects.Count; i++)
				if (!objects[i].Hidden && objects[i].Type == type)
					lines.Add(i + "\t" + objects[i].Name + "\t" + objects[i].Type);
			return lines.Count > 0 ? string.Join("\n", lines) : "Id\tName\tType";
		}

		string VariableCommand(string name, string verb, string[] words)
		{
			if (Find(name) == null) return Unknown;
			if (verb == "save") return "OK";
			if (verb == "set" && words.Length == 1) return Set(name, words[0], false);
			return Unknown;
		}

		string NewObject(string type, string name, string parent, bool hidden)
		{
			DeleteObject(name);   // a repeated new.hidden starts from scratch
			objects.Add(new ServerObject { Name = name, Type = type, Parent = parent, Hidden = hidden,
				Xml = "<" + name + " Type=\"" + type + "\"/>" });
			return "OK";
		}

		string DeleteObject(string name)
		{
			var o = FindObject(name);
			if (o == null) return Unknown;
			Stop(o);
			objects.Remove(o);
			return "OK";
		}

		string ObjectCommand(string name, string verb, string args, string[] words, IPAddress from)
		{
			if (verb == "new")
				return words.Length == 2 ? NewObject(words[0], words[1], name, false) : Unknown;
			var o = FindObject(name);
			if (o == null) return Unknown;
			string more = DeviceCommand(o, verb, args);
			if (more != null) return more;
			switch (verb)
			{
				case "save":
					return "OK";
				case "reload.buffer":
					try { new XmlDocument().LoadXml(args); }
					catch (XmlException e) { return "Error: bad XML: " + e.Message; }
					o.Xml = args;
					return "OK";
				case "add.list":
					// A name already listed keeps its slot (the client asks again every ~10 s), but the values
					// a UDP client object receives go by position, repeats included.
					foreach (string w in words)
						if (w != "*" && (o.Type == "SpVarLogUDPClient" || !o.List.Contains(w))) o.List.Add(w);
					return "OK";
				case "del.list":
					foreach (string w in words)
						if (w == "*") o.List.Clear(); else o.List.Remove(w);
					return "OK";
				case "set.out":
					int port;
					if (words.Length != 2 || !int.TryParse(words[1], out port) || port <= 0 || port > 65535) return Unknown;
					o.OutIp = from;
					o.OutPort = port;
					return o.Started ? Start(o) : "OK";
				case "start":
					return Start(o);
				case "stop":
					Stop(o);
					return "OK";
			}
			return Unknown;
		}

		string Start(ServerObject o)
		{
			Stop(o);
			if (o.Type == "SpVarLogUDPClient")
			{
				if (o.OutPort == 0) return "Error: no port (set.out first)";
				try { o.Listener = new UdpClient(new IPEndPoint(IPAddress.Loopback, o.OutPort)); }
				catch (SocketException e) { return "Error: cannot listen on port " + o.OutPort + ": " + e.Message; }
				var u = o.Listener;
				new Thread(() => Listen(o, u)) { IsBackground = true }.Start();
			}
			o.Started = true;
			o.CountFrame = 0;
			return "OK";
		}

		void Stop(ServerObject o)
		{
			o.Started = false;
			if (o.Listener != null) o.Listener.Close();
			o.Listener = null;
		}

		public void StopAll() { lock (sync) foreach (var o in objects) Stop(o); }

		// ---- variables ----

		Variable Find(string name) { return variables.Find(v => v.Name == name); }

		ServerObject FindObject(string name) { return objects.Find(o => o.Name == name); }

		static bool IsNumeric(string type) { return type != "string" && type != "String" && type != "bool"; }

		// Sets a variable (accepts ',' as decimal separator); create=true adds it when missing.
		string Set(string name, string text, bool create)
		{
			var v = Find(name);
			double d;
			text = text.Trim();
			bool num = double.TryParse(text.Replace(',', '.'), NumberStyles.Float, Inv, out d);
			if (v == null)
			{
				if (!create) return Unknown;
				v = new Variable { Name = name, Type = num ? "double" : "string" };
				variables.Add(v);
			}
			if (IsNumeric(v.Type))
			{
				if (!num) return "Error: not a number: " + text;
				text = d.ToString("R", Inv);
			}
			v.Text = text;
			v.Overridden = true;
			return "OK";
		}

		// Console: "<name> <value>"
		public string SetFromConsole(string name, string text)
		{
			lock (sync)
			{
				string r = Set(name, text, true);
				return r == "OK" ? name + " = " + Find(name).Text : r;
			}
		}

		double Value(Variable v)
		{
			double d;
			if (v.AlarmOf != null && !v.Overridden && Find(v.AlarmOf) != null)
			{
				d = Value(Find(v.AlarmOf));
				return d < v.Min || d > v.Max ? 1 : 0;
			}
			if (!v.Overridden)
			{
				DateTime now = DateTime.Now;
				switch (v.Name)
				{
					case "SystemTime_Local":
						return now.Hour * 10000 + now.Minute * 100 + now.Second + (now.Millisecond / 100) / 10.0;
					case "SystemTime_Date":
						return now.Month * 10000 + now.Day * 100 + now.Year % 100;
					case "SystemCpu":
						return cpuPercent;
					case "SystemDisk":
						return diskPercent;
				}
			}
			return double.TryParse(v.Text, NumberStyles.Float, Inv, out d) ? d : double.NaN;
		}

		// Measures the machine's CPU load (/proc/stat) and the use of the disk holding the current directory; about once a second.
		public void SampleSystem()
		{
			double cpu = -1, disk = -1;
			try
			{
				// "cpu user nice system idle iowait irq softirq steal ...": busy share of the time since the last sample
				string[] f = File.ReadAllLines("/proc/stat")[0].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
				long total = 0, idle = long.Parse(f[4]) + long.Parse(f[5]);
				for (int i = 1; i < f.Length && i <= 8; i++) total += long.Parse(f[i]);
				if (lastTotal > 0 && total > lastTotal)
					cpu = 100.0 * (1.0 - (double)(idle - lastIdle) / (total - lastTotal));
				lastIdle = idle;
				lastTotal = total;
			}
			catch (Exception) { }
			try
			{
				string cwd = Path.GetFullPath(Directory.GetCurrentDirectory());
				DriveInfo best = null;
				foreach (var di in DriveInfo.GetDrives())
				{
					string root = di.RootDirectory.FullName;
					if (cwd.StartsWith(root, StringComparison.OrdinalIgnoreCase) &&
						(best == null || root.Length > best.RootDirectory.FullName.Length) && di.IsReady && di.TotalSize > 0)
						best = di;
				}
				if (best != null) disk = 100.0 * (best.TotalSize - best.TotalFreeSpace) / best.TotalSize;
			}
			catch (Exception) { }
			lock (sync)
			{
				if (cpu >= 0) cpuPercent = Math.Round(Math.Min(cpu, 100.0), 1);
				if (disk >= 0) diskPercent = Math.Round(disk, 1);
			}
		}

		// ---- the variable data link ----

		// Every 100 ms: one frame per started SpVarLogUDPServer, to the IP and port given by set.out.
		public void Tick()
		{
			var frames = new List<KeyValuePair<IPEndPoint, byte[]>>();
			lock (sync)
			{
				foreach (var o in objects)
				{
					if (!o.Started || o.Type != "SpVarLogUDPServer" || o.OutPort == 0 || o.OutIp == null) continue;
					var values = new double[Math.Min(o.List.Count, Frames.MaxValues)];   // slots past 1024 are not sent
					for (int i = 0; i < values.Length; i++)
					{
						var v = Find(o.List[i]);
						values[i] = v == null ? double.NaN : Value(v);
					}
					frames.Add(new KeyValuePair<IPEndPoint, byte[]>(new IPEndPoint(o.OutIp, o.OutPort),
						Frames.Code(o.CountFrame++, !oldFrames, values, null)));
				}
			}
			foreach (var f in frames)
			{
				try { dataOut.Send(f.Value, f.Value.Length, f.Key); }
				catch (SocketException) { }
			}
		}

		// SpVarLogUDPClient: frames from the client set the listed variables (slot i = i-th listed name).
		void Listen(ServerObject o, UdpClient u)
		{
			var ep = new IPEndPoint(IPAddress.Any, 0);
			while (true)
			{
				byte[] b;
				try { b = u.Receive(ref ep); }
				catch (SocketException) { if (o.Listener != u) return; continue; }
				catch (ObjectDisposedException) { return; }
				DataFrame f = Frames.Decode(b, b.Length);
				if (f == null) continue;
				lock (sync)
				{
					if (o.Listener != u) return;
					for (int i = 0; i < f.Values.Length; i++)
						if (f.Ids[i] >= 0 && f.Ids[i] < o.List.Count)
							Set(o.List[f.Ids[i]], f.Values[i].ToString("R", Inv), true);
				}
			}
		}
	}
}
