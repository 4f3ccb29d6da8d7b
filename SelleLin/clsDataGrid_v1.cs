using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;

using SelleLin;

namespace SelleLin
{
    public class clsDataGrid_v1
    {
        public bool UImodChanged = false;

        public void DataGridEdit(DataGridView dgv , bool allowEdit = false)
        {
            // Discards any pending cell edit before the mode changes, so a half-typed value is
            // never committed under the new settings.
            dgv.CancelEdit();                        // cancels what's being edited and reverts the change
            dgv.ReadOnly = !allowEdit;               //  can't alter the fields usually
            dgv.AllowUserToAddRows = allowEdit;           //  add in new row button
            dgv.AllowUserToDeleteRows = allowEdit;        // only allow deleting rows when editable
            dgv.RowHeadersVisible = allowEdit;            // only show the row headers on left of dgv when editable
        }

        private void DeleteRow(DataGridView dgv)
        {
            DataGridViewSelectedCellCollection sc = dgv.SelectedCells;      // get a collection of the selected cells
            if ((sc == null) || (sc.Count == 0)) return;               // no cells selected so exit
            // Only the first selected cell's row is removed, even when cells from several rows are
            // selected.
            DataGridViewRow dgvRow = dgv.SelectedCells[0].OwningRow;        // the row that the selected cell belongs to (could have multiple cells selected

            dgv.Rows.Remove(dgvRow);
            this.UImodChanged = true;

            return;
        }

        public void DataGridEvents(DataGridView dgv)
        {
            //  set up the events that the dgv can raise
            dgv.UserAddedRow += new DataGridViewRowEventHandler(dgv_UserChange);
            dgv.RowsRemoved += new DataGridViewRowsRemovedEventHandler(dgv_UserChange);              
            dgv.RowValidated += new DataGridViewCellEventHandler(dgv_UserChange); 
            dgv.CellValueChanged += new DataGridViewCellEventHandler(dgv_UserChange);
            dgv.RowsAdded += new DataGridViewRowsAddedEventHandler(dgv_UserChange);

            // Any character key marks the grid modified, even if no value ends up changing.
            dgv.KeyPress += new KeyPressEventHandler(dgv_UserChange);
            dgv.DataError += new DataGridViewDataErrorEventHandler(dgvCal_DataError);
        }

        public void dgv_UserChange(object sender, EventArgs e)
        {
            this.UImodChanged = true;
        }

        //  error handler for data that will not typecast correctly, eg double to int, but prevents crash message
        public void dgvCal_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            DataGridView dgv = (DataGridView)sender;
            // Reverts the cell to its previous value; handling the event suppresses the default
            // error dialog.
            dgv.CancelEdit();
        }

        public DataTable ToDataTable(clsUOMv3.E_UOM uom, clsDMSv3.CalTable ct)
        {
            DataTable dt = new DataTable("CalTable");

            dt.Columns.Add("Distance", typeof(double));
            dt.Columns.Add("Signal", typeof(double));
            dt.Columns.Add("SNR", typeof(uint));

            if (ct.Pnts != null)
            {
                for (int ix = 0; ix < ct.Pnts.Length; ix++)
                {
                    DataRow row = dt.NewRow();
                    row["Distance"] = ct.Pnts[ix].Distance.ToDbl(uom);
                    row["Signal"] = ct.Pnts[ix].signal;
                    row["SNR"] = ct.Pnts[ix].snr;
                    dt.Rows.Add(row);
                }
            }
            return dt;
        }

        public clsDMSv3.CalTable FromDataTable(DataGridView dgv, clsUOMv3.E_UOM uom, int CalGain, int channel, string descr, int CalRCgain, int slot)
        {
            clsDMSv3.CalTable ct = new clsDMSv3.CalTable();

            if (dgv.Rows.Count == 0)     // no rows in grid so exit
                return new clsDMSv3.CalTable();

            ct.Gain = CalGain;
            ct.channel = channel;
            ct.descr = descr;
            ct.RCgain = CalRCgain;
            ct.slot = slot;

            List<clsDMSv3.CalPnt> lcp = new List<clsDMSv3.CalPnt>();

            for (int ix = 0; ix < dgv.Rows.Count; ix++)          // copy the dgv to CalTable
            {
                double dist = Convert.ToDouble(dgv.Rows[ix].Cells["Distance"].Value is DBNull ? null : dgv.Rows[ix].Cells["Distance"].Value);
                double sig  = Convert.ToDouble(dgv.Rows[ix].Cells["Signal"].Value is DBNull ? null : dgv.Rows[ix].Cells["Signal"].Value);
                // An SNR above 32767 or below -32768 throws OverflowException here.
                int snr     = Convert.ToInt16(dgv.Rows[ix].Cells["SNR"].Value is DBNull ? null : dgv.Rows[ix].Cells["SNR"].Value);

                // A row is skipped only when all three values are zero; a zero distance with a
                // nonzero signal is kept.
                if ((dist == 0) && (sig == 0) && (snr == 0))   // don't include rows with zeros                
                    continue;       

                clsDMSv3.CalPnt cp = default(clsDMSv3.CalPnt);
                // Distance is read back in the same unit ToDataTable used, so both calls need the
                // same uom to round-trip.
                cp.Distance = new clsUOMv3.DistUOM(dist, uom);
                cp.signal = sig;
                cp.snr = snr;

                lcp.Add(cp);

            }   // for ix

            // If every row was skipped, this is an empty array, not null.
            ct.Pnts = new clsDMSv3.CalPnt[lcp.Count];                // Now create a properly sized array
            for (int ix = 0; ix < lcp.Count; ix++)
                ct.Pnts[ix] = lcp[ix];

            return ct;
        }
        //  This set is to be used for the mapping of new calibration data
        //  works with an edittable dgv and returns true if it's a good cal, false otherwise
        public bool Setup(DataGridView dgv, clsDMSv3.CalTable ct , bool allowEdit, clsUOMv3.E_UOM uom )
        {
            // When validation fails, the grid is left untouched.
            if ( ! ct.ValidData( 24 , true) ) 
                return false;


            DataGridEdit(dgv, allowEdit);
            DataGridEvents(dgv);
            dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            dgv.DataSource = ToDataTable(uom, ct);
            // Binding raises RowsAdded and CellValueChanged through the handlers above, so the
            // flag must be cleared after binding.
            UImodChanged = false;       // binding is no user change

            return true;
        }

        // This set is to display a saved dataTable with Distance and Signal columns
        public bool Setup(DataGridView dgv, clsDMSv3.clsDTUOM dtUOM, bool allowEdit)
        {
            DataGridEdit(dgv, allowEdit);
            DataGridEvents(dgv);
            dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            dgv.DataSource = dtUOM.Dt;
            UImodChanged = false;       // binding is no user change
            // Formats affect display only; the table keeps full precision, e.g. 1234.5678 shows as
            // 1234.57.
            dgv.Columns["Distance"].DefaultCellStyle.Format = "G6";           // format on display to just give 6 significant digits
            // N6 shows six decimal places with group separators, e.g. 1234.5 shows as
            // 1,234.500000.
            dgv.Columns["Signal"].DefaultCellStyle.Format = "N6";

            return true;
        }

    }
}
