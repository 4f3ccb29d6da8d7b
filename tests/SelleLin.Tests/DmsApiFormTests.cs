using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using DMS_API_v2;
using Xunit;

namespace SelleLin.Tests
{
    public class DmsApiFormTests
    {
        // the form as a user starts it: scan, pick the stand-in's port, 19200, Open
        static async Task<frmDMSAPIv2> OpenForm(Port port)
        {
            // g_cmbBox is static, so it is emptied first to keep ports from an earlier test out of
            // this form's list.
            ComUtilV3.g_cmbBox.Clear();
            var frm = new frmDMSAPIv2();
            frm.Show();
            UI.Find<Button>(frm, "btnScan").PerformClick();
            var cmb = UI.Find<ComboBox>(frm, "cmbComPorts");
            // The scan runs in the background; the wait ends once it has finished and at least one
            // port is listed.
            await UI.Until(() => !ComUtilV3.ScanInProgress && cmb.Items.Count > 0);
            cmb.SelectedItem = cmb.Items.Cast<ComConnectV3>().Single(c => c.ShortName == port.Name);
            Assert.Equal(19200, ComUtilV3.cmbGetBPS(UI.Find<ComboBox>(frm, "cmbBPS")));
            UI.Find<Button>(frm, "btnOpen").PerformClick();
            Assert.Equal(ComV3.E_OpenState.Open, Dms(frm).Com.openState);
            return frm;
        }

        static clsDMSv3 Dms(frmDMSAPIv2 frm)
        {
            // dms is a private field of the form.
            return (clsDMSv3)typeof(frmDMSAPIv2).GetField("dms", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(frm);
        }

        [Fact]
        public void OpenCloseAndOpenAgain()
        {
            using (var port = new Port())
                UI.Run(async () =>
                {
                    // Open before any scan: no port, the open fails and the button stays off
                    ComUtilV3.g_cmbBox.Clear();
                    var unscanned = new frmDMSAPIv2();
                    unscanned.Show();
                    // The returned function is compared with the text of the message box that the
                    // click raises.
                    var box = UI.CloseNextBox();
                    UI.Find<Button>(unscanned, "btnOpen").PerformClick();
                    Assert.Equal("Open Failed", box());
                    Assert.True(UI.Find<Button>(unscanned, "btnOpen").Xt_IsOff());
                    unscanned.Close();

                    var frm = await OpenForm(port);
                    var btn = UI.Find<Button>(frm, "btnOpen");
                    Assert.True(btn.Xt_IsON());
                    // The same button toggles: a click on an open port closes it, and the next
                    // click opens it again.
                    btn.PerformClick();
                    Assert.Equal(ComV3.E_OpenState.Closed, Dms(frm).Com.openState);
                    Assert.True(btn.Xt_IsOff());
                    btn.PerformClick();
                    Assert.Equal(ComV3.E_OpenState.Open, Dms(frm).Com.openState);
                    Assert.True(btn.Xt_IsON());
                    Dms(frm).Com.Close();
                    frm.Close();
                });
        }

        [Fact]
        public void Test1ReadsConfigSetsSignAndListsCals()
        {
            using (var port = new Port())
                UI.Run(async () =>
                {
                    var frm = await OpenForm(port);
                    var txt1 = UI.Find<TextBox>(frm, "txt1");
                    UI.Find<Button>(frm, "btnTest1").PerformClick();
                    await UI.Until(() => txt1.Text.Contains("getCal"));
                    Assert.Contains("reset True", txt1.Text);
                    Assert.Contains("gain 50\r\nserial 1234", txt1.Text);
                    Assert.DoesNotContain("getConfig False", txt1.Text);
                    Assert.Contains("getCal True", txt1.Text);
                    Assert.Equal("sign test2", Dms(frm).Rd.sign);

                    var cals = UI.Find<ComboBox>(frm, "cmbCals");
                    Assert.Equal(24, cals.Items.Count);
                    Assert.Equal(0, cals.SelectedIndex);
                    cals.SelectedIndex = 2;
                    Assert.Equal("far 10-120mm\r\nslot:3\r\n10\r\n37.5\r\n65\r\n92.5\r\n120\r\n", UI.Find<TextBox>(frm, "txtCal").Text);
                    Dms(frm).Com.Close();
                    frm.Close();
                });
        }

        [Fact]
        public void LoopTestSetsGainAndLoadCalCopiesSlot4()
        {
            using (var port = new Port())
                UI.Run(async () =>
                {
                    var frm = await OpenForm(port);
                    var txt1 = UI.Find<TextBox>(frm, "txt1");
                    UI.Find<Button>(frm, "btnLoop").PerformClick();
                    // The loop runs several bit-by-bit searches on the device, so this wait is
                    // given 30000.
                    await UI.Until(() => txt1.Text.Contains("complete"), 30000);
                    Assert.Contains("setSigOff=True", txt1.Text);
                    Assert.Contains("setgain=True", txt1.Text);
                    Assert.Contains("setRCgain=True", txt1.Text);
                    Assert.Contains("bitPos 0", txt1.Text);
                    clsDMSv3 dms = Dms(frm);
                    Assert.True(await dms.GetConfig());
                    Assert.Equal(100, dms.Rd.gain);

                    UI.Find<Button>(frm, "btnClear").PerformClick();
                    Assert.Equal("", txt1.Text);
                    UI.Find<Button>(frm, "btnLoadCal").PerformClick();
                    await UI.Until(() => txt1.Text.Contains("cal loaded:"));
                    Assert.Equal("slot four", dms.CalNew.descr);
                    Assert.Equal(4, dms.CalNew.slot);
                    dms.Com.Close();
                    frm.Close();
                });
        }

        [Fact]
        public void ChksumChecksTheLineInTheBox()
        {
            using (var port = new Port())
                UI.Run(async () =>
                {
                    var frm = await OpenForm(port);
                    clsDMSv3 dms = Dms(frm);
                    // A raw getConfig answer, checksum included, read straight from the port.
                    dms.Com.WriteLn("/getConfig");
                    string line = await dms.Com.ReadLn();
                    var txt1 = UI.Find<TextBox>(frm, "txt1");
                    txt1.Text = line;
                    var box = UI.CloseNextBox();
                    UI.Find<Button>(frm, "btnChksum").PerformClick();
                    Assert.Equal("chksum=True", box());
                    txt1.Text = line.Replace("gain 50", "gain 51");
                    box = UI.CloseNextBox();
                    UI.Find<Button>(frm, "btnChksum").PerformClick();
                    Assert.Equal("chksum=False", box());
                    dms.Com.Close();
                    frm.Close();
                });
        }
    }
}
