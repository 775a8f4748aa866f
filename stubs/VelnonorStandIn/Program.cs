// Stand-in for the VELNONOR server (which commands other machines and is not rebuilt here), used to run and test LorroZa.
//
// Usage: mono VelnonorStandIn.exe [--port N] [--pass P] [--state FILE] [--old-frames]
// Console: "<name> <value>" sets a variable, "quit" shuts down.
using System;
using System.IO;
using System.Threading;

namespace VelnonorStandIn
{
	static class Program
	{
		static readonly ManualResetEvent quit = new ManualResetEvent(false);
		static ServerState state;
		static Links links;

		static int Main(string[] args)
		{
			int port = 50017;
			string pass = "Velnonor";
			string stateFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "state.xml");
			bool oldFrames = false;
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] == "--old-frames") oldFrames = true;
				else if (args[i] == "--port" && i + 1 < args.Length && int.TryParse(args[i + 1], out port)) i++;
				else if (args[i] == "--pass" && i + 1 < args.Length) pass = args[++i];
				else if (args[i] == "--state" && i + 1 < args.Length) stateFile = args[++i];
				else
				{
					Console.Error.WriteLine("usage: VelnonorStandIn.exe [--port N] [--pass P] [--state FILE] [--old-frames]");
					return 2;
				}
			}

			state = new ServerState(oldFrames);
			try { state.Load(stateFile); }
			catch (Exception e)
			{
				Console.Error.WriteLine("cannot load state " + stateFile + ": " + e.Message);
				return 1;
			}
			links = new Links(state, port, pass);
			try { links.Start(); }
			catch (Exception e)
			{
				Console.Error.WriteLine("cannot listen on 127.0.0.1:" + port + ": " + e.Message);
				return 1;
			}
			Console.WriteLine("VELNONOR stand-in on 127.0.0.1:" + port + " (UDP and TCP), session " + links.Session +
				", " + state.Summary() + " from " + stateFile + (oldFrames ? ", old data frames" : ""));
			Console.WriteLine("type '<name> <value>' to set a variable, 'quit' to stop");

			Console.CancelKeyPress += (s, e) => { e.Cancel = true; quit.Set(); };
			AppDomain.CurrentDomain.ProcessExit += (s, e) => Shutdown();
			WatchSignals();
			new Thread(ReadConsole) { IsBackground = true }.Start();
			new Thread(Ticker) { IsBackground = true }.Start();

			quit.WaitOne();
			Shutdown();
			return 0;
		}

		static void Shutdown()
		{
			links.Shutdown();
			state.StopAll();
		}

		// Mono does not raise ProcessExit on SIGTERM, nor CancelKeyPress on SIGINT without a terminal:
		// wait for both with Mono.Posix's UnixSignal when that is there.
		static void WatchSignals()
		{
			const string asm = ", Mono.Posix, Version=4.0.0.0, Culture=neutral, PublicKeyToken=0738eb9f132ed756";
			Type signal = Type.GetType("Mono.Unix.UnixSignal" + asm);
			Type signum = Type.GetType("Mono.Unix.Native.Signum" + asm);
			if (signal == null || signum == null) return;
			foreach (string name in new[] { "SIGTERM", "SIGINT" })
			{
				var h = (WaitHandle)Activator.CreateInstance(signal, Enum.Parse(signum, name));
				new Thread(() => { h.WaitOne(); quit.Set(); }) { IsBackground = true }.Start();
			}
		}

		static void ReadConsole()
		{
			while (true)
			{
				string line;
				try { line = Console.ReadLine(); }
				catch (Exception) { return; }
				if (line == null) return;   // no stdin (e.g. </dev/null): keep running
				line = line.Trim();
				if (line.Length == 0) continue;
				if (line == "quit") { quit.Set(); return; }
				int sp = line.IndexOf(' ');
				if (sp < 0) Console.WriteLine("usage: <name> <value> | quit");
				else Console.WriteLine(state.SetFromConsole(line.Substring(0, sp), line.Substring(sp + 1)));
			}
		}

		// 100 ms: data frames; every second: CPU/disk sample and command-link retransmission.
		static void Ticker()
		{
			for (int n = 1; ; n++)
			{
				Thread.Sleep(100);
				try
				{
					state.Tick();
					if (n % 10 == 0)
					{
						state.SampleSystem();
						links.Retransmit();
					}
				}
				catch (Exception e) { Console.WriteLine("tick: " + e.Message); }
			}
		}
	}
}
