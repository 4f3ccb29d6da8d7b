/*
 * Finds serial ports and FTDI USB devices, lists them in registered combo boxes, and wraps a
 * chosen port so received bytes are buffered for blocking and async reads. FindComsAsync marks
 * every registered box as scanning, runs the RS232 scan and, when FTD2XX.DLL loads, the FTDI scan
 * on a worker task, then refills each box from g_coms. A ComV3 is built from a ComConnectV3 and
 * talks through either a SerialPort or an FTDI handle. Open starts a background loop that copies
 * incoming bytes into a CirBuf while openState is Open. The Read, ReadLn and SendExpect methods
 * take bytes from that buffer, not from the device. CirBuf keeps one write index and two read
 * indices, so two readers can consume the same stream independently.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Drawing;
using FTD2XX_NET;
using static SelleLin.clsUtil2;
using Debug = System.Diagnostics.Debug;

namespace SelleLin
{
    /// <summary>
    /// Holds the port list and combo box list as static fields, so every form that registers a box
    /// shares one scan result.
    /// </summary>
    public static class ComUtilV3
    {
        /// <summary>
        /// Each FindComs_* method first drops the entries of its own type and then appends new
        /// ones. Rerunning one scan therefore does not duplicate its entries and keeps the other
        /// type's entries.
        /// </summary>
        public static List<ComConnectV3> g_coms = new List<ComConnectV3>();
        /// <summary>
        /// Used by cmbBPSlist when no list is passed. It contains 19200, the fallback of cmbGetBPS,
        /// so a box with no selection ends up at index 1.
        /// </summary>
        public static int[] BPSlistDefault = new int[] { 9600, 19200, 38400, 57600, 62500, 115200, 125000, 200000, 250000, 1000000 };
        public static List<ComboBox> g_cmbBox = new List<ComboBox>();
        /// <summary>
        /// LoadLibrary and FreeLibrary are used by FindComsAsync to test whether FTD2XX.DLL can be
        /// loaded before any FTDI call is made.
        /// </summary>
        [DllImport("kernel32.dll")]
        static extern IntPtr LoadLibrary(string dllToLoad);
        [DllImport("kernel32.dll")]
        static extern bool FreeLibrary(IntPtr hModule);
        /// <summary>
        /// Set on each FindComsAsync call. It is true when FTD2XX.DLL loaded, and decides whether
        /// the FTDI scan runs.
        /// </summary>
        public static bool FTDIflag;
        /// <summary>
        /// While a scan is awaiting, another FindComsAsync call returns at once without scanning or
        /// touching the boxes.
        /// </summary>
        public static bool ScanInProgress = false;
        public enum eComTypes { RS232, FTDI }
        /// <summary>
        /// ADD to list of combolists to be updated by FindComsAsync
        /// </summary>
        /// <param name="cmb"></param>
        /// <returns>false error, true OK</returns>
        public static bool AddCmbBox(ComboBox cmb)
        {
            if (cmb == null) return false;
            // A box that is already registered is not added again, so each scan fills it once. The
            // method still returns true in that case.
            if (!g_cmbBox.Exists(val => val == cmb))
            {
                g_cmbBox.Add(cmb);
            }
            return true;
        }
        /// <summary>
        /// Find all RS232 ports and updates
        /// combolist
        /// </summary>
        public static void FindComs_RS()
        {
            g_coms = g_coms.FindAll(c => c.comType != eComTypes.RS232);
            // Name gets a "COM: " prefix for display through ToString. ConnectString keeps the
            // bare port name, which Open passes to the SerialPort constructor.
            string[] portnames = SerialPort.GetPortNames();
            foreach (var name in portnames)
            {
                ComConnectV3 com = new ComConnectV3();
                com.Name = "COM: " + name;
                com.ShortName = name;
                com.ConnectString = name;
                com.comType = eComTypes.RS232;
                g_coms.Add(com);
            }
        }
        /// <summary>
        /// Find all FTDI ports
        /// updates combolist
        /// </summary>
        public static void FindComs_FTDI()
        {
            g_coms = g_coms.FindAll(c => c.comType != eComTypes.FTDI);
            // A new FTDI object is used only to count and list the attached devices. The array is
            // sized from the reported count so GetDeviceList has one node per device.
            FTDI ftdi = new FTDI();
            uint ndev = 0;
            ftdi.GetNumberOfDevices(ref ndev);
            FTDI.FT_DEVICE_INFO_NODE[] ftdiDeviceList = new FTDI.FT_DEVICE_INFO_NODE[ndev];
            ftdi.GetDeviceList(ftdiDeviceList);

            foreach (var item in ftdiDeviceList)
            {
                // Only devices whose description, after trimming leading whitespace, starts with
                // one of these prefixes are listed. The untrimmed description is stored as
                // ConnectString because Open uses it with OpenByDescription.
                if (item.Description.TrimStart().StartsWith("muDMS")
                    || item.Description.TrimStart().StartsWith("mu2DMS")
                    || item.Description.TrimStart().StartsWith("bDMS")
                    || item.Description.TrimStart().StartsWith("microDMS")
                    || item.Description.TrimStart().StartsWith("Welralor")
                    || item.Description.TrimStart().StartsWith("UCM"))
                {
                    ComConnectV3 com = new ComConnectV3();
                    com.Name = "USB: " + item.Description;
                    com.ShortName = item.Description;
                    com.ConnectString = item.Description;
                    com.comType = eComTypes.FTDI;
                    g_coms.Add(com);
                }
            }
        }
        /// <summary>
        /// Fills combolist
        /// </summary>
        /// <param name="cmb"></param>
        /// <param name="bpsList"></param>
        public static void cmbBPSlist(ComboBox cmb, int[] bpsList = null)
        {
            // The current rate is read before the items are cleared, so the same rate stays
            // selected if the new list contains it. For example, 115200 selected with the default
            // list gives index 5. A rate that is not in the list gives IndexOf -1, which leaves
            // nothing selected.
            int bpsLast = cmbGetBPS(cmb);
            cmb.Items.Clear();
            if (bpsList == null)
            {
                foreach (var bp in BPSlistDefault)
                    cmb.Items.Add(bp);
                cmb.SelectedIndex = Array.IndexOf(BPSlistDefault, bpsLast);
            }

            else
            {
                foreach (var bp in bpsList)
                    cmb.Items.Add(bp);
                cmb.SelectedIndex = Array.IndexOf(bpsList, bpsLast);
            }
        }
        /// <summary>
        /// return last BPS in list 
        /// </summary>
        /// <param name="cmb"></param>
        /// <returns></returns>
        public static int cmbGetBPS(ComboBox cmb)
        {
            // With no selection this returns 19200. The cast expects the boxed int items that
            // cmbBPSlist adds.
            if (cmb.SelectedIndex < 0) return 19200;
            return (int)cmb.SelectedItem;
        }
        /// <summary>
        /// Scans for comports
        /// </summary>
        /// <returns></returns>
        public static async Task FindComsAsync()
        {
            if (ScanInProgress) return;
            ScanInProgress = true;
            // This load only tests availability. FreeLibrary below releases the handle straight
            // away.
            IntPtr pDll = LoadLibrary("FTD2XX.DLL");
            if (pDll == IntPtr.Zero)
                FTDIflag = false;
            else
                FTDIflag = true;
            FreeLibrary(pDll);

            // Each box's background color is saved so it can be restored after the yellow scanning
            // highlight.
            Color[] cmbBcolor = new Color[g_cmbBox.Count];

            for (int i = 0; i < g_cmbBox.Count(); i++)
            {
                g_cmbBox[i].Items.Clear();
                // The editable DropDown style lets the box show the free text "Scanning...";
                // DropDownList is restored once the items are in.
                g_cmbBox[i].DropDownStyle = ComboBoxStyle.DropDown;
                g_cmbBox[i].Text = "Scanning...";
                cmbBcolor[i] = g_cmbBox[i].BackColor;
                g_cmbBox[i].BackColor = Color.Yellow;
            }
            g_coms.Clear();
            // Both scans run on the thread pool so the UI stays responsive. The boxes are changed
            // only before this await and after it resumes.
            await Task.Run(() =>
            {
                FindComs_RS();
                if (FTDIflag) FindComs_FTDI();
            });

            for (int i = 0; i < g_cmbBox.Count(); i++)
            {
                g_cmbBox[i].BackColor = cmbBcolor[i];
                g_cmbBox[i].Text = "";
                g_cmbBox[i].DropDownStyle = ComboBoxStyle.DropDownList;
                // Every box receives the same ComConnectV3 objects, shown by their Name. The first
                // entry is selected when the list is not empty.
                g_cmbBox[i].Items.AddRange(g_coms.ToArray());
                if (g_cmbBox[i].Items.Count > 0)
                    g_cmbBox[i].SelectedIndex = 0;
            }
            ScanInProgress = false;
        }
    }
    /// <summary>
    /// Describes one port: a display Name, the ConnectString used to open it, the transport type,
    /// the baud rate and, optionally, the combo box it was taken from.
    /// </summary>
    public class ComConnectV3
    {
        public string Name { get; set; } = "";
        public string ShortName { get; set; } = "";
        public ComUtilV3.eComTypes comType { get; set; } = ComUtilV3.eComTypes.RS232;
        public string ConnectString { get; set; } = "";
        /// <summary>
        /// Open replaces any value below 300 with 19200, so 0 works as "not set".
        /// </summary>
        public int BPS { get; set; } = 19200;
        public System.Windows.Forms.ComboBox Cmb { get; set; } = null;

        public ComConnectV3()
        {
        }
        /// <summary>
        /// Copies the box's selected entry. With no selection SelectedItem is null, and Copy then
        /// only resets ConnectString and comType.
        /// </summary>
        public ComConnectV3(ComboBox cmb)
        {
            Copy((ComConnectV3)cmb.SelectedItem);
            Cmb = cmb;
        }
        /// <summary>
        /// Lets a ComV3 keep its own copy, so Open changing BPS does not alter the entry in g_coms.
        /// </summary>
        public ComConnectV3(ComConnectV3 comcon)
        {
            Copy(comcon);
        }
        /// <summary>
        /// copies fields from ComConnectV
        /// </summary>
        /// <param name="c"></param>
        public void Copy(ComConnectV3 c)
        {
            // On null, only ConnectString and comType are reset. Name, ShortName, BPS and Cmb keep
            // their values, and an RS232 Open then fails because ConnectString is empty.
            if (c != null)
            {
                BPS = c.BPS;
                ConnectString = c.ConnectString;
                Name = c.Name;
                ShortName = c.ShortName;
                comType = c.comType;
                Cmb = c.Cmb;
            }
            else
            {
                ConnectString = "";
                comType = ComUtilV3.eComTypes.RS232;
            }
        }
        /// <summary>
        /// Combo boxes display items through ToString, so the list shows Name.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
    /// <summary>
    /// A 65536-byte ring buffer. RXi is the slot written last, and RXm and RXm2 are the slots each
    /// queue read last. A queue is empty when its read index equals RXi, and its data lies in the
    /// slots after its read index up to RXi.
    /// </summary>
    public class CirBuf
    {
        public const int cirMaxIndex = 65535;
        /// <summary>
        /// Indices wrap by subtracting cirBufSize whenever they pass cirMaxIndex. For example,
        /// 65535 + 1 becomes 0.
        /// </summary>
        public const int cirBufSize = cirMaxIndex + 1;
        /// <summary>
        /// Guards the index updates made by Enque against those made by Deque and ToArray. Count
        /// and Clear read or set the indices without taking it.
        /// </summary>
        readonly object lock_obj = new object();

        readonly byte[] cirByteRx = new byte[cirBufSize];
        public int RXi = 0;
        public int RXm = 0;
        public int RXm2 = 0;

        public void Enque(byte b)
        {
            lock (lock_obj)
            {
                // ni is the slot this byte goes into, the one after RXi, wrapped to 0 after 65535.
                int ni = RXi + 1;
                if (ni > cirMaxIndex) ni -= cirBufSize;

                // If a queue already holds 65534 unread bytes, its read index moves on one, which
                // drops its oldest byte. For example, with RXi=10 and RXm=12 the count is
                // 10+65536-12=65534. After the write RXi=11 and RXm=13, and the count is still
                // 65534. The write index can never catch up with a read index, which would make a
                // full queue look empty.
                int ni2 = RXi + 2;
                if (ni2 > cirMaxIndex) ni2 -= cirBufSize;
                if (ni2 == RXm)
                    RXm++;

                if (RXm > cirMaxIndex) RXm -= cirBufSize;

                if (ni2 == RXm2)
                    RXm2++;

                if (RXm2 > cirMaxIndex) RXm2 -= cirBufSize;

                // The byte is stored before RXi moves, so a reader that sees the new RXi finds the
                // data already there.
                cirByteRx[ni] = b;
                RXi = ni;
            }
        }
        /// <summary>
        /// Peeks at the next count # of bytes in the queue
        /// and returns them as an array.
        /// if count &gt; queue count return last bytes
        /// after reading all in queue
        /// </summary>
        /// <param name="count"></param>
        /// <param name="Qnum">queue 1 orm 2</param>
        /// <returns></returns>
        public byte[] ToArray(int count, uint Qnum = 1)
        {
            // Returns null for a count of zero or less. It only looks at the bytes and does not
            // move the read index, so the same bytes can still be taken by Deque.
            if (count <= 0) return null;
            if (count > cirMaxIndex) count = cirMaxIndex;

            lock (lock_obj)
            {
                int n, m;
                // If fewer bytes are queued than asked for, the array shrinks to what is there.
                if (Count(Qnum) < count)
                    count = Count(Qnum);
                byte[] ba = new byte[count];
                if (Qnum == 1)
                    m = RXm;
                else
                    m = RXm2;
                for (int i = 0; i < count; i++)
                {
                    // m is the slot read last, so the first unread byte is at m+1, wrapped past
                    // 65535.
                    n = m + 1 + i;
                    if (n > cirMaxIndex) n -= cirBufSize;
                    ba[i] = cirByteRx[n];
                }
                return ba;
            }
        }
        public byte Deque(uint Qnum = 1)
        {
            if (Qnum == 1)
            {
                // Blocks the calling thread, polling every millisecond with no timeout. Callers
                // such as ReadLnBA_S and the timed Read overloads therefore check Count first. The
                // wait is outside the lock so Enque can keep writing.
                while (RXi == RXm)
                    Task.Delay(1).Wait();
                lock (lock_obj)
                {
                    RXm++;
                    if (RXm > cirMaxIndex) RXm -= cirBufSize;
                    return cirByteRx[RXm];
                }
            }
            else
            {
                while (RXi == RXm2)
                    Task.Delay(1).Wait();
                lock (lock_obj)
                {
                    RXm2++;
                    if (RXm2 > cirMaxIndex) RXm2 -= cirBufSize;
                    return cirByteRx[RXm2];
                }
            }
        }
        public async Task<byte> Deque_async(uint Qnum = 1)
        {
            byte b;
            if (Qnum == 1)
            {
                // Same steps as Deque, but awaits between polls so the caller's thread is not
                // blocked while the queue is empty.
                while (RXi == RXm)
                    await Task.Delay(1);
                lock (lock_obj)
                {
                    RXm++;
                    if (RXm > cirMaxIndex) RXm -= cirBufSize;
                    b = cirByteRx[RXm];
                }
            }
            else
            {
                while (RXi == RXm2) await Task.Delay(1);
                lock (lock_obj)
                {
                    RXm2++;
                    if (RXm2 > cirMaxIndex) RXm2 -= cirBufSize;
                    return cirByteRx[RXm2];
                }
            }
            return b;
        }
        /// <summary>
        /// returns the number of bytes in the queue
        /// </summary>
        /// <param name="Qnum"></param>
        /// <returns></returns>
        public int Count(uint Qnum = 1)
        {
            int m;
            if (Qnum == 1)
                m = RXm;
            else
                m = RXm2;
            // RXi is copied once so both branches use the same value. For example, m=65530 and i=4
            // give 4+65536-65530 = 10 bytes.
            int i = RXi;

            if (m <= i)
                return (i - m);
            else
                return (i + cirBufSize - m);
        }
        /// <summary>
        /// //clear byte array in queue
        /// </summary>
        /// <param name="Qnum">0 all, 1, 2, specified</param>
        public void Clear(uint Qnum = 0)
        {
            // Discards unread bytes by moving the read index up to the write index. Qnum 0 clears
            // both queues, and any value other than 0, 1 or 2 clears neither.
            if (Qnum == 0 || Qnum == 1)
                RXm = RXi;
            if (Qnum == 0 || Qnum == 2)
                RXm2 = RXi;
        }

    }
    /// <summary>
    /// Com port
    /// </summary>
    public class ComV3
    {

        /// <summary>
        /// The read-loop task started by Open. The loop ends by itself once openState stops being
        /// Open.
        /// </summary>
        Task TqueByteRx;
        public SerialPort com;
        /// <summary>
        /// Last FTDI status, written by both the read loop and Write.
        /// </summary>
        FTDI.FT_STATUS ftstatus;
        /// <summary>
        /// Filled only by ReadLoopAsync and drained by the read methods. Open and Close both clear
        /// it.
        /// </summary>
        private CirBuf cirByteRx = new CirBuf();
        /// <summary>
        /// One FTDI handle is reused across Opens and is closed by Close or before the next FTDI
        /// open.
        /// </summary>
        FTDI ftdi = new FTDI();
        public ComConnectV3 Connect = new ComConnectV3();
        /// <summary>
        /// Open is the only state in which the read loop keeps running and Write and the read
        /// methods accept calls.
        /// </summary>
        public enum E_OpenState { Closed, Opening, Open, Closing };
        public E_OpenState openState = E_OpenState.Closed;
        public enum E_Pace { none, ALL, Delimiter }
        /// <summary>
        /// Carries the success flag plus the text received so far, so a caller can inspect a reply
        /// even when the match failed.
        /// </summary>
        public class SendExpectRtn
        {
            public bool OK;
            public string rtnString;
            public SendExpectRtn(bool ok, string rtnstring)
            {
                OK = ok; rtnString = rtnstring;
            }
            public SendExpectRtn(bool ok) : this(ok, "") { }
            public SendExpectRtn() : this(false, "") { }
        }
        /// <summary>
        /// Milliseconds. cTimeOut sets the SerialPort read and write timeouts at the next Open, and
        /// it is the timeout used by the Read overloads when they are given 0.
        /// </summary>
        private int _cTimeOut = 2000;
        private int _cTimeOutW = 1000;

        public ComV3(ComConnectV3 comcon)
        {
            // Copies the settings so later changes made by Open do not reach the caller's object.
            Connect = new ComConnectV3(comcon);
        }
        public ComV3(ComboBox cmb)
        {
            // Takes the combo box's selected entry and remembers the box in Connect.Cmb.
            Connect = new ComConnectV3(cmb);
        }
        public ComV3()
        {
        }
        public override string ToString()
        {
            return Connect.Name;
        }

        public int cTimeOut
        {
            get { return _cTimeOut; }
            set
            {
                if (value == _cTimeOut) return;
                _cTimeOut = value;
            }
        }
        public int cTimeOutW
        {
            get { return _cTimeOutW; }
            set
            {
                if (value == _cTimeOutW) return;
                _cTimeOutW = value;
            }
        }
        /// <summary>
        /// asynch fills the input queue
        /// </summary>
        private async Task ReadLoopAsync()
        {
            // Each pass reads at most 5000 bytes. This limit sets the size of one chunk, not of
            // the queue.
            byte[] bA = new byte[5000];
            int bytesRead = 0, cnt;
            uint uiBytesRead = 0;
            int bytesAvail = 0;
            uint uiBytesAvail = 0;
            Stream baseStream = null;
            // The base stream is taken once, here, for an RS232 port. Open creates the SerialPort
            // before it starts this loop.
            if (Connect.comType == ComUtilV3.eComTypes.RS232)
                baseStream = com.BaseStream;
            switch (Connect.comType)
            {
                case ComUtilV3.eComTypes.RS232:
                    // Polls while open and rests 1 ms when nothing is waiting. Close and Open
                    // leave the Open state, which ends the loop.
                    while (openState == E_OpenState.Open)
                    {
                        if (com.BytesToRead > 0)
                        {
                            bytesAvail = com.BytesToRead;
                            if (bytesAvail > bA.Length)
                                bytesAvail = bA.Length;
                            // Asks for no more than BytesToRead so the read does not wait for more
                            // data. It may still return fewer bytes, and only bytesRead bytes are
                            // queued.
                            bytesRead = await baseStream.ReadAsync(bA, 0, bytesAvail);
                            for (cnt = 0; cnt < bytesRead; cnt++)
                            {
                                cirByteRx.Enque(bA[cnt]);
                            }
                        }
                        else
                            await Task.Delay(1);
                    }
                    break;
                case ComUtilV3.eComTypes.FTDI:
                    while (openState == E_OpenState.Open)
                    {
                        // A failed status counts as "no data" and leads to the 1 ms delay instead
                        // of a read.
                        ftstatus = ftdi.GetRxBytesAvailable(ref uiBytesAvail);
                        if (ftstatus != FTDI.FT_STATUS.FT_OK)
                            uiBytesAvail = 0;
                        if (ftstatus == FTDI.FT_STATUS.FT_OK && uiBytesAvail > 0)
                        {
                            if (uiBytesAvail > bA.Length)
                                uiBytesAvail = (uint)bA.Length;
                            // The request is capped at the available count and the chunk size, and
                            // only uiBytesRead bytes are queued.
                            ftstatus = ftdi.Read(bA, uiBytesAvail, ref uiBytesRead);
                            for (cnt = 0; cnt < uiBytesRead; cnt++)
                            {
                                cirByteRx.Enque(bA[cnt]);
                            }
                        }
                        else
                            await Task.Delay(1);
                    }
                    break;
            }
        }
        /// <summary>
        ///  opens the port with current connect settings
        /// </summary>
        /// <returns>0 passed or 1 error</returns>
        public int Open()
        {
            // Leaving the Open state makes any loop from an earlier Open stop before a new one
            // starts.
            openState = E_OpenState.Opening;
            bool flag = true;
            switch (Connect.comType)
            {
                case ComUtilV3.eComTypes.RS232:
                    // An empty name fails the open, but Close still runs first so any earlier port
                    // is released.
                    if (Connect.ConnectString == "")
                    {
                        Debug.WriteLine("Open Error: invalid comConnect");
                        flag = false;
                    }
                    Close();
                    if (!flag) break;
                    // Values below 300 count as unset and become 19200.
                    if (Connect.BPS < 300)
                        Connect.BPS = 19200;
                    com = new SerialPort(Connect.ConnectString, Connect.BPS);
                    // "\n" matches what WriteLn appends and the default eol byte 10 of ReadLn.
                    com.NewLine = "\n";
                    com.ReadTimeout = cTimeOut;
                    com.WriteTimeout = cTimeOut;
                    try
                    {
                        if (com.IsOpen) com.Close();
                        com.Open();
                    }
                    catch { flag = false; }
                    break;
                case ComUtilV3.eComTypes.FTDI:
                    // The baud rate is chosen from substrings of the device name and replaces
                    // Connect.BPS. These checks run in order, so when several match, the last one
                    // wins.
                    if (Connect.Name.Contains("muDMS")) Connect.BPS = 250000;
                    if (Connect.Name.Contains("mu2DMS")) Connect.BPS = 250000;
                    if (Connect.Name.Contains("micro")) Connect.BPS = 1000000;
                    if (Connect.Name.Contains("UCM")) Connect.BPS = 19200;
                    if (Connect.BPS < 300)
                    {
                        Connect.BPS = 19200;
                    }
                    try
                    {
                        if (ftdi.IsOpen) ftdi.Close();
                        // ConnectString holds the device description that FindComs_FTDI captured.
                        // A failing status breaks out of the switch with flag false.
                        ftstatus = ftdi.OpenByDescription(Connect.ConnectString);
                        if (ftstatus != FTDI.FT_STATUS.FT_OK) { flag = false; break; }
                        ftdi.SetBaudRate((uint)Connect.BPS);
                        // FTDI ports always get 2000 ms timeouts, 8 data bits, 1 stop bit, no
                        // parity, no flow control, and DTR and RTS set.
                        ftdi.SetTimeouts(2000, 2000);
                        ftdi.SetDataCharacteristics(FTDI.FT_DATA_BITS.FT_BITS_8, FTDI.FT_STOP_BITS.FT_STOP_BITS_1, FTDI.FT_PARITY.FT_PARITY_NONE);
                        ftdi.SetFlowControl(FTDI.FT_FLOW_CONTROL.FT_FLOW_NONE, 0, 0);
                        ftdi.SetDTR(true);
                        ftdi.SetRTS(true);
                    }
                    catch
                    {
                        flag = false;
                    }
                    break;
                default:
                    flag = false;
                    break;
            }
            // Every failure path ends here: the user sees a message, the state returns to Closed,
            // and 1 is returned.
            if (!flag)
            {
                MessageBox.Show("Open Failed");
                openState = E_OpenState.Closed;
                return 1;
            }
            // Both queues are emptied before the new loop starts, so old bytes are not read as
            // replies.
            ClearRx(0);
            openState = E_OpenState.Open;
            // openState must already be Open here, or the new loop would exit on its first check.
            TqueByteRx = Task.Run(ReadLoopAsync);
            return 0;

        }
        public int Open(ComConnectV3 connect)
        {
            Connect.Copy(connect);
            return Open();
        }

        /// <summary>
        /// Only BPS is set before Open(Connect) copies Connect onto itself. For FTDI names that
        /// Open matches, the name-based rate replaces the one passed here.
        /// </summary>
        public int Open(int BPS)
        {
            Connect.BPS = BPS;
            return Open(Connect);
        }
        public void Close()
        {
            // Closing makes the read loop stop at its next check. Both queues are then emptied,
            // since ClearRx defaults to 0.
            openState = E_OpenState.Closing;
            switch (Connect.comType)
            {
                case ComUtilV3.eComTypes.RS232:
                    try
                    {
                        if (com != null) com.Close();
                    }
                    catch (Exception)
                    {
                        Debug.WriteLine("warning: com exception");
                    }
                    break;
                case ComUtilV3.eComTypes.FTDI:
                    ftdi.Close();
                    break;
            }

            ClearRx();
            openState = E_OpenState.Closed;
        }

        public int BytesinQ(uint Qnum = 1)
        {
            return cirByteRx.Count(Qnum);
        }
        /// <summary>
        /// //clear byte array in queue
        /// </summary>
        /// <param name="Qnum">0 all, 1, 2, specified</param>
        public void ClearRx(uint Qnum = 0)
        {
            cirByteRx.Clear(Qnum);
        }
        /// <summary>
        /// write string
        /// </summary>
        /// <param name="str"></param>
        /// <returns>0 pass, 1 error</returns>
        public int Write(string str)
        {
            // The text is encoded with clsUtil2.enc, the same encoder the read methods use to
            // decode.
            return Write(clsUtil2.enc.GetBytes(str));
        }
        /// <summary>
        /// writes a string to the port ending with a '\n'
        /// </summary>
        /// <param name="str"></param>
        /// <returns>0 pass, 1 error</returns>
        public int WriteLn(string str)
        {
            return Write(str + '\n');
        }
        public int Write(byte b)
        {
            byte[] ba = { b };
            return Write(ba);
        }
        #region ComboBoxes
        /// <summary>
        /// Binds the enum values as the data source and then selects the given default.
        /// </summary>
        public static void cmbInit_Epace(ComboBox cmb, E_Pace def = E_Pace.none)
        {
            cmb.DataSource = Enum.GetValues(typeof(E_Pace));
            cmb.SelectedItem = def;
        }
        public static E_Pace cmbToEnum_Epace(ComboBox cmb)
        {
            E_Pace epace;
            // If the text does not parse, TryParse leaves epace at default(E_Pace), which is none.
            Enum.TryParse(cmb.SelectedValue.ToString(), out epace);
            return epace;
        }
        #endregion
        /// <summary>
        /// Writes one byte per Write call and pauses about 1 ms after every two bytes. For example,
        /// 5 bytes are written as 0,1, pause, 2,3, pause, 4. The first failed byte stops the loop
        /// and 1 is returned. Null or empty data returns 0 without writing anything.
        /// </summary>
        public async Task<int> WritePaceAsync(byte[] data)
        {
            int rtn = 0;
            int cnt = 0;
            if (data == null) return 0;
            if (data.Length == 0) return 0;
            while (true)
            {
                rtn = Write(data[cnt++]);
                if (cnt >= data.Length || rtn != 0) break;
                rtn = Write(data[cnt++]);
                if (cnt >= data.Length || rtn != 0) break;
                await Task.Delay(1);
            }
            return rtn;
        }


        /// <summary>
        /// writes an array of bytes to comport
        /// </summary>
        /// <param name="data"></param>
        /// <returns>0 success, 1 error </returns>
        public int Write(byte[] data)
        {
            // Returns 1 whenever the port is not Open. An RS232 exception shows a message box,
            // while FTDI errors only reach Debug output. An FTDI write that sends fewer bytes than
            // given also counts as failure.
            if (openState != E_OpenState.Open)
                return 1;
            switch (Connect.comType)
            {
                case ComUtilV3.eComTypes.RS232:
                    try
                    {
                        com.Write(data, 0, data.Length);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("Write exception:" + ex.Message);
                        return 1;
                    }
                    break;
                case ComUtilV3.eComTypes.FTDI:
                    UInt32 ftwbuffer = 0;
                    ftstatus = ftdi.Write(data, data.Length, ref ftwbuffer);
                    if (ftstatus != FTDI.FT_STATUS.FT_OK)
                    {
                        Debug.WriteLine("FTDI write ftstatus error");
                        return 1;
                    }
                    if (ftwbuffer < data.Length)
                    {
                        Debug.WriteLine("FTDI partial write");
                        return 1;
                    }
                    break;
            }
            return 0;
        }

        /// <summary>
        /// //returns a string from cirByteRx queue
        /// </summary>
        /// <param name="count"></param>
        /// <param name="Qnum"></param>
        /// <returns></returns>
        public string Read(int count, uint Qnum = 1)
        {
            // Returns null when not open. It then blocks with no timeout until count bytes are
            // queued, and decodes them with enc.
            if (openState != E_OpenState.Open) return null;
            byte[] ba = new byte[count];
            while (count > cirByteRx.Count(Qnum))
                Task.Delay(1).Wait();
            for (int i = 0; i < count; i++)
            {
                ba[i] = cirByteRx.Deque(Qnum);
            }
            return enc.GetString(ba);
        }

        /// <summary>
        /// Uses queue 1 only, and a timeout of 0 means cTimeOut. On timeout the bytes read so far
        /// are already gone from the queue and the rest of the array stays zero. For example, with
        /// rdLen 4 and 3 bytes arriving, bA[3]=0 and false is returned.
        /// </summary>
        public (byte[] data, bool rtnOK) Read(int rdLen, int timeout_ms = 0)
        {
            if (timeout_ms == 0)
                timeout_ms = cTimeOut;
            if (openState != E_OpenState.Open)
            {
                return (null, false);
            }
            int cnt = 0;
            byte[] bA = new byte[rdLen];
            Stopwatch sw = Stopwatch.StartNew();
            while (sw.ElapsedMilliseconds < timeout_ms && cnt < bA.Length)
            {
                if (cirByteRx.Count() > 0)
                    bA[cnt++] = cirByteRx.Deque();
                else
                    Task.Delay(1).Wait();
            }
            if (cnt == bA.Length)
                return (bA, true);
            return (bA, false);
        }
        /// <summary>
        /// Fills the caller's array from queue 1 in place. A partial fill returns false, and the
        /// bytes already taken are not put back.
        /// </summary>
        public bool Read(ref byte[] rdbuf, int timeout_ms = 0)
        {
            if (timeout_ms == 0) timeout_ms = cTimeOut;
            if (openState != E_OpenState.Open)
                return false;
            int cnt = 0;


            Stopwatch sw = Stopwatch.StartNew();
            while (sw.ElapsedMilliseconds < timeout_ms && cnt < rdbuf.Length)
            {
                if (cirByteRx.Count() > 0)
                    rdbuf[cnt++] = cirByteRx.Deque();
                else
                    Task.Delay(1).Wait();
            }
            if (cnt == rdbuf.Length)
                return true;
            return false;
        }

        /// <summary>
        /// reads all characters up to and including "eol" char
        /// from serialport input buffer 
        /// </summary>
        /// <param name="timeout_ms"></param>
        /// <param name="eol"> last character to read "\n"</param>
        /// <param name="maxcnt"> maximum number of characters to read</param>
        /// <param name="Qnum"></param>
        /// <returns></returns>
        public string ReadLn_S(int timeout_ms = 1500, byte eol = 10, int maxcnt = int.MaxValue, uint Qnum = 1)
        {
            // Decodes the bytes from ReadLnBA_S with enc.
            byte[] baA = ReadLnBA_S(timeout_ms, eol, maxcnt, Qnum);
            return enc.GetString(baA);
        }
        /// <summary>
        /// reads all characters up to and including "eol" char
        /// from serialport input buffer 
        /// </summary>
        /// <param name="timeout_ms"></param>
        /// <param name="eol"> last character to read "\n"</param>
        /// <param name="maxcnt"> maximum number of characters to read</param>
        /// <param name="Qnum"></param>
        /// <returns></returns>
        public byte[] ReadLnBA_S(int timeout_ms = 1500, byte eol = 10, int maxcnt = int.MaxValue, uint Qnum = 1)
        {
            // The eol byte is taken from the queue but not added to the result. For example, a
            // queue holding "OK\r\n" with eol 10 returns "OK\r". On timeout or when maxcnt is
            // reached, the bytes collected so far are returned and any eol is left queued.
            List<byte> lstB = new List<byte>();
            byte b;
            Stopwatch sw = Stopwatch.StartNew();
            while (sw.ElapsedMilliseconds < timeout_ms)
            {
                if (cirByteRx.Count(Qnum) > 0)
                {
                    b = cirByteRx.Deque(Qnum);
                    if (eol == b)
                    {
                        break;
                    }
                    lstB.Add(b);
                    if (lstB.Count == maxcnt)
                    {
                        break;
                    }
                }
                else Task.Delay(1).Wait();
            }
            return lstB.ToArray();
        }
        /// <summary>
        /// asynch reads all characters up to and including "eol" char
        /// from serialport input buffer 
        /// </summary>
        /// <param name="timeout_ms"></param>
        /// <param name="eol"> last character to read "\n"</param>
        /// <param name="maxcnt"> maximum number of characters to read</param>
        /// <param name="Qnum"></param>
        /// <returns></returns>
        public async Task<string> ReadLn(int timeout_ms = 1500, byte eol = 10, int maxcnt = int.MaxValue, uint Qnum = 1)
        {
            byte[] baA = await ReadLnBA(timeout_ms, eol, maxcnt, Qnum);
            return enc.GetString(baA);

        }
        /// <summary>
        /// asynch reads all characters up to and including "eol" char
        /// from serialport input buffer 
        /// </summary>
        /// <param name="timeout_ms"></param>
        /// <param name="eol"> last character to read "\n"</param>
        /// <param name="maxcnt"> maximum number of characters to read</param>
        /// <param name="Qnum"></param>
        /// <returns></returns>
        public async Task<byte[]> ReadLnBA(int timeout_ms = 1500, byte eol = 10, int maxcnt = int.MaxValue, uint Qnum = 1)
        {
            // Same logic as ReadLnBA_S, but it awaits between polls. Deque is only called after
            // Count is non-zero, so it does not block.
            List<byte> lstB = new List<byte>();
            Stopwatch sw = Stopwatch.StartNew();
            byte s1;
            while (sw.ElapsedMilliseconds < timeout_ms)
            {
                if (cirByteRx.Count(Qnum) > 0)
                {
                    s1 = cirByteRx.Deque(Qnum);
                    if (eol == s1)
                    {
                        break;
                    }

                    lstB.Add(s1);
                    if (lstB.Count == maxcnt)
                    {
                        break;
                    }
                }
                else await Task.Delay(1);
            }
            return lstB.ToArray();
        }
        /// <summary>
        /// reads length bytes from queue
        /// </summary>
        /// <param name="length"></param>
        /// <returns>byte array</returns>
        public async Task<byte[]> ReadBytes_async(int length, uint Qnum = 1)
        {
            // There is no timeout and no open check, so the task finishes only when length bytes
            // have arrived.
            byte[] ba = new byte[length];
            while (cirByteRx.Count(Qnum) < length)
                await Task.Delay(1);
            for (int i = 0; i < length; i++)
                ba[i] = cirByteRx.Deque(Qnum);
            return ba;
        }
        /// <summary>
        /// read length bytes into array
        /// </summary>
        /// <param name="ba"></param>
        /// <param name="Qnum"></param>
        /// <returns></returns>
        public bool ReadBytes(ref byte[] ba, uint Qnum = 1)
        {
            // Blocks until ba.Length bytes are queued. It only ever returns true.
            int cnt = ba.Length;
            while (cirByteRx.Count(Qnum) < cnt)
                Task.Delay(1).Wait();
            for (int i = 0; i < cnt; i++)
                ba[i] = cirByteRx.Deque(Qnum);
            return true;
        }
        public enum E_SEcheck { end, start, contain };
        /// <summary>
        /// Sends with Send.Length
        /// with specified (tto) timeout
        /// if type == end if response string ends with expected, return true
        /// if type == start if response string starts with expected, return true
        /// if type == contain if response string contains expected, return true
        /// else return false;
        /// </summary>
        /// <param name="Send"></param>
        /// <param name="Expect"></param>
        /// <param name="Timeout_ms"></param>
        /// <param name="SEtype">defaults to "end"</param>
        /// <returns></returns>
        public async Task<SendExpectRtn> SendExpect(string Send, string Expect, int Timeout_ms = 1000, E_SEcheck SEtype = E_SEcheck.end,
            string errStrMessage = "", uint Qnum = 1)
        {
            // A non-empty Send clears the queue first so only the reply is matched. An empty Send
            // just listens and keeps bytes that are already queued.
            if (Send.Length > 0) ClearRx(Qnum);
            if (Write(Send) != 0)
            {
                if (errStrMessage != "") MessageBox.Show(errStrMessage);
                return new SendExpectRtn(false);
            }
            // An empty Expect succeeds right after the write, without reading anything.
            if (Expect.Length == 0) return new SendExpectRtn(true);
            if (openState != E_OpenState.Open)
            {
                if (errStrMessage != "") MessageBox.Show(errStrMessage);
                return new SendExpectRtn(false);
            }
            StringBuilder rtnString = new StringBuilder();
            Stopwatch sw = Stopwatch.StartNew();
            // Reads one byte at a time and checks the whole text after each byte. For example,
            // with Expect "OK", type end and a reply "xxOK\r\n", it returns "xxOK" as soon as K
            // arrives and leaves "\r\n" in the queue.
            while (sw.ElapsedMilliseconds < Timeout_ms)
            {
                if (BytesinQ(Qnum) > 0)
                {
                    rtnString.Append(Read(1, Qnum));

                    switch (SEtype)
                    {
                        case E_SEcheck.end:
                            if (rtnString.ToString().EndsWith(Expect))
                                return new SendExpectRtn(true, rtnString.ToString());
                            break;
                        case E_SEcheck.start:
                            if (rtnString.ToString().StartsWith(Expect))
                                return new SendExpectRtn(true, rtnString.ToString());
                            break;
                        case E_SEcheck.contain:
                            if (rtnString.ToString().Contains(Expect))
                                return new SendExpectRtn(true, rtnString.ToString());
                            break;
                        default:
                            MessageBox.Show("SendExpect selection type error");
                            break;
                    }

                }
                else
                    await Task.Delay(1);
            }
            // On timeout it shows the optional message and returns false with the text received so
            // far.
            if (errStrMessage != "") MessageBox.Show(errStrMessage);
            return new SendExpectRtn(false, rtnString.ToString());
        }

    }

}
