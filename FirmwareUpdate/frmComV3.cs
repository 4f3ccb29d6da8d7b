/*
 * A serial terminal form built around one polling state machine. AppLoop opens, reads and closes
 * the shared ComV3 port, and shows received bytes both as ASCII text in txtTerminal and as decimal
 * values in txtTermHex. InitApp sorts controls by name suffix ("_run" or "_off") so that
 * State_change can enable one group and disable the other when the port enters or leaves run. The
 * text boxes that clsUtil2.FindControls returns for "txtTX" send their text on Enter or double
 * click. Other buttons send parsed byte values or run streaming tests with a repeating 0–255
 * pattern. All of this runs on the UI thread and shares com and the static App fields.
 */
using SelleLin;
using System.Threading.Tasks;
using static SelleLin.ComUtilV3;
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Collections.Generic;

namespace FirmwareUpdate
{
    public partial class frmComV3 : Form
    {
        /// <summary>
        /// The single port used by every handler: State_start opens it, State_stop closes it, and
        /// every sender first checks its openState.
        /// </summary>
        ComV3 com = new ComV3();
        /// <summary>
        /// A reused buffer for one batch of decimal byte values in State_run; it is cleared before
        /// each read.
        /// </summary>
        StringBuilder sb1 = new StringBuilder();
        #region // app defs
        /// <summary>
        /// Shared state for AppLoop and the State_ methods. prevState starts as exit, so the first
        /// loop pass always sees a change and calls State_change, which sets the initial enabled
        /// state of the controls.
        /// </summary>
        private static class App
        {
            public enum E_appState { standby, start, run, stop, exit };
            public static E_appState state = E_appState.standby;
            public static E_appState prevState = E_appState.exit;
            public static int loopCnt = 0;
            public static List<Control> lstRunOnly = new List<Control>();
            public static List<Control> lstOffOnly = new List<Control>();
            public static bool factory = false;
        }
        #endregion
        public frmComV3()
        {
            InitializeComponent();
            InitApp();
            // Both InitApp and AppLoop are async void and may return at their first await. The
            // constructor therefore finishes while the loop keeps running through continuations on
            // the UI thread.
            AppLoop();
        }
        private async void InitApp()
        {
            App.factory = true;

            Tag2.GetTagX(btnOpenClose);
            Tag2.GetTagX(tabTX);
            Tag2.GetTagX(btnBinTestTX_run).TextOn = "Press to end test";
            Tag2.GetTagX(btnBinTestTX_run).Xt_Click += BinTestTX;
            Tag2.GetTagX(btnBinTestRX_run).TextOn = "Press to end test";
            Tag2.GetTagX(btnBinTestRX_run).Xt_Click += BinTestRX;

            // Only controls whose names end in these suffixes are switched by State_change; the
            // run-only ones stay disabled until the port reaches run.
            App.lstRunOnly = clsUtil2.FindControls(this, "", "_run");
            App.lstOffOnly = clsUtil2.FindControls(this, "", "_off");
            foreach (Control c in App.lstRunOnly)
                c.Enabled = false;
            App.state = App.E_appState.standby;
            cmbBPSlist(cmbBPS_off);
            AddCmbBox(cmbComPorts_off);
            await FindComsAsync();

            // The send handlers are attached only after FindComsAsync completes.
            SendTextConfig();
        }
        private async void AppLoop()
        {
            bool res = false;
            while (App.state != App.E_appState.exit)
            {
                // The counter is shown before the wrap check, so the label cycles 00 to 98, and
                // loopCnt is reset to 0 once it reaches 99.
                lblState.Text = App.state.ToString() + ":" + App.loopCnt++.ToString("00");
                if (App.loopCnt >= 99) App.loopCnt = 0;
                switch (App.state)
                {
                    case App.E_appState.standby:
                        await State_standby();
                        break;
                    case App.E_appState.start:
                        res = await State_start();
                        if (res) App.state = App.E_appState.run;
                        else App.state = App.E_appState.stop;
                        break;
                    case App.E_appState.run:
                        res = await State_run();
                        if (!res) App.state = App.E_appState.stop;
                        break;
                    case App.E_appState.stop:
                        res = await State_stop();
                        if (!res) MessageBox.Show("Command exit error");
                        App.state = App.E_appState.standby;
                        break;
                    case App.E_appState.exit:
                        lblState.Text = "exit";
                        break;
                }
                // State_change runs only on transitions. A walk from start through run and stop
                // back to standby takes several loop passes, one transition per pass.
                if (App.prevState != App.state) res = State_change();
                App.prevState = App.state;
            }
            Application.Exit();
        }
        /// <summary>
        /// The leaving-run block is checked first, so a run-to-stop pass only restores the _off
        /// controls and turns the test buttons off. The later stop-to-standby pass turns
        /// btnOpenClose off.
        /// </summary>
        private bool State_change()
        {
            if (App.prevState == App.E_appState.run)
            {
                foreach (Control c in App.lstRunOnly) c.Enabled = false;
                foreach (Control c in App.lstOffOnly) c.Enabled = true;
                btnBinTestRX_run.Xt_Off();
                btnBinTestTX_run.Xt_Off();
            }
            if (App.state == App.E_appState.run)
            {
                btnOpenClose.Xt_state(Tag2.E_procState.On);
                foreach (Control c in App.lstRunOnly) c.Enabled = true;
                foreach (Control c in App.lstOffOnly) c.Enabled = false;
            }
            if (App.state == App.E_appState.standby)
            {
                foreach (Control c in App.lstRunOnly) c.Enabled = false;
                foreach (Control c in App.lstOffOnly) c.Enabled = true;
                btnOpenClose.Xt_Off();
            }
            return true;
        }
        private async Task<bool> State_standby()
        {
            lblState.Text = "standby";
            await Task.Delay(100);
            // Standby polls the open button every 100 ms.
            if (btnOpenClose.Xt_IsCall()) App.state = App.E_appState.start;
            return true;
        }
        private async Task<bool> State_stop()
        {
            com.Close();
            App.state = App.E_appState.standby;
            return true;
        }
        private async Task<bool> State_start()
        {
            var tag = Tag2.GetTagX(btnOpenClose);

            // Any port that is already open is closed before reopening.
            if (com?.openState == ComV3.E_OpenState.Open) com.Close();
            ComConnectV3 comCon = (ComConnectV3)cmbComPorts_off.SelectedItem;
            // A null selection skips the baud-rate copy but is still passed to com.Open. Any
            // exception or nonzero return sends the machine to stop.
            if (comCon != null) comCon.BPS = cmbGetBPS(cmbBPS_off);
            try
            {
                if (com.Open(comCon) != 0) App.state = App.E_appState.stop;
                else App.state = App.E_appState.run;
            }
            catch (Exception)
            {
                App.state = App.E_appState.stop;
            }
            return App.state == App.E_appState.run;
        }
        private async Task<bool> State_run()
        {
            // If the button is no longer on, the state becomes stop, but this pass still finishes
            // its read. Because it returns true, AppLoop keeps the stop state.
            if (!btnOpenClose.Xt_IsON()) App.state = App.E_appState.stop;
            await Task.Delay(20);
            // When nothing is queued, an extra 100 ms wait is added, so an idle poll takes about
            // 120 ms.
            int nBytes = com.BytesinQ(1);
            if (nBytes == 0)
            {
                await Task.Delay(100);
                return true;
            }

            await Task.Delay(10);
            (byte[] bA, bool rtnOK) rt = com.Read(nBytes, 0);
            string s = Encoding.ASCII.GetString(rt.bA);

            // A TextBox needs CRLF to break a line. For example, "OK\n" (bytes 79 75 10) shows as
            // one line "OK" and as "79 75 10 " in the decimal pane.
            s = s.Replace("\n", "\r\n");
            txtTerminal.AppendText(s);
            sb1.Clear();
            foreach (byte b in rt.bA) sb1.Append(b.ToString() + " ");
            txtTermHex.AppendText(sb1.ToString());

            return true;
        }

        private async void btnComScan_Click(object sender, EventArgs e)
        {
            await FindComsAsync();
        }
        private void SendTextConfig()
        {
            List<Control> l1 = clsUtil2.FindControls(this, "txtTX");
            foreach (Control c in l1)
            {
                c.KeyDown -= SendTextKey;  // ensure only one connection
                c.KeyDown += SendTextKey;
                c.DoubleClick -= SendText;
                c.DoubleClick += SendText;
            }
        }
        private void SendTextKey(object sender, KeyEventArgs e)
        {
            // Only Return triggers a send; other keys edit the box normally.
            if (e.KeyCode != Keys.Return) return;
            e.SuppressKeyPress = true;  // suppress ding sound on key press
            SendText(sender, e);
        }
        private async void SendText(object sender, EventArgs e)
        {
            TextBox tx = (TextBox)sender;
            string s = tx.Text;
            if (com?.openState != ComV3.E_OpenState.Open)
            {
                MessageBox.Show("Com port closed\r\n" + s);
                return;
            }
            // Pacing applies only to a box whose name ends in "_pace" and only while chkPace is
            // checked. Two characters are written per 1 ms delay, so "ABCDE" goes out as A,B,
            // wait, C,D, wait, E, and the loop stops with no trailing wait.
            if (tx.Name.EndsWith("_pace") && chkPace.Checked)
            {
                int cnt = 0;
                while (cnt < s.Length)
                {
                    com.Write(s.Substring(cnt++, 1));
                    if (cnt >= s.Length) break;
                    com.Write(s.Substring(cnt++, 1));
                    if (cnt >= s.Length) break;
                    await Task.Delay(1);
                }
            }
            else
                com.Write(s);
            // The line feed follows both the paced and the unpaced path.
            if (chkAddLF.Checked) com.Write("\n");
        }
        private void btnClear_Click(object sender, EventArgs e)
        {
            txtTerminal.Clear();
            txtTermHex.Clear();
        }
        /// <summary>
        /// While the port is open, keystrokes go to the port instead of the box. Text appears only
        /// when the device echoes it back through State_run, and Enter is sent as '\n'. While the
        /// port is closed, typing edits the box normally.
        /// </summary>
        private void txtTerminal_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (com?.openState != ComV3.E_OpenState.Open) return;
            e.Handled = true;
            if (e.KeyChar == '\r')
            {
                e.KeyChar = '\n';
            }
            com.Write(e.KeyChar.ToString());
        }
        private void txtTerminal_KeyDown(object sender, KeyEventArgs e)
        {
            e.Handled = true;
        }
        private void btnSendBin0_Click(object sender, EventArgs e)
        {
            if (com?.openState != ComV3.E_OpenState.Open) return;
            byte[] bA = new byte[1];
            // TryParse accepts decimal 0–255 only. Values such as "256" or "0x10" make the handler
            // return without sending anything.
            if (!byte.TryParse(txtBin0.Text, out bA[0])) return;
            com.Write(bA);
        }
        private void btnSendBin1_Click(object sender, EventArgs e)
        {
            if (com?.openState != ComV3.E_OpenState.Open) return;
            byte[] bA = new byte[1];
            if (!byte.TryParse(txtBin1.Text, out bA[0])) return;
            com.Write(bA);
        }
        private void btnSendByteX4_Click(object sender, EventArgs e)
        {
            if (com?.openState != ComV3.E_OpenState.Open) return;
            byte[] bA = new byte[4];
            // If any of the four fields fails to parse, nothing is sent.
            if (!byte.TryParse(txtBinx0.Text, out bA[0])) return;
            if (!byte.TryParse(txtBinx1.Text, out bA[1])) return;
            if (!byte.TryParse(txtBinx2.Text, out bA[2])) return;
            if (!byte.TryParse(txtBinx3.Text, out bA[3])) return;
            com.Write(bA);
        }
        /// <summary>
        /// The 256-byte block 0..255 is written on the thread pool over and over. Each write is
        /// awaited before the next one starts, until the button is no longer on.
        /// </summary>
        private async void BinTestTX(Button btn)
        {
            if (!btn.Xt_IsCall()) return; // if starting or already running
            btn.Xt_ON();
            Byte[] bA = new byte[256];
            for (int cnt = 0; cnt < 256; cnt++) bA[cnt] = (byte)cnt;
            while (btn.Xt_IsON())
            {
                await Task.Run(() => { com.Write(bA); });
            }
            btn.Xt_Off();
        }
        /// <summary>
        /// The receive check waits for a full 256 bytes in the queue, then expects each byte to be
        /// the previous byte plus 1, wrapping at 256. cnt starts at 255, so the first byte expected
        /// is 0. After a mismatch, such as 3 followed by 5, the received byte is logged and the
        /// error count in the button text goes up. The check then continues from 5, so 6 is
        /// expected next.
        /// </summary>
        private async void BinTestRX(Button btn)
        {
            if (!btn.Xt_IsCall()) return; // if starting or already running
            btn.Xt_ON();
            Byte[] bA = new byte[256];
            Byte cnt = 255;
            int Ecnt = 0;
            com.ClearRx(0);
            int loopCnt = 0;
            while (btn.Xt_IsON())
            {
                if (com.BytesinQ(2) < 256)
                {
                    await Task.Delay(10);
                    continue;
                }
                else
                    await Task.Run(() => { com.ReadBytes(ref bA, 2); });
                for (int i = 0; i < 256; i++)
                {
                    if (bA[i] != ((byte)(cnt + 1)))
                    {
                        txtTermHex.AppendText(bA[i].ToString() + " ");
                        btnBinTestRX_run.Text = "Press to End Test:" + (++Ecnt).ToString();
                    }
                    cnt = bA[i];
                }
                // loopCnt counts 256-byte blocks, so a line is written every 25,600 bytes.
                if ((++loopCnt % 100) == 0)
                {
                    txtTerminal.AppendText("char total:" + loopCnt.ToString() + "\r\n");
                }
            }
            btn.Xt_Off();
        }
        private void btnSaveTermCLI_Click(object sender, EventArgs e)
        {
            // Each box's text is followed by CRLF, in FindControls order. Opening a file maps its
            // lines back by the same positions.
            List<Control> l1 = clsUtil2.FindControls(this, "txtTX");
            string s = "";
            for (int i = 0; i < l1.Count; i++)
                s += l1[i].Text + "\r\n";
            clsUtil2.FileDialogWrite(s);
        }
        private void btnOpenTermCLI_Click(object sender, EventArgs e)
        {
            List<Control> l1 = clsUtil2.FindControls(this, "txtTX");
            if (!clsUtil2.FileDialogRead(clsUtil2.E_FileFilter.INI,
                out string s)) return;
            // Splitting on '\n' leaves a trailing '\r', which Trim removes. Blank lines leave
            // their box unchanged. Lines past the number of boxes are ignored, and boxes past the
            // end of the file keep their text.
            string[] sa = s.TrimEnd(new char[] { '\r', '\n' }).Split('\n');
            int maxl = sa.Count();
            if (maxl > l1.Count) maxl = l1.Count;
            for (int i = 0; i < maxl; i++)
            {
                if (sa[i].Trim().Length > 0)
                    l1[i].Text = sa[i].Trim();
            }
        }
        /// <summary>
        /// Works like BinTestRX, but it starts only when Xt_IsOff is true, and it calls ReadBytes
        /// without first waiting for 256 bytes to be queued.
        /// </summary>
        private async void btnBinTestRX_Click(object sender, EventArgs e)
        {
            if (!btnBinTestRX_run.Xt_IsOff()) return; // if starting or already running
            btnBinTestRX_run.Xt_ON();
            Byte[] bA = new byte[256];
            Byte cnt = 255;
            int Ecnt = 0;
            com.ClearRx(0);
            int loopCnt = 0;
            while (btnBinTestRX_run.Xt_IsON())
            {
                await Task.Run(() => { com.ReadBytes(ref bA, 2); });
                for (int i = 0; i < 256; i++)
                {
                    if (bA[i] != ((byte)(cnt + 1)))
                    {
                        txtTermHex.AppendText(bA[i].ToString() + " ");
                        btnBinTestRX_run.Text = "Press to End Test:" + (++Ecnt).ToString();
                    }
                    cnt = bA[i];
                }
                if ((++loopCnt % 100) == 0)
                {
                    txtTerminal.AppendText("char total:" + loopCnt.ToString() + "\r\n");
                }
            }
            btnBinTestRX_run.Xt_Off();
        }
        private void btnClearTX_Click(object sender, EventArgs e)
        {
            List<Control> l1 = clsUtil2.FindControls(this, "txtTX");
            // The foreach casts each found control to TextBox.
            foreach (TextBox tb in l1) tb.Text = "";
        }
    }

}
