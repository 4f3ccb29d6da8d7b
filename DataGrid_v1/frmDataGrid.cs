/*
 * Builds a calibration table and moves it through two grids. Display fills a five-point table and
 * passes it with dgv1 to clsDataGrid_v1.Setup. Read builds a new table from dgv1 through
 * FromDataTable and sets it up in dgv2.
 */
using System;
using System.Windows.Forms;

using SelleLin;


namespace DataGrid_v1
{
    public partial class frmDataGrid : Form
    {
        public frmDataGrid()
        {
            InitializeComponent();
        }

        private void btnDisplay_Click(object sender, EventArgs e)
        {
            clsDMSv3.CalTable ct = new clsDMSv3.CalTable();
            ct.AddPnt(0, clsUOMv3.E_UOM.mm, 0, 10);
            ct.AddPnt(10, clsUOMv3.E_UOM.mm, 0.1, 20);
            ct.AddPnt(20, clsUOMv3.E_UOM.mm, 0.2, 30);
            ct.AddPnt(30, clsUOMv3.E_UOM.mm, 0.3, 40);
            ct.AddPnt(40, clsUOMv3.E_UOM.mm, 0.4, 50);

            ct.Gain = 50;
            ct.descr = "test cal";
            ct.slot = 2;

            clsDataGrid_v1 dg1 = new clsDataGrid_v1();
            dg1.Setup( dgv1 , ct , true , clsUOMv3.E_UOM.mm);

        }

        private void btnRead_Click(object sender, EventArgs e)
        {
            clsDataGrid_v1 dg1 = new clsDataGrid_v1();

            // The table from btnDisplay_Click was local and is gone, so dgv1 is the only source
            // here; each click also uses a fresh clsDataGrid_v1.
            clsDMSv3.CalTable ct = dg1.FromDataTable(dgv1, clsUOMv3.E_UOM.mm, 25, 1, "NewCalTest", 16123, 2);

            dg1.Setup( dgv2, ct, false, clsUOMv3.E_UOM.mm);
        }
    }
}
