/*
 * Holds the firmware-update state and the helpers around it. The type and version combo boxes are
 * filled from d_HWtypes and from resources whose key prefix marks the hardware type; the chosen
 * version names one resource of Intel HEX text. HWspecLoad sets page size, image size and
 * bootloader strings for a type. HexToImage turns the HEX text into memimage and then
 * pagedatalist, which the bootloader routines send page by page. ConfigUpdate then writes a model
 * flag and serial through the sensor's serial menu, and FullUpdate chains update and configuration
 * from the form's controls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace SelleLin
{
    public partial class clsFW_v2
    {
        /// <summary>
        /// One flash page as sent: its index, its bytes, and those bytes as uppercase hex without
        /// separators (two characters per byte), which the text protocol sends and compares.
        /// </summary>
        public class PageData
        {
            public UInt16 page;
            public byte[] data;
            public string strHex;
        }
        /// <summary>
        /// One parsed Intel HEX record; intvals holds every byte after the leading colon, including
        /// count, address, type and checksum.
        /// </summary>
        public class HexLine
        {
            public string strline;
            public byte[] intvals;
            public byte chksum;      //hex file checksum 
            public byte chksumPC;    //calculated file chksum

            public byte count;  //byte count
            public UInt16 addr; //hi byte, low byte of local address
            public byte rectype;//record type
            public byte[] data;
            /// <summary>
            /// Reads count entries from data, which HexToImage sizes to count.
            /// </summary>
            public override string ToString()
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("addr:" + addr.ToString() +
                  " rec:" + rectype.ToString() +
                  " chksum:" + chksum.ToString() +
                  " chkPC:" + chksumPC.ToString());
                sb.Append(" count:" + count.ToString());
                sb.Append(" data:");
                for (int i = 0; i < count; i++)
                {
                    sb.Append(" " + data[i].ToString());
                }
                return sb.ToString();
            }
        }

        /// <summary>
        /// These defaults are replaced per hardware type by HWspecLoad.
        /// </summary>
        public int pageSize = 256;
        public string BLprefix = "s";
        public string BLstart = "Y";


        public clsDMSv3.E_DMS_HWtype DMStype = clsDMSv3.E_DMS_HWtype.DMS;
        public List<HexLine> hexlinelist = new List<HexLine>();
        /// <summary>
        /// Indexed directly by the 16-bit record addresses; HWspecLoad reallocates it per type.
        /// </summary>
        public byte[] memimage = new byte[0x10000];
        public List<PageData> pagedatalist = new List<PageData>();
    }

    //---------------------------DMS type  ----------------------------------------

    public partial class clsFW_v2
    {
        /// <summary>
        /// Versions for the current type, set by HWspecLoad.
        /// </summary>
        public string[] fwNames;


        /// <summary>
        /// Display label to hardware type; SetDMStypeCombo binds these pairs so the combo shows Key
        /// and returns Value as SelectedValue.
        /// </summary>
        public static Dictionary<string, clsDMSv3.E_DMS_HWtype> d_HWtypes = new Dictionary<string, clsDMSv3.E_DMS_HWtype>()
        {
            {"DMS, mDMS, muDMS",clsDMSv3.E_DMS_HWtype.DMS },
            {"DMSF, mDMSF, muDMSF", clsDMSv3.E_DMS_HWtype.DMSF },
            {"microDMS", clsDMSv3.E_DMS_HWtype.uDMS },
            {"DD", clsDMSv3.E_DMS_HWtype.DD },
            {"bDMS", clsDMSv3.E_DMS_HWtype.BDMS },
            {"oMod", clsDMSv3.E_DMS_HWtype.oMod },
            {"UCM", clsDMSv3.E_DMS_HWtype.UCM }
        };

        /// <summary>
        /// Stored by SetFWverCombo so the type-combo handler can refill the version list; while
        /// null the handler does nothing.
        /// </summary>
        static ComboBox cmbFWver;
        public static void SetDMStypeCombo(ComboBox cmb)
        {
            cmb.DataSource = new BindingSource(d_HWtypes, null);
            cmb.DisplayMember = "Key";
            cmb.ValueMember = "Value";

            // Removing before adding keeps a single subscription when the combo is set up more
            // than once.
            cmb.SelectedIndexChanged -= DMStypeCombo_Changed;
            cmb.SelectedIndexChanged += DMStypeCombo_Changed;
        }

        

        public static void SetFWverCombo(ComboBox cmb, clsDMSv3.E_DMS_HWtype hwType)
        {
            string[] rs = GetFWversions(hwType);
            cmb.Items.Clear();
            // In factory mode "file" comes first; StartFWupdate answers it with a file dialog.
            if (clsUtil2.FactoryMode) cmb.Items.Add("file");
            cmb.Items.AddRange(rs);
            // Selects the last entry, the last version in GetFWversions' sorted order; with no
            // entries the index becomes -1.
            cmb.SelectedIndex = cmb.Items.Count - 1;
            cmbFWver = cmb;
        }



        public static void SetFWcontrols(ComboBox cmbType, ComboBox cmbFWver, ComboBox cmbCable)
        {
            SetDMStypeCombo(cmbType);
            SetFWverCombo(cmbFWver, (clsDMSv3.E_DMS_HWtype)cmbType.SelectedValue);
            // Index 0 means no cable flag; FullUpdate maps 1 to "r" and 2 to "d".
            cmbCable.SelectedIndex = 0;
        }

        public static void DMStypeCombo_Changed(object sender, System.EventArgs e)
        {
            ComboBox cmbType = sender as ComboBox;
            if (cmbFWver == null) return;
            SetFWverCombo(cmbFWver, (clsDMSv3.E_DMS_HWtype)cmbType.SelectedValue);
        }


        //---------------------------FW Version image  ----------------------------------------

        public static string GetFWimage(string FWver)
        {
            // Returns the text of the one resource whose key, with underscores turned into dots,
            // contains FWver. Example: "2.1" matches a key "txtfw_2_1", seen as "txtfw.2.1". The
            // test is a case-sensitive substring match, so if "2.1" also appears in a second key
            // such as one for "2.10", both match and "" is returned; no match also gives "".
            System.Resources.ResourceSet resourceSet = FirmwareUpdate_v2.Properties.Resources.ResourceManager.GetResourceSet(System.Globalization.CultureInfo.CurrentCulture, true, true);
            bool bfound = false;
            bool bfoundMultiple = false;
            string strHex = "";
            foreach (System.Collections.DictionaryEntry entry in resourceSet)
            {
                string resourceKey = entry.Key.ToString();
                resourceKey = resourceKey.Replace('_', '.');
                if (resourceKey.Contains(FWver))
                {
                    strHex = entry.Value.ToString();
                    if (bfound) bfoundMultiple = true;
                    bfound=true;
                }
            }
            if (bfound && !bfoundMultiple) return strHex;
            else return "";
        }

        /// <summary>
        /// Scans lowercased resource keys for a type-specific prefix and keeps the rest with
        /// underscores as dots. Example for DMS: "txtfw_2_1" starts with "txtfw_2", Substring(6)
        /// drops "txtfw_" leaving "2_1", listed as "2.1"; uDMS cuts the same way. For BDMS, DD,
        /// oMod and UCM the cut falls one character past the prefix.
        /// </summary>
        public static string[] GetFWversions(clsDMSv3.E_DMS_HWtype t)
        {
            System.Resources.ResourceSet resourceSet = FirmwareUpdate_v2.Properties.Resources.ResourceManager.GetResourceSet(System.Globalization.CultureInfo.CurrentCulture, true, true);
            List<string> d = new List<string>();
            foreach (System.Collections.DictionaryEntry entry in resourceSet)
            {
                string resourceKey = entry.Key.ToString();
                resourceKey = resourceKey.ToLower();
                switch (t)
                {
                    case clsDMSv3.E_DMS_HWtype.DMS:
                        if (resourceKey.StartsWith("txtfw_2"))
                        {
                            d.Add(resourceKey.Substring(6).Replace('_', '.'));
                        }
                        break;
                    case clsDMSv3.E_DMS_HWtype.DMSF:
                        if (resourceKey.StartsWith("txtfw_2"))
                        {
                            string ver = resourceKey.Substring(6).Replace('_', '.'); //discard ver
                        }
                        break;
                    case clsDMSv3.E_DMS_HWtype.uDMS:
                        if (resourceKey.StartsWith("txtfw_3"))
                        {
                            d.Add(resourceKey.Substring(6).Replace('_', '.'));
                        }
                        break;
                    case clsDMSv3.E_DMS_HWtype.BDMS:
                        if (resourceKey.StartsWith("txtfw_btb"))
                        {
                           d.Add(resourceKey.Substring(10).Replace('_', '.'));
                        }
                        break;
                    case clsDMSv3.E_DMS_HWtype.DD:
                        if (resourceKey.StartsWith("txtfw_d_x"))
                        {
                            d.Add(resourceKey.Substring(10).Replace('_', '.'));
                        }
                        break;
                    case clsDMSv3.E_DMS_HWtype.oMod:
                        if (resourceKey.StartsWith("txtfw_rcm_x"))
                        {
                            d.Add(resourceKey.Substring(12).Replace('_', '.'));
                        }
                        break;
                    case clsDMSv3.E_DMS_HWtype.UCM:
                        if (resourceKey.StartsWith("txtfw_rc_x"))
                        {
                            d.Add(resourceKey.Substring(11).Replace('_', '.'));
                        }
                        break;
                    default:
                        break;
                }
            }
            // Default string order, not numeric: "2.10" sorts before "2.9".
            d.Sort();
            return d.ToArray();
        }


    }


    //---------------------------Configuration  ----------------------------------------
    public partial class clsFW_v2
    {
        /// <summary>
        /// Parses Intel HEX text into hexlinelist, lays data records into memimage, then cuts
        /// memimage into pagedatalist. Returns the page count, or 0 after a checksum error.
        /// </summary>
        public int HexToImage(string hexData)
        {
            hexData = hexData.Trim();
            string[] lines = hexData.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            hexlinelist.Clear();
            foreach (string line in lines)
            {
                HexLine hl = new HexLine();
                // Substring(1) drops the leading ':' before the hex pairs are decoded.
                hl.strline = line.Substring(1).Trim();
                hl.intvals = new byte[hl.strline.Length / 2];
                for (int i = 0; i < hl.strline.Length / 2; i++)
                {
                    hl.intvals[i] = Convert.ToByte(hl.strline.Substring(i * 2, 2), 16);
                }
                hl.chksum = hl.intvals.Last();
                int sum = 0;
                for (int i = 0; i < hl.intvals.Length - 1; i++)
                {
                    sum += hl.intvals[i];
                }
                // Two's complement of the byte sum. Example: ":0100000055AA" gives bytes 01 00 00
                // 00 55 summing to 0x56; (~0x56 + 1) & 0xFF = 0xAA, equal to the last byte.
                hl.chksumPC = (byte)((~sum + 1) & 0xff);
                hl.count = hl.intvals[0];
                // Big-endian: address bytes 0x12, 0x34 give 0x1234.
                hl.addr = (UInt16)(hl.intvals[1] * 256 + hl.intvals[2]);
                hl.rectype = hl.intvals[3];
                hl.data = new byte[hl.count];
                for (int i = 0; i < hl.count; i++)
                {
                    hl.data[i] = hl.intvals[i + 4];
                }
                // The first bad record stops parsing; hexlinelist keeps the records read so far
                // while memimage and pagedatalist stay as they were.
                if (hl.chksum != hl.chksumPC)
                {
                    MessageBox.Show("Checksum error");
                    return 0;
                }
                hexlinelist.Add(hl);
            }

            // Bytes that no data record covers stay 0xFF in the pages sent.
            for (int i = 0; i < memimage.Length; i++)
            {
                memimage[i] = 0xff;
            }
            foreach (HexLine hl in hexlinelist)
            {
                // Only type 0 (data) records are placed; all others, extended-address records
                // included, are skipped, so only the 16-bit address range is used. An address plus
                // length past the end of memimage throws.
                if (hl.rectype != 0) continue;
                for (int i = 0; i < hl.data.Length; i++)
                {
                    memimage[hl.addr + i] = hl.data[i];
                }
            }

            pagedatalist.Clear();
            // Every page is built, all-0xFF ones included: 0x10000/256 gives 256 pages, oMod's
            // 0x4000/128 gives 128, BDMS's 0x10000/512 gives 128.
            for (int page = 0; page * pageSize < memimage.Length; page++)
            {
                PageData pd = new PageData();
                pd.data = new byte[pageSize];
                pd.strHex = "";
                Array.Copy(memimage, page * pageSize, pd.data, 0, pageSize);
                pd.strHex = BitConverter.ToString(pd.data).Replace("-", string.Empty);
                pd.page = (UInt16)page;
                pagedatalist.Add(pd);
            }
            return pagedatalist.Count;
        }

        /// <summary>
        /// Resets page size and image to 256 bytes and 64 KiB, then applies per-type values.
        /// BLprefix is what the binary bootloader prints when ready, and BLstart is what is sent to
        /// start it. oMod and UCM get empty strings because FWupdate_v2 sets its own prompt.
        /// </summary>
        public void HWspecLoad(clsDMSv3.E_DMS_HWtype dmstype)
        {
            DMStype = dmstype;

            fwNames = GetFWversions(DMStype);

            pageSize = 256;
            memimage = new byte[0x10000];

            switch (DMStype)
            {
                case clsDMSv3.E_DMS_HWtype.DMS:
                    BLprefix = "s";
                    BLstart = "Y";
                    break;
                case clsDMSv3.E_DMS_HWtype.DMSF:
                    BLprefix = "f";
                    BLstart = "F";
                    break;
                case clsDMSv3.E_DMS_HWtype.uDMS:
                    BLprefix = "u";
                    BLstart = "U";
                    break;
                case clsDMSv3.E_DMS_HWtype.BDMS:
                    pageSize = 512;
                    BLprefix = "b";
                    BLstart = "B";
                    break;
                case clsDMSv3.E_DMS_HWtype.DD:
                    BLprefix = "d";
                    BLstart = "D";
                    break;
                case clsDMSv3.E_DMS_HWtype.oMod:
                    memimage = new byte[0x4000];
                    pageSize = 128;
                    BLprefix = "";
                    BLstart = "";
                    break;
                case clsDMSv3.E_DMS_HWtype.UCM:
                    BLprefix = "";
                    BLstart = "";
                    break;
                case clsDMSv3.E_DMS_HWtype.unknown:
                    // Only a message: pageSize and memimage keep the defaults set above, and
                    // BLprefix and BLstart keep their previous values.
                    MessageBox.Show("unknown DMS type called in HWspecCalc");
                    break;
            }

        }


        /// <summary>
        /// Writes the model flag and serial through the sensor's serial configuration menu. Only
        /// DMS and DMSF are handled; other types just close the port and return true. An empty
        /// RCDflag or a serial of 0 keeps the value read from the sensor.
        /// </summary>
        public async Task<bool> ConfigUpdate(
            ComV3 com, TextBox txtStatus,
            clsDMSv3.E_DMS_HWtype dmsHWType, string RCDflag, int serial, bool reboot = false)
        {
            if (com.openState == ComV3.E_OpenState.Closed) com.Open();
            if (reboot)
            {
            }


            string strRtn;
            switch (dmsHWType)
            {
                case clsDMSv3.E_DMS_HWtype.DMS:
                case clsDMSv3.E_DMS_HWtype.DMSF:
                    // Listens for "c" up to two times, 7 s each, before asking for the menu.
                    if (!(await com.SendExpect("", "c", 7000, ComV3.E_SEcheck.end)).OK)
                    {
                        if (!(await com.SendExpect("", "c", 7000, ComV3.E_SEcheck.end)).OK)
                        {
                            MessageBox.Show("serial config not found");
                            com.Close();
                            return false;
                        }
                    }

                    if (!(await com.SendExpect("c", "Entering configuration mode(model+", 5000)).OK)
                    {
                        MessageBox.Show("Firmware upload complete but serial config not found-stage 2");
                        com.Close();
                        return false;
                    }
                    txtStatus.AppendText("\r\nserial config detected");
                    com.ClearRx();
                    // A space and newline bring up the menu; replies are then read as
                    // ':'-terminated fields: "config", the model flag, then the serial.
                    com.Write(" \n");
                    strRtn = com.ReadLn_S(3000, 0x3a/*':'*/);
                    if (strRtn.Trim() != "config")
                    {
                        MessageBox.Show("configuration menu not found\r\n" + strRtn);
                        com.Close();
                        return false;
                    }
                    string RCDflagDMS = com.ReadLn_S(1000, 0x3a/*':'*/).Trim();
                    if (RCDflagDMS == "d")
                        txtStatus.AppendText("\r\nd model found");
                    else if (RCDflagDMS == "r")
                        txtStatus.AppendText("\r\nrc model found");
                    else
                    {
                        txtStatus.AppendText("\r\nmodel not detected");
                        com.Close();
                        return false;
                    }

                    if (RCDflag == null || RCDflag == "") RCDflag = RCDflagDMS;

                    strRtn = com.ReadLn_S(1000, 0x3a/*':'*/);
                    int serialDMS;
                    // A failed parse leaves 0, which the 1..32000 range check rejects.
                    int.TryParse(strRtn, out serialDMS);
                    if (serialDMS < 1 || serialDMS > 32000)
                    {
                        txtStatus.AppendText("\r\nserial not detected");
                        com.Close();
                        return false;
                    }
                    txtStatus.AppendText("\r\nDMS serial=" + serialDMS.ToString());
                    if (serial == 0) serial = serialDMS;

                    string configOut = RCDflag + serial.ToString();
                    // The expected echo pads the serial to five characters: flag "r" and serial
                    // 1234 send "r1234\n" and wait for "r: 1234:".
                    string configPrefix = RCDflag + ":" + serial.ToString().PadLeft(5) + ":";
                    if (!(await com.SendExpect(configOut + "\n", configPrefix)).OK)
                    {
                        MessageBox.Show("config confirm failed");
                        com.Close();
                        return false;
                    }

                    txtStatus.AppendText("\r\nupdate=" + configPrefix);


                    // "s" saves the settings; "save:" is the confirmation awaited.
                    if (!(await com.SendExpect("s\n", "save:")).OK)
                    {
                        MessageBox.Show("config confirm failed stage 2");
                        com.Close();
                        return false;
                    }

                    com.Close();

                    break;


                default:
                    com.Close();
                    break;
            }

            return true;
        }

        #region Update

        /// <summary>
        /// Runs the firmware update, then the configuration, from the form's controls, stopping at
        /// the first failure. The serial must parse as 0..65535; 0 tells ConfigUpdate to keep the
        /// sensor's own serial.
        /// </summary>
        public static async Task<bool> FullUpdate(
            ComboBox cmbPort, TextBox txt1,
            ComboBox cmbType, ComboBox cmbFWver, ComboBox cmbCable, TextBox txtSerial)
        {
            ushort ser;
            if (!UInt16.TryParse(txtSerial.Text, out ser)) return clsUtil2.bRtn("Enter valid serial numer", false);
            clsFW_v2 fw = new clsFW_v2();
            ComV3 com = new ComV3(cmbPort);
            clsDMSv3.E_DMS_HWtype type = (clsDMSv3.E_DMS_HWtype)cmbType.SelectedValue;
            string sfw = (string)cmbFWver.SelectedItem;
            bool res = await fw.StartFWupdate(com, type, sfw, txt1);
            if (!res) return false;

            string strCable = "";
            // Cable index 0 leaves the flag empty, so the sensor's own model flag is kept.
            if (cmbCable.SelectedIndex == 1) strCable = "r";
            if (cmbCable.SelectedIndex == 2) strCable = "d";
            // StartFWupdate closed the port on success; ConfigUpdate reopens it when its state
            // reads Closed.
            if (!await fw.ConfigUpdate(com, txt1, type, strCable, ser)) return false;

            txt1.AppendText("\r\nFinished");
            return true;
        }

        #endregion
    }
}
