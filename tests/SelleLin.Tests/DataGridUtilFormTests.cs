using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DataGrid_v1;
using Util2;
using Xunit;

namespace SelleLin.Tests
{
    public class DataGridUtilFormTests
    {
        [Fact]
        public void DataGridDisplayEditAndRead()
        {
            // The grid starts editable, and btnRead fills a second, read-only grid from what the
            // first one holds.
            UI.Run(async () =>
            {
                var frm = new frmDataGrid();
                frm.Show();
                var dgv1 = UI.Find<DataGridView>(frm, "dgv1");
                var dgv2 = UI.Find<DataGridView>(frm, "dgv2");
                UI.Find<Button>(frm, "btnDisplay").PerformClick();
                Assert.False(dgv1.ReadOnly);
                // Only filled rows are compared, because an editable grid ends with a placeholder
                // row for new entry.
                Assert.Equal(new[] { 0.0, 10, 20, 30, 40 }, dgv1.Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow).Select(r => (double)r.Cells["Distance"].Value));

                dgv1.Rows[1].Cells["Signal"].Value = 0.15;
                var table = (System.Data.DataTable)dgv1.DataSource;
                table.Rows.Add(table.NewRow());   // a row entered in the grid but not filled
                UI.Find<Button>(frm, "btnRead").PerformClick();
                Assert.True(dgv2.ReadOnly);
                // Five rows, not six: the row added but left empty is not carried over, and the
                // read-only grid has no placeholder row.
                Assert.Equal(5, dgv2.Rows.Count);
                // Only row 1 was edited, so 0.15 replaces 0.1 and the other signals keep their
                // step of 0.1.
                Assert.Equal(new[] { 0.0, 0.15, 0.2, 0.3, 0.4 }, dgv2.Rows.Cast<DataGridViewRow>().Select(r => (double)r.Cells["Signal"].Value));
                Assert.Equal(new uint[] { 10, 20, 30, 40, 50 }, dgv2.Rows.Cast<DataGridViewRow>().Select(r => (uint)r.Cells["SNR"].Value));

                // Rows are removed from the highest index down so the lower indices stay valid.
                // Rows 0 and 1 remain, plus the empty row, which does not count toward the minimum
                // of 3 points.
                table.Rows.RemoveAt(4);
                table.Rows.RemoveAt(3);
                table.Rows.RemoveAt(2);
                // This is taken before the click so that it catches the box the click raises.
                var box = UI.CloseNextBox();
                UI.Find<Button>(frm, "btnRead").PerformClick();
                Assert.Equal("Cal point count must be 3 or greater", box());
                // A refused read leaves the second grid as it was.
                Assert.Equal(5, dgv2.Rows.Count);
                frm.Close();
                await System.Threading.Tasks.Task.Yield();
            });
        }

        [Fact]
        public void DataGridMarksEditsNotBindingOrSelection()
        {
            UI.Run(async () =>
            {
                var form = new Form();
                var dgv = new DataGridView();
                form.Controls.Add(dgv);
                form.Show();
                var cal = new clsDMSv3.CalTable { descr = "grid cal", slot = 1 };
                for (int i = 0; i < 4; i++) cal.AddPnt(i * 10, clsUOMv3.E_UOM.mm, i * 0.1, 10 + i);
                var dg = new clsDataGrid_v1();
                Assert.True(dg.Setup(dgv, cal, true, clsUOMv3.E_UOM.mm));
                Assert.False(dg.UImodChanged);
                // Binding in Setup and moving the current cell must not set UImodChanged; only a
                // changed cell value does.
                dgv.CurrentCell = dgv.Rows[2].Cells[1];
                Assert.False(dg.UImodChanged);
                dgv.Rows[1].Cells["Signal"].Value = 0.15;
                Assert.True(dg.UImodChanged);
                form.Close();
                await System.Threading.Tasks.Task.Yield();
            });
        }

        [Fact]
        public void Util2ButtonsShowTheirResults()
        {
            UI.Run(async () =>
            {
                var frm = new frmUtil2();
                frm.Show();
                var txt1 = UI.Find<TextBox>(frm, "txt1");
                var txt2 = UI.Find<TextBox>(frm, "txt2");

                // The ini file is deleted first so the expected text does not depend on earlier
                // runs.
                File.Delete(clsUtil2.LocalAppDataFolder + "testDef.ini");
                UI.Find<Button>(frm, "btnRW").PerformClick();
                Assert.Equal("row test 1a\r\nrowtest 2a", txt1.Text);

                txt1.Clear();
                UI.Find<Button>(frm, "btnTest2").PerformClick();
                Assert.Equal("txtTX1\r\ntxtTX11\r\ntxtTX9\r\nbtnTX1\r\nbtnTX11\r\nbtnTX9\r\n", txt1.Text);

                // The quoted "a b" stays one token, and a double space or a tab still separates
                // just two tokens, giving 5.
                txt2.Text = "getCal descr \"a b\"  gain\t5";
                UI.Find<Button>(frm, "btnParse").PerformClick();
                Assert.Equal("rows=5getCal\r\ndescr\r\na b\r\ngain\r\n5\r\n", txt1.Text);

                txt2.Clear();
                UI.Find<Button>(frm, "btnTest5").PerformClick();
                // Every value from 0 to 255 must appear, each followed by one space, including the
                // last.
                Assert.Contains(string.Join(" ", Enumerable.Range(0, 256)) + " ", txt2.Text);

                UI.Find<Button>(frm, "btnByteToNum").PerformClick();
                Assert.Equal("f1=-123456 u16=258 u24=66051", txt1.Text);

                var texts = UI.CloseDialogs(2);
                UI.Find<Button>(frm, "btnFileTestTxt").PerformClick();
                Assert.Equal(new[] { "file length:0" }, texts);
                frm.Close();
                await System.Threading.Tasks.Task.Yield();
            });
        }
    }
}
