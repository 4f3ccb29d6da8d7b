using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using FirmwareUpdate;
using Xunit;

namespace SelleLin.Tests
{
    public class TerminalBinTests
    {
        [Fact]
        public void BinTestsOverLoopbackCountNoErrors()
        {
            using (var port = new Port(loopback: true))
                UI.Run(async () =>
                {
                    ComUtilV3.g_cmbBox.Clear();
                    var frm = new frmComV3();
                    frm.Show();
                    var cmb = UI.Find<ComboBox>(frm, "cmbComPorts_off");
                    await UI.Until(() => !ComUtilV3.ScanInProgress && cmb.Items.Count > 0);
                    cmb.SelectedItem = cmb.Items.Cast<ComConnectV3>().Single(c => c.ShortName == port.Name);
                    var open = UI.Find<Button>(frm, "btnOpenClose");
                    open.PerformClick();
                    await UI.Until(() => open.Xt_IsON());

                    UI.Find<TextBox>(frm, "txtBin0").Text = "65";
                    UI.Find<Button>(frm, "btnSendBin0").PerformClick();
                    var term = UI.Find<TextBox>(frm, "txtTerminal");
                    var hex = UI.Find<TextBox>(frm, "txtTermHex");
                    await UI.Until(() => hex.Text == "65 ");

                    var tabs = UI.Find<TabControl>(frm, "tabTX");
                    tabs.SelectedTab = tabs.TabPages["Util"];
                    var rx = UI.Find<Button>(frm, "btnBinTestRX_run");
                    var tx = UI.Find<Button>(frm, "btnBinTestTX_run");
                    rx.PerformClick();
                    tx.PerformClick();
                    Assert.True(tx.Xt_IsON());
                    await UI.Until(() => term.Text.Contains("char total:100"), 60000);
                    Assert.Equal("Press to end test", rx.Text); // no error counted
                    tx.PerformClick();
                    rx.PerformClick();
                    await UI.Until(() => tx.Xt_IsOff() && rx.Xt_IsOff());

                    open.PerformClick();
                    await UI.Until(() => open.Xt_IsOff());
                    await TerminalTests.Exit();
                });
        }
    }
}
