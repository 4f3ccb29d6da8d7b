/*
 * Tests firmware handling in clsFW_v2: parsing an Intel HEX image into pages, bootloader settings
 * per hardware type, resource lookups, and updates flashed over a pseudo-terminal. After each
 * flash the test reopens the port and sends /idn, whose reply gives the page count and byte sum
 * the device received. Modal boxes raised during an update are closed by the UI helpers so the
 * awaited calls can finish.
 */
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;
using static SelleLin.clsDMSv3;

namespace SelleLin.Tests
{
    public class FirmwareTests
    {
        /// <summary>
        /// Per the assertions below, these records place 01 02 03 04 at 0x100 and AA BB CC at
        /// 0x1FE, so 0xCC lands at 0x200. That is the start of page 2 with 256-byte pages and of
        /// page 1 with 512-byte pages.
        /// </summary>
        const string Hex = ":0401000001020304F1\r\n:0301FE00AABBCCCD\r\n:020000040001F9\r\n:00000001FF\r\n";

        /// <summary>
        /// Opens and closes around one /idn exchange, waiting up to 3000 for the reply, so it works
        /// after an update has closed the port.
        /// </summary>
        static async Task<string> Idn(ComV3 com)
        {
            com.Open();
            com.WriteLn("/idn");
            string idn = await com.ReadLn(3000);
            com.Close();
            return idn;
        }

        [Fact]
        public void V1UpdateWritesEveryPageOfTheImage()
        {
            using (var port = new Port("--hw BDMS"))
                UI.Run(async () =>
                {
                    var com = new ComV3(port.Connect);
                    var txt = new TextBox { Multiline = true };
                    // The 2.0.0 image is only an end-of-file record, so the 0x10000-byte image
                    // stays all 0xFF. BDMS's 512-byte pages give 128 pages and a sum of 65536 ×
                    // 255, as /idn reports.
                    Assert.True(await new clsFW_v2().StartFWupdate(com, E_DMS_HWtype.BDMS, "2.0.0", txt));
                    Assert.Contains("page count:128", txt.Text);
                    Assert.Contains("page:127", txt.Text);
                    Assert.Contains("fwPages 128 fwSum " + 65536 * 255, await Idn(com));
                });
        }

        [Fact]
        public void V2UpdateWritesEveryPageOfTheImage()
        {
            using (var port = new Port("--hw UCM"))
                UI.Run(async () =>
                {
                    var com = new ComV3(port.Connect);
                    var txt = new TextBox { Multiline = true };
                    // UCM's 256-byte pages split the same blank image into 256 pages with the same
                    // sum.
                    Assert.True(await new clsFW_v2().StartFWupdate(com, E_DMS_HWtype.UCM, "2.0.0", txt));
                    Assert.Contains("Firmware complete", txt.Text);
                    Assert.Contains("fwPages 256 fwSum " + 65536 * 255, await Idn(com));
                });
        }

        [Fact]
        public void V2UpdateStopsAtAnUnansweredPage()
        {
            using (var port = new Port("--hw UCM"))
                UI.Run(async () =>
                {
                    // StartFWupdate's steps, with an empty page that the sensor leaves unanswered
                    var fw = new clsFW_v2();
                    fw.HWspecLoad(E_DMS_HWtype.UCM);
                    Assert.Equal(256, fw.HexToImage(Hex));
                    fw.pagedatalist[1].strHex = "";
                    var com = new ComV3(port.Connect);
                    Assert.Equal(0, com.Open(0));
                    Reboot(DMSro.E_HWcode.unknown, com);
                    // Armed before the awaited update, which waits on this box. The update must
                    // return false, the box text must begin with "unequal page", and the port must
                    // be left Closed.
                    var box = UI.CloseNextBox();   // closed: Cancel
                    Assert.False(await fw.FWupdate_v2(com, E_DMS_HWtype.UCM, "2.0.0", new TextBox { Multiline = true }));
                    Assert.StartsWith("unequal page", box());
                    Assert.Equal(ComV3.E_OpenState.Closed, com.openState);
                });
        }

        // FullUpdate as a form drives it
        static async Task<bool> FullUpdate(Port port, string serial, int cable, TextBox txt1)
        {
            // FullUpdate reads every choice from these controls, so they sit on a shown form.
            // SetFWcontrols must default to DMS and 2.0.0, and cable indexes 0, 1 and 2 mean as
            // is, RC and D.
            var form = new Form();
            ComboBox cmbPort = new ComboBox(), cmbType = new ComboBox(), cmbFWver = new ComboBox(), cmbCable = new ComboBox();
            cmbCable.Items.AddRange(new object[] { "as is", "RC", "D" });
            var txtSerial = new TextBox { Text = serial };
            form.Controls.AddRange(new Control[] { cmbPort, cmbType, cmbFWver, cmbCable, txtSerial, txt1 });
            form.Show();
            cmbPort.Items.Add(port.Connect);
            cmbPort.SelectedIndex = 0;
            clsFW_v2.SetFWcontrols(cmbType, cmbFWver, cmbCable);
            Assert.Equal(E_DMS_HWtype.DMS, cmbType.SelectedValue);
            Assert.Equal("2.0.0", cmbFWver.SelectedItem);
            cmbCable.SelectedIndex = cable;
            bool rtn = await clsFW_v2.FullUpdate(cmbPort, txt1, cmbType, cmbFWver, cmbCable, txtSerial);
            form.Close();
            return rtn;
        }

        [Fact]
        public void FullUpdateFlashesThenSetsModelAndSerial()
        {
            using (var port = new Port("--hw DMS"))
                UI.Run(async () =>
                {
                    var txt1 = new TextBox { Multiline = true };
                    // Cable 2 asks for D. The log shows an RC model was found and then set to d
                    // with serial 4321, and a fresh GetConfig reads both back.
                    Assert.True(await FullUpdate(port, "4321", 2, txt1));
                    Assert.Contains("rc model found", txt1.Text);
                    Assert.Contains("update=d: 4321:", txt1.Text);
                    var dms = new clsDMSv3();
                    dms.Com = new ComV3(port.Connect);
                    dms.Com.Open();
                    Assert.True(await dms.GetConfig());
                    Assert.Equal(4321, dms.Ro.serial);
                    Assert.Equal(DMSro.E_RCDcode.D, dms.Ro.RCDcode);
                    dms.Com.Close();
                });
        }

        [Fact]
        public void FullUpdateWithInvalidSerialStopsBeforeFlashing()
        {
            using (var port = new Port("--hw DMS"))
                UI.Run(async () =>
                {
                    var box = UI.CloseNextBox();
                    // Serial 70000 is refused with a box before flashing, and /idn confirms no
                    // page was written.
                    Assert.False(await FullUpdate(port, "70000", 1, new TextBox()));
                    Assert.Equal("Enter valid serial numer", box());
                    Assert.Contains("fwPages 0 ", await Idn(new ComV3(port.Connect)));
                });
        }

        [Fact]
        public void HexToImagePlacesDataAndSplitsPages()
        {
            var fw = new clsFW_v2();
            fw.HWspecLoad(E_DMS_HWtype.DMS);
            // For DMS the return is the page count, 256 pages of 256 bytes. Bytes no record covers
            // stay 0xFF, page 1's text starts with the four data bytes, and all four hex lines are
            // kept.
            Assert.Equal(256, fw.HexToImage(Hex));
            Assert.Equal(new byte[] { 1, 2, 3, 4 }, fw.memimage.Skip(0x100).Take(4));
            Assert.Equal(new byte[] { 0xAA, 0xBB, 0xCC }, fw.memimage.Skip(0x1FE).Take(3));
            Assert.Equal(0xFF, fw.memimage[0]);
            Assert.Equal(0xFF, fw.memimage[0x104]);
            Assert.Equal(1, fw.pagedatalist[1].page);
            Assert.StartsWith("01020304FF", fw.pagedatalist[1].strHex);
            Assert.Equal(0xCC, fw.pagedatalist[2].data[0]);
            Assert.Equal(4, fw.hexlinelist.Count);

            fw.HWspecLoad(E_DMS_HWtype.BDMS);
            // Loading BDMS resizes pages to 512 bytes, so the same hex gives 128.
            Assert.Equal(128, fw.HexToImage(Hex));
            Assert.Equal(512, fw.pagedatalist[0].data.Length);
            Assert.Equal(0xCC, fw.pagedatalist[1].data[0]);
        }

        [Fact]
        public void HexToImageRefusesBadChecksum()
        {
            UI.Run(async () =>
            {
                var box = UI.CloseNextBox();
                // Changing one data byte from 04 to 05 breaks that record's checksum. HexToImage
                // then returns 0 and shows "Checksum error".
                Assert.Equal(0, new clsFW_v2().HexToImage(":0401000001020305F1\r\n:00000001FF"));
                await UI.Until(() => box() != null);
                Assert.Equal("Checksum error", box());
            });
        }

        [Fact]
        public void FirmwareVersionsAndImagesComeFromResources()
        {
            // Only DMS has a 2.0.0 image among the resources. An unknown version gives an empty
            // string, not null.
            Assert.Equal(new[] { "2.0.0" }, clsFW_v2.GetFWversions(E_DMS_HWtype.DMS));
            Assert.Empty(clsFW_v2.GetFWversions(E_DMS_HWtype.DMSF));
            Assert.Empty(clsFW_v2.GetFWversions(E_DMS_HWtype.UCM));
            Assert.Equal(":00000001FF", clsFW_v2.GetFWimage("2.0.0"));
            Assert.Equal("", clsFW_v2.GetFWimage("9.9.9"));
        }

        [Fact]
        public void HWspecLoadSetsBootloaderPerType()
        {
            var fw = new clsFW_v2();
            // oMod and UCM have no bootloader prefix or start letter, and oMod alone has a 0x4000
            // image with 128-byte pages.
            var expect = new (E_DMS_HWtype t, string prefix, string start, int page, int mem)[]
            {
                (E_DMS_HWtype.DMS, "s", "Y", 256, 0x10000), (E_DMS_HWtype.DMSF, "f", "F", 256, 0x10000),
                (E_DMS_HWtype.uDMS, "u", "U", 256, 0x10000), (E_DMS_HWtype.BDMS, "b", "B", 512, 0x10000),
                (E_DMS_HWtype.DD, "d", "D", 256, 0x10000), (E_DMS_HWtype.oMod, "", "", 128, 0x4000),
                (E_DMS_HWtype.UCM, "", "", 256, 0x10000),
            };
            foreach (var e in expect)
            {
                fw.HWspecLoad(e.t);
                Assert.Equal((e.t, e.prefix, e.start, e.page, e.mem), (fw.DMStype, fw.BLprefix, fw.BLstart, fw.pageSize, fw.memimage.Length));
            }
        }

        [Fact]
        public void GetValFindsKeyValuePairs()
        {
            var fw = new clsFW_v2();
            // GetVal gives the token after the key, or null when nothing follows it. The leading
            // FW_BL yields null unless the third argument is false.
            string[] line = { "FW_BL", "page", "3", "data", "FFAA" };
            Assert.Equal("FFAA", fw.GetVal(line, "data"));
            Assert.Equal("3", fw.GetVal(line, "page"));
            Assert.Null(fw.GetVal(line, "FW_BL"));
            Assert.Equal("page", fw.GetVal(line, "FW_BL", false));
            Assert.Null(fw.GetVal(new[] { "FW_BL", "data" }, "data"));
        }
    }
}
