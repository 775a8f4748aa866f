// Stand-in for the VELNONOR server (which commands other machines and is not rebuilt here), used to run and test LorroZa.
//
// The tables of the calculation variables (curves, polars, WTP tables). A variable's table is the text of its
// element in the state's Variables: lines split by '\n', fields by '\t'.
//   VELNONOR.4.<variable>.get.buffer               the variable's table
//   VELNONOR.4.<variable>.reload.buffer <table>    replaces it: the same lines and fields, numbers where it had numbers
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace VelnonorStandIn
{
	partial class ServerState
	{
		readonly Dictionary<string, string> tables = new Dictionary<string, string>();

		void LoadTables(XmlDocument doc)
		{
			foreach (XmlNode v in doc.DocumentElement.SelectNodes("Variables/*"))
			{
				var lines = new List<string>();
				foreach (string line in v.InnerText.Split('\n'))
					if (line.Trim().Length > 0) lines.Add(line.TrimStart(' ').TrimEnd(' ', '\r'));
				if (lines.Count > 0) tables[v.Name] = string.Join("\n", lines);
			}
		}

		// The reply to a table command, or null for other commands.
		string Buffer(string cmd, string args)
		{
			const string get = ".get.buffer", reload = ".reload.buffer";
			string table;
			if (!cmd.StartsWith("4.", StringComparison.Ordinal)) return null;
			if (cmd.EndsWith(get, StringComparison.Ordinal))
				return tables.TryGetValue(cmd.Substring(2, cmd.Length - 2 - get.Length), out table) ? table : Unknown;
			if (!cmd.EndsWith(reload, StringComparison.Ordinal)) return null;
			string name = cmd.Substring(2, cmd.Length - 2 - reload.Length);
			if (!tables.TryGetValue(name, out table)) return Unknown;
			string[] was = table.Split('\n'), now = args.Split('\n');
			if (now.Length != was.Length) return "Error: " + name + " has " + was.Length + " lines";
			for (int i = 0; i < was.Length; i++)
			{
				string[] a = was[i].Split('\t'), b = now[i].Split('\t');
				if (b.Length != a.Length) return "Error: line " + (i + 1) + " of " + name + " has " + a.Length + " fields";
				for (int j = 0; j < a.Length; j++)
					if (IsNumber(a[j]) && !IsNumber(b[j])) return "Error: not a number: " + b[j];
			}
			tables[name] = args;
			return "OK";
		}

		static bool IsNumber(string s)
		{
			double d;
			return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d);
		}
	}
}
