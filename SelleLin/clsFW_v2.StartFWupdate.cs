/*
 * Entry point of a firmware update: loads the per-type hardware settings, gets Intel HEX text from
 * a chosen file or an embedded resource and builds the page list. It then opens the port, reboots
 * the sensor and hands off to the matching bootloader protocol.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Threading.Tasks;

namespace SelleLin
{
    partial class clsFW_v2
    {
        public async Task<bool> StartFWupdate(
                            ComV3 com, clsDMSv3.E_DMS_HWtype dmsType, string strFWver, TextBox txt1)
        {
            string memfile = "";
            // Must run first, since it sets pageSize, the memimage size and DMStype, which
            // HexToImage and the protocol choice below rely on.
            HWspecLoad(dmsType);
            if (strFWver == "file")
            {
                if (!clsUtil2.FileDialogRead(clsUtil2.E_FileFilter.hex, out memfile,"")) return false;
            }
            else
            {
                memfile = GetFWimage(strFWver);
            }
            if (memfile.Trim() == "")
            {
                MessageBox.Show("firmware data not found");
                return false;
            }

            // 0 means a checksum error has already been reported.
            if (HexToImage(memfile.Trim()) == 0) return false;
            txt1.Text = "page count:" + pagedatalist.Count.ToString();

            if (com.Open(0) != 0)
            {
                MessageBox.Show("Com port open failed\r\n" +
                  "Port may already be open from terminal or another application");
                return false;
            }
            txt1.AppendText("\r\nSearching for sensor...");
            clsDMSv3.Reboot(clsDMSv3.DMSro.E_HWcode.unknown, com);
            // DMStype was just set from dmsType by HWspecLoad; oMod and UCM take the text
            // protocol, every other type the binary one.
            if (DMStype == clsDMSv3.E_DMS_HWtype.oMod || DMStype == clsDMSv3.E_DMS_HWtype.UCM)
                return await FWupdate_v2(com, dmsType, strFWver, txt1);
            else
                return await FWupdate_v1(com, dmsType, strFWver, txt1);

        }

    }
}
