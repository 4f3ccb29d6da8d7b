/*
 * Pins down clsUtil2's text and binary helpers: quote-aware splitting, command key/value pairing,
 * quoted binary encoding, big-endian packet reads, clamped parsing, dialog-free file writing,
 * control lookup and width-limited number formatting. The quoted-binary test feeds the encoder's
 * output back through SplitLine, so those two helpers must stay compatible.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace SelleLin.Tests
{
    public class Util2Tests
    {
        [Fact]
        public void SplitLineKeepsQuotesAndSkipsRepeatedSeparators()
        {
            // Runs of spaces and tabs collapse, and quotes are stripped but keep their inner
            // spaces. An empty quoted pair still yields an empty field.
            Assert.Equal(new[] { "getCal", "descr", "a  b", "", "gain", "5" }, clsUtil2.SplitLine("  getCal  descr \"a  b\" \"\"\tgain 5 "));
            // All-blank input gives one empty field rather than an empty array.
            Assert.Equal(new[] { "" }, clsUtil2.SplitLine("   "));
            Assert.Null(clsUtil2.SplitLine(null));
            // With a custom separator, a quoted span may contain that separator and the quotes
            // stay in the field. The empty line in between is skipped.
            Assert.Equal(new[] { "line 1", "x \"a\nb\"", "line 3" }, clsUtil2.SplitLine("line 1\n\nx \"a\nb\"\nline 3", new[] { '\n' }));
        }

        [Fact]
        public void KeyValConvertChecksCommandAndPairs()
        {
            // The first item must equal the command, and the remaining items pair up as key,
            // value.
            var kv = clsUtil2.KeyValConvert(new[] { "getCal", "gain", "5", "descr", "a b" }, "getCal");
            Assert.Equal("5", kv["gain"]);
            Assert.Equal("a b", kv["descr"]);
            Assert.Null(clsUtil2.KeyValConvert(new[] { "setCal", "gain", "5" }, "getCal"));
            // "*" accepts any command word, but a command with no pairs gives null.
            Assert.Equal("1", clsUtil2.KeyValConvert(new[] { "setGain", "end", "1" }, "*")["end"]);
            Assert.Null(clsUtil2.KeyValConvert(new[] { "stop" }, "*"));
            // A trailing key with no value is dropped.
            kv = clsUtil2.KeyValConvert(new[] { "a", "1", "b" });
            Assert.Equal(new[] { "a" }, kv.Keys.ToArray());
        }

        [Fact]
        public void QuotedBinRoundTripsAllBytes()
        {
            var util = new clsUtil2();
            byte[] all = Enumerable.Range(0, 256).Select(i => (byte)i).ToArray();
            // All 256 byte values fit in one quoted token with no newline. SplitLine therefore
            // returns it whole at index 2, and decoding that field restores the bytes.
            string quoted = util.QuotedBin(all);
            Assert.DoesNotContain("\n", quoted);
            Assert.Equal(2, quoted.Count(c => c == '"'));
            string[] fields = clsUtil2.SplitLine("getCal pointsBin " + quoted);
            Assert.Equal(all, util.QuotedBin(fields[2]));
        }

        [Fact]
        public void PacketNumbersAreBigEndian()
        {
            var util = new clsUtil2();
            // Reads four bytes big-endian from offset 1, where 3F C0 00 00 is 1.5 as an IEEE
            // single. Running out of bytes gives NaN here and 0 for the integer reads.
            Assert.Equal(1.5f, util.PacketSingle(new byte[] { 9, 0x3F, 0xC0, 0, 0 }, 1));
            Assert.True(float.IsNaN(util.PacketSingle(new byte[] { 0x3F, 0xC0, 0 }, 0)));
            Assert.Equal(0x0102, util.PacketUint16(new byte[] { 1, 2 }, 0));
            Assert.Equal(0, util.PacketUint16(new byte[] { 1, 2 }, 1));
            Assert.Equal(0x010203u, util.PacketUint24(new byte[] { 0, 1, 2, 3 }, 1));
            Assert.Equal(0u, util.PacketUint24(new byte[] { 1, 2 }, 0));
        }

        [Fact]
        public void ParseIntClampsAndFlagsBadFormat()
        {
            // The result is (value, bad-format flag), and the extra arguments act as default,
            // minimum and maximum. So 12 clamps to 10, -9 rises to -5, and "1x" gives the default
            // 7 with the flag set.
            Assert.Equal((12, false), clsUtil2.parseInt("12"));
            Assert.Equal((10, false), clsUtil2.parseInt("12", 0, 0, 10));
            Assert.Equal((-5, false), clsUtil2.parseInt("-9", 0, -5));
            Assert.Equal((7, true), clsUtil2.parseInt("1x", 7));
            Assert.Equal(2.5, clsUtil2.parseDbl("2.5"));
            Assert.True(double.IsNaN(clsUtil2.parseDbl("x")));
            // On unparsable text, parseDbl gives NaN while txtBoxToDbl returns its last argument.
            Assert.Equal(5.0, clsUtil2.txtBoxToDbl(new TextBox { Text = "x" }, "", 5));
        }

        [Fact]
        public void FileDialogWriteTakesAFileNameWithoutFolder()
        {
            // A bare file name is written relative to the current directory, so the test switches
            // to the temp folder and restores it in finally.
            string dir = System.IO.Directory.GetCurrentDirectory();
            System.IO.Directory.SetCurrentDirectory(System.IO.Path.GetTempPath());
            try
            {
                // Running the call on a task with a five-second wait turns an unexpected message
                // box into a failure instead of a hang.
                var write = System.Threading.Tasks.Task.Run(() => clsUtil2.FileDialogWrite("row 1", "util2test.txt", false));
                Assert.True(write.Wait(5000), "a message box opened");
                Assert.Equal("row 1", write.Result);
                Assert.Equal("row 1", System.IO.File.ReadAllText("util2test.txt"));
                System.IO.File.Delete("util2test.txt");
            }
            finally { System.IO.Directory.SetCurrentDirectory(dir); }
        }

        [Fact]
        public void FindControlsLooksIntoTabPages()
        {
            UI.Run(async () =>
            {
                var form = new Form();
                var tabs = new TabControl { Name = "tabs" };
                var page = new TabPage { Name = "page" };
                page.Controls.Add(new TextBox { Name = "txtTX2" });
                page.Controls.Add(new Button { Name = "btnGo_run" });
                tabs.TabPages.Add(page);
                form.Controls.Add(tabs);
                form.Controls.Add(new TextBox { Name = "txtTX1" });
                form.Controls.Add(new TextBox { Name = "txtOther" });
                // The search reaches controls inside tab pages and matches by name prefix, which
                // excludes txtOther. An empty prefix with a suffix matches by suffix alone.
                Assert.Equal(new[] { "txtTX1", "txtTX2" }, clsUtil2.FindControls(form, "txtTX").Select(c => c.Name));
                Assert.Equal(new[] { "btnGo_run" }, clsUtil2.FindControls(form, "", "_run").Select(c => c.Name));
                form.Dispose();
                await System.Threading.Tasks.Task.Yield();
            });
        }

        [Fact]
        public void ToDistFitsTheLength()
        {
            // Digits after the point are dropped to fit the width: 12.3456 in 5 gives "12.3".
            // Values too large for the width show as nines, padded to the width (" 999", "-999"),
            // and width 0 leaves 1.5 unchanged.
            Assert.Equal("12.3", clsUtil2.ToDist(12.3456, 5));
            Assert.Equal("2.346", clsUtil2.ToDist(2.3456, 6));
            Assert.Equal("123", clsUtil2.ToDist(123.4, 5));
            Assert.Equal(" 999", clsUtil2.ToDist(12345.6, 4));
            Assert.Equal("-999", clsUtil2.ToDist(-12345.6, 4));
            Assert.Equal("99999", clsUtil2.ToDist(123456, 8));
            Assert.Equal("1.5", clsUtil2.ToDist(1.5, 0));
        }
    }
}
