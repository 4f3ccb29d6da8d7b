/*
 * A test form that drives the clsUtil2 helpers from buttons and shows results in two text boxes: a
 * write-and-read-back round trip, name-prefix control search, line splitting, the byte escaping
 * round trip, big-endian packet decoding and dialog-based file reads. Program.Main runs it as the
 * main form. The txtTX and btnTX controls have no handlers and serve as targets for the name
 * search.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using SelleLin; //clsUtil2
using System.IO.Ports;

namespace Util2
{
    public class frmUtil2 : Form
    {
        public frmUtil2()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Writes two CRLF lines to testDef.ini in the local app data folder and shows what
        /// FileDialogWrite read back; if the file exists the user is asked first, and declining
        /// shows an empty result.
        /// </summary>
        private void btnRW_Click(object sender, EventArgs e)
        {
            string writeThis = "row test 1a" + "\r\n" + "rowtest 2a";
            string rtn = clsUtil2.FileDialogWrite(writeThis, clsUtil2.LocalAppDataFolder + "testDef.ini");
            txt1.Clear();
            txt1.AppendText(rtn);

        }

        /// <summary>
        /// Lists the matches for each prefix; names sort as text, so txtTX1, txtTX11, txtTX9 appear
        /// in that order.
        /// </summary>
        private void btnTest2_Click(object sender, EventArgs e)
        {
            List<Control> res = clsUtil2.FindControls(this, "txtTX");
            foreach (Control cntr in res)
                txt1.AppendText(cntr.Name + "\r\n");
            res = clsUtil2.FindControls(this, "btnTX");
            foreach (Control cntr in res)
                txt1.AppendText(cntr.Name + "\r\n");

        }
        /// <summary>
        /// Shows the token count, then each token on its own line, using the space/tab form of
        /// SplitLine.
        /// </summary>
        private void btnParse_Click(object sender, EventArgs e)
        {
            string str = txt2.Text;
            string[] strA = clsUtil2.SplitLine(str);
            txt1.Text = "rows=" + strA.Length.ToString();
            for (int i = 0; i < strA.Length; i++)
                txt1.AppendText(strA[i] + "\r\n");
        }
        /// <summary>
        /// Encodes all 256 byte values, shows the escaped string and its length, then decodes it
        /// and lists the values; the list starts and ends with 34 because the enclosing quotes are
        /// not stripped.
        /// </summary>
        private void btnTest5_Click(object sender, EventArgs e)
        {
            clsUtil2 qc = new clsUtil2();

            byte[] b = new byte[256];
            for (int i = 0; i < 256; i++) b[i] = (byte)i;
            string ss = qc.QuotedBin(b);
            txt1.Text = ss.Length.ToString() + "\r\n";
            txt1.AppendText(ss);
            byte[] bb = qc.QuotedBin(ss);
            foreach (byte by in bb) txt2.AppendText(by.ToString() + " ");
        }
        /// <summary>
        /// Feeds fixed sample arrays to the three big-endian readers; an instance is created
        /// because these readers are not static.
        /// </summary>
        private void btnByteToNum_Click(object sender, EventArgs e)
        {
            clsUtil2 qc = new clsUtil2();
            byte[] bA = new byte[] { 199, 241, 32, 0 };
            byte[] bB = new byte[] { 1, 2 };
            byte[] bC = new byte[] { 1, 2, 3 };

            float f1 = qc.PacketSingle(bA, 0);
            int u16 = qc.PacketUint16(bB, 0);
            uint u24 = qc.PacketUint24(bC, 0);
            txt1.Text = "f1=" + f1.ToString() + " u16=" + u16.ToString() + " u24=" + u24.ToString();

        }

        /// <summary>
        /// Reads a .hex file picked in a dialog and shows its character count; on cancel str is
        /// empty, so the count shown is 0.
        /// </summary>
        private void btnFileTest_Click(object sender, EventArgs e)
        {
            string str;
            clsUtil2.FileDialogRead(clsUtil2.E_FileFilter.hex, out str);
            MessageBox.Show("file length:" + str.Length.ToString());
        }

        /// <summary>
        /// Same check for .txt files.
        /// </summary>
        private void btnFileTestTxt_Click(object sender, EventArgs e)
        {
            string str;
            clsUtil2.FileDialogRead(clsUtil2.E_FileFilter.text, out str);
            MessageBox.Show("file length:" + str.Length.ToString());
        }

        /// <summary>
        /// Creates and places the controls and wires the Click handlers; the TX buttons and boxes
        /// get no handlers.
        /// </summary>
        private void InitializeComponent()
        {
            txt1 = new System.Windows.Forms.TextBox();
            btnRW = new System.Windows.Forms.Button();
            btnTest2 = new System.Windows.Forms.Button();
            btnTX9 = new System.Windows.Forms.Button();
            btnTX1 = new System.Windows.Forms.Button();
            btnTX11 = new System.Windows.Forms.Button();
            txtTX1 = new System.Windows.Forms.TextBox();
            txtTX11 = new System.Windows.Forms.TextBox();
            txtTX9 = new System.Windows.Forms.TextBox();
            btnParse = new System.Windows.Forms.Button();
            txt2 = new System.Windows.Forms.TextBox();
            btnTest5 = new System.Windows.Forms.Button();
            btnByteToNum = new System.Windows.Forms.Button();
            btnFileTest = new System.Windows.Forms.Button();
            btnFileTestTxt = new System.Windows.Forms.Button();
            SuspendLayout();
            // 
            // txt1
            // 
            txt1.Location = new System.Drawing.Point(339, 27);
            txt1.Multiline = true;
            txt1.Name = "txt1";
            txt1.ScrollBars = ScrollBars.Vertical;
            txt1.Size = new System.Drawing.Size(413, 165);
            txt1.TabIndex = 0;
            // 
            // btnRW
            // 
            btnRW.Location = new System.Drawing.Point(21, 148);
            btnRW.Name = "btnRW";
            btnRW.Size = new System.Drawing.Size(87, 52);
            btnRW.TabIndex = 1;
            btnRW.Text = "RW";
            btnRW.UseVisualStyleBackColor = true;
            btnRW.Click += btnRW_Click;
            // 
            // btnTest2
            // 
            btnTest2.Location = new System.Drawing.Point(114, 148);
            btnTest2.Name = "btnTest2";
            btnTest2.Size = new System.Drawing.Size(92, 34);
            btnTest2.TabIndex = 2;
            btnTest2.Text = "Test 2";
            btnTest2.UseVisualStyleBackColor = true;
            btnTest2.Click += btnTest2_Click;
            // 
            // btnTX9
            // 
            btnTX9.Location = new System.Drawing.Point(258, 25);
            btnTX9.Name = "btnTX9";
            btnTX9.Size = new System.Drawing.Size(75, 23);
            btnTX9.TabIndex = 3;
            btnTX9.Text = "button0";
            btnTX9.UseVisualStyleBackColor = true;
            // 
            // btnTX1
            // 
            btnTX1.Location = new System.Drawing.Point(258, 54);
            btnTX1.Name = "btnTX1";
            btnTX1.Size = new System.Drawing.Size(75, 23);
            btnTX1.TabIndex = 4;
            btnTX1.Text = "button1";
            btnTX1.UseVisualStyleBackColor = true;
            // 
            // btnTX11
            // 
            btnTX11.Location = new System.Drawing.Point(258, 83);
            btnTX11.Name = "btnTX11";
            btnTX11.Size = new System.Drawing.Size(75, 23);
            btnTX11.TabIndex = 5;
            btnTX11.Text = "button2";
            btnTX11.UseVisualStyleBackColor = true;
            // 
            // txtTX1
            // 
            txtTX1.Location = new System.Drawing.Point(152, 27);
            txtTX1.Name = "txtTX1";
            txtTX1.Size = new System.Drawing.Size(100, 20);
            txtTX1.TabIndex = 6;
            // 
            // txtTX11
            // 
            txtTX11.Location = new System.Drawing.Point(152, 54);
            txtTX11.Name = "txtTX11";
            txtTX11.Size = new System.Drawing.Size(100, 20);
            txtTX11.TabIndex = 7;
            // 
            // txtTX9
            // 
            txtTX9.Location = new System.Drawing.Point(152, 86);
            txtTX9.Name = "txtTX9";
            txtTX9.Size = new System.Drawing.Size(100, 20);
            txtTX9.TabIndex = 8;
            // 
            // btnParse
            // 
            btnParse.Location = new System.Drawing.Point(212, 151);
            btnParse.Name = "btnParse";
            btnParse.Size = new System.Drawing.Size(118, 46);
            btnParse.TabIndex = 9;
            btnParse.Text = "Parse";
            btnParse.UseVisualStyleBackColor = true;
            btnParse.Click += btnParse_Click;
            // 
            // txt2
            // 
            txt2.Location = new System.Drawing.Point(339, 246);
            txt2.Multiline = true;
            txt2.Name = "txt2";
            txt2.ScrollBars = ScrollBars.Vertical;
            txt2.Size = new System.Drawing.Size(390, 179);
            txt2.TabIndex = 10;
            // 
            // btnTest5
            // 
            btnTest5.Location = new System.Drawing.Point(123, 202);
            btnTest5.Margin = new Padding(2);
            btnTest5.Name = "btnTest5";
            btnTest5.Size = new System.Drawing.Size(129, 27);
            btnTest5.TabIndex = 11;
            btnTest5.Text = "Test5";
            btnTest5.UseVisualStyleBackColor = true;
            btnTest5.Click += btnTest5_Click;
            // 
            // btnByteToNum
            // 
            btnByteToNum.Location = new System.Drawing.Point(46, 268);
            btnByteToNum.Name = "btnByteToNum";
            btnByteToNum.Size = new System.Drawing.Size(106, 31);
            btnByteToNum.TabIndex = 12;
            btnByteToNum.Text = "byte->num";
            btnByteToNum.UseVisualStyleBackColor = true;
            btnByteToNum.Click += btnByteToNum_Click;
            // 
            // btnFileTest
            // 
            btnFileTest.Location = new System.Drawing.Point(46, 344);
            btnFileTest.Name = "btnFileTest";
            btnFileTest.Size = new System.Drawing.Size(94, 34);
            btnFileTest.TabIndex = 13;
            btnFileTest.Text = "fileTest";
            btnFileTest.UseVisualStyleBackColor = true;
            btnFileTest.Click += btnFileTest_Click;
            // 
            // btnFileTestTxt
            // 
            btnFileTestTxt.Location = new System.Drawing.Point(191, 350);
            btnFileTestTxt.Name = "btnFileTestTxt";
            btnFileTestTxt.Size = new System.Drawing.Size(75, 23);
            btnFileTestTxt.TabIndex = 14;
            btnFileTestTxt.Text = "fileTestTxt";
            btnFileTestTxt.UseVisualStyleBackColor = true;
            btnFileTestTxt.Click += btnFileTestTxt_Click;
            // 
            // frmUtil2
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(800, 450);
            Controls.Add(btnFileTestTxt);
            Controls.Add(btnFileTest);
            Controls.Add(btnByteToNum);
            Controls.Add(btnTest5);
            Controls.Add(txt2);
            Controls.Add(btnParse);
            Controls.Add(txtTX9);
            Controls.Add(txtTX11);
            Controls.Add(txtTX1);
            Controls.Add(btnTX11);
            Controls.Add(btnTX1);
            Controls.Add(btnTX9);
            Controls.Add(btnTest2);
            Controls.Add(btnRW);
            Controls.Add(txt1);
            Name = "frmUtil2";
            Text = "Util2";
            ResumeLayout(false);
            PerformLayout();

        }

        #region Dispose
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion
        private System.Windows.Forms.TextBox txt1;
        private System.Windows.Forms.Button btnRW;
        private System.Windows.Forms.Button btnTest2;
        private System.Windows.Forms.Button btnTX9;
        private System.Windows.Forms.Button btnTX1;
        private System.Windows.Forms.Button btnTX11;
        private System.Windows.Forms.TextBox txtTX1;
        private System.Windows.Forms.TextBox txtTX11;
        private System.Windows.Forms.TextBox txtTX9;
        private System.Windows.Forms.Button btnParse;
        private System.Windows.Forms.TextBox txt2;

        private System.Windows.Forms.Button btnTest5;
        private System.Windows.Forms.Button btnByteToNum;
        private System.Windows.Forms.Button btnFileTest;

        private System.Windows.Forms.Button btnFileTestTxt;
       private System.ComponentModel.IContainer components = null;
    }
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Both calls must come before the first window is created, which Application.Run then
            // does.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new frmUtil2());
        }
    }
}
