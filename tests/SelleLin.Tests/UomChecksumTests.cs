/*
 * Exercises the unit-of-measure conversions and parsers, and the DMS identity-line checksum. Each
 * result is checked against a hand-worked value, and doubles are compared to nine decimal places.
 */
using Xunit;
using static SelleLin.clsUOMv3;

namespace SelleLin.Tests
{
    public class UomChecksumTests
    {
        [Fact]
        public void UomConvertsBetweenUnits()
        {
            Assert.Equal(1500.0, UOMconvert(1.5, E_UOM.mm, E_UOM.micron), 9);
            Assert.Equal(25.4, UOMconvert(1, E_UOM.inch, E_UOM.mm), 9);
            // 1000 mI make one inch, so 100 mI is 0.1 inch, which is 2.54 mm on the next line.
            Assert.Equal(1.0, UOMconvert(1000, E_UOM.mI, E_UOM.inch), 9);
            Assert.Equal(2.54, new DistUOM(100, E_UOM.mI).ToDbl(E_UOM.mm), 9);
            // With no unit argument ToDbl gives 2540, which is 2.54 mm expressed in microns.
            Assert.Equal(2540.0, new DistUOM(100, E_UOM.mI).ToDbl(), 9);
            // The sum comes back in the left operand's unit: 1000 micron becomes 1 mm, so the
            // scalar is 2 + 1 = 3.
            Assert.Equal(3.0, (new DistUOM(2, E_UOM.mm) + new DistUOM(1000, E_UOM.micron)).scalar, 9);
        }

        [Fact]
        public void UomParsesNamesAndDistances()
        {
            Assert.Equal(E_UOM.micron, UOMstrEnum("um"));
            Assert.Equal(E_UOM.mI, UOMstrEnum("milli-inch"));
            Assert.Equal(E_UOM.inch, UOMstrEnum("Inch"));
            // An empty unit name falls back to mm.
            Assert.Equal(E_UOM.mm, UOMstrEnum(""));
            DistUOM d = DistUOMstr("789.01 mI", E_UOM.mm);
            Assert.Equal(E_UOM.mI, d.UOM);
            Assert.Equal(789.01, d.scalar, 9);
            // A bare number takes the default unit passed in, while an explicit unit in the text
            // (as above) overrides that default.
            d = DistUOMstr("4.5", E_UOM.inch);
            Assert.Equal(E_UOM.inch, d.UOM);
            Assert.Equal(4.5, d.scalar, 9);
            d = DistUOMstr("-1.5 mm", E_UOM.inch);
            Assert.Equal((E_UOM.mm, -1.5), (d.UOM, d.scalar));
            Assert.Equal(12.0, DistUOMstr("12 milli-inch", E_UOM.mm).scalar, 9);
            Assert.Equal("micron", UOMenumStr(E_UOM.micron));
        }

        [Fact]
        public void ChecksumAcceptsGoodLineOnly()
        {
            var dms = new clsDMSv3();
            // The checksum after "cs" is matched without regard to case. Changing one serial
            // digit, renaming the "cs" key or dropping the tail all fail the check.
            Assert.True(dms.ChkSumTest("idn HWcode DMS serial 1234 fwVer 2.0 cs C1D"));
            Assert.True(dms.ChkSumTest(clsUtil2.enc.GetBytes("idn HWcode DMS serial 1234 fwVer 2.0 cs c1d")));
            Assert.False(dms.ChkSumTest("idn HWcode DMS serial 1235 fwVer 2.0 cs C1D"));
            Assert.False(dms.ChkSumTest("idn HWcode DMS serial 1234 fwVer 2.0 xx C1D"));
            Assert.False(dms.ChkSumTest("idn"));
        }
    }
}
