/*
 * Exercises the server-object windows of a connected frmMain: the Networks manager list, hosts
 * opened through VelnonorForm with their ucAttributes editors, checking values on OK, keeping
 * values across reopening, the Edit Net button and the Sailmon1 variable chooser. Get reads
 * private fields up the type chain, Btn finds a button by text at any depth, Editor finds the
 * host's attribute editor, and Open shows a host non-modally and waits until that editor exists.
 * Most tests start a StandIn process and Ui.Start with auto-connect and disconnect at the end; the
 * last builds editors without any connection.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using LorroZa;
using Xunit;

namespace LorroZa.Tests
{
    /// <summary>
    /// Jobs of the server objects: the Setup managers, the host of an object's attribute editor,
    /// the editors and the variable chooser.
    /// </summary>
    public class ServerObjectTests
    {
        static T Get<T>(object o, string strField)
        {
            // DeclaredOnly plus the walk up the base types finds private fields declared in any
            // base class; a missing name throws MissingFieldException.
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(strField, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (f != null) return (T)f.GetValue(o);
            }
            throw new MissingFieldException(strField);
        }

        static Button Btn(Control c, string strText)
        {
            // Checks the control's own buttons first, then searches each child in turn; null if
            // there is none.
            return c.Controls.OfType<Button>().FirstOrDefault(b => b.Text == strText) ??
                c.Controls.Cast<Control>().Select(x => Btn(x, strText)).FirstOrDefault(b => b != null);
        }

        static ucAttributes Editor(ucItem host)
        {
            // Null until the host has built its editor, which Open waits for.
            return host.Controls.OfType<ucAttributes>().FirstOrDefault();
        }

        /// <summary>
        /// Opens the host of an object as its manager does, but not modal.
        /// </summary>
        static ucLog Open(frmMain main, string strHost, string strName)
        {
            // The host is shown with Show rather than ShowDialog, so the test keeps control while
            // it is open.
            VelnonorForm ff = new VelnonorForm(strHost, strName, main.FMng);
            ff.Form.Text = strName;
            ff.Form.Show();
            // The editor appears asynchronously, so this pumps messages until it exists.
            Assert.True(Ui.Pump(() => Editor(ff.UC) != null), strName);
            // The cast requires each host named by the tests to be a ucLog.
            return (ucLog)ff.UC;
        }

        [Fact]
        public void SetupManagerListsItsObjectsAndOpensTheirHost()
        {
            using (new StandIn())
                Ui.Run(() =>
                {
                    frmMain main = Ui.Start();
                    Assert.True(Ui.Connected(main));
                    Assert.True(Ui.Pump(() => Ui.Item(main.VelnonorMenu, "Networks") != null));
                    Ui.Item(main.VelnonorMenu, "Networks").PerformClick();
                    ucItem mng = (ucItem)main.MdiChildren.First(f => f.Text == "Networks").Controls[0];
                    VelnonorListView lv = Get<VelnonorListView>(mng, "lvItems");
                    // The Networks manager lists its two objects in this order once the server has
                    // answered.
                    Assert.True(Ui.Pump(() => lv.Items.Count == 2));
                    Assert.Equal(new[] { "TcpStream1", "Sailmon1" }, lv.Items.Cast<ListViewItem>().Select(i => i.Text));
                    lv.SelectItem(1);
                    // The handler is looked up on ucLogMng, where it is declared, because Ui.Raise
                    // searches only the runtime type.
                    typeof(ucLogMng).GetMethod("lvItems_DoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(mng, new object[] { lv, EventArgs.Empty });
                    // Double-clicking the second row opens its host modally; the dialog closer
                    // records it under its title and closes it.
                    Assert.Contains(Ui.Dialogs, d => d.StartsWith("Sailmon1|"));

                    // An object whose type has no editor gets no OK.
                    VelnonorForm ff = new VelnonorForm("ucLog", "Updates", main.FMng);
                    ff.Form.Show();
                    Assert.True(Ui.Pump(() => Get<VelnonorItem>(ff.UC, "myItem") != null));
                    // Once the host has loaded the Updates item, its OK button must stay disabled.
                    Assert.False(Btn(ff.UC, "OK").Enabled);
                    main.FMng.OnDisconnect();
                });
        }

        [Fact]
        public void EditorsShowChangeAndKeepTheServerObjects()
        {
            // Per case: host type, object name, editor field, stored value, valid new value and a
            // value the editor refuses.
            var cases = new[]
            {
                new { Host = "ucNetwork", Name = "TcpStream1", Field = "txtPort", Old = "10110", New = "10111", Bad = "0" },
                new { Host = "ucSerial", Name = "SerialStream1", Field = "txtReadTimeout", Old = "500", New = "600", Bad = "" },
                new { Host = "ucSerial", Name = "N2K1", Field = "cmbComName", Old = "/dev/ttyUSB0", New = "/dev/ttyUSB1", Bad = " " },
                new { Host = "ucNetwork", Name = "Sailmon1", Field = "txtHost", Old = "127.0.0.1", New = "localhost", Bad = "" },
            };
            using (new StandIn())
                Ui.Run(() =>
                {
                    frmMain main = Ui.Start();
                    Assert.True(Ui.Connected(main));
                    foreach (var c in cases)
                    {
                        ucLog host = Open(main, c.Host, c.Name);
                        Control field = Get<Control>(Editor(host), c.Field);
                        Assert.Equal(c.Old, field.Text);
                        // A refused value must bring up the error dialog and leave the host open.
                        field.Text = c.Bad;
                        Btn(host, "OK").PerformClick();
                        Assert.Contains(Ui.Dialogs, d => d.Contains("Some values are not correct"));
                        Assert.False(host.IsDisposed, c.Name);
                        // Typed and then cancelled, so the reopened host must still show the old
                        // value.
                        field.Text = c.New;
                        Btn(host, "Cancel").PerformClick();

                        host = Open(main, c.Host, c.Name);
                        field = Get<Control>(Editor(host), c.Field);
                        Assert.Equal(c.Old, field.Text);
                        // The same value with OK must be kept, as the third opening shows.
                        field.Text = c.New;
                        Btn(host, "OK").PerformClick();

                        host = Open(main, c.Host, c.Name);
                        Assert.Equal(c.New, Get<Control>(Editor(host), c.Field).Text);
                        if (c.Name == "TcpStream1")
                            Assert.Equal(new[] { "", "Hub1_OutStream" }, Get<ComboBox>(Editor(host), "cmbInputStream").Items.Cast<string>());
                        Btn(host, "Cancel").PerformClick();
                    }
                    // A pick in a drop-down list alone is a change too.
                    ucLog serial = Open(main, "ucSerial", "SerialStream1");
                    // Only SelectedItem is set, with no typing into the field, and that alone must
                    // be saved.
                    Get<ComboBox>(Editor(serial), "cmbBaudRate").SelectedItem = "9600";
                    Btn(serial, "OK").PerformClick();
                    Assert.Equal("9600", Get<ComboBox>(Editor(Open(main, "ucSerial", "SerialStream1")), "cmbBaudRate").Text);

                    // An output-only stream's editor hides the read timeout and keeps what is stored there.
                    VelnonorItem fiOut = new VelnonorItem("SpSerialStreamOut", "SerialOut1", new VelnonorItem("SpSerialMng", "Serials", main.FMng));
                    foreach (string s in new[] { "_ComName=/dev/ttyS1", "_BaudRate=4800", "_ByteSize=8", "_Parity=NO", "_StopBits=1", "_ReadTimeOut=500", "_WriteTimeOut=500" })
                        fiOut.SetAttribute(s.Split('=')[0], s.Split('=')[1]);
                    fiOut.SendChanges();
                    ucLog output = Open(main, "ucSerial", "SerialOut1");
                    // Only the write timeout is edited; the hidden read timeout must keep its
                    // stored 500.
                    Get<Control>(Editor(output), "txtWriteTimeout").Text = "600";
                    Btn(output, "OK").PerformClick();
                    VelnonorItem fiSaved = Get<VelnonorItem>(Open(main, "ucSerial", "SerialOut1"), "myItem");
                    Assert.Equal(new[] { "500", "600" }, new[] { fiSaved.GetAttribute("_ReadTimeOut"), fiSaved.GetAttribute("_WriteTimeOut") });
                    main.FMng.OnDisconnect();
                });
        }

        [Fact]
        public void EditNetClosesTheEditorAndOpensTheDeviceWindow()
        {
            using (new StandIn())
                Ui.Run(() =>
                {
                    frmMain main = Ui.Start();
                    Assert.True(Ui.Connected(main));
                    ucLog host = Open(main, "ucSerial", "N2K1");
                    // Edit Net disposes the host and opens an MDI child titled N2K1 holding the
                    // device window.
                    Btn(host, "Edit Net").PerformClick();
                    Assert.True(host.IsDisposed);
                    Assert.IsType<ucSerialN2KInOut>(main.MdiChildren.Single(f => f.Text == "N2K1").Controls[0]);
                    main.FMng.OnDisconnect();
                });
        }

        [Fact]
        public void SailmonRelinksAVariableThroughTheChooser()
        {
            using (new StandIn())
                Ui.Run(() =>
                {
                    frmMain main = Ui.Start();
                    Assert.True(Ui.Connected(main));
                    ucLog host = Open(main, "ucNetwork", "Sailmon1");
                    // The Sailmon1 editor's link list has four slots; slot 2 starts unlinked,
                    // shown as "-_".
                    VelnonorLog links = Get<VelnonorLog>(Editor(host), "myExpedWrite");
                    Assert.True(Ui.Pump(() => links.Comments.Count == 4));
                    Assert.Equal("-_", links.Comments[2].ItemName);

                    // The chooser is modal: it is driven from the first idle moment it is shown.
                    bool linked = false;
                    // Drives the chooser once per opening: slot 2 is linked to TWA, slot 0 is
                    // unlinked, and OK closes it.
                    EventHandler idle = (s, e) =>
                    {
                        Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.Text == "Sailmon1 Link Vars");
                        if (f == null || linked) return;
                        // Set before driving, so later idle events during the same opening do
                        // nothing.
                        linked = true;
                        ucChooseExped chooser = (ucChooseExped)f.Controls[0];
                        Get<ListView>(chooser, "lvSlots").Items[2].Selected = true;
                        VelnonorListView vars = Get<VelnonorListView>(chooser, "lvVars");
                        vars.SelectItem(vars.Items.Cast<ListViewItem>().ToList().FindIndex(i => i.Text == "TWA"));
                        Btn(chooser, "Link").PerformClick();
                        Get<ListView>(chooser, "lvSlots").Items[0].Selected = true;
                        Btn(chooser, "Unlink").PerformClick();
                        Btn(chooser, "OK").PerformClick();
                    };
                    Application.Idle += idle;
                    // Should the test's dialog closer win the race, the chooser is only cancelled: try again.
                    for (int i = 0; i < 5 && links.Comments[2].ItemName != "TWA"; i++)
                    {
                        linked = false;
                        Btn(host, "Link Vars").PerformClick();
                    }
                    // Removed so the handler cannot fire in later tests on the shared thread.
                    Application.Idle -= idle;
                    Assert.Equal("TWA", links.Comments[2].ItemName);
                    // OK stores the links, which the reopened editor must show in all four slots.
                    Btn(host, "OK").PerformClick();

                    host = Open(main, "ucNetwork", "Sailmon1");
                    links = Get<VelnonorLog>(Editor(host), "myExpedWrite");
                    Assert.True(Ui.Pump(() => links.Comments.Count == 4));
                    Assert.Equal(new[] { "-_", "TWS", "TWA", "Heading" }, Enumerable.Range(0, 4).Select(i => links.Comments[i].ItemName));
                    main.FMng.OnDisconnect();
                });
        }

        [Fact]
        public void EditNetTwinsOpenTheDeviceWindowOnlyForAKnownObject()
        {
            Ui.Run(() =>
            {
                // No StandIn and no auto-connect: the editors are built against local items only.
                frmMain main = Ui.Start(bAuto: false);
                // Per tuple: object type, object name and the device window type Edit Net must
                // open.
                foreach (var t in new[] { Tuple.Create("SpSmartScanRawUDP", "Raw1", typeof(ucSmartScanRaw)), Tuple.Create("SpGenericN2KDev", "Gen1", typeof(ucSerialN2KInOut)) })
                {
                    VelnonorForm ff = new VelnonorForm("ucNetwork", t.Item2, main.FMng);
                    ff.Form.Show();
                    ucAttributes attr = main.FMng.NewAttr(t.Item1, ff);
                    // An item built from just type and name must leave Edit Net disabled.
                    attr.InitAttr(new VelnonorItem(t.Item1, t.Item2, main.FMng));
                    Assert.False(Btn(attr, "Edit Net").Enabled);
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml("<" + t.Item2 + " Type=\"" + t.Item1 + "\"/>");
                    // An item built from an XML element of the same name and type enables Edit
                    // Net, which disposes the host form and opens the device window.
                    attr.InitAttr(new VelnonorItem(doc.DocumentElement, main.FMng));
                    Btn(attr, "Edit Net").PerformClick();
                    Assert.True(ff.Form.IsDisposed);
                    Assert.IsType(t.Item3, main.MdiChildren.Single(f => f.Text == t.Item2).Controls[0]);
                }
            });
        }
    }
}
