// Stand-in for the VELNONOR server (which commands other machines and is not rebuilt here), used to run and test LorroZa.
//
// Server objects as the attribute editors see them: an element of the state's <Objects> with a Type is an object
// (its enclosing object is its parent); its other content (attributes, comments, elements without a Type such as
// a device's stream channels) is its XML. A Sailmon network object also keeps its slots (<ExpVar> elements) and
// the variable linked to each.
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml;

namespace VelnonorStandIn
{
	partial class ServerState
	{
		void LoadObject(XmlNode node, string parent)
		{
			var o = new ServerObject { Name = node.Name, Type = node.Attributes["Type"].Value, Parent = parent };
			objects.Add(o);
			XmlNode own = node.CloneNode(true);
			var drop = new List<XmlNode>();
			for (int i = 0; i < node.ChildNodes.Count; i++)
			{
				XmlNode c = node.ChildNodes[i];
				if (c.NodeType != XmlNodeType.Element) continue;
				if (c.Attributes["Type"] != null) LoadObject(c, o.Name);
				else if (c.Name == "ExpVar")
					o.Links.Add(new[] { c.Attributes["Name"].Value, c.Attributes["Var"].Value, c.Attributes["Unit"].Value });
				else continue;
				drop.Add(own.ChildNodes[i]);
			}
			foreach (XmlNode c in drop) own.RemoveChild(c);
			o.Xml = own.OuterXml;
		}

		// Commands of one object beyond the generic ones; null when the verb is not one of them.
		string DeviceCommand(ServerObject o, string verb, string args)
		{
			switch (verb)
			{
				case "ls":
					// the object's XML, with its child objects inside
					var doc = new XmlDocument();
					doc.AppendChild(doc.CreateXmlDeclaration("1.0", "UTF-8", null));
					doc.AppendChild(ObjectXml(o, doc));
					return doc.OuterXml;
				case "GetExpVars":
					if (o.Type != "SpSailmonNet") return null;
					// one line per slot: index, linked variable, slot name, unit, value
					var sb = new StringBuilder();
					for (int i = 0; i < o.Links.Count; i++)
					{
						var v = Find(o.Links[i][1]);
						sb.Append((i > 0 ? "\n" : "") + i + "\t" + o.Links[i][1] + "\t" + o.Links[i][0] + "\t" + o.Links[i][2] + "\t" +
							(v == null ? "-" : Value(v).ToString("R", CultureInfo.InvariantCulture)));
					}
					return sb.Length > 0 ? sb.ToString() : "OK";
				case "SaveLink":
					// "<slot> <variable>;..." with "-_" for an unlinked slot
					if (o.Type != "SpSailmonNet") return null;
					foreach (string link in args.Split(';'))
					{
						string[] w = link.Trim().Split(' ');
						int i;
						if (w.Length != 2 || !int.TryParse(w[0], out i) || i < 0 || i >= o.Links.Count) continue;
						if (w[1] != "-_" && Find(w[1]) == null) return "Error: unknown variable " + w[1];
						o.Links[i][1] = w[1];
					}
					return "OK";
			}
			return null;
		}

		XmlNode ObjectXml(ServerObject o, XmlDocument doc)
		{
			var frag = new XmlDocument();
			frag.LoadXml(o.Xml);
			XmlNode n = doc.ImportNode(frag.DocumentElement, true);
			foreach (var c in objects)
				if (c.Parent == o.Name && !c.Hidden) n.AppendChild(ObjectXml(c, doc));
			return n;
		}
	}
}
