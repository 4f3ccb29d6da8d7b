/*
 * Static helpers for a WinForms program: file open/save dialogs that read or write whole text
 * files, conversions between doubles and ComboBox items or fixed-width strings, closest-value
 * lookup in an array, font fitting, name-based control search, a backslash escape scheme for byte
 * arrays, quote-aware splitting of a line into tokens and key/value pairs, big-endian number
 * extraction from byte packets, and integer/double parsing with defaults. FileDialogRead and
 * FileDialogWrite build on FileDialog, and the TextBox helpers build on parseInt and parseDbl.
 * Several helpers report problems through a MessageBox and return a fallback value instead of
 * throwing. QuotedBin and the Packet readers are instance methods and all other members are
 * static, so the only shared state is the public static fields such as enc and LocalAppDataFolder.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;

namespace SelleLin
{
    /// <summary>
    /// Has no instance fields, so an instance is needed only to call QuotedBin and the Packet
    /// readers.
    /// </summary>
    public class clsUtil2
    {
        public static bool FactoryMode = false;
        public static bool Debug = true;

        /// <summary>
        /// Maps one ASCII hex digit byte to its value: '0'-'9' (48-57) give 0-9, 'a'-'f' (97-102)
        /// and 'A'-'F' (65-70) give 10-15; for example byte 66 ('B') gives 66 - 65 + 10 = 11. Any
        /// other byte returns 0, the same result as the digit '0'.
        /// </summary>
        public static int hexByteToInt(byte b)
        {
            if (b >= 48 && b <= 57)
            {
                return b - 48;
            }
            else if (b >= 97 && b <= 102)
                return b - 97 + 10;
            else if (b >= 65 && b <= 70)
                return b - 65 + 10;
            else
                return 0;
        }

        /// <summary>
        /// presents a standard open dialog window
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="fileName"></param>
        /// <param name="warnOverwrite"></param>
        /// <param name="newFile"></param>
        /// <returns>true if the new file selection is acceptable, does not write or read any file</returns>
        public static bool FileDialog(E_FileFilter filter, out string fileName, bool warnOverwrite = true, bool newFile = false)
        {
            fileName = "";
            string strFilter = "";
            // Maps the enum to a WinForms filter string of the form "description|pattern".
            switch (filter)
            {
                case E_FileFilter.all:
                    strFilter = "all files (*.*)|*.*";
                    break;
                case E_FileFilter.hex:
                    strFilter = "hex files (*.hex)|*.hex";
                    break;
                case E_FileFilter.text:
                    strFilter = "text files (*.txt)|*.txt";
                    break;
                case E_FileFilter.INI:
                    strFilter = "ini files (*.ini)|*.ini";
                    break;
            }
            DialogResult drtn;
            // newFile selects a save dialog, which can name a file that does not exist yet;
            // otherwise an open dialog is shown. fileName takes the dialog's FileName even on
            // cancel, but the method then returns false.
            if (newFile)
            {
                SaveFileDialog saveFileDialog1 = new SaveFileDialog();
                saveFileDialog1.Filter = strFilter;
                drtn = saveFileDialog1.ShowDialog();
                fileName = saveFileDialog1.FileName;
            }
            else
            {
                OpenFileDialog openFileDialog1 = new OpenFileDialog();
                openFileDialog1.Filter = strFilter;
                drtn = openFileDialog1.ShowDialog();
                fileName = openFileDialog1.FileName;
            }
            // Cancel or close returns false. On OK, an existing file with warnOverwrite set asks
            // Yes/No and returns true only for Yes; a file that does not exist, or warnOverwrite
            // false, returns true straight away.
            if (drtn != DialogResult.OK)
                return false;
            else
            {
                // & on two bools gives the same result as && but always evaluates File.Exists.
                if (File.Exists(fileName) & warnOverwrite)
                {
                    DialogResult warn = MessageBox.Show("Overwrite existing file?", fileName, MessageBoxButtons.YesNo);
                    if (warn == DialogResult.Yes)
                        return true;
                    else
                        return false;
                }
                else
                    return true;
            }
        }

        /// <summary>
        /// presents a standard read dialog, if fileName is not defined. 
        /// returns the file contents in. in filetext
        /// </summary>
        /// <param name="filter">type of file</param>
        /// <param name="fileText">out string</param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static bool FileDialogRead(E_FileFilter filter, out string fileText, string fileName = "")
        {
            // fileText stays empty on every false return.
            fileText = "";
            // An empty fileName shows an open dialog without the overwrite prompt; a given
            // fileName skips the dialog entirely.
            if (fileName == "")
                if (!FileDialog(filter, out fileName, false)) return false;
            if (!File.Exists(fileName))  return false;
            else
            {
                // StreamReader's default reading is UTF-8 unless a byte order mark says otherwise;
                // read errors are not caught here and reach the caller.
                StreamReader read1 = new StreamReader(fileName);
                fileText = read1.ReadToEnd();
                read1.Close();
                read1.Dispose();
                return true;
            }
        }

        /// <summary>
        /// Writes NewText to fileName, asking for a name with a save dialog when it is empty, then
        /// returns the file's contents read back and trimmed. Returns null if the dialog is
        /// cancelled or the read-back fails, and "" if the user declines an overwrite or creating
        /// the directory or writing fails. A null NewText skips writing and only reads the existing
        /// file.
        /// </summary>
        public static string FileDialogWrite(string NewText, string fileName = "", bool overWriteWarn = true)
        {
            string str;
            if (fileName == "")
            {
                bool rtn = FileDialog(E_FileFilter.all, out fileName, false, true);
                if (!rtn)
                    return null;
                // Turns off the second prompt below for a name picked in the save dialog, whose
                // own overwrite prompt is on by default.
                overWriteWarn = false;
            }

            if (NewText != null)
            {
                // Prompts only when the file exists and warnings are on; anything but OK returns
                // "" with the file untouched.
                if (File.Exists(fileName) & overWriteWarn)
                {
                    DialogResult drtn;
                    drtn = MessageBox.Show("file already exists, overwrite?", fileName, MessageBoxButtons.OKCancel);
                    if (drtn != DialogResult.OK)
                        return "";
                }
                else
                {
                    // Directory creation runs only in this branch; GetDirectoryName returns "" for
                    // a bare file name, which the check skips, so such a file goes in the current
                    // directory.
                    string path = Path.GetDirectoryName(fileName);
                    try
                    {
                        if (path != "" && !Directory.Exists(path))
                            Directory.CreateDirectory(path);
                    }
                    catch (Exception)
                    {
                        MessageBox.Show("Error: creating directory failed");
                        return "";
                    }
                }
                try
                {
                    // WriteAllText replaces any existing content and writes UTF-8 without a byte
                    // order mark.
                    File.WriteAllText(fileName, NewText);
                }
                catch (Exception)
                {
                    MessageBox.Show("Error: file write failed");
                    return "";
                }

            }
            // The file is read back even when nothing was written; any exception, such as a
            // missing file, gives null.
            try
            {
                StreamReader read1 = new StreamReader(fileName);
                str = read1.ReadToEnd();
                read1.Close();
            }
            catch
            {
                str = null;
            }
            // Trim drops leading and trailing whitespace such as a final \r\n, so the result can
            // differ from NewText.
            return str?.Trim();
        }
        public static void swap<T> (ref T lhs, ref T rhs)
        {
            T tmp = lhs;
            lhs = rhs;
            rhs = tmp;
        }

        /// <summary>
        /// Returns the index of the first item whose text parses to a double exactly equal to val,
        /// or -1 when none does or the list is empty; items that do not parse are skipped. TryParse
        /// follows the current culture, so item text must use its decimal separator.
        /// </summary>
        public static int DoubleToComboIndex(System.Windows.Forms.ComboBox cmb, double val)
        {
            if (cmb.Items.Count == 0) return -1;
            for (int i = 0; i < cmb.Items.Count; i++)
            {
                double dbl = 0;
                if (double.TryParse(cmb.Items[i].ToString(), out dbl))
                {
                    if (dbl == val) return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// NaN stands for both "nothing selected" and "selected text is not a number", so callers
        /// test with double.IsNaN.
        /// </summary>
        public static double ComboBoxToDouble(ComboBox cmb)
        {
            if (cmb.SelectedIndex < 0)
                return double.NaN;
            double rtn = 0;
            if (!double.TryParse(cmb.SelectedItem.ToString(), out rtn))
                rtn = double.NaN;
            return rtn;
        }

        /// <summary>
        /// Selects the first item equal to val by the same test as DoubleToComboIndex; with no
        /// match the current selection is kept. Setting SelectedIndex raises SelectedIndexChanged
        /// when the index changes.
        /// </summary>
        public static void DoubleToComboBox(ComboBox cmb, double val)
        {
            if (cmb.Items.Count == 0) return;
            double dbl = 0;
            for (int i = 0; i < cmb.Items.Count; i++)
            {
                if (double.TryParse(cmb.Items[i].ToString(), out dbl))
                {
                    if (dbl == val)
                    {
                        cmb.SelectedIndex = i;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// valA must not be empty: SelectClosestIndex then returns 0 and the indexing throws.
        /// </summary>
        public static double SelectClosestVal(double[] valA, double val)
        {
            return valA[SelectClosestIndex(valA, val)];
        }

        /// <summary>
        /// Linear scan keeping the smallest absolute difference; the strict &lt; keeps the first of
        /// equally close entries. Example: valA {1, 5, 9}, val 7 gives differences 6, 2, 2, so
        /// index 1 wins over index 2. An empty array or a NaN val returns 0, since no comparison
        /// succeeds.
        /// </summary>
        public static int SelectClosestIndex(double[] valA, double val)
        {
            int closestIndex = 0;
            double DifClosest = double.MaxValue;
            for (int i = 0; i < valA.Count(); i++)
            {
                if (Math.Abs(valA[i] - val) < DifClosest)
                {
                    closestIndex = i;
                    DifClosest = Math.Abs(valA[i] - val);
                }
            }
            return closestIndex;
        }

        /// <summary>
        /// Formats a number to about strLen characters: integer digits are counted, two characters
        /// are reserved for sign and decimal point, and the rest become decimal places. Example:
        /// 12.345 with strLen 7 gives maxDig 2 + 2 = 4, numDec 3, so "12.345". Values beyond ±99999
        /// return "99999" or "-99999" whatever strLen is, and strLen 0 returns the default
        /// ToString.
        /// </summary>
        public static string ToDistLen(double dblVal, int strLen)
        {
            if (strLen == 0) return dblVal.ToString();
            if (dblVal > 99999)
                return "99999";
            else if (dblVal < -99999)
                return "-99999";

            string shortStr;
            int maxDig = 0;
            if (Math.Abs(dblVal) > 1000000)
                maxDig = 7;
            else if (Math.Abs(dblVal) > 100000)
                maxDig = 6;
            else if (Math.Abs(dblVal) > 10000)
                maxDig = 5;
            else if (Math.Abs(dblVal) >= 1000)
                maxDig = 4;
            else if (Math.Abs(dblVal) >= 100)
                maxDig = 3;
            else if (Math.Abs(dblVal) >= 10)
                maxDig = 2;
            else
                maxDig = 1;
            maxDig++;
            maxDig++; // decimal point and minus sign
            // When integer digits plus sign and point do not fit, returns strLen - 1 nines after a
            // space or minus; e.g. 1234.5 with strLen 5 gives maxDig 6 > 5, so " 9999".
            if (maxDig > strLen)
            {
                string nineStr = new string('9', strLen - 1);
                if (dblVal >= 0)
                    return " " + nineStr;
                return "-" + nineStr;
            }
            else if (maxDig == strLen)
                return ((int)(dblVal)).ToString();
            int numDec = strLen - maxDig;
            // numDec 1 to 7 use fixed-point formats, which round to that many places in the
            // current culture (F2 of 3.14159 is "3.14"); any larger count falls to general "G"
            // formatting.
            switch (numDec)
            {
                case 1:
                    shortStr = dblVal.ToString("F1");
                    break;
                case 2:
                    shortStr = dblVal.ToString("F2");
                    break;
                case 3:
                    shortStr = dblVal.ToString("F3");
                    break;
                case 4:
                    shortStr = dblVal.ToString("F4");
                    break;
                case 5:
                    shortStr = dblVal.ToString("F5");
                    break;
                case 6:
                    shortStr = dblVal.ToString("F6");
                    break;
                case 7:
                    shortStr = dblVal.ToString("F7");
                    break;
                default:
                    shortStr = dblVal.ToString("G");
                    break;
            }
            return shortStr;
        }
        /// <summary>
        /// Repeats ToDistLen's steps exactly, so both must be changed together to keep the same
        /// output.
        /// </summary>
        public static string ToDist (double dist, int strLen)
        {
            if (strLen == 0) return dist.ToString();
            if (dist > 99999)
                return "99999";
            else if (dist < -99999)
                return "-99999";
            
            string shortStr;
            int maxDig =0;
            if (Math.Abs(dist) > 1000000)
                maxDig = 7;
            else if (Math.Abs(dist) > 100000)
                maxDig = 6;
            else if (Math.Abs(dist) > 10000)
                maxDig = 5;
            else if (Math.Abs(dist) >= 1000) 
                maxDig = 4;
            else if (Math.Abs(dist) >= 100) 
                maxDig = 3;
            else if (Math.Abs(dist) >= 10)
                maxDig = 2;
            else
                maxDig = 1;
            maxDig++;
            maxDig++; // decimal point and minus sign
            // Negative example: -3.5 with strLen 4 gives maxDig 1 + 2 = 3 < 4, numDec 1, so F1
            // yields "-3.5".
            if (maxDig > strLen)
            {
                string nineStr = new string('9', strLen - 1);
                if (dist >= 0)
                    return " " + nineStr;
                return "-" + nineStr;
            }
            else if (maxDig == strLen)
                return ((int)(dist)).ToString();
            int numDec = strLen - maxDig;
            switch (numDec)
            {
                case 1:
                    shortStr = dist.ToString("F1");
                    break;
                case 2:
                    shortStr = dist.ToString("F2");
                    break;
                case 3:
                    shortStr = dist.ToString("F3");
                    break;
                case 4:
                    shortStr = dist.ToString("F4");
                    break;
                case 5:
                    shortStr = dist.ToString("F5");
                    break;
                case 6:
                    shortStr = dist.ToString("F6");
                    break;
                case 7:
                    shortStr = dist.ToString("F7");
                    break;
                default: 
                    shortStr = dist.ToString ("G");
                    break;
            }
            return shortStr;
        }
        /// <summary>
        /// Named UI colours backed by softer system colours; the fields are public and writable, so
        /// assigning one changes it for every later reader.
        /// </summary>
        public static class Colors
        {
            public static Color Grey = Color.LightGray;
            public static Color Red = Color.LightCoral;
            public static Color Blue = Color.RoyalBlue;
            public static Color Yellow = Color.Yellow;
            public static Color LightYellow = Color.LightYellow;
            public static Color Green = Color.LimeGreen;
        }

        /// <summary>
        /// Finds the largest whole size of the control's font family whose rendered text fits the
        /// display area minus padding, then assigns it. Sizes are tried upward from 4 and the first
        /// that overflows ends the loop, so the size below it is used. Buttons get only 90% of the
        /// area in each direction. The new Font uses regular style, so a bold or italic font loses
        /// that style.
        /// </summary>
        public static void FontAutoSize(Control cntr, string text = "")
        {
            // An empty text argument means the control's own Text is measured; nothing changes if
            // that is empty too.
            if (text == "")
                text = cntr.Text;
            if (text.Length == 0) return;

            int maxWidth = cntr.DisplayRectangle.Width - cntr.Padding.Horizontal;
            int maxHeight = cntr.DisplayRectangle.Height - cntr.Padding.Vertical;
            if (cntr is Button)
            {
                maxWidth = (int)(maxWidth * 0.9);
                maxHeight = (int)(maxHeight * 0.9);
            }
            // let's just test this using System.Drawing
            int fontSize;
            // If even size 150 fits, the loop ends at 151 and 150 is set; if size 4 already
            // overflows, size 3 is set.
            for (fontSize = 4; fontSize <= 150; fontSize++)
            {
                // using disposes each trial font; only the Font built after the loop is kept by
                // the control.
                using (Font testFont = new Font(cntr.Font.FontFamily, fontSize))
                {
                    // Test the string with the new size
                    Size textSize = TextRenderer.MeasureText(text, testFont);

                    if (textSize.Width > maxWidth || textSize.Height > maxHeight)
                    {
                        break;
                    }
                }
            }
            cntr.Font  = new Font(cntr.Font.FontFamily, fontSize-1);
        }
        /// <summary>
        /// Prefix-only form: an empty suffix turns the suffix test off.
        /// </summary>
        public static List<Control> FindControls(Control container, string preFix, List<Control> controls = null)
        {
            return (FindControls(container, preFix, "", controls));
        }
        /// <summary>
        /// Collects controls directly inside container whose Name starts with preFix or ends with
        /// suffix, searching into TabControl pages but not into other containers such as panels. An
        /// empty preFix or suffix disables that test, and a control matching both is added twice.
        /// Results are appended to controls when one is passed, and the list is sorted by Name as
        /// text, so txtTX11 sorts before txtTX9.
        /// </summary>
        public static List<Control> FindControls(Control container, string preFix, string suffix, List<Control> controls = null)
        {
            List<Control> Rtn;
            if (controls == null)
                Rtn = new List<Control>();
            else
                Rtn = controls;
            foreach (Control cntrl in container.Controls)
            {
                // Exact type check, so a class derived from TabControl is not searched into; each
                // page is searched into a fresh list that is merged and then re-sorted below.
                if (cntrl.GetType () == typeof (TabControl))
                {
                    foreach ( TabPage tb in ((TabControl) cntrl).TabPages)
                    {
                        List<Control> tmp = FindControls(tb, preFix, suffix, null);
                        Rtn.AddRange(tmp);
                    }
                }
                if (preFix != "" && cntrl.Name.StartsWith(preFix))
                    Rtn.Add(cntrl);
                if (suffix != "" && cntrl.Name.EndsWith(suffix))
                    Rtn.Add(cntrl);
            }
            Rtn.Sort((Control f1, Control f2) => f1.Name.CompareTo(f2.Name));
            return (Rtn);
        }

        /// <summary>
        /// Code page 1252 is a single-byte Windows encoding, so in QuotedBin each byte corresponds
        /// to one character.
        /// </summary>
        public static Encoding enc = Encoding.GetEncoding(1252);
        /// <summary>
        /// Undoes the escaping of QuotedBin(byte[]): \\ gives a backslash, \L a newline byte (10)
        /// and \Q a double quote. A backslash followed by any other character drops both, and a
        /// final lone backslash is dropped. Enclosing quote characters are not removed, so a string
        /// from the encoder decodes with a quote byte at each end.
        /// </summary>
        public byte[]  QuotedBin(string s)
        {
            List<byte> buf = new List<byte>();
            byte[] bA = enc.GetBytes(s);
            int i = 0;
            while (i < bA.Length)
            {
                if (bA[i] == '\\')
                {
                    i++;
                    if (i >= bA.Length) break;
                    if (bA[i] == '\\')
                        buf.Add((byte)'\\');
                    if (bA[i] == 'L')
                        buf.Add((byte)'\n');
                    if (bA[i] == 'Q')
                        buf.Add((byte)'\"');
                }
                else
                    buf.Add(bA[i]);
                i++;
            }
            return (buf.ToArray());
        }
        /// <summary>
        /// Escapes bytes into quoted text: backslash becomes \\, newline (10) becomes \L, a double
        /// quote becomes \Q, and every other byte is copied unchanged before decoding with enc; the
        /// result is wrapped in double quotes. Example: bytes {65, 10, 34} give the 7-character
        /// string "A\L\Q" including both quotes.
        /// </summary>
        public string  QuotedBin(Byte[] bA)
        {
            List<byte> buf = new List<byte>();
            int i = 0;
            while (i < bA.Length)
            {
                if (bA[i] == '\\')
                {
                    buf.Add((byte) '\\');
                    buf.Add((byte) '\\');
                }
                else if (bA[i] == '\n')
                {
                    buf.Add((byte)'\\');
                    buf.Add((byte)'L');
                }
                else if (bA[i] == '\"')
                {
                    buf.Add((byte)'\\');
                    buf.Add((byte)'Q');
                }
                else
                    buf.Add(bA[i]);
                i++;
            }
            return ("\""+enc.GetString(buf.ToArray()) +"\"");
        }
        /// <summary>
        /// Splits on spaces and tabs, with the quote handling of the two-argument form.
        /// </summary>
        public static string[] SplitLine (string s) // DEFAULT - Space, Tab
        {
            char[] sepA = { ' ', '\t' };
            return SplitLine(s, sepA);
        }
        /// <summary>
        /// Tokenizes a trimmed line: null gives null, a blank line one empty token. Double quotes
        /// toggle a quoted state in which separators count as text, and the quotes are not kept.
        /// Runs of separators split once, e.g. a  "b c" d gives a, b c and d. sepA[0] is read for
        /// every character, so sepA must not be empty.
        /// </summary>
        public static string[] SplitLine(string s, char[] sepA)
        {
            if (s == null) return (null);
            s = s.Trim();
            if (string.IsNullOrEmpty(s))
                return new string[] { "" };

            var buf = new StringBuilder();
            bool isQuote = false;
            bool lastAdded = false;
            List<string> lst = new List<string>();
            for (int i = 0; i < s.Length; i++)
            {
                // A newline as first separator switches to line mode: only newlines outside quotes
                // split, the quotes stay in the tokens, and any other separators in sepA are
                // ignored. With \r\n line ends each token keeps its trailing \r.
                if (sepA[0] == '\n')
                {
                    if (s[i] == '\"')
                    {
                        lastAdded = false;
                        isQuote = !isQuote;
                    }
                    if (s[i] == '\n' && isQuote == false)
                    {
                        if (lastAdded)
                            continue;
                        lst.Add(buf.ToString());
                        buf.Clear();
                        lastAdded = true;
                    }
                    else
                    {
                        lastAdded = false;
                        buf.Append(s[i]);
                    }

                }
                else
                {
                    if (s[i] == '\"')
                    {
                        lastAdded = false;
                        isQuote = !isQuote;
                    }
                    else if (isQuote)
                    {
                        buf.Append(s[i]);
                    }
                    else if (Array.Exists<char>(sepA, e => e == s[i]))
                    {
                        // A separator right after a split is skipped, so repeated separators give
                        // no empty tokens; a quote resets this, so "" between separators yields
                        // one empty token.
                        if (lastAdded) continue;
                        lst.Add(buf.ToString());
                        buf.Clear();
                        lastAdded = true;
                    }
                    else
                    {
                        lastAdded = false;
                        buf.Append(s[i]);

                    }
                }

            }
            // Add the final parameter/token.
            if (!lastAdded)
            {
                // After a trailing separator, possible with separators that Trim keeps such as a
                // comma, no empty last token is added.
                lst.Add(buf.ToString());
            }
            return (lst.ToArray());
        }

        /// <summary>
        /// Turns tokens into key/value pairs taken two at a time. A non-empty cmd means strA[0] is
        /// a command word that must equal cmd, or "*" accepts any, and it is skipped. Returns null
        /// for null or empty input, a wrong command, or fewer than two tokens after the command. An
        /// odd trailing token is ignored, and a repeated key throws from Dictionary.Add. Example:
        /// {"set","a","1","b","2"} with cmd "set" gives a=1 and b=2.
        /// </summary>
        public static Dictionary<string, string> KeyValConvert(string[] strA, string cmd = "")
        {
            if (strA == null) return null;
            if (strA.Length == 0) return null;
            Dictionary<string, string> Rtn = new Dictionary<string, string>();
            int i = 0;
            if (cmd != "")
            {
                i++; // skip command
                if (cmd != "*") { // fail
                    if (cmd != strA[0])
                        return null;
                }
            }
            if (i + 1 > (strA.Length - 1))
                return  (null); // nothing but a command

            while  (i < strA.Length-1)
            {
                string key = strA[i++];
                string val = strA[i++];
                Rtn.Add(key, val);
            }
            return (Rtn);
        }
        /// <summary>
        /// Reads 4 bytes at start as a big-endian IEEE single: the bytes are reversed before
        /// BitConverter, which reads in machine order, so on a little-endian machine the first byte
        /// is the most significant. Returns NaN for a null packet or fewer than 4 bytes after
        /// start.
        /// </summary>
        public float  PacketSingle(byte[] packet, int start)
        {
            var data1 = new byte[4];
            if (packet == null) return float.NaN;
            if ((packet.Length - start) < 4) return float.NaN;
            Array.Copy(packet, start, data1, 0, 4);
            return BitConverter.ToSingle(data1.Reverse().ToArray(), 0);
        }

        /// <summary>
        /// Two bytes big-endian, e.g. {2, 1} gives 2 * 256 + 1 = 513; null or short input returns
        /// 0, the same as a zero value.
        /// </summary>
        public UInt16 PacketUint16(byte[] packet, int start)
        {
            var data1 = new byte[2];
            if (packet == null) return 0;
            if ((packet.Length - start) < 2) return 0;
            Array.Copy(packet, start, data1, 0, 2);
            return BitConverter.ToUInt16(data1.Reverse().ToArray(), 0);
        }
        /// <summary>
        /// Three bytes big-endian read as the low three bytes of a 32-bit value: a zero byte goes
        /// in front, then the four bytes are reversed. Example: {1, 0, 0} gives 65536. Null or
        /// fewer than 3 bytes returns 0.
        /// </summary>
        public UInt32 PacketUint24(byte[] packet, int start)
        {
            var data1 = new byte[4];
            if (packet == null) return 0;
            if ((packet.Length - start) < 3) return 0;
            data1[0] = 0;
            Array.Copy(packet, start, data1, 1, 3);
            return BitConverter.ToUInt32(data1.Reverse().ToArray(), 0);
        }

        /// <summary>
        /// Per-user local application data folder with a trailing backslash, so a file name can be
        /// appended directly; set once when the class is first used.
        /// </summary>
        public static string LocalAppDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\";
                
    
        /// <summary>
        /// bRtn, iRtn and tRtn show a message and then return the given value, so a caller can
        /// report and return in one statement, e.g. return bRtn("bad input").
        /// </summary>
        public static bool    bRtn(string str, bool rtn = false) {
            MessageBox.Show(str);
            return rtn;
        }
        public static int     iRtn(string str, int i =0) {
            MessageBox.Show(str);
            return i;
        }
        public static T tRtn<T>(string message, T rtn)
        {
            MessageBox.Show(message);
            return rtn;
        }

        /// <summary>
        /// <para>parses a string to  integer variable. If the parsed number is not in the bounds of min and max 
        /// a corrected value is returned</para>
        /// </summary>
        /// <param name="str"></param>
        /// <param name="defVal">value returned if string is corrupt</param>
        /// <param name="min">minimum value possible from parse</param>
        /// <param name="max">maximum value possible from parse</param>
        /// <returns>int Item1 = value, bool Item2 = true if value had a bad format</returns>
        public static (int, bool) parseInt(string str, int defVal = 0, int min = int.MinValue, int max = int.MaxValue)
        {
            int val;
            // Bad format, including null or a number beyond int's range, returns defVal unclamped
            // with the flag true; a parsed value outside min..max is clamped with the flag false,
            // e.g. "250" with max 100 gives (100, false).
            if (!int.TryParse(str, out val))
                return (defVal, true);
            if (val < min) val = min;
            if (val > max) val = max;
            return (val, false);
        }
        /// <summary>
        /// Writes defVal back into the box only for unparseable text when overWrite is set; a
        /// clamped value is returned but the box keeps its original text.
        /// </summary>
        public static int  parseIntTxtBox(TextBox txt, int defVal, int min, int max, bool overWrite = true)
        {
            var val = parseInt(txt.Text, defVal, min, max);
            if (val.Item2 && overWrite)
                txt.Text = val.Item1.ToString();
            return val.Item1;
        }
        /// <summary>
        /// defVal defaults to NaN so failure can be tested with double.IsNaN; parsing follows the
        /// current culture.
        /// </summary>
        public static double parseDbl(string str, double defVal = double.NaN)
        {
            double val;
            if (!double.TryParse(str, out val))
                return (defVal);
            return (val);
        }
        /// <summary>
        /// A NaN from parseDbl, either a failure or text the culture reads as NaN, shows the
        /// warning when one is given and returns def instead.
        /// </summary>
        public static  double txtBoxToDbl(TextBox txt, string warning = "", double def = double.NaN)
        {
            double dbl = parseDbl(txt.Text);
            if (double.IsNaN(dbl) && warning != "")
                MessageBox.Show(warning);
            return double.IsNaN(dbl) ? def : dbl;
        }
        
        /// <summary>
        /// Selects the file-type filter string FileDialog shows.
        /// </summary>
        public enum E_FileFilter
        {
            all,
            hex,
            text,
            INI
        }

    }
}
