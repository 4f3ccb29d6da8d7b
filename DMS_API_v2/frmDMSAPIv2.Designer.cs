namespace DMS_API_v2
{
    partial class frmDMSAPIv2
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.btnScan = new System.Windows.Forms.Button();
            this.cmbComPorts = new System.Windows.Forms.ComboBox();
            this.cmbBPS = new System.Windows.Forms.ComboBox();
            this.txt1 = new System.Windows.Forms.TextBox();
            this.btnTest1 = new System.Windows.Forms.Button();
            this.btnOpen = new System.Windows.Forms.Button();
            this.cmbCals = new System.Windows.Forms.ComboBox();
            this.btnChksum = new System.Windows.Forms.Button();
            this.btnLoop = new System.Windows.Forms.Button();
            this.btnClear = new System.Windows.Forms.Button();
            this.txtCal = new System.Windows.Forms.TextBox();
            this.txtCalLoad = new System.Windows.Forms.TextBox();
            this.btnLoadCal = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // btnScan
            // 
            this.btnScan.Location = new System.Drawing.Point(67, 31);
            this.btnScan.Name = "btnScan";
            this.btnScan.Size = new System.Drawing.Size(70, 30);
            this.btnScan.TabIndex = 0;
            this.btnScan.Text = "Scan";
            this.btnScan.UseVisualStyleBackColor = true;
            this.btnScan.Click += new System.EventHandler(this.btnScan_ClickAsync);
            // 
            // cmbComPorts
            // 
            this.cmbComPorts.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbComPorts.FormattingEnabled = true;
            this.cmbComPorts.Location = new System.Drawing.Point(211, 45);
            this.cmbComPorts.Name = "cmbComPorts";
            this.cmbComPorts.Size = new System.Drawing.Size(240, 21);
            this.cmbComPorts.TabIndex = 1;
            // 
            // cmbBPS
            // 
            this.cmbBPS.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbBPS.FormattingEnabled = true;
            this.cmbBPS.Location = new System.Drawing.Point(323, 72);
            this.cmbBPS.Name = "cmbBPS";
            this.cmbBPS.Size = new System.Drawing.Size(128, 21);
            this.cmbBPS.TabIndex = 2;
            // 
            // txt1
            // 
            this.txt1.Location = new System.Drawing.Point(214, 145);
            this.txt1.Multiline = true;
            this.txt1.Name = "txt1";
            this.txt1.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txt1.Size = new System.Drawing.Size(334, 399);
            this.txt1.TabIndex = 3;
            // 
            // btnTest1
            // 
            this.btnTest1.Location = new System.Drawing.Point(67, 182);
            this.btnTest1.Name = "btnTest1";
            this.btnTest1.Size = new System.Drawing.Size(80, 38);
            this.btnTest1.TabIndex = 4;
            this.btnTest1.Text = "test 1";
            this.btnTest1.UseVisualStyleBackColor = true;
            this.btnTest1.Click += new System.EventHandler(this.btnTest1_Click);
            // 
            // btnOpen
            // 
            this.btnOpen.Location = new System.Drawing.Point(68, 90);
            this.btnOpen.Name = "btnOpen";
            this.btnOpen.Size = new System.Drawing.Size(68, 37);
            this.btnOpen.TabIndex = 5;
            this.btnOpen.Text = "Open";
            this.btnOpen.UseVisualStyleBackColor = true;
            this.btnOpen.Click += new System.EventHandler(this.btnOpen_Click);
            // 
            // cmbCals
            // 
            this.cmbCals.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbCals.FormattingEnabled = true;
            this.cmbCals.Location = new System.Drawing.Point(529, 63);
            this.cmbCals.Name = "cmbCals";
            this.cmbCals.Size = new System.Drawing.Size(199, 21);
            this.cmbCals.TabIndex = 6;
            this.cmbCals.SelectedIndexChanged += new System.EventHandler(this.cmbCals_SelectedIndexChanged);
            // 
            // btnChksum
            // 
            this.btnChksum.Location = new System.Drawing.Point(66, 316);
            this.btnChksum.Name = "btnChksum";
            this.btnChksum.Size = new System.Drawing.Size(80, 31);
            this.btnChksum.TabIndex = 7;
            this.btnChksum.Text = "Chksum";
            this.btnChksum.UseVisualStyleBackColor = true;
            this.btnChksum.Click += new System.EventHandler(this.btnChksum_Click);
            // 
            // btnLoop
            // 
            this.btnLoop.Location = new System.Drawing.Point(567, 145);
            this.btnLoop.Name = "btnLoop";
            this.btnLoop.Size = new System.Drawing.Size(75, 23);
            this.btnLoop.TabIndex = 8;
            this.btnLoop.Text = "Loop test";
            this.btnLoop.UseVisualStyleBackColor = true;
            this.btnLoop.Click += new System.EventHandler(this.btnLoop_Click);
            // 
            // btnClear
            // 
            this.btnClear.Location = new System.Drawing.Point(211, 116);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(75, 23);
            this.btnClear.TabIndex = 9;
            this.btnClear.Text = "clear";
            this.btnClear.UseVisualStyleBackColor = true;
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // txtCal
            // 
            this.txtCal.Location = new System.Drawing.Point(592, 206);
            this.txtCal.Multiline = true;
            this.txtCal.Name = "txtCal";
            this.txtCal.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtCal.Size = new System.Drawing.Size(159, 197);
            this.txtCal.TabIndex = 10;
            // 
            // txtCalLoad
            // 
            this.txtCalLoad.Location = new System.Drawing.Point(163, 575);
            this.txtCalLoad.Multiline = true;
            this.txtCalLoad.Name = "txtCalLoad";
            this.txtCalLoad.Size = new System.Drawing.Size(544, 31);
            this.txtCalLoad.TabIndex = 11;
            // 
            // btnLoadCal
            // 
            this.btnLoadCal.Location = new System.Drawing.Point(82, 583);
            this.btnLoadCal.Name = "btnLoadCal";
            this.btnLoadCal.Size = new System.Drawing.Size(75, 23);
            this.btnLoadCal.TabIndex = 12;
            this.btnLoadCal.Text = "Load Cal";
            this.btnLoadCal.UseVisualStyleBackColor = true;
            this.btnLoadCal.Click += new System.EventHandler(this.btnLoadCal_Click);
            // 
            // frmDMSAPIv2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 637);
            this.Controls.Add(this.btnLoadCal);
            this.Controls.Add(this.txtCalLoad);
            this.Controls.Add(this.txtCal);
            this.Controls.Add(this.btnClear);
            this.Controls.Add(this.btnLoop);
            this.Controls.Add(this.btnChksum);
            this.Controls.Add(this.cmbCals);
            this.Controls.Add(this.btnOpen);
            this.Controls.Add(this.btnTest1);
            this.Controls.Add(this.txt1);
            this.Controls.Add(this.cmbBPS);
            this.Controls.Add(this.cmbComPorts);
            this.Controls.Add(this.btnScan);
            this.Name = "frmDMSAPIv2";
            this.Text = "DMS API v2";
            this.Load += new System.EventHandler(this.frmDMSAPIv2_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Button btnScan;
        private System.Windows.Forms.ComboBox cmbComPorts;
        private System.Windows.Forms.ComboBox cmbBPS;
        private System.Windows.Forms.TextBox txt1;
        private System.Windows.Forms.Button btnTest1;
        private System.Windows.Forms.Button btnOpen;
        private System.Windows.Forms.ComboBox cmbCals;
        private System.Windows.Forms.Button btnChksum;
        private System.Windows.Forms.Button btnLoop;
        private System.Windows.Forms.Button btnClear;
        private System.Windows.Forms.TextBox txtCal;
        private System.Windows.Forms.TextBox txtCalLoad;
        private System.Windows.Forms.Button btnLoadCal;
    }
}
