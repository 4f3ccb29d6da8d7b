/*
 * Drives one measuring device through a line-based command interface on Com, where each reply line
 * is split into tokens and its first token echoes the command name. writeCLI carries almost every
 * exchange and the other async methods build on it. GetConfig loads Rd and Ro and copies Rd into
 * Wr; SetConfig sends only the Wr fields that differ from Rd and then reads the settings back.
 * GetCals fills CalTables, and SetCal writes CalNew when sendNewCal is set. GetTarget reads one
 * sample, and GetDistance turns its signal into distances through the calibration table selected
 * by Rd.calTable. DMSsynchronize runs these steps in the order they depend on: config first, then
 * calibrations, settings and finally the reading.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using System.Data;
using System.Threading.Tasks;

namespace SelleLin
{
    public class clsDMSv3
    {
        /// <summary>
        /// When set, writeCLI shows a message box if a retry gets no data back; otherwise that
        /// failure is silent.
        /// </summary>
        public static bool debugMessage = false;
        //index 0 to 23 for slots 1 - 24
        //member vars CalTables and CalTables2 are used as arrays
        public CalTable[] CalTables = null;
        public CalTable[] CalTables2 = null;

        /// <summary>
        /// Wr holds the settings to be written. SetConfig compares it with Rd field by field and
        /// sends only the differences, and GetConfig resets it to a copy of Rd.
        /// </summary>
        public DMSrw Wr = null;
        /// <summary>
        /// Rd holds the settings as last read by GetConfig. Its calTable (1-based slot, 0 for
        /// none), Dpeak, gain, Tformat and UOM drive GetDistance, GetTarget and GetCals.
        /// </summary>
        public DMSrw Rd = null;
        /// <summary>
        /// Ro holds read-only device facts filled by GetConfig. calTableMax sizes CalTables, snrMax
        /// scales snr100, and RCDcode picks the distance algorithm.
        /// </summary>
        public DMSro Ro = null;
        /// <summary>
        /// Most recent reading. GetTarget and GetTargetRCDX build a new Target from a copy of this
        /// one and swap the reference only after parsing, so readers never see a half-parsed
        /// reading.
        /// </summary>
        public Target target = null;
        public Target[] targetA;

        /// <summary>
        /// Holds the result of the last DMSsynchronize call, which assigns it on every return path.
        /// </summary>
        public bool DMSsyncStatus = false;

        public ComV3 Com { get; set; }
        public ComConnectV3 ComDev { get; set; }

        public int Status { get; set; } = 0;
        public String StatusMain { get; set; } = "";
        public String StatusSub { get; set; } = "";

        /// <summary>
        /// Set at the start of each major operation (getConfig, setConfig, getCal, setCal,
        /// getTarget, streamStop). It records the step in progress and does not gate any call.
        /// </summary>
        public E_DMSstate DMSstate { get; set; } = E_DMSstate.off;
        /// <summary>
        /// Table queued for writing. SetCal sends it only when sendNewCal is true, and it must pass
        /// ValidData against Ro.calTableMax.
        /// </summary>
        public CalTable CalNew = null;
        public CalConfirmPt[] CalConfirm = null;

        /// <summary>
        /// While true, GetTarget sends nothing and parses the next line the device pushes.
        /// StreamRead(true) sets it and streamExit clears it.
        /// </summary>
        public bool StreamMode = false;
        /// <summary>
        /// Tare offsets. GetDistance subtracts them from near and far to produce nearTare and
        /// farTare.
        /// </summary>
        public clsUOMv3.DistUOM nearTarePos;
        public clsUOMv3.DistUOM farTarePos;

        /// <summary>
        /// Cleared by SetCal and by DMSsynchronize(ForceCalLoad), and set again by a successful
        /// GetCals, so the next synchronize reloads all tables after a write.
        /// </summary>
        public bool calsInitialized = false;
        /// <summary>
        /// Selects the module path in GetTarget (which then uses GetTargetRCDX), GetCals (which
        /// asks the module first and expects an extra end line) and SetCal (which uses a module
        /// link and a single points line).
        /// </summary>
        public bool sendNewCalmod = false;
        /// <summary>
        /// One-shot request flag. SetCal clears it before sending, so a failed write is not
        /// repeated by the next synchronize.
        /// </summary>
        public bool sendNewCal = false;
        public bool configInitialized = false;
        private clsUtil2 util2 = new clsUtil2();

        /// <summary>
        /// CalTables starts with 25 slots; GetCals later replaces it with an array sized to
        /// Ro.calTableMax. Both init flags start false, so the first DMSsynchronize reads config
        /// and calibrations.
        /// </summary>
        public clsDMSv3()
        {
            Com = new ComV3();
            ComDev = new ComConnectV3();
            CalTables = new CalTable[25];
            Wr = new DMSrw();
            Rd = new DMSrw();
            Ro = new DMSro();
            target = new Target();
            calsInitialized = false;
            configInitialized = false;
            DMSsyncStatus = false;
        }

        /// <summary>
        /// Checks the trailing "cs &lt;hex&gt;" checksum on a reply line. Example: "T cs 174" has
        /// its last space at index 4 with "cs" just before it. The sum is 0x0A + 84 + 32 + 99 + 115
        /// + 32 = 372, and the hex digits "174" parse to 372, so the check passes.
        /// </summary>
        public bool ChkSumTest(string strCLI)
        {
            byte[] bA = clsUtil2.enc.GetBytes(strCLI);
            // Scans backward for the last space, stopping at index 2. If no space exists past
            // index 2, i ends at 2 and the next checks reject the line; at least two characters
            // must follow the space.
            int i = bA.Length; while (--i > 2) if (bA[i] == 32) break;

            if (bA.Length - i < 3) return false;
            if (i < 3) return false;
            if (bA[i - 2] != 'c' || bA[i - 1] != 's') return false;

            // The sum covers every byte up to and including the space and wraps at 16 bits, so
            // only hex values from 0 to 0xFFFF can match.
            ushort eChkExp = 0x0A;
            for (int j = 0; j <= i; j++) eChkExp += bA[j];

            // Each byte after the space is turned into a digit by clsUtil2.hexByteToInt and
            // accumulated in base 16: the running total is multiplied by 16 before each further
            // digit, so "174" gives 1, 23, then 372.
            int eChk = 0; int k = i + 1;
            while (true)
            {
                eChk += clsUtil2.hexByteToInt(bA[k++]);
                if (k == bA.Length) break;
                eChk *= 0x10;
            }

            return eChkExp == eChk;

        }
        /// <summary>
        /// Same checksum test on raw bytes. writeCLI uses this overload on the bytes it has just
        /// read.
        /// </summary>
        public bool ChkSumTest(byte[] bA)
        {

            int i = bA.Length; while (--i > 2) if (bA[i] == 32) break;
            if (bA.Length - i < 3) return false;
            if (i < 3) return false;

            if (bA[i - 2] != 'c' || bA[i - 1] != 's')
            {
                return false;
            }

            ushort eChkExp = 0x0A;
            for (int j = 0; j <= i; j++) eChkExp += bA[j];

            int eChk = 0; int k = i + 1;
            while (true)
            {
                eChk += clsUtil2.hexByteToInt(bA[k++]);
                if (k == bA.Length) break;
                eChk *= 0x10;
            }
            return eChkExp == eChk;
        }

        /// <summary>
        /// Sends the setGain command with vTarget at four decimals, then reads progress lines
        /// without sending until one contains the key "end". Each progress line updates txt. The
        /// loop has no count limit: it ends only on "end" or when a read fails the writeCLI checks.
        /// </summary>
        public async Task<bool> SetGainAsync(double vTarget = 5, Control txt = null)
        {
            var cli = await writeCLI("/setGain vTarget " + vTarget.ToString("F4"));
            if (cli.Err) return clsUtil2.bRtn("setGain failed(1)", false);
            string txtDef = "";
            bool endFound;
            while (true)
            {
                // multiLine suppresses sending, so this only reads the next line and still
                // requires its first token to be "setGain".
                cli = await writeCLI("setGain", multiLine: true);
                if (cli.Err) return clsUtil2.bRtn("setGain error(2)", false);

                Dictionary<string, string> kv = clsUtil2.KeyValConvert(cli.strCliA, "*");
                if (kv.TryGetValue("end", out string val))
                { endFound = true; break; }

                if (txt != null)
                {
                    // The GetType comparison matches exact types only, so a control derived from
                    // TextBox or Button is not updated.
                    if (txt.GetType() == typeof(TextBox))
                    {
                        TextBox x = (TextBox)txt;
                        string s2; kv.TryGetValue("gain", out s2); x.AppendText("\r\ngain " + s2);
                        kv.TryGetValue("bitPos", out s2); x.AppendText(" bitPos " + s2);
                        kv.TryGetValue("sigGain", out s2); x.AppendText(" sigGain " + s2);
                    }
                    if (txt.GetType() == typeof(Button))
                    {
                        Button x = (Button)txt;
                        // Captures the button's original caption on the first progress line, so
                        // each update replaces only the "Adjust" suffix instead of stacking
                        // suffixes.
                        if (txtDef == "") txtDef = x.Text;
                        kv.TryGetValue("bitPos", out string s2); x.Text = txtDef + "\r\nAdjust " + s2;
                    }
                }

            }
            if (!endFound) MessageBox.Show("setGain error (3)");
            return endFound;
        }
        /// <summary>
        /// Same progress loop as SetGainAsync for the setRCgain command, showing bitPos and RCgain.
        /// It returns true once a line with key "end" arrives.
        /// </summary>
        public async Task<bool> SetRCgainAsync(double vTarget = 5, Control txt = null)
        {
            var cli = await writeCLI("/setRCgain vTarget " + vTarget.ToString("F4"));
            if (cli.Err) return clsUtil2.bRtn("setRCgain failed(1)", false);
            string txtDef = "";
            while (true)
            {
                cli = await writeCLI("setRCgain", multiLine: true);
                if (cli.Err) return clsUtil2.bRtn("setRCgain error(2)", false);
                Dictionary<string, string> kv = clsUtil2.KeyValConvert(cli.strCliA, "*");

                if (kv.TryGetValue("end", out string val)) break;

                if (txt != null)
                {
                    if (txt.GetType() == typeof(TextBox))
                    {
                        TextBox x = (TextBox)txt;
                        kv.TryGetValue("bitPos", out string s2); x.AppendText("\r\nbitPos " + s2);
                        kv.TryGetValue("RCgain", out s2); x.AppendText("RCgain " + s2);
                    }
                    if (txt.GetType() == typeof(Button))
                    {
                        Button x = (Button)txt;
                        if (txtDef == "") txtDef = x.Text;
                        kv.TryGetValue("bitPos", out string s2); x.Text = txtDef + "\r\nAdjust " + s2;
                    }

                }
            }
            return true;
        }
        /// <summary>
        /// Same progress loop for setSigOffset; vTarget defaults to 0.1 and is sent with four
        /// decimals.
        /// </summary>
        public async Task<bool> SetSigOffsetAsync(double vTarget = 0.1, Control txt = null)
        {
            var cli = await writeCLI("/setSigOffset vTarget " + vTarget.ToString("F4"));
            if (cli.Err) return clsUtil2.bRtn("setSigOffset failed(1)", false);
            string txtDef = "";
            while (true)
            {
                cli = await writeCLI("setSigOffset", multiLine: true);
                if (cli.Err) return clsUtil2.bRtn("setSigOffset error(2)", false);
                Dictionary<string, string> kv = clsUtil2.KeyValConvert(cli.strCliA, "*");
                if (kv.TryGetValue("end", out string val))
                { break; }

                if (txt != null)
                {
                    if (txt.GetType() == typeof(TextBox))
                    {
                        TextBox x = (TextBox)txt;
                        kv.TryGetValue("bitPos", out string s2); x.AppendText("\r\nbitPos " + s2);
                        kv.TryGetValue("sigOffset", out s2); x.AppendText("sigOffset " + s2);
                    }
                    if (txt.GetType() == typeof(Button))
                    {
                        Button x = (Button)txt;
                        if (txtDef == "") txtDef = x.Text;
                        kv.TryGetValue("bitPos", out string s2); x.Text = txtDef + "\r\nAdjust " + s2;
                    }

                }
            }
            return true;

        }
        /// <summary>
        /// Runs writeCLI on a thread-pool task and hands back the result captured by the lambda.
        /// </summary>
        public async Task<writeCLIrtn> writeCLI_async_x(string cmd, bool multiLine = false)
        {
            writeCLIrtn rtn = null;
            await Task.Run(async () =>
            {
                rtn = await writeCLI(cmd, multiLine);
            });
            return rtn;
        }
        /// <summary>
        /// Sends cmd and reads one reply line, up to two attempts. A reply counts only if its first
        /// token equals the command name; on a mismatch it waits one second, clears input and sends
        /// again. An empty cmd skips sending and returns the first line read, and multiLine reads
        /// without sending. After two mismatches it returns Err with the last tokens.
        /// </summary>
        public async Task<writeCLIrtn> writeCLI(string cmd, bool multiLine = false, bool CLIerrorDisplay = false)
        {
            string cmdRtn = cmd;
            int attempts = 2;
            writeCLIrtn rtn = new writeCLIrtn(false);
            // Derives the expected reply name. Example: "/setConfig bps 115200" becomes
            // "setConfig" by keeping the first word and dropping the leading slash.
            if (cmdRtn.Contains(" ")) cmdRtn = cmdRtn.Split(' ')[0];
            if (cmdRtn.StartsWith("/")) cmdRtn = cmdRtn.Substring(1);
            for (int i = 0; i < attempts; i++)
            {
                //send, not if multiLine
                if (cmd != "" && !multiLine)
                {
                    Com.WriteLn(cmd); //send the cmd
                    Debug.WriteLine("cmd sent:" + cmd);
                }

                byte[] bA = await Com.ReadLnBA();

                //check for character echo response
                string strCli = clsUtil2.enc.GetString(bA);
                rtn.strCliA = clsUtil2.SplitLine(strCli);
                if (rtn.strCliA.Length != 0)
                {
                    // A first token starting with "/" is the device echoing the command back, so
                    // the real reply is the following line.
                    if (rtn.strCliA[0].StartsWith("/")) //try getting the response again
                    {
                        bA = await Com.ReadLnBA();
                        strCli = clsUtil2.enc.GetString(bA);
                        rtn.strCliA = clsUtil2.SplitLine(strCli);
                    }
                }

                //checksum test
                if (i > 0)
                {
                    // Empty data and checksum are checked only on the second attempt. A first
                    // reply is accepted on its token match alone, and a failed retry returns a
                    // fresh Err result with no tokens.
                    if (bA == null || bA.Length == 0)
                    {
                        if (debugMessage) MessageBox.Show("no data returned:" + cmd + ":multiline:" + multiLine.ToString());
                        return new writeCLIrtn(true);
                    }
                    if (!ChkSumTest(bA))
                    {
                        if (CLIerrorDisplay) MessageBox.Show("CLI checksum error");
                        return new writeCLIrtn(true);
                    }
                }
                //check for null passthru or correct return
                if (cmd == "") return rtn; //used when other functions are hijacking the command
                
                // The empty-command passthrough above returns before this comparison, so GetTarget
                // in stream mode and the SetCal point prompts accept any line.
                if ((rtn.strCliA[0] == cmdRtn)) return rtn;
                // A query "/idn?" is answered with first token "idn", so this pairing is accepted
                // explicitly.
                if (rtn.strCliA[0] == "idn" && cmdRtn == "idn?") return rtn;
                Debug.WriteLine("writeCLI second attemp: cmd:" + cmd + " rtn:" + rtn.strCliA[0]);


                //try again
                await Task.Delay(1000);
                // Drops anything still buffered so the resend's reply is not confused with
                // leftovers from the failed exchange.
                Com.ClearRx();
            }

            rtn.Err = true;
            return rtn;
        }

        /// <summary>
        /// Returns 0 when newBPS is outside 19200 to 1000000 or already in use. It returns -1 when
        /// the command fails, -2 when the reply lacks a "bps" token, -3 when the echoed value is
        /// not an integer, and otherwise the echoed rate.
        /// </summary>
        public async Task<int> BPSchange(int newBPS)
        {

            if (newBPS < 19200 || newBPS > 1000000) return 0;
            if (newBPS == Com.Connect.BPS) return 0;

            var cli = await writeCLI("/setConfig bps " + newBPS.ToString());
            if (cli.Err)
            {
                return -1;
            }
            if (cli.strCliA.Length < 3) return -2;
            if (cli.strCliA[1] != "bps") return -2;
            if (!int.TryParse(cli.strCliA[2], out int newBPSint)) return -3;

            // Gives the device time to answer at the old rate, discards residue, then reopens Com
            // at the requested rate rather than the echoed one.
            await Task.Delay(100);
            Com.ClearRx();

            Com.Open(newBPS);
            return newBPSint;
        }
        /// <summary>
        /// Sends an idn query wrapped in newlines and expects "idn" back, trying twice.
        /// </summary>
        public async Task<bool> ping()
        {

            var cli = await Com.SendExpect("\n/idn\n", "idn");
            if (cli.OK) return true;
            var cli2 = await Com.SendExpect("\n/idn\n", "idn");
            if (cli2.OK) return true;
            return false;
        }
        /// <summary>
        /// Writes a bare "M", then tries an idn query. On failure it writes "M" again and tries
        /// "/stop". Each writeCLI call may itself send twice.
        /// </summary>
        public async Task<bool> reset_async_x()
        {
            Com.ClearRx();
            Com.Write("M");


            var cli = await writeCLI("/idn?");
            if (!cli.Err) return true;
            Debug.WriteLine("DMS reset /idn? failed -retry");

            //try once more
            Com.Write("M");

            cli = await writeCLI("/stop");
            if (!cli.Err) return true;

            return false;
        }
        /// <summary>
        /// Same as reset_async_x but with two more fallbacks: a second "/stop" and, after clearing
        /// input, a final idn query. It returns true at the first command that succeeds.
        /// </summary>
        public async Task<bool> reset()
        {
            Com.ClearRx();
            Com.Write("M");


            var cli = await writeCLI("/idn?");
            if (!cli.Err) return true;
            Debug.WriteLine("DMS reset /idn? failed -retry");

            //try once more
            Com.Write("M");

            cli = await writeCLI("/stop");
            if (!cli.Err) return true;

            cli = await writeCLI("/stop");  //send a second stop
            if (!cli.Err) return true;

            Com.ClearRx();
            cli = await writeCLI("/idn?");
            if (!cli.Err) return true;

            Debug.WriteLine("DMS reset /idn? failed");


            return false;
        }
        public void Reboot()
        {
            Reboot(Ro.HWcode, Com);

        }
        /// <summary>
        /// For the listed hardware codes, sends a newline, waits 100 ms and then sends "/reboot";
        /// any other code sends nothing. Being async void, callers cannot await it or catch its
        /// exceptions, and for the listed codes ClearRx runs only after the delay.
        /// </summary>
        public static async void Reboot(DMSro.E_HWcode dms, ComV3 com)
        {
            switch (dms)
            {
                case DMSro.E_HWcode.DMSv2:
                case DMSro.E_HWcode.sigProc:
                case DMSro.E_HWcode.oMod:
                case DMSro.E_HWcode.D_Dx:
                case DMSro.E_HWcode.unknown:
                    com.Write("\n");
                    await Task.Delay(100);
                    com.WriteLn("/reboot");
                    break;
            }
            com.ClearRx();
        }
        /// <summary>
        /// Stops streaming. StreamMode is cleared first so GetTarget goes back to polling. A raw
        /// "/stop" plus a 250 ms wait and ClearRx flush streamed lines. Then "/stop" is sent
        /// through writeCLI up to twice, because a reply can only be matched once the stream has
        /// stopped.
        /// </summary>
        public async Task<bool> streamExit()
        {
            Debug.WriteLine("clsDMS stream exit");
            DMSstate = E_DMSstate.streamStop; StreamMode = false;
            Com.WriteLn("/stop");
            await Task.Delay(250);
            Com.ClearRx();


            var cli = await writeCLI("/stop");

            if (!cli.Err) return true;

            //try again
            Debug.WriteLine("stream stop attempt 2");

            cli = await writeCLI("/stop");
            if (!cli.Err) return true;

            
            Debug.WriteLine("DMS stream /stop failed");
            return false;
        }



        /// <summary>
        /// Picks the active table from Rd.calTable, a 1-based slot number. A slot of 0, one beyond
        /// the array or an empty entry returns false without touching the target, so any distances
        /// the device reported remain.
        /// </summary>
        public bool GetDistance(Target t)
        {
            if (Rd.calTable == 0 || Rd.calTable > CalTables.Length) return false;
            if (CalTables[Rd.calTable - 1] == null) return false;
            return GetDistance(ref t, CalTables[Rd.calTable - 1]);
        }



        /// <summary>
        /// Converts t.signal to distances by linear interpolation between neighbouring calibration
        /// points. RC units use the raw signal; others use signal / Rd.Dpeak and can give both a
        /// near and a far distance. All distance fields and snrp are zeroed first, so a false
        /// return leaves zeros.
        /// </summary>
        public bool GetDistance(ref Target t, CalTable cal)
        {
            CalPnt[] cp2 = cal.Pnts;

            t.near.Set(); //0.0;
            t.nearTare.Set(); //0.0;
            t.far.Set(); //0.0;
            t.farTare.Set(); //0.0;
            t.snrp = 0;
            // Rejects NaN, which a fresh Target carries until a reading arrives, and any
            // non-positive signal.
            if (double.IsNaN(t.signal) || t.signal <= 0) return false;  //shorts for sure!
            // RC path: needs at least three points. Signal must lie between the table's smallest
            // signal and 1% above the last point's signal. Up to that 1% margin the last segment
            // is extrapolated.
            if (Ro.RCDcode == DMSro.E_RCDcode.RC)
            {
                if (cp2 == null || cp2.Length < 3) return false;
                double t_Signal = t.signal;
                if (t_Signal < cp2.Min(pnt => pnt.signal)) return false;
                if (t_Signal > cp2.Last().signal * 1.01) return false;
                // Walks down from the second-to-last point to the first point at or below the
                // signal. Example: signals 1, 2, 3 at distances 10, 20, 30 and signal 2.5 give i =
                // 1 and near = 20 + 0.5 × 10 / 1 = 25.
                int i = cp2.Length - 2;
                for (; i >= 0; i--)
                    if (cp2[i].signal <= t_Signal) break;

                t.near.UOM = clsUOMv3.E_UOM.micron;
                t.near.scalar = (cp2[i].Distance.ToDbl() + ((t_Signal - cp2[i].signal) * (cp2[i + 1].Distance - cp2[i].Distance).ToDbl() / (cp2[i + 1].signal - cp2[i].signal)));
                
                double calSnr = cp2[i].snr + (t_Signal - cp2[i].signal) * (cp2[i + 1].snr - cp2[i].snr) / (cp2[i + 1].signal - cp2[i].signal);

                // snrp is the measured snr as a percentage of the interpolated calibration snr,
                // rescaled by table gain over current Rd.gain. Example: snr 50 against calSnr 100
                // with equal gains gives 50.
                double calSnrP = ((double)t.snr * 100) / calSnr;
                t.snrp = calSnrP * cal.Gain/Rd.gain;

                t.far.Set(); //0.0;
            }

            else
            {
                // D path works on the signal as a fraction of Rd.Dpeak; snrp is set to that
                // percentage before the table checks, so it survives a false return.
                double ratio = t.signal / Rd.Dpeak;
                t.snrp = ratio * 100; //also used for status


                if (cp2 == null || cp2.Length < 4) return false;
                if (ratio > cp2.Max(pnt => pnt.signal)) return false;
                // Far distance exists only when the ratio exceeds 99% of the last point's signal.
                // Example: signals 0.2, 0.6, 1.0, 0.7 at 0, 10, 20, 30 and ratio 0.8: the search
                // stops at i = 2, giving far = 20 + (−0.2) × 10 / (−0.3) ≈ 26.67. It is tagged
                // micron because that segment falls.
                if (ratio > cp2.Last().signal * 0.99)
                {
                    int i = cp2.Length - 2;
                    for (; i >= 1; i--) if (cp2[i].signal >= ratio) break;
                    if (cp2[i].signal > cp2[i + 1].signal) t.far.UOM = clsUOMv3.E_UOM.micron;
                    t.far.scalar = (cp2[i].Distance.ToDbl() + ((ratio - cp2[i].signal) * (cp2[i + 1].Distance - cp2[i].Distance).ToDbl() / (cp2[i + 1].signal - cp2[i].signal)));
                }

                // near is a different animal with only one scalar setting - assumes near is set by the far case
                if (ratio >= cp2.First().signal)
                {
                    // Near uses the first point whose signal reaches the ratio, stepping back one
                    // to start the segment. With the same table and ratio 0.8, i becomes 1 and
                    // near = 10 + 0.2 × 10 / 0.4 = 15, tagged micron because that segment rises.
                    int i = 0;
                    for (; i <= cp2.Length - 2; i++) if (cp2[i].signal >= ratio) break;
                    if (i > 0) i--;
                    if (cp2[i].signal < cp2[i + 1].signal) t.near.UOM = clsUOMv3.E_UOM.micron;
                    t.near.scalar = (cp2[i].Distance.ToDbl() + ((ratio - cp2[i].signal) * (cp2[i + 1].Distance - cp2[i].Distance).ToDbl() / (cp2[i + 1].signal - cp2[i].signal)));

                }

            }
            
            //check for off scale
            if (t.near < 0.0 || t.near > 999999 || double.IsNaN(t.near.scalar)) t.near.scalar = 0.0;
            // Out-of-range or NaN results are forced to zero before the tare offsets are applied.
            if (t.far < 0.0 || t.far > 999999 || double.IsNaN(t.far.scalar)) t.far.scalar = 0.0;

            // Tare values are the distances minus nearTarePos and farTarePos, computed even when
            // the distance was zeroed above.
            t.nearTare = t.near - nearTarePos; //near arbitrary
            t.farTare = t.far - farTarePos; //far

            return true;
        }

        /// <summary>
        /// Module-mode reading: sends "/T" and picks out, by key, the output, adjust and range
        /// voltages. Unparsable values become NaN, other keys are skipped and distances are not
        /// computed.
        /// </summary>
        public async Task<bool> GetTargetRCDX()
        {

            Debug.WriteLine("GetTargetRCDX enter");
            Target t = new Target(target);
            var cli = await writeCLI("/T");
            if (cli.Err)
            {
                return clsUtil2.bRtn("getTargetRCDX error", false);
            }
            // Tokens after the command name come in key/value pairs: the switch consumes the key
            // and the trailing increment skips its value.
            int i = 1;
            while (i < cli.strCliA.Length)
            {
                switch (cli.strCliA[i++])
                {
                    case "out":
                        if (!double.TryParse(cli.strCliA[i], out t.outV)) { t.outV = double.NaN; }
                        break;
                    case "adjV":
                        if (!double.TryParse(cli.strCliA[i], out t.adjV)) { t.adjV = double.NaN; }
                        break;
                    case "ranV":
                        if (!double.TryParse(cli.strCliA[i], out t.ranV)) t.ranV = double.NaN;
                        break;

                }
                i++;
            }
            this.target = t;
            Debug.WriteLine("GetTargetRCDX exit");

            return true;
        }

        /// <summary>
        /// Reads one sample into a copy of target and publishes it only after parsing and distance
        /// conversion. It stamps the current target's time first, so a failed read still shows when
        /// it was attempted. In module mode it delegates to GetTargetRCDX.
        /// </summary>
        public async Task<bool> GetTarget()
        {

            DMSstate = E_DMSstate.getTarget;
            target.timeStamp = DateTime.Now;
            if (sendNewCalmod) return await GetTargetRCDX();
            Target t = new Target(target);

            writeCLIrtn cli;
            // In stream mode the device pushes lines on its own, so the empty command only reads;
            // otherwise "/T" requests one sample.
            if (StreamMode)
            {
                cli = await writeCLI("");
                if (cli.Err) return false;
            }
            else
            {
                cli = await writeCLI("/T");
                if (cli.Err) return false;
            }

            uint tempNum = 0; uint tempDen = 0;

            // Bit 0 of Tformat selects key/value replies. Unknown keys are skipped and a value
            // that does not parse becomes 0.
            if ((Rd.Tformat & 0x01) != 0)
            {
                //T format packet
                int i = 1;
                while (i < cli.strCliA.Length)
                {
                    switch (cli.strCliA[i++])
                    {
                        case "signal":
                            if (!double.TryParse(cli.strCliA[i], out t.signal)) t.signal = 0;
                            break;
                        case "snr":
                            if (!uint.TryParse(cli.strCliA[i], out t.snr)) t.snr = 0;
                            break;
                        case "temp":
                            if (!float.TryParse(cli.strCliA[i], out t.tempBrd)) t.tempBrd = 0;
                            break;
                        case "distN":
                            if (!double.TryParse(cli.strCliA[i], out t.near.scalar)) t.near.scalar = 0;
                            break;
                        case "distF":
                            if (!double.TryParse(cli.strCliA[i], out t.far.scalar)) t.far.scalar = 0;
                            break;
                        case "snrp":
                            if (!double.TryParse(cli.strCliA[i], out t.snrp)) t.snrp = 0;
                            break;
                        case "num":
                            if (!uint.TryParse(cli.strCliA[i], out tempNum)) tempNum = 0;
                            break;
                        case "den":
                            if (!uint.TryParse(cli.strCliA[i], out tempDen)) tempDen = 0;
                            break;
                    }
                    i++;
                }

            }
            else
            {
                //T88R format packet
                int i = 1;
                // Otherwise fields come in a fixed order, one token per set bit from 0x02 up, with
                // bit 0x80 taking two tokens (num, den). Example: Tformat 0x0C reads signal from
                // token 1 and snr from token 2.
                if ((Rd.Tformat & 0x02) != 0) if (!float.TryParse(cli.strCliA[i++], out t.tempBrd)) t.tempBrd = 0;
                if ((Rd.Tformat & 0x04) != 0) if (!double.TryParse(cli.strCliA[i++], out t.signal)) t.signal = 0;
                if ((Rd.Tformat & 0x08) != 0) if (!uint.TryParse(cli.strCliA[i++], out t.snr)) t.snr = 0;
                if ((Rd.Tformat & 0x10) != 0) if (!double.TryParse(cli.strCliA[i++], out t.near.scalar)) t.near.scalar = 0;
                if ((Rd.Tformat & 0x20) != 0) if (!double.TryParse(cli.strCliA[i++], out t.far.scalar)) t.far.scalar = 0;
                if ((Rd.Tformat & 0x40) != 0) if (!double.TryParse(cli.strCliA[i++], out t.snrp)) t.snrp = 0;
                if ((Rd.Tformat & 0x80) != 0)
                {
                    if (!uint.TryParse(cli.strCliA[i++], out tempNum)) tempNum = 0;
                    if (!uint.TryParse(cli.strCliA[i++], out tempDen)) tempDen = 0;
                }
            }

            // snr scaled to 0–100 by Ro.snrMax. Example: snr 51 with snrMax 255 gives 20.
            t.snr100 = (float)(100.0 * t.snr / Ro.snrMax);

            // The num/den pair maps to adj/ran in RC mode and to ran/adj otherwise.
            if (Ro.RCDcode == DMSro.E_RCDcode.RC)
            {
                t.adj = tempNum; t.ran = tempDen;
            }
            else
            {
                t.ran = tempNum; t.adj = tempDen;
            }

            // When a valid table is selected this overwrites any distN, distF and snrp the device
            // sent; without one those device values stay.
            GetDistance(t);

            target = t;
            return true;
        }



        /// <summary>
        /// Rebuilds CalTables from the device. Every slot first gets a placeholder, then each
        /// "getCal" reply line is parsed into a table and stored at slot − 1 if valid. "getCal end"
        /// stops the loop. Any parse error shows a message and returns false, leaving
        /// calsInitialized unset. Ro.calTableMax and Rd.UOM must already come from GetConfig.
        /// </summary>
        public async Task<bool> GetCals(Control control = null)
        {
            Debug.WriteLine("GetCals enter");

            DMSstate = E_DMSstate.getCal;

            if (control == null) control = new Control();
            string cstr = control.Text + "\r\n";

            // Placeholders hold a single point, so they fail ValidData and CalToString writes them
            // as pntCnt 0.
            CalTables = new CalTable[Ro.calTableMax];
            for (int i = 0; i < CalTables.Length; i++)
            {
                CalTables[i] = new CalTable();
                CalTables[i].descr = "empty"; CalTables[i].slot = i + 1; CalTables[i].Gain = 100; CalTables[i].Pnts = new CalPnt[1]; CalTables[i].channel = 1;
            }
            writeCLIrtn cli;
            // Module path: asks the module to send its tables, then reads the forwarded lines
            // without sending. Those lines also need "getCal" as the first token.
            if (sendNewCalmod)
            {
                control.Text = cstr + "reading mod cals...";
                await Task.Delay(100);
                Com.ClearRx();
                cli = await writeCLI("/module cmd getCal calTable all calFmt binTable");
                if (cli.Err)
                {
                    MessageBox.Show("Cal read from module failed");
                    return false;
                }
                cli = await writeCLI("/getCal calTable all calFmt binTable", multiLine: true);
                if (cli.Err)
                {
                    MessageBox.Show("Cal read from module failed (2)");
                    return false;
                }
            }
            else
            {
                control.Text = cstr + "reading cals...";
                cli = await writeCLI("/getCal calTable all calFmt binTable");
                if (cli.Err) return false;
            }

            bool CalsEnd = false;
            bool Err = false;
            int pntCntTemp = 0;
            List<CalPnt> lstPnts = new List<CalPnt>();

            // Every line must start with "getCal". Later lines come straight from Com.ReadLn, so
            // no retry or checksum applies to them; a line starting otherwise returns false with
            // the tables gathered so far.
            while (!CalsEnd)
            {
                if (cli.strCliA[0] != "getCal") return false;
                if (cli.strCliA[1] == "end") { CalsEnd = true; break; }
                CalTable cal = new CalTable();
                cal.channel = 1;
                int i = 1;
                while (i < cli.strCliA.Length)
                {
                    switch (cli.strCliA[i++])
                    {
                        case "channel":
                            if (!int.TryParse(cli.strCliA[i], out cal.channel)) { Err = true; }
                            break;
                        case "RCgain":
                            if (!int.TryParse(cli.strCliA[i], out cal.RCgain)) { Err = true; }
                            break;
                        case "calTable":
                            if (!int.TryParse(cli.strCliA[i], out cal.slot)) { Err = true; }
                            control.Text = cstr + "reading cals..." + cal.slot;
                            break;
                        case "descr":
                            cal.descr = cli.strCliA[i];
                            if (cal.descr.Length > 24 || cal.descr.Length == 0) { Err = true; }
                            break;
                        case "gain":
                            if (!int.TryParse(cli.strCliA[i], out cal.Gain)) { Err = true; }
                            break;
                        case "pntCnt":
                            if (!int.TryParse(cli.strCliA[i], out pntCntTemp)) { Err = true; }
                            break;
                        // Text points are triples of distance, signal and snr, with distances
                        // tagged in Rd.UOM.
                        case "points":  //format+points
                            string[] pnts = clsUtil2.SplitLine(cli.strCliA[i]);
                            lstPnts.Clear(); int cnt = 0;
                            while (cnt < pnts.Length)
                            {
                                CalPnt cp = new CalPnt();
                                if (!double.TryParse(pnts[cnt], out cp.Distance.scalar)) Err = true; cp.Distance.SetUOM(Rd.UOM);
                                if (!double.TryParse(pnts[cnt + 1], out cp.signal)) Err = true;
                                if (!int.TryParse(pnts[cnt + 2], out cp.snr)) Err = true;
                                lstPnts.Add(cp);
                                cnt = cnt + 3;
                            }
                            cal.Pnts = lstPnts.ToArray();
                            break;
                        // Binary points are 9-byte records: a 4-byte single for distance at e, a
                        // 4-byte single for signal at e + 4 and one snr byte at e + 8. A 27-byte
                        // block gives three points.
                        case "pointsBin":  //binary points
                            byte[] bPnts = util2.QuotedBin(cli.strCliA[i]);
                            lstPnts.Clear(); int e = 0;
                            while (e < bPnts.Length)
                            {
                                CalPnt cp = new CalPnt();
                                cp.Distance.scalar = util2.PacketSingle(bPnts, e);
                                cp.Distance.UOM = Rd.UOM;
                                cp.signal = util2.PacketSingle(bPnts, e + 4);
                                cp.snr = bPnts[e + 8];
                                lstPnts.Add(cp);
                                e += 9;
                            }
                            cal.Pnts = lstPnts.ToArray();
                            break;
                        case "cs":
                            break;
                        default:
                            MessageBox.Show("unknown cal label:" + cli.strCliA[i - 1]);
                            break;
                    }
                    i++;
                }
                // A table that parses but fails ValidData is dropped without a message, leaving
                // that slot's placeholder.
                if (!Err && cal.ValidData(Ro.calTableMax)) CalTables[cal.slot - 1] = cal;
                if (Err)
                {
                    MessageBox.Show("Error during cal read");
                    return false;
                }

                //get the next line
                string strCli = await Com.ReadLn();
                // The line is read without checksum or command matching, so the "getCal" check at
                // the loop top is the only validation.
                cli.strCliA = clsUtil2.SplitLine(strCli);

            }
            // The module sends one more line after the tables; a missing "end" there is only
            // logged.
            if (sendNewCalmod)
            {
                string strCli = await Com.ReadLn();
                cli.strCliA = clsUtil2.SplitLine(strCli);
                if (cli.strCliA[1] != "end")
                {
                    Debug.WriteLine("module end not found");
                }
            }
            calsInitialized = true;
            return true;
        }

        /// <summary>
        /// Parses the first "getCal" line of a text produced in the CalToString layout and returns
        /// the table, or null after a message when no getCal line or no points are found.
        /// </summary>
        public CalTable StringToCal(string s)
        {
            CalTable cal = new CalTable();

            //clean up the string
            if (s.Contains("\r")) s = s.Replace('\r', '\n');
            //remove double line feeds
            while (s.Contains("\n\n")) s = s.Replace("\n\n", "\n");


            // Carriage returns are turned into line feeds and blank lines collapsed first, so
            // lines split the same way whatever line ending the text used.
            string[] sLines = clsUtil2.SplitLine(s, new char[] { '\n' });
            //find the line starting with getCal
            int i = 0; for (i = 0; i < sLines.Length; i++) if (sLines[i].StartsWith("getCal")) break;

            if (!(i <sLines.Length))
            {
                MessageBox.Show("getCal line not found");
                return null;
            }
            //dictionary with string based key for input
            string[] strA = clsUtil2.SplitLine(sLines[i]);
            // Turns the tokens into a key/value dictionary keyed after the "getCal" marker; a null
            // result means the marker was missing.
            Dictionary<string, string> kv = clsUtil2.KeyValConvert(strA, "getCal");
            if (kv == null)
            {
                return CalTable.rtn("getCal line not found");
            }

            //contstuct the cal from dictionary entries
            kv.TryGetValue("channel", out string val); cal.channel = clsUtil2.parseInt(val, 1).Item1;
            kv.TryGetValue("descr", out val); cal.descr = val;

            // Missing or unparsable numbers take the parseInt defaults: channel 1 from the line
            // above, slot 10, and the zero-argument default for gain and RCgain.
            kv.TryGetValue("gain", out val); cal.Gain = clsUtil2.parseInt(val).Item1;
            kv.TryGetValue("RCgain", out val); cal.RCgain = clsUtil2.parseInt(val).Item1;
            kv.TryGetValue("calTable", out val); cal.slot = clsUtil2.parseInt(val, 10).Item1;
            bool bpntsFound;

            //points are often on a single (long) line
            bpntsFound = kv.TryGetValue("uom", out val);
            // A missing uom only shows a message; parsing continues with whatever UOMstrEnum
            // returns for null.
            if (!bpntsFound) clsUtil2.bRtn("UOM not found");
            clsUOMv3.E_UOM uom = clsUOMv3.UOMstrEnum(val);
            bpntsFound = kv.TryGetValue("points", out val);
            if (!bpntsFound) bpntsFound = kv.TryGetValue("points_spreadsheet", out val);
            if (!bpntsFound) { clsUtil2.bRtn("points not found"); return null; }


            //remove leading and trailing white space
            val = val.Trim();
            //replace all embedded line feeds with a space
            val = val.Replace('\n', ' ');
            string[] tempA = clsUtil2.SplitLine(val);
            // Points are read as triples while i is below Length − 2, so an incomplete trailing
            // triple is ignored. Example: 7 tokens give two points and the seventh token is
            // dropped. Bad numbers become NaN.
            int iMax = tempA.Length-2;
            i = 0;
            cal.Pnts = new CalPnt[0];
            while (i < iMax)
            {
                CalPnt pnt = new CalPnt();
                pnt.Distance.UOM = uom;
                pnt.Distance.scalar = clsUtil2.parseDbl(tempA[i++], double.NaN);
                pnt.signal = clsUtil2.parseDbl(tempA[i++], double.NaN);
                pnt.snr = clsUtil2.parseInt(tempA[i++]).Item1;
                cal.AddPnt(pnt);
            }
            return cal;
        }

        /// <summary>
        /// Writes tables in the text layout StringToCal reads. A header line and a getConfig
        /// summary are followed by one getCal line per table. calSlot 0 writes every slot up to
        /// Ro.calTableMax; otherwise only that 1-based slot is written. Distances are converted to
        /// uom.
        /// </summary>
        public String CalToString(int calSlot = 0, clsUOMv3.E_UOM uom = clsUOMv3.E_UOM.micron, bool tblFmtSS = true)
        {
            if (CalTables == null) return "";
            if (calSlot > CalTables.Length) return "";
            int i1, i2;
            i1 = calSlot - 1; i2 = calSlot - 1; if (calSlot == 0) { i1 = 0; i2 = this.Ro.calTableMax - 1; }


            String strRtn = String.Format("Welralor calibrations date \"{0}\"\r\n",DateTime.Now);
            strRtn = strRtn + "getConfig";

            strRtn = strRtn + string.Format(" serial {0}", Ro.serial);
            // The module fields (serial_mod, HWcode_mod, fwVer_mod, RCDcode_mod) appear only when
            // set; fwVer_mod > 0 also gates RCdcode_mod.
            if (Ro.serial_mod > 0) strRtn = strRtn + string.Format(" serial_mod {0}", Ro.serial_mod);
            strRtn = strRtn + string.Format(" HWcode {0}", Ro.HWcode);
            if (Ro.HWcode_mod != DMSro.E_HWcode.unknown) strRtn = strRtn + string.Format(" HWcode_mod {0}", Ro.HWcode_mod);
            strRtn = strRtn + string.Format(" fwVer {0}", Ro.fwVer);
            if (Ro.fwVer_mod > 0) strRtn = strRtn + string.Format(" fwVer_mod {0}",Ro.fwVer_mod);
            strRtn = strRtn + string.Format(" RCDcode {0}", Ro.RCDcode);
            if (Ro.fwVer_mod > 0) strRtn = strRtn + string.Format(" RCDcode_mod {0}", Ro.RCDcode_mod);
            strRtn = strRtn + "\r\n";

            for (int i = i1; i <= i2; i++)
            {
                CalTable cal = CalTables[i];
                strRtn = strRtn + "\r\ngetCal";
                strRtn = strRtn + string.Format(" calTable {0}", cal.slot);
                strRtn = strRtn + string.Format(" channel {0}", cal.channel);
                // Invalid tables, including the GetCals placeholders, keep their slot and channel
                // but get an empty point list, without descr or gain.
                if (!cal.ValidData(Ro.calTableMax, false)) { strRtn = strRtn + " pntCnt 0 points \"\"\r\n"; continue; }
                strRtn = strRtn + " descr \"" + cal.descr + "\"";
                strRtn = strRtn + string.Format(" gain {0}", cal.Gain);
                if (cal.RCgain >=0) strRtn = strRtn + string.Format(" RCgain {0}", cal.RCgain);
                strRtn = strRtn + " uom " + clsUOMv3.UOMenumStr(uom);
                strRtn = strRtn + string.Format(" pntCnt {0}", cal.Pnts.Length);
                strRtn = strRtn + " points \"";

                // Spreadsheet form puts each point on its own tab-separated line inside the
                // quotes; otherwise all points sit on one line separated by two spaces. Distances
                // are written with G7 and signals with F6.
                if (tblFmtSS)
                {
                    strRtn = strRtn + "\r\n";
                    for (int e = 0; e < cal.Pnts.Length; e++)
                    {
                        strRtn = strRtn + cal.Pnts[e].Distance.ToDbl(uom).ToString("G7") + "\t";

                        strRtn = strRtn + " " + cal.Pnts[e].signal.ToString("F6") + "\t";
                        strRtn = strRtn + string.Format(" {0}\r\n", cal.Pnts[e].snr);
                    }
                }
                else
                {
                    //BACK TO BACK
                    for (int e = 0; e < cal.Pnts.Length; e++)
                    {
                        strRtn = strRtn + cal.Pnts[e].Distance.ToDbl(uom).ToString("G7");
                        strRtn = strRtn + " " + cal.Pnts[e].signal.ToString("F6");
                        strRtn = strRtn + string.Format(" {0}  ", cal.Pnts[e].snr);
                    }
                }
                strRtn = strRtn+"\"";
            }
            
            return strRtn;
        }



        /// <summary>
        /// Parse helpers used by GetConfig. They return true only when the text fails to parse, and
        /// then store def. A value outside min..max is also replaced by def but is not flagged.
        /// Example: "abc" with def 255 gives 255 and true; "300" with max 255 gives 255 and false.
        /// </summary>
        private bool getInt(string valStr, out int val, int def = 0, int min = 0, int max = int.MaxValue)
        {
            bool rtn = false;
            if (!int.TryParse(valStr, out val)) { rtn = true; val = def; }
            if (val < min) val = def; if (val > max) val = def;
            return rtn;
        }
        private bool getDbl(string valStr, out double val, double def = 0.0, double min = 0.0, double max = double.MaxValue)
        {
            bool rtn = false;
            if (!double.TryParse(valStr, out val)) { rtn = true; val = def; }
            if (val < min) val = def; if (val > max) val = def;
            return rtn;
        }
        private bool getSingle(string valStr, out float val, float def = 0f, float min = 0f, float max = float.MaxValue)
        {
            bool rtn = false;
            if (!float.TryParse(valStr, out val)) { rtn = true; val = def; }
            if (val < min) val = def; if (val > max) val = def;
            return rtn;
        }
        private bool getDecimal(string valStr, out decimal val, decimal def = 0.0m, decimal min = 0.0m, decimal max = decimal.MaxValue)
        {
            bool rtn = false;
            if (!decimal.TryParse(valStr, out val)) { rtn = true; val = def; }
            if (val < min) val = def; if (val > max) val = def;
            return rtn;
        }
        /// <summary>
        /// Truncates to maxLen characters and flags that as an error; shorter text passes through
        /// unchanged.
        /// </summary>
        private bool getString(string valStr, out string val, int maxLen = 24)
        {
            bool rtn = false;
            val = valStr;
            if (val.Length > maxLen) { rtn = true; val = val.Substring(0, maxLen); }
            return rtn;
        }
        /// <summary>
        /// Accepts t/true/f/false in any case, or an integer where nonzero means true. Empty text
        /// yields defVal with an error, and other text yields false with an error.
        /// </summary>
        private bool getBool(string valStr, out bool val, bool defVal = false)
        {
            val = defVal;
            if (string.IsNullOrEmpty(valStr)) return true;
            valStr = valStr.ToLower().Trim();
            if (valStr == "t" || valStr == "true") { val = true; return false; }
            if (valStr == "f" || valStr == "false") { val = false; return false; }
            if (!int.TryParse(valStr, out int intVal)) { val = false; return true; }
            val = (intVal != 0);
            return false;
        }
        /// <summary>
        /// Parses a whitespace-separated list; each bad entry becomes 19200 and sets the error
        /// flag, but the rest are kept.
        /// </summary>
        private bool getIntArray(string valStr, out int[] val)
        {
            bool err = false;
            string[] strA = clsUtil2.SplitLine(valStr);
            val = new int[strA.Length];
            for (int i = 0; i < val.Length; i++)
            {
                if (!int.TryParse(strA[i],out val[i])) { err = true; val[i] = 19200; }
            }
            return err;
        }
        /// <summary>
        /// Runs GetConfig on a thread-pool task and returns its result.
        /// </summary>
        public async Task<bool> GetConfig_async()
        {
            bool rtn = false;
            await Task.Run(async () => { rtn = await GetConfig(); });
            return rtn;
        }
        /// <summary>
        /// Sends "/getConfig" and fills Rd and Ro from the key/value tokens that follow the command
        /// name; unknown keys are ignored. Any field error is accumulated into ErrFound, so
        /// configInitialized is set only when every field parsed.
        /// </summary>
        public async Task<bool> GetConfig()
        {
            DMSstate = E_DMSstate.getConfig;
            writeCLIrtn cli = await writeCLI("/getConfig");
            if (cli.Err) return false;
            bool Err = false;
            bool ErrFound = false;

            int i = 1;
            // Each key token is consumed by the switch and its value skipped by the trailing
            // increment, as in the other reply parsers.
            while (i < cli.strCliA.Length)
            {
                switch (cli.strCliA[i++])
                {
                    case "analog1": Err = getInt(cli.strCliA[i], out Rd.analog1); break;
                    case "analog2": Err = getInt(cli.strCliA[i], out Rd.analog2); break;
                    case "avg": Err = getInt(cli.strCliA[i], out Rd.avg); break;
                    case "avgDef": Err = getInt(cli.strCliA[i], out Rd.avgDef); break;
                    case "calTable": Err = getInt(cli.strCliA[i], out Rd.calTable); break;
                    case "calTable_mod": Err = getInt(cli.strCliA[i], out Rd.calTable_mod); break;
                    case "calTable2": Err = getInt(cli.strCliA[i], out Rd.calTable2); break;
                    case "dacGain": Err = getInt(cli.strCliA[i], out Rd.dacGain); break;
                    case "dacOGoffset": Err = getInt(cli.strCliA[i], out Rd.dacOGoffset); break;
                    case "Dpeak": Err = getSingle(cli.strCliA[i], out Rd.Dpeak); break;
                    case "Dpeak2": Err = getSingle(cli.strCliA[i], out Rd.Dpeak2); break;
                    case "gain": Err = getInt(cli.strCliA[i], out Rd.gain); break;
                    case "gain_mod": Err = getInt(cli.strCliA[i], out Rd.gain_mod); break;
                    case "gain2": Err = getInt(cli.strCliA[i], out Rd.gain2); break;
                    case "posCode": Err = getInt(cli.strCliA[i], out Rd.posCode); break;
                    case "potGain": Err = getInt(cli.strCliA[i], out Rd.potGain); break;
                    case "potOGgain": Err = getInt(cli.strCliA[i], out Rd.potOGgain); break;
                    case "RCgain": Err = getInt(cli.strCliA[i], out Rd.RCgain); break;
                    case "RCgain_mod": Err = getInt(cli.strCliA[i], out Rd.RCgain_mod); break;
                    case "RCgainOverride": Err = getBool(cli.strCliA[i], out Rd.RCgainOverride); break;
                    case "RSforce": Err = getBool(cli.strCliA[i], out Rd.RSforce); break;
                    case "setTemp": Err = getInt(cli.strCliA[i], out Rd.setTemp); break;
                    case "sigGain": Err = getInt(cli.strCliA[i], out Rd.sigGain); break;
                    case "sign": Err = getString(cli.strCliA[i], out Rd.sign); break;
                    case "sign_mod": Err = getString(cli.strCliA[i], out Rd.sign_mod); break;
                    case "sign2": Err = getString(cli.strCliA[i], out Rd.sign2); break;
                    case "sigOffset": Err = getInt(cli.strCliA[i], out Rd.sigOffset); break;
                    case "TchSelect": Err = getInt(cli.strCliA[i], out Rd.TchSelect); break;
                    // Tformat and TformatDef default to 255 and are clamped to 0..255 because
                    // GetTarget reads them as bit masks.
                    case "Tformat": Err = getInt(cli.strCliA[i], out Rd.Tformat, 255, 0, 255); break;
                    case "TformatDef": Err = getInt(cli.strCliA[i], out Rd.TformatDef, 255, 0, 255); break;
                    case "uom": Rd.UOM = clsUOMv3.UOMstrEnum(cli.strCliA[i]); break;
                    case "uom_mod": Rd.UOM_mod = clsUOMv3.UOMstrEnum(cli.strCliA[i]); break;
                    case "ttlLvl": Err = getSingle(cli.strCliA[i], out Rd.ttlLvl, 0f, 0f, 5f); break;

                        //ro vars here in case dual read is needed
                    case "avgMin": Err = getInt(cli.strCliA[i], out Ro.avgMin); break;
                    case "avgMax": Err = getInt(cli.strCliA[i], out Ro.avgMax); break;
                    case "bpsRange": Err = getIntArray(cli.strCliA[i], out Ro.bpsRange); break;
                    case "calTableMax": Err = getInt(cli.strCliA[i], out Ro.calTableMax); break;
                    case "calTableMax_mod": Err = getInt(cli.strCliA[i], out Ro.calTableMax_mod); break;
                    case "chCnt": Err = getInt(cli.strCliA[i], out Ro.chCnt); break;
                    case "cmdLenMax": Err = getInt(cli.strCliA[i], out Ro.cmdLenMax); break;
                    case "cmdLenMax_mod": Err = getInt(cli.strCliA[i], out Ro.cmdLenMax_mod); break;
                    case "fwVer": Err = getSingle(cli.strCliA[i], out Ro.fwVer); break;
                    case "fwVer_mod": Err = getSingle(cli.strCliA[i], out Ro.fwVer_mod); break;
                    case "HWcode": Ro.HWcode = Ro.HWcodeConvert(cli.strCliA[i]); break;
                    case "HWcode_mod": Ro.HWcode_mod = Ro.HWcodeConvert(cli.strCliA[i]); break;
                    // "D" or "0" map to D and "255" to UCM; anything else is RC. These reply codes
                    // do not match the enum's numeric values.
                    case "RCDcode":
                        Ro.RCDcode = DMSro.E_RCDcode.RC;
                        if (cli.strCliA[i].ToUpper()=="D" || cli.strCliA[i] == "0") Ro.RCDcode = DMSro.E_RCDcode.D;
                        if (cli.strCliA[i].Trim() == "255") Ro.RCDcode = DMSro.E_RCDcode.UCM;
                        break;
                    case "RCDcode_mod":
                        Ro.RCDcode_mod = DMSro.E_RCDcode.RC;
                        if (cli.strCliA[i].ToUpper()=="D" || cli.strCliA[i]=="0") Ro.RCDcode_mod = DMSro.E_RCDcode.D;
                        if (cli.strCliA[i] == "255") Ro.RCDcode_mod = DMSro.E_RCDcode.UCM;
                        break;
                    case "sampleClkPer": Err = getSingle(cli.strCliA[i], out Ro.sampleClkPer); break;
                    case "serial": Err = getInt(cli.strCliA[i], out Ro.serial); break;
                    case "serial_mod": Err = getInt(cli.strCliA[i], out Ro.serial_mod); break;
                    case "snrMax": Err = getInt(cli.strCliA[i], out Ro.snrMax); break;
                }
                ErrFound |= Err;
                i++;
            }

            // Wr starts as a copy of what was read, so SetConfig sends nothing until a caller
            // changes Wr.
            Wr.Copy(Rd);
            if (!ErrFound) configInitialized = true;
            return !ErrFound;
        }

        /// <summary>
        /// Writes the changed Wr fields to the device in up to six /setConfig commands, each sent
        /// only if its group has changes. It then calls GetConfig, which refreshes Rd and
        /// overwrites Wr with the device's actual values. It refuses to run before a successful
        /// GetConfig and returns true regardless of the individual command results.
        /// </summary>
        public async Task<bool> SetConfig()
        {

            DMSstate = E_DMSstate.setConfig;
            if (!configInitialized){
                MessageBox.Show("Error:setConfig called before getConfig");
                Debug.WriteLine("Error:setConfig called before getConfig");
                return false;
            }



            StringBuilder strSet = new StringBuilder();
            // Uses the overloaded == on DMSrw, which compares fields rather than references.
            if (Rd == Wr) return true;


            // Only these fields are diffed; calTable_mod, dacGain, dacOGoffset, gain_mod,
            // RCgain_mod, sign_mod and UOM_mod changes in Wr are never sent.
            if (Rd.analog1 != Wr.analog1) strSet.Append(" analog1 " + Wr.analog1.ToString());
            if (Rd.analog2 != Wr.analog2) strSet.Append(" analog2 " + Wr.analog2.ToString());
            if (Rd.avg != Wr.avg) strSet.Append(" avg " + Wr.avg.ToString());
            if (Rd.avgDef != Wr.avgDef) strSet.Append(" avgDef " + Wr.avgDef.ToString());
            if (Rd.calTable != Wr.calTable) strSet.Append(" calTable " + Wr.calTable.ToString());
            if (Rd.calTable2 != Wr.calTable2) strSet.Append(" calTable2 " + Wr.calTable2.ToString());
            if (strSet.Length > 0)
            {
                await writeCLI("/setConfig" + strSet.ToString()); strSet.Clear();
            }

            if (Rd.Dpeak != Wr.Dpeak) strSet.Append(" Dpeak " + Wr.Dpeak.ToString());
            if (Rd.Dpeak2 != Wr.Dpeak2) strSet.Append(" Dpeak2 " + Wr.Dpeak2.ToString());
            if (Rd.gain != Wr.gain) strSet.Append(" gain " + Wr.gain.ToString());
            if (Rd.gain2 != Wr.gain2) strSet.Append(" gain2 " + Wr.gain2.ToString());
            if (strSet.Length > 0)
            {
                await writeCLI("/setConfig" + strSet.ToString()); strSet.Clear();
            }

            // posCode travels under the key "position", while GetConfig reads it back as
            // "posCode".
            if (Rd.posCode != Wr.posCode) strSet.Append(" position " + Wr.posCode.ToString());
            if (Rd.potGain != Wr.potGain) strSet.Append(" potGain " + Wr.potGain.ToString());
            if (Rd.potOGgain != Wr.potOGgain) strSet.Append(" potOGgain " + Wr.potOGgain.ToString());
            if (Rd.RCgain != Wr.RCgain) strSet.Append(" RCgain " + Wr.RCgain.ToString());
            if (Rd.RCgainOverride != Wr.RCgainOverride) strSet.Append(" RCgainOverride " + (Wr.RCgainOverride ? 1 : 0).ToString());
            if (strSet.Length > 0)
            {
                await writeCLI("/setConfig" + strSet.ToString()); strSet.Clear();
            }

            if (Rd.RSforce != Wr.RSforce) strSet.Append(" RSforce " + (Wr.RSforce ? 1 : 0).ToString());
            if (Rd.setTemp != Wr.setTemp) strSet.Append(" setTemp " + Wr.setTemp.ToString());
            if (Rd.sigGain != Wr.sigGain) strSet.Append(" sigGain " + Wr.sigGain.ToString());
            if (strSet.Length > 0)
            {
                await writeCLI("/setConfig" + strSet.ToString()); strSet.Clear();
            }

            if (Rd.sign != Wr.sign) strSet.Append(" sign \"" + Wr.sign + "\"");
            if (Rd.sign2 != Wr.sign2) strSet.Append(" sign2 \"" + Wr.sign2 + "\"");
            if (strSet.Length > 0)
            {
                await writeCLI("/setConfig" + strSet.ToString()); strSet.Clear();
            }

            if (Rd.sigOffset != Wr.sigOffset) strSet.Append(" sigOffset " + Wr.sigOffset.ToString());
            if (Rd.TchSelect != Wr.TchSelect) strSet.Append(" TchSelect " + Wr.TchSelect.ToString());
            if (Rd.Tformat != Wr.Tformat) strSet.Append(" Tformat " + Wr.Tformat.ToString());
            if (Rd.TformatDef != Wr.TformatDef) strSet.Append(" TformatDef " + Wr.TformatDef.ToString());
            if (Rd.ttlLvl != Wr.ttlLvl) strSet.Append(" ttlLvl " + Wr.ttlLvl.ToString());
            if (Rd.UOM != Wr.UOM) strSet.Append(" uom " + clsUOMv3.UOMenumStr(Wr.UOM));

            if (strSet.Length > 0)
            {
                await writeCLI("/setConfig" + strSet.ToString()); strSet.Clear();
            }

            await GetConfig();
            return true;
        }

        /// <summary>
        /// Writes s one character at a time with a 1 ms pause after every two characters. Example:
        /// a 10-character string gets four pauses, since the loop exits before pausing after the
        /// last pair. s must not be empty.
        /// </summary>
        private async Task<bool> WritePaceX(string s)
        {
            int cnt2 = 0;
            while (true)
            {
                Com.Write(s.Substring(cnt2++, 1));
                if (cnt2 >= s.Length) break;
                Com.Write(s.Substring(cnt2++, 1));
                if (cnt2 >= s.Length) break;
                await Task.Delay(1);
            }
            return true;
        }

        /// <summary>
        /// Writes CalNew to the device when sendNewCal is set; otherwise it returns true at once.
        /// The flag is cleared before validation, and calsInitialized is cleared so the next
        /// synchronize reads the tables back. control only shows progress text.
        /// </summary>
        public async Task<bool> SetCal(Control control = null)
        {
            if (!sendNewCal) return true; sendNewCal = false;
            if (!CalNew.ValidData(Ro.calTableMax))
            {
                return clsUtil2.bRtn("setCal called but NewCal not valid");
            }
            DMSstate = E_DMSstate.setCal;

            String cStr = "";

            if (control == null) control = new System.Windows.Forms.Control();
            cStr = control.Text + "\r\n";

            calsInitialized = false;

            StringBuilder strSet = new StringBuilder();
            strSet.Append("/setCal");
            strSet.Append(" channel " + CalNew.channel.ToString());
            strSet.Append(" calTable " + CalNew.slot.ToString());
            strSet.Append(" gain " + CalNew.Gain.ToString());
            strSet.Append(" uom " + clsUOMv3.UOMenumStr(CalNew.Pnts[0].Distance.UOM));
            // Module writes also carry RCgain and pntCnt in the header.
            if (sendNewCalmod)
            {
                strSet.Append(" RCgain " + CalNew.RCgain.ToString());
                strSet.Append(" pntCnt " + CalNew.Pnts.Length.ToString());
            }
            strSet.Append(" descr \"" + CalNew.descr + "\"");
            writeCLIrtn cli;
            // Module path: opens link 1, sends the header, then sends all points as one "/points"
            // line paced by WritePaceX. It closes the link and pings idn up to five times at
            // one-second gaps. Only a link-open failure returns failure; later problems are
            // logged.
            if (sendNewCalmod)
            {
                await Com.ReadLn(100);
                var r1 = await writeCLI("/module link 1");

                if (r1.Err)
                {
                    await writeCLI("/module link end");
                    return clsUtil2.bRtn("mod link 1");
                }

                //build the all points in one string
                StringBuilder sbtable = new StringBuilder("/points");
                // Points are written with G6 precision as distance, signal and snr triples, and
                // the line ends with a fixed cs token.
                for (int cnt = 0; cnt < CalNew.Pnts.Length; cnt++)
                {
                    sbtable.Append(" " + CalNew.Pnts[cnt].Distance.scalar.ToString("G6"));
                    sbtable.Append(" " + CalNew.Pnts[cnt].signal.ToString("G6"));
                    sbtable.Append(" " + CalNew.Pnts[cnt].snr.ToString());
                }
                sbtable.Append(" cs abcd\n");
                control.Text = cStr + "mod link OK...";

                await writeCLI("/idn");
                await Task.Delay(2000);
                control.Text = cStr + "sending cmd...";
                var r3 = await writeCLI(strSet.ToString());
                //confirm response
                if (r3.Err) { Debug.WriteLine("setCal line 1 error"); }

                await Task.Delay(1000);
                control.Text = cStr + "sending points...";
                Debug.WriteLine("sending points...");


                await WritePaceX(sbtable.ToString());

                await Task.Delay(1000);
                string cliX = await Com.ReadLn();
                // The reply must contain "setCal" at index 20 or later (a missing match gives −1);
                // otherwise it is only logged.
                if (cliX.LastIndexOf("setCal") < 20)
                {
                    Debug.WriteLine("combined setCal/points line error");
                }
                control.Text = cStr + "sending complete...";
                Debug.WriteLine("sending complete...");

                await Task.Delay(1000);

                Com.ClearRx();
                Com.WriteLn("/module link end");

                string r4 = await Com.ReadLn();
                if (r4 == "")
                {
                    await writeCLI("/module link end");
                }

                await Task.Delay(1000);
                // Waits for the device to answer idn again after the link closes, up to five tries
                // one second apart.
                for (int i = 0; i < 5; i++)
                {
                    control.Text = cStr + "ending cmd..." + i.ToString();
                    Debug.WriteLine("pingX " + i);
                    var rtn = await Com.SendExpect("\n/idn\n", "idn");
                    if (rtn.OK) break;
                    await Task.Delay(1000);
                }

            }
            else
            {
                // Direct path: after the header the device prompts "setCal point" for each point,
                // and one "distance signal snr" line with up to six decimals is sent per prompt.
                // Any missing or wrong prompt returns false.
                Com.WriteLn(strSet.ToString());
                for (int cnt = 0; cnt < CalNew.Pnts.Length; cnt++)
                {
                    control.Text = cStr + "sending pts..." + cnt.ToString();
                    cli = await writeCLI("");
                    if (cli.Err) return false;

                    if (cli.strCliA[0] != "setCal") return false;
                    if (cli.strCliA[1] != "point") return false;
                    strSet.Clear();

                    strSet.Append(string.Format("{0} {1:0.######} {2}", CalNew.Pnts[cnt].Distance.scalar.ToString("0.######"), CalNew.Pnts[cnt].signal.ToString("0.######"), CalNew.Pnts[cnt].snr.ToString()));
                    Com.WriteLn(strSet.ToString());
                }
                cli = await writeCLI("");
                if (cli.Err) return false;
                // After the last point one more prompt is awaited, and "-1 -1 0" ends the list.
                Com.WriteLn("-1 -1 0");
            }
            return true;
        }

        /// <summary>
        /// Fills cmb with the tables, shown through CalTable.ToString as "slot: descr", and selects
        /// the active slot. It returns 1 when there are no tables and 0 otherwise.
        /// </summary>
        public int CalTablesToComboBox(ComboBox cmb)
        {
            cmb.Items.Clear();

            if (CalTables == null) return 1;
            if (CalTables.Length < 1) return 1;
            for (int i = 0; i < CalTables.Length; i++)
            {
                if (CalTables[i] != null)
                    cmb.Items.Add(CalTables[i]);
                else
                    cmb.Items.Add("empty");
            }
            if (Rd.calTable >= 1 && Rd.calTable <= Ro.calTableMax) //needs validation
                cmb.SelectedIndex = Rd.calTable - 1;
            else
                cmb.SelectedIndex = -1;
            return 0;
        }

        /// <summary>
        /// Refills cmb with one entry per device and keeps the previous selection index when it
        /// still exists, else selects the first entry. It returns the device count, or 0 for a null
        /// or empty array.
        /// </summary>
        public static int ChannelsToComboBox(ComboBox cmb, clsDMSv3[] dmsA)
        {
            int selInd = cmb.SelectedIndex;
            if (selInd == -1) selInd = 0;

            cmb.Items.Clear();
            if (dmsA == null) return 0;
            if (dmsA.Length == 0) return 0;

            for (int i = 0; i < dmsA.Length; i++)
            {
                cmb.Items.Add(dmsA[i].ToString());
            }
            if (cmb.Items.Count > selInd)
                cmb.SelectedIndex = selInd;
            else if (cmb.Items.Count > 0)
                cmb.SelectedIndex = 0;
            else
                cmb.SelectedIndex = -1;

            return dmsA.Count();
        }

        /// <summary>
        /// Binds cmb to every E_DMSstate value and selects def.
        /// </summary>
        public static void cmbInit_EDMSstate(System.Windows.Forms.ComboBox cmb, clsDMSv3.E_DMSstate def = E_DMSstate.off)
        {
            cmb.DataSource = Enum.GetValues(typeof(clsDMSv3.E_DMSstate));
            cmb.SelectedItem = def;
        }

        /// <summary>
        /// A value that does not parse yields the enum's zero value, off.
        /// </summary>
        public static clsDMSv3.E_DMSstate cmbToEnum_EDMSstate(System.Windows.Forms.ComboBox cmb)
        {

            clsDMSv3.E_DMSstate eu; Enum.TryParse(cmb.SelectedValue.ToString(), out eu);
            return eu;
        }


        /// <summary>
        /// Closes Com if open, then reopens it with the ComConnectV3 selected in cmbCom. The rate
        /// comes from cmbBPS when given, else from bps. True only when Com.Open returns 0.
        /// </summary>
        public bool OpenDMS(ComboBox cmbCom, ComboBox cmbBPS = null, int bps = 0)
        {

            if (Com.openState == ComV3.E_OpenState.Open) Com.Close();
            ComConnectV3 conn = (ComConnectV3)cmbCom.SelectedItem;
            if (cmbBPS != null) {
                conn.BPS = ComUtilV3.cmbGetBPS(cmbBPS);
            }
            else
            {
                conn.BPS = bps;
            }
            int rtnOpen = Com.Open(conn);
            if (rtnOpen != 0) 
            { 
                return false;
            }
            return true;
        }

        /// <summary>
        /// Display text: the connection string, with " sn:" and the serial for RS232 links once
        /// GetConfig has read it.
        /// </summary>
        public override string ToString()
        {

            string strRtn;
            switch (Com.Connect.comType)
            {
                case ComUtilV3.eComTypes.RS232:
                    strRtn = Com.Connect.ConnectString;
                    if (Ro.serial>0) strRtn = strRtn + " sn:" + Ro.serial.ToString();
                    break;
                case ComUtilV3.eComTypes.FTDI:
                    strRtn = Com.Connect.ConnectString;
                    break;
                default:
                    strRtn = "unknown";
                    break;
            }
            return strRtn;
        }

        /// <summary>
        /// One full refresh. Config is read if needed, a queued table is written, tables are loaded
        /// if needed, changed settings are pushed, and one reading is taken. SetCal runs before
        /// GetCals because it clears calsInitialized, so a table just written is read back in the
        /// same pass. Each failure returns false and stores that in DMSsyncStatus.
        /// </summary>
        public async Task<bool> DMSsynchronize(Control control = null, bool ForceInit = false, bool ForceCalLoad = false)
        {
            if (Com.openState != ComV3.E_OpenState.Open)
            {
                target.Clear();
                System.Windows.Forms.MessageBox.Show("Error: com port is closed");
                return (DMSsyncStatus = false);
            }

            // In stream mode config and tables are not touched; only the next pushed line is
            // parsed.
            if (StreamMode) return await StreamRead(false);

            if (ForceInit) configInitialized = false;
            if (ForceCalLoad) calsInitialized = false;

            if (!configInitialized)
            {
                if (!await GetConfig())
                {
                    Debug.WriteLine("Config failed");
                    target.timeStamp = DateTime.Now;
                    return (DMSsyncStatus = false);
                }
            }

            if (!await SetCal(control))
            {
                Debug.WriteLine("SetCal failed");
                target.timeStamp = DateTime.Now;
                return (DMSsyncStatus = false);
            }

            //get cal tables
            if (!calsInitialized) {
                Debug.WriteLine("loading cal tables");
                if (!await GetCals(control))
                {
                    Debug.WriteLine("cal load failed-retry");
                    for (int i = 0; i < 5; i++)
                    {
                        Debug.WriteLine("getCals ping " + i);

                        if (await ping()) break;
                    }
                    // After a failed load it pings up to five times to resynchronise, then retries
                    // once without control, so that retry shows no progress text.
                    if (!await GetCals())
                    {
                        Debug.WriteLine("GetCalibrations failed");
                        target.timeStamp = DateTime.Now;
                        return (DMSsyncStatus = false);
                    }
                }
                Debug.WriteLine("cal loading complete");
            }

            // Runs after GetCals because SetConfig's closing GetConfig overwrites Wr; any Wr edits
            // must be made before calling.
            if (!await SetConfig())
            {
                Debug.WriteLine("SetConfig failed");
                target.timeStamp = DateTime.Now;
                return (DMSsyncStatus = false);
            }

            if (!await GetTarget())
            {
                Debug.WriteLine("GetTarget failed");
                return (DMSsyncStatus = false);
            }
            return (DMSsyncStatus = true);
        }
        /// <summary>
        /// start true sends "/T stream" and sets StreamMode; start false parses one pushed line
        /// through GetTarget.
        /// </summary>
        public async Task<bool> StreamRead(bool start)
        {
            target.timeStamp = DateTime.Now;
            if (start)
            {

                var cli = await writeCLI("/T stream");
                if (cli.Err) return false;

                StreamMode = true;

            }
            else
                return await GetTarget();

            return true;
        }

        /// <summary>
        /// Result of writeCLI: the reply split into tokens, with the command name at index 0, plus
        /// an error flag.
        /// </summary>
        public class writeCLIrtn
        {
            public string[] strCliA;
            public bool Err = false;
            public writeCLIrtn(bool err)
            {
                this.Err = err;
            }
        }
        //base type for equality comparison
        public class DMSrw
        {
            /// <summary>
            /// Fields mirror getConfig keys one to one; GetConfig fills them by key name and
            /// SetConfig writes most of them back.
            /// </summary>
            public int analog1;
            public int analog2;
            public int avg;
            public int avgDef;
            public int calTable;
            public int calTable_mod;
            public int calTable2;
            public int dacGain;
            public int dacOGoffset;
            public float Dpeak;
            public float Dpeak2;
            public int gain;
            public int gain_mod;
            public int gain2;
            public int posCode;
            public int potGain;
            public int potOGgain;
            public int RCgain;
            public int RCgain_mod;
            public bool RCgainOverride;
            public bool RSforce;
            public int setTemp;
            public int sigGain;
            public string sign;
            public string sign_mod;
            public string sign2;
            public int sigOffset;
            public int TchSelect;
            /// <summary>
            /// Bit mask for the "/T" reply layout: bit 0 selects key/value pairs, bits 0x02 to 0x80
            /// select positional fields.
            /// </summary>
            public int Tformat;
            public int TformatDef;
            public clsUOMv3.E_UOM UOM = clsUOMv3.E_UOM.mm;
            public clsUOMv3.E_UOM UOM_mod = clsUOMv3.E_UOM.mm;
            public float ttlLvl;
            public DMSrw()
            {
            }
            public DMSrw(DMSrw dms)
            {
                Copy(dms);
            }

            /// <summary>
            /// Field-by-field copy; the string fields share references.
            /// </summary>
            public void Copy(DMSrw dms) {

                this.analog1 = dms.analog1;
                this.analog2 = dms.analog2;
                this.avg = dms.avg;
                this.avgDef = dms.avgDef;
                this.calTable = dms.calTable;
                this.calTable_mod = dms.calTable_mod;
                this.calTable2 = dms.calTable2;
                this.dacGain = dms.dacGain;
                this.dacOGoffset = dms.dacOGoffset;
                this.Dpeak = dms.Dpeak;
                this.Dpeak2 = dms.Dpeak2;
                this.gain = dms.gain;
                this.gain_mod = dms.gain_mod;
                this.gain2 = dms.gain2;
                this.posCode = dms.posCode;
                this.potGain = dms.potGain;
                this.potOGgain = dms.potOGgain;
                this.RCgain = dms.RCgain;
                this.RCgain_mod = dms.RCgain_mod;
                this.RCgainOverride = dms.RCgainOverride;
                this.RSforce = dms.RSforce;
                this.setTemp = dms.setTemp;
                this.sigGain = dms.sigGain;
                this.sign = dms.sign;
                this.sign_mod = dms.sign_mod;
                this.sign2 = dms.sign2;
                this.sigOffset = dms.sigOffset;
                this.TchSelect = dms.TchSelect;
                this.Tformat = dms.Tformat;
                this.TformatDef = dms.TformatDef;
                this.UOM = dms.UOM;
                this.UOM_mod = dms.UOM_mod;
                this.ttlLvl = dms.ttlLvl;


            }
            
            /// <summary>
            /// Two settings are equal only when every field matches, with exact comparison for
            /// Dpeak, Dpeak2 and ttlLvl.
            /// </summary>
            static bool Compare(DMSrw dmsrw1, DMSrw dmsrw2)
            {
                if (dmsrw1.analog1 != dmsrw2.analog1) return false;
                if (dmsrw1.analog2 != dmsrw2.analog2) return false;
                if (dmsrw1.avg != dmsrw2.avg) return false;
                if (dmsrw1.avgDef != dmsrw2.avgDef) return false;
                if (dmsrw1.calTable != dmsrw2.calTable) return false;
                if (dmsrw1.calTable_mod != dmsrw2.calTable_mod) return false;
                if (dmsrw1.calTable2 != dmsrw2.calTable2) return false;
                if (dmsrw1.dacGain != dmsrw2.dacGain) return false;
                if (dmsrw1.dacOGoffset != dmsrw2.dacOGoffset) return false;
                if (dmsrw1.Dpeak != dmsrw2.Dpeak) return false;
                if (dmsrw1.Dpeak2 != dmsrw2.Dpeak2) return false;
                if (dmsrw1.gain != dmsrw2.gain) return false;
                if (dmsrw1.gain_mod != dmsrw2.gain_mod) return false;
                if (dmsrw1.gain2 != dmsrw2.gain2) return false;
                if (dmsrw1.posCode != dmsrw2.posCode) return false;
                if (dmsrw1.potGain != dmsrw2.potGain) return false;
                if (dmsrw1.potOGgain != dmsrw2.potOGgain) return false;
                if (dmsrw1.RCgain != dmsrw2.RCgain) return false;
                if (dmsrw1.RCgain_mod != dmsrw2.RCgain_mod) return false;
                if (dmsrw1.RCgainOverride != dmsrw2.RCgainOverride) return false;
                if (dmsrw1.RSforce != dmsrw2.RSforce) return false;
                if (dmsrw1.setTemp != dmsrw2.setTemp) return false;
                if (dmsrw1.sigGain != dmsrw2.sigGain) return false;
                if (dmsrw1.sign != dmsrw2.sign) return false;
                if (dmsrw1.sign_mod != dmsrw2.sign_mod) return false;
                if (dmsrw1.sign2 != dmsrw2.sign2) return false;
                if (dmsrw1.sigOffset != dmsrw2.sigOffset) return false;
                if (dmsrw1.TchSelect != dmsrw2.TchSelect) return false;
                if (dmsrw1.Tformat != dmsrw2.Tformat) return false;
                if (dmsrw1.TformatDef != dmsrw2.TformatDef) return false;
                if (dmsrw1.UOM != dmsrw2.UOM) return false;
                if (dmsrw1.UOM_mod != dmsrw2.UOM_mod) return false;
                if (dmsrw1.ttlLvl != dmsrw2.ttlLvl) return false;
                return true;
            }
            public static bool operator==(DMSrw dmsrw1, DMSrw dmsrw2)
            {
                return Compare(dmsrw1, dmsrw2);
            }
            public static bool operator!=(DMSrw dmsrw1, DMSrw dmsrw2)
            {
                return !Compare(dmsrw1, dmsrw2);
            }
            /// <summary>
            /// ReferenceEquals is used for the null test because == and != are overloaded to
            /// compare fields.
            /// </summary>
            public override bool Equals(object obj)
            {
                DMSrw dmsrwObj = obj as DMSrw;
                if (!ReferenceEquals(dmsrwObj, null))
                    return dmsrwObj == this;
                return false;
            }

            /// <summary>
            /// Derived from Dpeak alone, which equal objects share. Example: Dpeak 1.2345 gives
            /// 1234 after truncation.
            /// </summary>
            public override int GetHashCode()
            {
                return (int)(this.Dpeak * 1000);
            }



         }
        /// <summary>
        /// Read-only device facts. The defaults apply until GetConfig reports each key.
        /// </summary>
        public class DMSro
        {
            public enum E_HWcode: int { DMS, DMSv2, mDMS, mDMSv2, muDMS, sigProc, oMod, BTmod, D_Dx, RC_Dx, unknown }



            public float fwVer;

            /// <summary>
            /// Matches case-insensitively after trimming. Several spellings map to sigProc and
            /// oMod, and anything else, including names of other enum members, gives unknown.
            /// </summary>
            public E_HWcode HWcodeConvert(string strHWcode)
            {
                strHWcode = strHWcode.ToLower().Trim();
                if (strHWcode == "dms") return E_HWcode.DMS;
                if (strHWcode == "dmsv2") return E_HWcode.DMSv2;
                if (strHWcode == "mdms") return E_HWcode.mDMS;
                if (strHWcode == "mdmsv2") return E_HWcode.mDMSv2;
                if (strHWcode == "mudms") return E_HWcode.muDMS;
                if (strHWcode == "rcsigproc") return E_HWcode.sigProc;
                if (strHWcode == "ucm") return E_HWcode.sigProc;
                if (strHWcode == "ucmv2") return E_HWcode.sigProc;
                if (strHWcode == "rcomod") return E_HWcode.oMod;
                if (strHWcode == "omod") return E_HWcode.oMod;
                return E_HWcode.unknown;
            }

            public int avgMax = 12;
            public int avgMin = 0;
            public int[] bpsRange = new int[] { 19200 };
            public int calTableMax = 24;
            public int calTableMax_mod = 10;
            public int chCnt = 1;
            public int cmdLenMax = 80;
            public int cmdLenMax_mod = 80;
            public List<string> error = new List<string>();
            public float fwVer_mod = 0f;

            /// <summary>
            /// Selects the GetDistance algorithm: RC uses the raw signal, other codes use the Dpeak
            /// ratio.
            /// </summary>
            public enum E_RCDcode : int { RC = 0, D = 1, UCM = 2 }

            public E_HWcode HWcode = E_HWcode.unknown;
            public E_HWcode HWcode_mod = E_HWcode.unknown;
            public E_RCDcode RCDcode = E_RCDcode.RC;
            public E_RCDcode RCDcode_mod = E_RCDcode.RC;
            public float sampleClkPer = 0.000096f;
            public int serial = 0;
            public int serial_mod = 0;
            public int snrMax = 255;
            public DMSro()
            {
            }
        }

        /// <summary>
        /// One calibration slot: metadata plus the ordered points GetDistance interpolates.
        /// </summary>
        public class CalTable
        {
            public int channel = 1;

            public int slot = 0;
            public string descr = "";
            public int Gain = 0;            //gain scalar (not tap number!)
            public int RCgain = 0;
            public CalPnt[] Pnts;

            /// <summary>
            /// Allocates a points array of the source length and copies the CalPnt structs into it,
            /// so the copy's points are independent. A null source gives an empty table with descr
            /// "empty" and gain 100.
            /// </summary>
            public CalTable(CalTable cal) : this((cal != null) ? cal.Pnts.Length : 0)
            {
                if (cal == null) { Debug.WriteLine("---caltable init copy with null"); this.slot = 0; this.descr = "empty"; this.Gain = 100; Pnts = new CalPnt[0]; return; }
                this.slot = cal.slot;
                this.descr = cal.descr;
                this.Gain = cal.Gain;
                this.channel = cal.channel; this.RCgain = cal.RCgain;
                Array.Copy(cal.Pnts, this.Pnts, cal.Pnts.Length);
            }
            public CalTable() : this(0) { }
            /// <summary>
            /// Point counts outside 0..255 are logged and replaced by 0.
            /// </summary>
            public CalTable(int calPntCnt)
            {
                this.slot = 0;
                this.descr = "";
                this.Gain = 100;

                if (calPntCnt < 0 || calPntCnt > 255) { Debug.WriteLine("---caltable init out of bounds"); calPntCnt = 0; }
                Pnts = new CalPnt[calPntCnt];
            }
            public bool AddPnt(CalPnt calPnt)
            {
                return AddPnt(calPnt.Distance, calPnt.signal, calPnt.snr);
            }
            public bool AddPnt(double scalar, clsUOMv3.E_UOM uom, double newSignal, int newSnr) {
                clsUOMv3.DistUOM du; du.scalar = scalar; du.UOM = uom;
                return AddPnt(du, newSignal, newSnr);
            }
            /// <summary>
            /// Grows Pnts by one element per call, creating it if null, and appends the point at
            /// the end.
            /// </summary>
            public bool AddPnt(clsUOMv3.DistUOM newDist, double newSignal, int newSnr)
            {

                if (this.Pnts == null)
                {
                    this.Pnts = new CalPnt[1];
                }
                else
                {
                    Array.Resize(ref Pnts, Pnts.Length + 1);
                }
                Pnts[Pnts.Length - 1].Distance = newDist;
                Pnts[Pnts.Length - 1].signal = newSignal;
                Pnts[Pnts.Length - 1].snr = newSnr;
                return true;
            }
            override public String ToString()
            {
                return slot.ToString() + ": " + descr;
            }
            /// <summary>
            /// Valid means at least 3 points, descr of 1 to 24 characters, Gain 1 to 100, slot 1 to
            /// maxCal and channel 1 or 2. The first failing rule shows a message when errDisplay is
            /// true.
            /// </summary>
            public bool ValidData(int maxCal=24, bool errDisplay = true)
            {
                if (Pnts == null) return false;
                if (Pnts.Length < 3) { if (errDisplay) MessageBox.Show("Cal point count must be 3 or greater"); return false; }
                if (descr.Length > 24 || descr.Length == 0) { if (errDisplay) MessageBox.Show("Cal description must not be blank or greater than 24 characters"); return false; }
                if (Gain < 1 || Gain > 100) { if (errDisplay) MessageBox.Show("Cal gain cannot be 0"); return false; }
                if (slot < 1 || slot > maxCal) { if (errDisplay) MessageBox.Show("Cal slot out of range"); return false; }
                if (channel < 1 || channel > 2) { if (errDisplay) MessageBox.Show("Cal channel out of range"); return false; }
                return true;
            }
            /// <summary>
            /// Equal only when metadata and every point match exactly, distance unit included.
            /// </summary>
            public bool CalEqual(CalTable cal)
            {
                if (cal.Gain != this.Gain) return false;
                if (cal.descr != this.descr) return false;
                if (cal.slot != this.slot) return false;
                if (cal.channel != this.channel) return false;
                if (cal.RCgain != this.RCgain) return false;
                if (cal.Pnts.Length != this.Pnts.Length) return false;
                for (int i = 0; i < cal.Pnts.Length; i++)
                {
                    if (cal.Pnts[i].signal != this.Pnts[i].signal) return false;
                    if (cal.Pnts[i].Distance.scalar != this.Pnts[i].Distance.scalar) return false;
                    if (cal.Pnts[i].Distance.UOM != this.Pnts[i].Distance.UOM) return false;
                    if (cal.Pnts[i].snr != this.Pnts[i].snr) return false;
                }
                return true;
            }

            /// <summary>
            /// Shows str and returns rtn, null by default, so callers can report and return in one
            /// statement.
            /// </summary>
            public static CalTable rtn(String str, CalTable rtn = null) { MessageBox.Show(str); return rtn; }
        }

        /// <summary>
        /// Holds a table as a DataTable with columns Distance (in UOM), Signal and SNR for editing
        /// and charting, and converts to and from CalTable.
        /// </summary>
        public class clsDTUOM
        {

            public DataTable Dt;
            public string descr="";
            public int CalGain=0;
            public int CalRCgain=0;
            public Chart cht;
            public int channel=1;
            public int slot=0;
            public clsUOMv3.E_UOM UOM;

            /// <summary>
            /// Compares after converting the table's distances to UOM, with exact equality on each
            /// value. Two nulls count as equal.
            /// </summary>
            public bool DtUOMcalEqual( CalTable calComp)
            {
                if (Dt == null && calComp == null) return true;
                if (Dt == null) return false;
                if (calComp == null) return false;

                if (Dt.Rows.Count != calComp.Pnts.Length) return false;
                if (CalGain != calComp.Gain) return false;
                if (CalRCgain != calComp.RCgain) return false;
                if (calComp.descr !=descr) return false;
                if (calComp.channel != channel) return false;
                if (calComp.slot != slot) return false;


                for (int i = 0; i < Dt.Rows.Count; i++)
                {

                    if ((double)Dt.Rows[i]["Distance"] != calComp.Pnts[i].Distance.ToDbl(UOM)) return false;
                    if ((Double)Dt.Rows[i]["Signal"] != calComp.Pnts[i].signal) return false;
                    if ((uint)Dt.Rows[i]["SNR"] != calComp.Pnts[i].snr) return false;
                }

                return true;
            }

            /// <summary>
            /// Converts every Distance cell from the current UOM to uom in place, then records the
            /// new unit.
            /// </summary>
            public void UOMchange(clsUOMv3.E_UOM uom)
            {
                if (UOM == uom) return;
                if (Dt == null) { UOM = uom; return; }

                for(int i=0;i<Dt.Rows.Count; i++)
                {
                    double Dist = (double)Dt.Rows[i]["Distance"];
                    Dt.Rows[i]["Distance"] = clsUOMv3.UOMconvert( Dist, UOM, uom);
                }
                UOM = uom;
            }
            /// <summary>
            /// Points come from calDt's rows and unit, while metadata comes from this object.
            /// </summary>
            public CalTable FromDataTable( clsDTUOM calDt)
            {
                CalTable cal = new CalTable();

                if (calDt.Dt == null) return null;

                cal.Pnts = new CalPnt[calDt.Dt.Rows.Count];

                cal.Gain = CalGain;
                cal.channel = channel;
                cal.descr = descr;
                cal.RCgain = CalRCgain;
                cal.slot = slot;


                for(int i=0;i<calDt.Dt.Rows.Count;i++)
                {
                    cal.Pnts[i].Distance = new clsUOMv3.DistUOM((double)calDt.Dt.Rows[i]["Distance"], calDt.UOM);
                    cal.Pnts[i].signal = (double)calDt.Dt.Rows[i]["Signal"];
                    cal.Pnts[i].snr = Convert.ToInt32(calDt.Dt.Rows[i]["SNR"]);
                }
                return cal;
            }

            /// <summary>
            /// Replaces Dt with a new table built from ct, with distances converted to uom and
            /// metadata copied.
            /// </summary>
            public bool ToDataTable(clsUOMv3.E_UOM uom, CalTable ct)
            {

                UOM = uom;
                CalGain = ct.Gain;
                CalRCgain = ct.RCgain;
                channel = ct.channel;
                descr = ct.descr;
                slot = ct.slot;
                Dt = new DataTable("CalTable");
                Dt.Columns.Add("Distance", typeof(double));
                Dt.Columns.Add("Signal", typeof(double));
                Dt.Columns.Add("SNR", typeof(uint));

                if (ct.Pnts != null)
                {
                    for (int i = 0; i < ct.Pnts.Length; i++)
                    {
                        DataRow dr = Dt.NewRow();
                        dr["Distance"] = ct.Pnts[i].Distance.ToDbl(uom);
                        dr["Signal"] = ct.Pnts[i].signal;
                        dr["SNR"] = ct.Pnts[i].snr;
                        Dt.Rows.Add(dr);
                    }
                }
                return true;
            }



        }




        /// <summary>
        /// One calibration point: distance with its unit, signal and snr.
        /// </summary>
        public struct CalPnt
        {
            public clsUOMv3.DistUOM Distance;
            public double signal;
            public int snr;
        }
        public class CalConfirmPt
        {
            public clsUOMv3.DistUOM Distance;
            public clsUOMv3.DistUOM DistError;
        }
        /// <summary>
        /// One reading: raw signal and snr, derived distances with tare, scaled snr values and RC
        /// voltages.
        /// </summary>
        public class Target
        {
            public DateTime timeStamp;
            public ushort delta;
            public float tempBrd;
            public double signal;
            public uint snr;
            public double snr100; //0-100 indicator
            public double snrp;
            public clsUOMv3.DistUOM near;
            public clsUOMv3.DistUOM nearTare;
            public clsUOMv3.DistUOM far;
            public clsUOMv3.DistUOM farTare;
            public uint ran;
            public uint adj;
            public double ranV;
            public double adjV;
            public double outV;
            public double snrV;

            /// <summary>
            /// Copies every field except delta.
            /// </summary>
            public Target(Target t)
            {
                this.timeStamp = t.timeStamp;
                this.tempBrd = t.tempBrd;
                this.signal = t.signal;
                this.snr = t.snr;
                this.snr100 = t.snr100;
                this.snrp = t.snrp;
                this.near = t.near;
                this.nearTare = t.nearTare;
                this.far = t.far;
                this.farTare = t.farTare;
                this.ran = t.ran;
                this.adj = t.adj;
                this.ranV = t.ranV;
                this.adjV = t.adjV;
                this.outV = t.outV;
                this.snrV = t.snrV;
            }
            /// <summary>
            /// signal starts as NaN, so GetDistance rejects a target that has never been read.
            /// </summary>
            public Target()
            {
                this.signal = double.NaN;
            }
            /// <summary>
            /// Marks the reading invalid: NaN for temperature, signal and the snr percentages, and
            /// zero scalars that keep their units.
            /// </summary>
            public void Clear()
            {
                this.timeStamp = DateTime.Now;
                this.tempBrd = float.NaN;
                this.signal = double.NaN;
                this.snr = 0;
                this.snr100 = double.NaN;
                this.snrp = double.NaN;
                this.near.scalar = 0;
                this.nearTare.scalar = 0;
                this.far.scalar = 0;
                this.farTare.scalar = 0;
                this.ran = 0;
                this.adj = 0;
                this.ranV = 0;
                this.adjV = 0;
                this.outV = 0;
                this.snrV = 0;

            }
        }


        public enum E_DMS_HWtype : int { DMSv2, DMSFv2, DMSv3, BTmod, D_DCA, RC_DCA, UCM, oMod, unknown, DMS, DMSF, uDMS, DD, BDMS }
        /// <summary>
        /// Values assigned to DMSstate as operations start.
        /// </summary>
        public enum E_DMSstate { off, opening, getConfig, setConfig, getCal, setCal, getTarget, streamStart, stream, streamStop, closing, CLIdetect, bpsChange }
    }

}
