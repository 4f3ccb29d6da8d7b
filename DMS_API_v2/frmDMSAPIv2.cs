/*
 * Drives a clsDMSv3 device from a Windows form. The connection comes from the port and baud-rate
 * combo boxes, and btnOpen_Click opens or closes it. Other buttons run fixed sequences of awaited
 * device calls, such as reset, config read and calibration read, and append each result to txt1.
 * Calibration tables fetched by those sequences are listed in cmbCals, and choosing one shows its
 * slot and point distances in txtCal.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using SelleLin;

using Debug = System.Diagnostics.Debug;

namespace DMS_API_v2
{
    public partial class frmDMSAPIv2 : Form
    {
        /// <summary>
        /// Single device object shared by every handler; the async button handlers call it directly
        /// without checking dms.Com.openState first.
        /// </summary>
        clsDMSv3 dms = new clsDMSv3();
        Stack <eLoopState[]> AppQ = new Stack<eLoopState[]>(); // application queue 
        eLoopState Lstate = eLoopState.off;

        public frmDMSAPIv2()
        {
            InitializeComponent();

            // Fills the port list and the baud-rate list before the user can pick from them.
            ComUtilV3.AddCmbBox(cmbComPorts);
            ComUtilV3.cmbBPSlist(cmbBPS);
        }


        private async void btnScan_ClickAsync(object sender, EventArgs e)
        {
            await ComUtilV3.FindComsAsync();
        }

        private void btnOpen_Click(object sender, EventArgs e)
        {
            Tag2 tag = Tag2.GetTagX(btnOpen);
            // Detaches the tag's own click handler from the button before ProcessON_OFF decides
            // whether this click is consumed; a true result ends the handler here.
            btnOpen.Click -= tag.btn_Clicked;
            if (tag.ProcessON_OFF())
                return;

            // A click while the tag is in the Stop state acts as "close": the port is shut and the
            // button returns to Off.
            if (tag.State == Tag2.E_procState.Stop)
            {
                dms.Com.Close();
                tag.UpdateUI(Tag2.E_procState.Off);
                return;
            }

            // An already open port is closed first so that a new port or baud selection takes
            // effect on reopen.
            if (dms.Com.openState ==ComV3.E_OpenState.Open)
                dms.Com.Close();

            var comConnect = (ComConnectV3)(cmbComPorts.SelectedItem);
            // The baud rate is copied onto the selected connection; with nothing selected,
            // comConnect stays null and is passed to Open as is.
            if (comConnect != null) comConnect.BPS= ComUtilV3.cmbGetBPS(cmbBPS);
            // Any nonzero return from Open is treated as failure and leaves the button Off.
            if (dms.Com.Open(comConnect) != 0)
            {
                tag.UpdateUI(Tag2.E_procState.Off);
                return;
            }

            tag.UpdateUI(Tag2.E_procState.On);
            return;
        }

        private async void btnTest1_Click(object sender, EventArgs e)
        {

            // Each call is awaited in turn, so a command starts only after the previous one has
            // finished.
            var result = await dms.reset();
            txt1.AppendText("\r\nreset " + result.ToString());

            result = await dms.GetConfig();
            txt1.AppendText("\r\ngetConfig " + result.ToString());
            txt1.AppendText("\r\ngain " + dms.Rd.gain.ToString());
            txt1.AppendText("\r\nserial " + dms.Ro.serial.ToString());

            // The new sign is written into Wr, sent by SetConfig, and then read back by the
            // following GetConfig.
            dms.Wr.sign = "sign test2";

            await dms.SetConfig();

            result = await dms.GetConfig();
            txt1.AppendText("\r\ngetConfig " + result.ToString());

            bool result2=await dms.GetCals(null);
            txt1.AppendText("\r\ngetCal " + result2.ToString());

            // Lists the tables loaded by GetCals; selecting one fires
            // cmbCals_SelectedIndexChanged.
            dms.CalTablesToComboBox(cmbCals);


        }

        private void btnChksum_Click(object sender, EventArgs e)
        {
            bool status = dms.ChkSumTest(txt1.Text);

            MessageBox.Show("chksum=" + status.ToString());
        }

        private async void btnLoop_Click(object sender, EventArgs e)
        {
            var result = await dms.reset();
            txt1.AppendText("reset "+result.ToString());

            result = await dms.GetConfig_async();
            txt1.AppendText("\r\ngetConfig " + result.ToString());


            bool result2 = await dms.GetCals(null);
            txt1.AppendText("\r\ngetCal " + result2.ToString());

            dms.CalTablesToComboBox(cmbCals);

            // Fixed values are sent: signal offset 0.1, gain 4 and RC gain 4, each logging to
            // txt1.
            bool result3 = await dms.SetSigOffsetAsync(.1, txt1);
            txt1.AppendText($"\r\nsetSigOff={result3}");

            var result4 = await dms.SetGainAsync(4, txt1);
            txt1.AppendText($"\r\nsetgain={result4}");

            var result5 = await dms.SetRCgainAsync(4, txt1);
            txt1.AppendText($"\r\nsetRCgain={result5}");

            txt1.AppendText("\r\ncomplete");

        }

        private void btnClear_Click(object sender, EventArgs e)
        {
            txt1.Text = "";
        }
        enum eLoopState { on, off };

        void ControlLoop()
        {
            eLoopState[] appState_frame = { eLoopState.on, eLoopState.off, eLoopState.on };
            AppQ.Push(appState_frame);

            AppQ.Push(new eLoopState[] { eLoopState.on, eLoopState.off, eLoopState.on });

            while (Lstate != eLoopState.off)
            {
                switch (Lstate)
                {
                    case eLoopState.on:
                        break;

                    case eLoopState.off:
                        Debug.Assert(false); // can't get here
                        break;
                }
            }



        }

        private void cmbCals_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedIndex is -1 when nothing is selected, so there is no table to show.
            if (cmbCals.SelectedIndex < 0)
                return;



            clsDMSv3.CalTable pCal=null;

            // A failed cast is swallowed and leaves pCal null, so the handler returns without
            // touching txtCal.
            try
            {
                pCal = (clsDMSv3.CalTable)cmbCals.SelectedItem; // need this cast because SelectedItem needs to be a CalTable
            }
            catch (Exception)
            {
            }

            if (pCal == null)
                return;

            txtCal.Text = pCal.descr+"\r\n";

            txtCal.AppendText($"slot:{pCal.slot}\r\n");
            // Writes one line per calibration point, holding its distance scalar.
            for (int ct = 0; ct < pCal.Pnts.Length; ct++)
            {
                txtCal.AppendText(pCal.Pnts[ct].Distance.scalar.ToString());
                txtCal.AppendText("\r\n");
            }



        }


        private async void btnLoadCal_Click(object sender, EventArgs e)
        {
            // Each step returns on false, so later device calls run only after every earlier one
            // succeeded.
            bool status = await dms.reset();
            txt1.AppendText("\r\nreset="+status.ToString());
            if (status == false)
                return;

            status = await dms.GetConfig_async();
            txt1.AppendText("\r\nconfig=" + status.ToString());
            if (status == false)
                return;

            status = await dms.GetCals(null);
            txt1.AppendText("\r\ngetcals=" + status.ToString());
            if (status == false)
                return;

            // Copies the table at index 3 through the CalTable constructor, so CalTables must hold
            // at least four entries.
            dms.CalNew = new clsDMSv3.CalTable(dms.CalTables[3]);

            txt1.AppendText("\r\ncal loaded:" + dms.CalNew.descr);

        }

        private void frmDMSAPIv2_Load(object sender, EventArgs e)
        {
        }
    }
}
