/*
 * Drives the two serial bootloader protocols that push the paged firmware image in pagedatalist to
 * a sensor over a ComV3 link. FWupdate_v1 uses a binary handshake: it waits for BLprefix and sends
 * BLstart. Then, for each page, it waits for "p", sends a two-byte page number and the raw bytes,
 * and checks the echo. FWupdate_v2 uses text commands, reading each "FW_BL" reply through GetLine
 * and taking its "data" field with GetVal. Both fall back to a user-driven power cycle when the
 * prompt is not seen, and both close the port before every return.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Threading.Tasks;

namespace SelleLin
{
    partial class clsFW_v2
    {
        public async Task<bool> FWupdate_v1(ComV3 com, clsDMSv3.E_DMS_HWtype dmsType, string strFWver, TextBox txt1)
        {
            // An empty send just listens: the sensor should print BLprefix within 5 s of the
            // reboot StartFWupdate issued, otherwise the user is asked to power-cycle it.
            if (!(await com.SendExpect("", BLprefix, 5000)).OK)
            {
                DialogResult resp = MessageBox.Show(
                  "Error at auto-reset\n" +
                  "Manual power reset required\n" +
                  "Remove sensor power, press OK, then apply power (off then back on)\n" +
                  "Power reset must be within 8 seconds of pressing OK", "Manual Reset", MessageBoxButtons.OKCancel);
                if (resp == DialogResult.Cancel)
                {
                    com.Close();
                    return false;
                }
                txt1.AppendText("\r\nWaiting for manual power reset...");
                // 9 s covers the 8 s window promised in the dialog with some margin.
                if (!(await com.SendExpect("", BLprefix, 9000)).OK)
                {
                    MessageBox.Show("Sensor not found\r\nCheck connection and power");
                    com.Close();
                    return false;
                }
            }

            // A Write result other than 0 is treated as a failed send.
            if (com.Write(BLstart) != 0)
            {
                MessageBox.Show("write error");
                com.Close();
                return false;
            }
            txt1.AppendText("\r\nprogramming sensor...");
            string strsuffix = "";
            for (int pagecnt = 0; pagecnt < pagedatalist.Count; pagecnt++)
            {
                // The status box ends with the previous "page:N" text; cutting strsuffix.Length
                // characters and appending the new suffix turns e.g. "...page:4" into "...page:5",
                // giving a live counter.
                string strStatus = txt1.Text;
                txt1.Text = strStatus.Substring(0, txt1.Text.Length - strsuffix.Length);
                strsuffix = "page:" + pagecnt.ToString();
                txt1.AppendText(strsuffix);

                // The bootloader sends "p" each time it is ready for the next page.
                if (!(await com.SendExpect("", "p", 4000)).OK)
                {
                    MessageBox.Show("page (p) not received");
                    com.Close();
                    return false;
                }

                // Page number goes high byte first: page 258 (0x0102) is sent as 0x01 then 0x02.
                byte[] page_c = new byte[2];
                page_c[0] = (byte)((pagedatalist[pagecnt].page >> 8) & 0xff);
                page_c[1] = (byte)(pagedatalist[pagecnt].page & 0xff);
                await Task.Run(() => { com.Write(page_c); com.Write(pagedatalist[pagecnt].data); });
                // The sensor echoes the page back, so the buffer is sized to the page for a
                // byte-for-byte comparison.
                byte[] confirm = new byte[pagedatalist[pagecnt].data.Length];
                await Task.Run(() => com.Read(ref confirm, 2000));

                bool Aequal = confirm.SequenceEqual(pagedatalist[pagecnt].data);
                if(Aequal)
                {
                    // "+" acknowledges a matching echo; a mismatch instead aborts the whole update
                    // with the port closed.
                    com.Write("+");
                    continue;
                }
                MessageBox.Show("failed page confirm");
                com.Close();
                return false;
            }
            // Two 0xAA bytes are sent after the last page as the closing sequence.
            com.Write(new byte[] { 0xaa, 0xaa });
            txt1.AppendText("\r\nFirmware complete");
            com.Close();
            return true;
        }

        public async Task<bool> FWupdate_v2(ComV3 com, clsDMSv3.E_DMS_HWtype dmsType, string strFWver, TextBox txt1)
        {
            // Sets this protocol's own prompt, replacing the empty prefix HWspecLoad gives oMod
            // and UCM.
            BLprefix = "BL?";     
            // Blocks for 100 ms, then drops reboot output already buffered so the prompt search
            // sees only new data.
            Task.Delay(100).Wait();
            com.ClearRx();

            if (!(await com.SendExpect("", BLprefix, 5000, ComV3.E_SEcheck.end)).OK)
            {
                DialogResult resp = MessageBox.Show(
                  "Error at auto-reset\n" +
                  "Manual power reset required\n" +
                  "Press OK then toggle sensor power (off then back on)\n" +
                  "Power reset must be within 8 seconds of pressing OK", "Manual Reset", MessageBoxButtons.OKCancel);
                if (resp == DialogResult.Cancel)
                {
                    com.Close();
                    return false;
                }
                txt1.AppendText("\r\nWaiting for manual power reset...");
                if (!(await com.SendExpect("", BLprefix, 9000)).OK)
                {
                    MessageBox.Show("Sensor not found\r\nCheck connection and power");
                    com.Close();
                    return false;
                }
            }
            Task.Delay(100).Wait();

            if (com.Write("/FW start 1\n") != 0)
            {
                MessageBox.Show("write error");
                com.Close();
                return false;
            }
            txt1.AppendText("\r\nprogramming sensor...");
            string strsuffix = "";
            string[] strRtnA = null;

            // Up to three attempts, each spending GetLine's own three reads, with the start
            // command resent between tries.
            for (int cnt = 0; cnt < 3; cnt++)
            {
                strRtnA = await GetLine(com, "FW_BL");
                if (strRtnA != null) break;
                com.Write("/FW start 1\n");
            }
            if(strRtnA==null)
            {
                MessageBox.Show("null returned, FW prompt not found");
                com.Close();
                return false;
            }

            for (int pagecnt = 0; pagecnt < pagedatalist.Count; pagecnt++)
            {
                string strStatus = txt1.Text;
                txt1.Text = strStatus.Substring(0, txt1.Text.Length - strsuffix.Length);
                strsuffix = "page:" + pagecnt.ToString();
                txt1.AppendText(strsuffix);


                // Text form of a page, e.g. page 3 becomes "/FW page 3 data " followed by that
                // page's hex string.
                string cmd = "/FW page " + pagedatalist[pagecnt].page.ToString() + " data " +
                            pagedatalist[pagecnt].strHex;
                await Task.Run(() => { com.WriteLn(cmd); });

                strRtnA = await GetLine(com, "FW_BL");
                // The reply carries back the data the bootloader received; it must equal the sent
                // hex exactly.
                string dataRtn=GetVal(strRtnA, "data");
                if(dataRtn!= pagedatalist[pagecnt].strHex)
                {
                    DialogResult resp = MessageBox.Show(
                  "unequal page, \r\n"+
                  " page sent: "+pagedatalist[pagecnt].strHex.Length.ToString()+"/\r\n" +
                  pagedatalist[pagecnt].strHex+"\r\n"+
                  " page recv: "+ dataRtn?.Length.ToString() + "\r\n" + dataRtn, 
                  "Firmware", MessageBoxButtons.OKCancel);
                    if (resp == DialogResult.Cancel)
                    {
                        com.Close();
                        return false;
                    }
                    // Decrementing cancels the loop's increment, so choosing OK resends the same
                    // page; Cancel aborts.
                    pagecnt--;
                }
                // A null reply already fails the comparison above, so this message only appears
                // after the user chose to retry.
                if(strRtnA==null)
                {
                    MessageBox.Show("blank line at x2");
                    continue;
                }
            }
            // After the last page a reboot command is sent, then the port is closed.
            com.WriteLn("/reboot");
            txt1.AppendText("\r\nFirmware complete");
            com.Close();
            return true;
        }

        /// <summary>
        /// Reads up to three lines, 1.5 s each, with ReadLn_S ending on byte 10 (line feed), and
        /// returns the split tokens of the first line whose first token equals cmdName; other lines
        /// are discarded. With an empty cmdName the last line read is returned even if unmatched;
        /// otherwise three misses give null.
        /// </summary>
        public async Task<string[]> GetLine(ComV3 com, string cmdName)
        {
            string strRtn = "";
            string[] strRtnA = null;
            int cnt = 0;
            while (cnt < 3)
            {
                await Task.Run(() => { strRtn = com.ReadLn_S(1500, 10); });
                strRtnA = clsUtil2.SplitLine(strRtn);
                if (strRtnA != null && strRtnA.Length >= 1 && strRtnA[0] == cmdName)
                {
                    return strRtnA;
                }
                cnt++;
            }
            if (cmdName == "")
                return strRtnA;
            return null;
        }

        /// <summary>
        /// Treats the tokens after the optional command word as key/value pairs. Example:
        /// ["FW_BL","page","3","data","AB"] with key "data" tests index 1 ("page"), then 3
        /// ("data"), and returns "AB". Null input, a missing key, or a key that is the last token
        /// give null; only key positions are tested, so a value equal to key is never taken for it.
        /// </summary>
        public string GetVal(string[] lineA, string key,bool cmdIncluded=true)
        {
            int st = 0;
            if (lineA == null) return null;
            if (cmdIncluded) st = 1;
            for (int i = st; i < lineA.Length; i += 2)
            {
                if(lineA[i]==key)
                {
                    i++;
                    if (i >= lineA.Length) return null;
                    return lineA[i];
                }
            }
            return null;
        }

    }
}
