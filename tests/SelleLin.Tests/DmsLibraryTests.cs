/*
 * Checks the clsDMSv3 sensor library against the device program that Port serves on a
 * pseudo-terminal, and checks offline its calibration math, validation, data-table conversion and
 * combo-box filling. Device tests run inside UI.Run so awaits resume on one WinForms thread. Each
 * one starts from Open and closes its connection before the port is disposed. Cal turns flat
 * triples into calibration tables that tests write, parse back and compare.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;
using static SelleLin.clsDMSv3;

namespace SelleLin.Tests
{
    public class DmsLibraryTests
    {
        /// <summary>
        /// Returns a library that is connected and already synchronized. If the open code is
        /// nonzero or the first synchronize fails, the asserts end the test here.
        /// </summary>
        static async Task<clsDMSv3> Open(Port port)
        {
            var dms = new clsDMSv3();
            dms.Com = new ComV3(port.Connect);
            Assert.Equal(0, dms.Com.Open());
            Assert.True(await dms.DMSsynchronize());
            return dms;
        }

        /// <summary>
        /// Reads dss in triples of distance in mm, signal and snr, so Cal(2, 0.5, 30, 12, 1.25, 80)
        /// gives two points. The length must be a multiple of three, since each step reads three
        /// values. Slot 1, description "t" and gain 50 are defaults that tests overwrite where they
        /// matter.
        /// </summary>
        static CalTable Cal(params double[] dss)
        {
            var cal = new CalTable { slot = 1, descr = "t", Gain = 50 };
            for (int i = 0; i < dss.Length; i += 3) cal.AddPnt(dss[i], clsUOMv3.E_UOM.mm, dss[i + 1], (int)dss[i + 2]);
            return cal;
        }

        [Fact]
        public void TargetDistanceMatchesTheSimulatedOne()
        {
            using (var port = new Port("--dist 27.5"))
                UI.Run(async () =>
                {
                    clsDMSv3 dms = await Open(port);
                    Assert.Equal(3.25, dms.target.signal, 6);
                    Assert.Equal(27.5, dms.target.near.ToDbl(clsUOMv3.E_UOM.mm), 6);
                    // CalTables is zero-based while slots count from one, so index 2 is slot 3,
                    // just as slot 24 is index 23 below.
                    Assert.Equal(37.5, dms.CalTables[2].Pnts[1].Distance.scalar, 6); // decoded from pointsBin
                    Assert.Equal(clsUOMv3.E_UOM.mm, dms.CalTables[2].Pnts[1].Distance.UOM);
                    Assert.Equal(1.5, dms.CalTables[2].Pnts[1].signal, 6);
                    Assert.Equal(90, dms.CalTables[2].Pnts[1].snr);
                    dms.Com.Close();
                });
        }

        [Fact]
        public void NewCalIsWrittenReadBackAndRoundTripsAsText()
        {
            using (var port = new Port())
                UI.Run(async () =>
                {
                    clsDMSv3 dms = await Open(port);
                    dms.CalNew = Cal(2, 0.5, 30, 12, 1.25, 80, 22, 2.75, 150);
                    dms.CalNew.slot = 24; dms.CalNew.descr = "written cal";
                    // Setting sendNewCal makes the next synchronize write CalNew to its slot.
                    // Three points is the fewest that ValidData accepts.
                    dms.sendNewCal = true;
                    Assert.True(await dms.DMSsynchronize());
                    Assert.True(dms.CalTables[23].CalEqual(dms.CalNew));

                    // CalToString takes the slot number, not the index. The text round trip must
                    // keep slot, description, gain and all three points.
                    CalTable back = dms.StringToCal(dms.CalToString(24));   // the last slot
                    Assert.Equal(24, back.slot);
                    Assert.Equal("written cal", back.descr);
                    Assert.Equal(50, back.Gain);
                    Assert.Equal(new[] { 2.0, 12, 22 }, back.Pnts.Select(p => p.Distance.ToDbl(clsUOMv3.E_UOM.mm)));
                    Assert.Equal(new[] { 0.5, 1.25, 2.75 }, back.Pnts.Select(p => p.signal));
                    Assert.Equal(new[] { 30, 80, 150 }, back.Pnts.Select(p => p.snr));

                    // a cal under 3 points is refused, not sent
                    dms.CalNew = Cal(2, 0.5, 30, 12, 1.25, 80);
                    dms.CalNew.slot = 5;
                    dms.sendNewCal = true;
                    // Armed before SetCal, which shows two modal boxes in turn. The timer closes
                    // both and keeps their texts in order, so SetCal can return false.
                    var texts = UI.CloseDialogs(2);
                    Assert.False(await dms.SetCal());
                    Assert.Equal(new[] { "Cal point count must be 3 or greater", "setCal called but NewCal not valid" }, texts);
                    dms.Com.Close();
                });
        }

        [Fact]
        public void StreamStartsReadsAndExits()
        {
            using (var port = new Port("--dist 5"))
                UI.Run(async () =>
                {
                    clsDMSv3 dms = await Open(port);
                    // In stream mode synchronize still updates the target. Zeroing signal before
                    // each round shows the value is read again each time, and after streamExit the
                    // ordinary GetTarget request must work again.
                    Assert.True(await dms.StreamRead(true));
                    Assert.True(dms.StreamMode);
                    for (int i = 0; i < 3; i++)
                    {
                        dms.target.signal = 0;
                        Assert.True(await dms.DMSsynchronize());
                        Assert.Equal(5.0, dms.target.near.ToDbl(clsUOMv3.E_UOM.mm), 6);
                    }
                    Assert.True(await dms.streamExit());
                    Assert.False(dms.StreamMode);
                    Assert.True(await dms.GetTarget());
                    dms.Com.Close();
                });
        }

        [Fact]
        public void BpsChangeRefusesOutOfRangeAndSameRate()
        {
            using (var port = new Port())
                UI.Run(async () =>
                {
                    clsDMSv3 dms = await Open(port);
                    // 9600 and 2000000 are out of range and 19200 is the rate in use, so each
                    // returns 0 and nothing changes. 57600 returns the new rate, the connection
                    // follows it, and the ping checks the link at that speed.
                    Assert.Equal(0, await dms.BPSchange(9600));
                    Assert.Equal(0, await dms.BPSchange(2000000));
                    Assert.Equal(0, await dms.BPSchange(19200));
                    Assert.Equal(57600, await dms.BPSchange(57600));
                    Assert.Equal(57600, dms.Com.Connect.BPS);
                    Assert.True(await dms.ping());

                    // an early config field that does not parse fails getConfig, though later ones parse
                    dms.Com.WriteLn("/setConfig gain x");
                    // setConfig's reply is read and dropped so that getConfig reads its own reply
                    // next.
                    await dms.Com.ReadLn();
                    Assert.False(await dms.GetConfig());
                    dms.Com.Close();
                });
        }

        [Fact]
        public void PositionalTargetFieldsFollowTformatBits()
        {
            using (var port = new Port("--dist 15"))
                UI.Run(async () =>
                {
                    clsDMSv3 dms = await Open(port);
                    // The four bits sum to 0x9C. Reading that back proves the device stored the
                    // format, and GetTarget then parses the fields these bits select by position.
                    dms.Wr.Tformat = 0x04 | 0x08 | 0x10 | 0x80;
                    Assert.True(await dms.SetConfig());
                    Assert.Equal(0x9C, dms.Rd.Tformat);
                    Assert.True(await dms.GetTarget());
                    Assert.Equal(2.0, dms.target.signal, 6);
                    Assert.Equal(115u, dms.target.snr);
                    Assert.Equal(1000u, dms.target.adj); // RC: num is adj, den is ran
                    Assert.Equal(2000u, dms.target.ran);
                    Assert.Equal(15.0, dms.target.near.ToDbl(clsUOMv3.E_UOM.mm), 6);
                    dms.Com.Close();
                });
        }

        [Fact]
        public void GetDistanceInterpolatesInRcModeOnly()
        {
            // No connection is needed, because GetDistance works from the table, the target and
            // Rd.gain. In the default RC mode, signal 3 lies midway between (10 mm, 2) and (20 mm,
            // 4), giving 15 mm. Signals 0.5 and 4.1 lie outside the table's 1 to 4 range and NaN
            // is refused, each returning false.
            var dms = new clsDMSv3();
            CalTable cal = Cal(0, 1, 100, 10, 2, 200, 20, 4, 300);
            var t = new Target { signal = 3, snr = 100 };
            dms.Rd.gain = 50;
            Assert.True(dms.GetDistance(ref t, cal));
            Assert.Equal(15.0, t.near.ToDbl(clsUOMv3.E_UOM.mm), 9);
            Assert.Equal(40.0, t.snrp, 9);
            t = new Target { signal = 0.5 };
            Assert.False(dms.GetDistance(ref t, cal));
            t = new Target { signal = 4.1 };
            Assert.False(dms.GetDistance(ref t, cal));
            t = new Target { signal = double.NaN };
            Assert.False(dms.GetDistance(ref t, cal));

            // In D mode this table's signal rises to 1 at 10 mm and falls again. With Dpeak 2,
            // signal 1.2 is expected to give near 5 mm and far 18 mm, one on each side of the
            // peak, while 2.4 is refused.
            dms.Ro.RCDcode = DMSro.E_RCDcode.D;
            dms.Rd.Dpeak = 2;
            CalTable dcal = Cal(0, 0.2, 0, 10, 1, 0, 20, 0.5, 0, 30, 0.1, 0);
            t = new Target { signal = 1.2 };
            Assert.True(dms.GetDistance(ref t, dcal));
            Assert.Equal(60.0, t.snrp, 9);
            Assert.Equal(5.0, t.near.ToDbl(clsUOMv3.E_UOM.mm), 9);
            Assert.Equal(18.0, t.far.ToDbl(clsUOMv3.E_UOM.mm), 9);
            t = new Target { signal = 2.4 };
            Assert.False(dms.GetDistance(ref t, dcal));
        }

        [Fact]
        public void ValidDataLimits()
        {
            // Each step breaks one limit and restores it. The limits are gain 1 to 100, a
            // description of 1 to 24 characters, a slot up to the 24 passed in, a channel up to 2,
            // and at least three points.
            CalTable cal = Cal(0, 1, 1, 1, 2, 2, 2, 3, 3);
            Assert.True(cal.ValidData(24, false));
            cal.Gain = 0; Assert.False(cal.ValidData(24, false));
            cal.Gain = 101; Assert.False(cal.ValidData(24, false));
            cal.Gain = 100; cal.descr = new string('d', 25); Assert.False(cal.ValidData(24, false));
            cal.descr = ""; Assert.False(cal.ValidData(24, false));
            cal.descr = "d"; cal.slot = 25; Assert.False(cal.ValidData(24, false));
            cal.slot = 24; cal.channel = 3; Assert.False(cal.ValidData(24, false));
            cal.channel = 2; Assert.True(cal.ValidData(24, false));
            Assert.False(Cal(0, 1, 1, 1, 2, 2).ValidData(24, false));
        }

        [Fact]
        public void DataTableChangesUnitAndGivesTheCalBack()
        {
            // Switching to microns turns row 1's 2 mm into 2000. FromDataTable keeps the micron
            // unit, with values still equal to the mm ones, and carries RCgain and slot through.
            CalTable cal = Cal(1, 0.5, 10, 2, 1.5, 20, 3, 2.5, 30);
            cal.slot = 3; cal.RCgain = 7;
            var dt = new clsDTUOM();
            Assert.True(dt.ToDataTable(clsUOMv3.E_UOM.mm, cal));
            Assert.True(dt.DtUOMcalEqual(cal));
            dt.UOMchange(clsUOMv3.E_UOM.micron);
            Assert.Equal(2000.0, (double)dt.Dt.Rows[1]["Distance"], 9);
            CalTable back = dt.FromDataTable(dt);
            Assert.Equal(clsUOMv3.E_UOM.micron, back.Pnts[2].Distance.UOM);
            Assert.Equal(3.0, back.Pnts[2].Distance.ToDbl(clsUOMv3.E_UOM.mm), 9);
            Assert.Equal(new[] { 0.5, 1.5, 2.5 }, back.Pnts.Select(p => p.signal));
            Assert.Equal(new[] { 10, 20, 30 }, back.Pnts.Select(p => p.snr));
            Assert.Equal(7, back.RCgain);
            Assert.Equal(3, back.slot);
        }

        [Fact]
        public void ComboBoxesSelectActiveCalAndKeptChannel()
        {
            UI.Run(async () =>
            {
                // Null slots are listed as "empty", and Rd.calTable 2 selects index 1, so the
                // active cal number counts from one. A number past the array leaves nothing
                // selected, and a null array returns 1 where a filled one returns 0.
                var dms = new clsDMSv3();
                var cmb = new ComboBox();
                dms.CalTables = new CalTable[3];
                dms.CalTables[1] = Cal(0, 1, 1, 1, 2, 2, 2, 3, 3);
                dms.Rd.calTable = 2;
                Assert.Equal(0, dms.CalTablesToComboBox(cmb));
                Assert.Equal(new object[] { "empty", dms.CalTables[1], "empty" }, cmb.Items.Cast<object>());
                Assert.Equal(1, cmb.SelectedIndex);
                dms.Rd.calTable = 30;
                dms.CalTablesToComboBox(cmb);
                Assert.Equal(-1, cmb.SelectedIndex);
                dms.CalTables = null;
                Assert.Equal(1, dms.CalTablesToComboBox(cmb));

                var ch = new ComboBox();
                // A channel entry is its connect string, with " sn:" and the serial added when the
                // serial is set. Refilling keeps the selected index, and falls back to 0 when the
                // list shrinks below it.
                var a = new clsDMSv3(); a.Com.Connect.ConnectString = "/dev/ttyUSB5"; a.Ro.serial = 12;
                var b = new clsDMSv3(); b.Com.Connect.ConnectString = "/dev/ttyUSB6";
                Assert.Equal(2, ChannelsToComboBox(ch, new[] { a, b }));
                Assert.Equal(new object[] { "/dev/ttyUSB5 sn:12", "/dev/ttyUSB6" }, ch.Items.Cast<object>());
                ch.SelectedIndex = 1;
                ChannelsToComboBox(ch, new[] { a, b });
                Assert.Equal(1, ch.SelectedIndex);
                ChannelsToComboBox(ch, new[] { a });
                Assert.Equal(0, ch.SelectedIndex);
                await Task.Yield();
            });
        }
    }
}
