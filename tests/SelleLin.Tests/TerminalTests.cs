/*
 * Drives the frmComV3 terminal form and the COM utilities against the device program and a
 * loopback port. It also checks offline the two-queue circular buffer, connection copying, BPS
 * combo lists and the Tag2 button states. Private members are reached by reflection: the nested
 * App state to end the program, and SendText to send a line. Buttons are read through the Xt_
 * helpers, every asynchronous step is awaited with UI.Until, and form tests end with Exit.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using FirmwareUpdate;
using Xunit;

namespace SelleLin.Tests
{
    public class TerminalTests
    {
        // the terminal's app loop ends the program when its state is exit
        static async Task Exit()
        {
            // Recording the count first means only a close request made after the state change
            // satisfies the wait. App.state is static, so SetValue takes null as its target.
            int calls = UI.ExitCalls;
            FieldInfo state = typeof(frmComV3).GetNestedType("App", BindingFlags.NonPublic).GetField("state");
            state.SetValue(null, Enum.Parse(state.FieldType, "exit"));
            await UI.Until(() => UI.ExitCalls > calls);
        }

        // the terminal as Program builds it, its scanned port picked and opened with the button
        static async Task<frmComV3> OpenTerminal(Port port)
        {
            ComUtilV3.g_cmbBox.Clear();
            var frm = new frmComV3();
            frm.Show();
            var cmb = UI.Find<ComboBox>(frm, "cmbComPorts_off");
            // The form scans ports on its own. Waiting until the scan ends with items listed
            // avoids picking from a partial list, and the entry is matched by ShortName, the bare
            // device path.
            await UI.Until(() => !ComUtilV3.ScanInProgress && cmb.Items.Count > 0);
            cmb.SelectedItem = cmb.Items.Cast<ComConnectV3>().Single(c => c.ShortName == port.Name);
            var open = UI.Find<Button>(frm, "btnOpenClose");
            open.PerformClick();
            await UI.Until(() => open.Xt_IsON());
            return frm;
        }

        static ComConnectV3 Scanned(Port port)
        {
            return ComUtilV3.g_coms.Single(c => c.ShortName == port.Name);
        }

        [Fact]
        public void ScanOpensPtyAndReadsAnswer()
        {
            using (var port = new Port())
                UI.Run(async () =>
                {
                    // FindComsAsync fills g_coms, and a pseudo-terminal leaves FTDIflag false.
                    ComUtilV3.g_cmbBox.Clear();
                    await ComUtilV3.FindComsAsync();
                    Assert.False(ComUtilV3.FTDIflag);
                    var com = new ComV3(Scanned(port));
                    Assert.Equal(0, com.Open());
                    Assert.Equal(0, com.WriteLn("/idn"));
                    string answer = await com.ReadLn();
                    com.Close();
                    Assert.StartsWith("idn HWcode DMS serial", answer);
                });
        }

        [Fact]
        public void TerminalOpensSendsShowsAndCloses()
        {
            using (var port = new Port())
                UI.Run(async () =>
                {
                    var frm = await OpenTerminal(port);
                    var btn = UI.Find<Button>(frm, "btnOpenClose");

                    var tx = UI.Find<TextBox>(frm, "txtTX_0");
                    // SendText is the form's private handler, invoked with txtTX_0 as sender so it
                    // sends that box's text.
                    Action send = () => typeof(frmComV3).GetMethod("SendText", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(frm, new object[] { tx, EventArgs.Empty });
                    send();
                    var term = UI.Find<TextBox>(frm, "txtTerminal");
                    var hex = UI.Find<TextBox>(frm, "txtTermHex");
                    await UI.Until(() => term.Text.Contains("idn HWcode DMS serial 1234"));
                    // The hex view lists received bytes in decimal: 105 100 110 32 is "idn ".
                    Assert.StartsWith("105 100 110 32 ", hex.Text);

                    btn.PerformClick();
                    await UI.Until(() => btn.Xt_IsOff());
                    var state = UI.Find<Label>(frm, "lblState");
                    Assert.StartsWith("standby", state.Text);

                    // a speed the pseudo-terminal refuses: the failed open goes back to standby
                    var bps = UI.Find<ComboBox>(frm, "cmbBPS_off");
                    bps.SelectedItem = 62500;
                    var box = UI.CloseNextBox();
                    btn.PerformClick();
                    await UI.Until(() => box() == "Open Failed");
                    // A failed open must leave the button Off and the state standby, with the BPS
                    // box enabled again and the binary test button disabled.
                    await UI.Until(() => btn.Xt_IsOff() && state.Text.StartsWith("standby"));
                    Assert.True(bps.Enabled);
                    Assert.False(UI.Find<Button>(frm, "btnBinTestTX_run").Enabled);

                    // no port picked: the open fails the same way
                    var ports = UI.Find<ComboBox>(frm, "cmbComPorts_off");
                    object picked = ports.SelectedItem;
                    ports.SelectedIndex = -1;
                    box = UI.CloseNextBox();
                    btn.PerformClick();
                    await UI.Until(() => box() == "Open Failed");
                    await UI.Until(() => btn.Xt_IsOff() && state.Text.StartsWith("standby"));
                    // The port and 57600 are restored so the last open succeeds, and a fresh idn
                    // reply shows the terminal works after both failures.
                    ports.SelectedItem = picked;

                    bps.SelectedItem = 57600;
                    btn.PerformClick();
                    await UI.Until(() => btn.Xt_IsON());
                    term.Clear();
                    send();
                    await UI.Until(() => term.Text.Contains("idn HWcode DMS serial 1234"));
                    await Exit();
                });
        }

        [Fact]
        public void BinTestsOverLoopbackCountNoErrors()
        {
            using (var port = new Port(loopback: true))
                UI.Run(async () =>
                {
                    var frm = await OpenTerminal(port);
                    var open = UI.Find<Button>(frm, "btnOpenClose");

                    // On the loopback port each byte sent comes back, so the hex view shows
                    // exactly what went out.
                    UI.Find<TextBox>(frm, "txtBin0").Text = "65";
                    UI.Find<Button>(frm, "btnSendBin0").PerformClick();
                    var term = UI.Find<TextBox>(frm, "txtTerminal");
                    var hex = UI.Find<TextBox>(frm, "txtTermHex");
                    await UI.Until(() => hex.Text == "65 ");
                    // a box that holds no byte value sends nothing
                    UI.Find<TextBox>(frm, "txtBin0").Text = "300";
                    UI.Find<Button>(frm, "btnSendBin0").PerformClick();
                    foreach (var (name, text) in new[] { ("txtBinx0", "66"), ("txtBinx1", "67"), ("txtBinx2", ""), ("txtBinx3", "68") })
                        UI.Find<TextBox>(frm, name).Text = text;
                    // With one box empty, this four-byte send, like the 300 above, must put
                    // nothing on the line; only 65 and 69 may reach the hex view.
                    UI.Find<Button>(frm, "btnSendByteX4").PerformClick();
                    UI.Find<TextBox>(frm, "txtBin0").Text = "69";
                    UI.Find<Button>(frm, "btnSendBin0").PerformClick();
                    await UI.Until(() => hex.Text == "65 69 ");

                    var tabs = UI.Find<TabControl>(frm, "tabTX");
                    tabs.SelectedTab = tabs.TabPages["Util"];
                    var rx = UI.Find<Button>(frm, "btnBinTestRX_run");
                    var tx = UI.Find<Button>(frm, "btnBinTestTX_run");
                    // The receiver starts before the transmitter, and the run is awaited until 100
                    // characters are counted.
                    rx.PerformClick();
                    tx.PerformClick();
                    Assert.True(tx.Xt_IsON());
                    await UI.Until(() => term.Text.Contains("char total:100"), 60000);
                    Assert.Equal("Press to end test", rx.Text); // no error counted
                    // Both tests are stopped and must reach Off before the port is closed.
                    tx.PerformClick();
                    rx.PerformClick();
                    await UI.Until(() => tx.Xt_IsOff() && rx.Xt_IsOff());

                    open.PerformClick();
                    await UI.Until(() => open.Xt_IsOff());
                    await Exit();
                });
        }
        [Fact]
        public void CirBufWrapsAndKeepsTwoQueues()
        {
            var buf = new CirBuf();
            // 70000 bytes overfill the buffer, so queue 1 keeps cirMaxIndex − 1, its most.
            // Clearing queue 1 leaves queue 2's count untouched, so each queue has its own read
            // position over the shared data.
            for (int i = 0; i < 70000; i++) buf.Enque((byte)i);
            Assert.Equal(CirBuf.cirMaxIndex - 1, buf.Count(1));
            buf.Clear(1);
            Assert.Equal(0, buf.Count(1));
            Assert.Equal(CirBuf.cirMaxIndex - 1, buf.Count(2));
            buf.Enque(7); buf.Enque(8);
            Assert.Equal(2, buf.Count(1));
            Assert.Equal(new byte[] { 7, 8 }, buf.ToArray(5, 1));   // peeks at the unread bytes
            Assert.Equal(7, buf.Deque(1));
            // Queue 2 still holds the newest cirMaxIndex − 1 of the 70002 bytes written, so its
            // oldest is byte number 70002 − (cirMaxIndex − 1). Byte k was written as (byte)k.
            Assert.Equal(unchecked((byte)(70002 - (CirBuf.cirMaxIndex - 1))), buf.Deque(2));
            buf.Clear();
            Assert.Equal(0, buf.Count(1));
            Assert.Equal(0, buf.Count(2));
        }

        [Fact]
        public void ComConnectCopiesScannedPortAndBpsDefaults()
        {
            var cmb = new ComboBox();
            var scanned = new ComConnectV3 { Name = "COM: /dev/ttyUSB7", ShortName = "/dev/ttyUSB7", ConnectString = "/dev/ttyUSB7", BPS = 38400 };
            cmb.Items.Add(scanned);
            cmb.SelectedIndex = 0;
            // The connection copies the selected scanned entry's connect string and BPS and keeps
            // the combo box, and ComV3 shows the entry's Name.
            var con = new ComConnectV3(cmb);
            Assert.Equal("/dev/ttyUSB7", con.ConnectString);
            Assert.Equal(38400, con.BPS);
            Assert.Same(cmb, con.Cmb);
            Assert.Equal("COM: /dev/ttyUSB7", new ComV3(con).ToString());

            var bps = new ComboBox();
            // An empty or freshly filled list reads 19200. After index 3 is picked, refilling with
            // only 19200 and 57600 is expected to read 57600.
            Assert.Equal(19200, ComUtilV3.cmbGetBPS(bps));
            ComUtilV3.cmbBPSlist(bps);
            Assert.Equal(19200, ComUtilV3.cmbGetBPS(bps));
            bps.SelectedIndex = 3;
            ComUtilV3.cmbBPSlist(bps, new[] { 19200, 57600 });
            Assert.Equal(57600, ComUtilV3.cmbGetBPS(bps));
        }

        [Fact]
        public void Tag2CyclesOffCallOnStopOff()
        {
            // A click moves Off to Call and leaves Call as it is. Xt_ON turns Call to On with
            // TextOn shown, and a click while On requests Stop. Xt_Off then returns to Off and the
            // original text.
            var btn = new Button { Text = "open" };
            Assert.Equal(Tag2.E_procState.Off, btn.Xt_state());   // the getter makes the tag too
            Tag2 tag = Tag2.GetTagX(btn);
            Assert.True(btn.Xt_IsOff());
            btn.PerformClick();
            Assert.True(btn.Xt_IsCall());
            btn.PerformClick();
            Assert.True(btn.Xt_IsCall());
            tag.TextOn = "running";
            btn.Xt_ON();
            Assert.True(btn.Xt_IsON());
            Assert.Equal("running", btn.Text);
            btn.PerformClick();
            Assert.Equal(Tag2.E_procState.Stop, btn.Xt_state());
            Assert.True(btn.Xt_IsStartStop());
            btn.Xt_Off();
            Assert.True(btn.Xt_IsOff());
            Assert.Equal("open", btn.Text);
        }
    }
}
