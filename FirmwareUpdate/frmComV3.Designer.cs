namespace FirmwareUpdate
{
    partial class frmComV3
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmComV3));
            this.txtTerminal = new System.Windows.Forms.TextBox();
            this.btnComScan = new System.Windows.Forms.Button();
            this.cmbComPorts_off = new System.Windows.Forms.ComboBox();
            this.btnOpenClose = new System.Windows.Forms.Button();
            this.txtTX00 = new System.Windows.Forms.TextBox();
            this.lblState = new System.Windows.Forms.Label();
            this.btnClear = new System.Windows.Forms.Button();
            this.txtTermHex = new System.Windows.Forms.TextBox();
            this.txtTX01 = new System.Windows.Forms.TextBox();
            this.txtTX02 = new System.Windows.Forms.TextBox();
            this.txtTX03 = new System.Windows.Forms.TextBox();
            this.txtTX04 = new System.Windows.Forms.TextBox();
            this.txtTX05 = new System.Windows.Forms.TextBox();
            this.txtTX06 = new System.Windows.Forms.TextBox();
            this.txtTX07 = new System.Windows.Forms.TextBox();
            this.txtTX08 = new System.Windows.Forms.TextBox();
            this.txtTX09 = new System.Windows.Forms.TextBox();
            this.cmbBPS_off = new System.Windows.Forms.ComboBox();
            this.chkAddLF = new System.Windows.Forms.CheckBox();
            this.txtBin0 = new System.Windows.Forms.TextBox();
            this.txtBin1 = new System.Windows.Forms.TextBox();
            this.btnSendBin0 = new System.Windows.Forms.Button();
            this.btnSendBin1 = new System.Windows.Forms.Button();
            this.btnBinTestTX_run = new System.Windows.Forms.Button();
            this.btnBinTestRX_run = new System.Windows.Forms.Button();
            this.txtBinx1 = new System.Windows.Forms.TextBox();
            this.txtBinx2 = new System.Windows.Forms.TextBox();
            this.txtBinx3 = new System.Windows.Forms.TextBox();
            this.txtBinx0 = new System.Windows.Forms.TextBox();
            this.btnSendByteX4 = new System.Windows.Forms.Button();
            this.btnSaveTermCLI = new System.Windows.Forms.Button();
            this.btnOpenTermCLI = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.tabTX = new System.Windows.Forms.TabControl();
            this.TX1 = new System.Windows.Forms.TabPage();
            this.TX2 = new System.Windows.Forms.TabPage();
            this.txtTX19 = new System.Windows.Forms.TextBox();
            this.txtTX18 = new System.Windows.Forms.TextBox();
            this.txtTX17 = new System.Windows.Forms.TextBox();
            this.txtTX16 = new System.Windows.Forms.TextBox();
            this.txtTX15 = new System.Windows.Forms.TextBox();
            this.txtTX14 = new System.Windows.Forms.TextBox();
            this.txtTX13 = new System.Windows.Forms.TextBox();
            this.txtTX12 = new System.Windows.Forms.TextBox();
            this.txtTX11 = new System.Windows.Forms.TextBox();
            this.txtTX10 = new System.Windows.Forms.TextBox();
            this.TX3 = new System.Windows.Forms.TabPage();
            this.txtTX29 = new System.Windows.Forms.TextBox();
            this.txtTX28 = new System.Windows.Forms.TextBox();
            this.txtTX27 = new System.Windows.Forms.TextBox();
            this.txtTX26 = new System.Windows.Forms.TextBox();
            this.txtTX25 = new System.Windows.Forms.TextBox();
            this.txtTX24 = new System.Windows.Forms.TextBox();
            this.txtTX23 = new System.Windows.Forms.TextBox();
            this.txtTX22 = new System.Windows.Forms.TextBox();
            this.txtTX21 = new System.Windows.Forms.TextBox();
            this.txtTX20 = new System.Windows.Forms.TextBox();
            this.TX4 = new System.Windows.Forms.TabPage();
            this.txtTX39 = new System.Windows.Forms.TextBox();
            this.txtTX38 = new System.Windows.Forms.TextBox();
            this.txtTX37 = new System.Windows.Forms.TextBox();
            this.txtTX36 = new System.Windows.Forms.TextBox();
            this.txtTX35 = new System.Windows.Forms.TextBox();
            this.txtTX34 = new System.Windows.Forms.TextBox();
            this.txtTX33 = new System.Windows.Forms.TextBox();
            this.txtTX32 = new System.Windows.Forms.TextBox();
            this.txtTX31 = new System.Windows.Forms.TextBox();
            this.txtTX30 = new System.Windows.Forms.TextBox();
            this.TXA = new System.Windows.Forms.TabPage();
            this.txtTX40 = new System.Windows.Forms.TextBox();
            this.txtTXA_pace = new System.Windows.Forms.TextBox();
            this.chkPace = new System.Windows.Forms.CheckBox();
            this.Util = new System.Windows.Forms.TabPage();
            this.btnClearTX = new System.Windows.Forms.Button();
            this.txtTX_0 = new System.Windows.Forms.TextBox();
            this.txtTX_1 = new System.Windows.Forms.TextBox();
            this.txtTX_2 = new System.Windows.Forms.TextBox();
            this.txtTX_3 = new System.Windows.Forms.TextBox();
            this.txtTX_4 = new System.Windows.Forms.TextBox();
            this.txtTX_5 = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.tabTX.SuspendLayout();
            this.TX1.SuspendLayout();
            this.TX2.SuspendLayout();
            this.TX3.SuspendLayout();
            this.TX4.SuspendLayout();
            this.TXA.SuspendLayout();
            this.Util.SuspendLayout();
            this.SuspendLayout();
            // 
            // txtTerminal
            // 
            this.txtTerminal.AcceptsReturn = true;
            this.txtTerminal.AcceptsTab = true;
            this.txtTerminal.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.txtTerminal.Location = new System.Drawing.Point(7, 196);
            this.txtTerminal.Margin = new System.Windows.Forms.Padding(2);
            this.txtTerminal.Multiline = true;
            this.txtTerminal.Name = "txtTerminal";
            this.txtTerminal.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtTerminal.Size = new System.Drawing.Size(297, 425);
            this.txtTerminal.TabIndex = 0;
            this.txtTerminal.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtTerminal_KeyDown);
            this.txtTerminal.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtTerminal_KeyPress);
            // 
            // btnComScan
            // 
            this.btnComScan.Location = new System.Drawing.Point(7, 7);
            this.btnComScan.Margin = new System.Windows.Forms.Padding(2);
            this.btnComScan.Name = "btnComScan";
            this.btnComScan.Size = new System.Drawing.Size(91, 34);
            this.btnComScan.TabIndex = 1;
            this.btnComScan.Text = "Com Scan";
            this.btnComScan.UseVisualStyleBackColor = true;
            this.btnComScan.Click += new System.EventHandler(this.btnComScan_Click);
            // 
            // cmbComPorts_off
            // 
            this.cmbComPorts_off.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbComPorts_off.FormattingEnabled = true;
            this.cmbComPorts_off.Items.AddRange(new object[] {
            "item1",
            "item 2",
            "item 3"});
            this.cmbComPorts_off.Location = new System.Drawing.Point(146, 7);
            this.cmbComPorts_off.Name = "cmbComPorts_off";
            this.cmbComPorts_off.Size = new System.Drawing.Size(272, 21);
            this.cmbComPorts_off.TabIndex = 2;
            // 
            // btnOpenClose
            // 
            this.btnOpenClose.Location = new System.Drawing.Point(7, 55);
            this.btnOpenClose.Name = "btnOpenClose";
            this.btnOpenClose.Size = new System.Drawing.Size(91, 37);
            this.btnOpenClose.TabIndex = 3;
            this.btnOpenClose.Text = "open/close";
            this.btnOpenClose.UseVisualStyleBackColor = true;
            // 
            // txtTX00
            // 
            this.txtTX00.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtTX00.Location = new System.Drawing.Point(5, 5);
            this.txtTX00.Margin = new System.Windows.Forms.Padding(2);
            this.txtTX00.Name = "txtTX00";
            this.txtTX00.Size = new System.Drawing.Size(266, 20);
            this.txtTX00.TabIndex = 5;
            // 
            // lblState
            // 
            this.lblState.AutoSize = true;
            this.lblState.Location = new System.Drawing.Point(9, 96);
            this.lblState.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblState.Name = "lblState";
            this.lblState.Size = new System.Drawing.Size(35, 13);
            this.lblState.TabIndex = 7;
            this.lblState.Text = "label1";
            // 
            // btnClear
            // 
            this.btnClear.Location = new System.Drawing.Point(7, 168);
            this.btnClear.Margin = new System.Windows.Forms.Padding(2);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(63, 23);
            this.btnClear.TabIndex = 10;
            this.btnClear.Text = "Clear";
            this.btnClear.UseVisualStyleBackColor = true;
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // txtTermHex
            // 
            this.txtTermHex.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.txtTermHex.Location = new System.Drawing.Point(307, 196);
            this.txtTermHex.Margin = new System.Windows.Forms.Padding(2);
            this.txtTermHex.Multiline = true;
            this.txtTermHex.Name = "txtTermHex";
            this.txtTermHex.ReadOnly = true;
            this.txtTermHex.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtTermHex.Size = new System.Drawing.Size(260, 425);
            this.txtTermHex.TabIndex = 13;
            // 
            // txtTX01
            // 
            this.txtTX01.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtTX01.Location = new System.Drawing.Point(5, 30);
            this.txtTX01.Margin = new System.Windows.Forms.Padding(2);
            this.txtTX01.Name = "txtTX01";
            this.txtTX01.Size = new System.Drawing.Size(266, 20);
            this.txtTX01.TabIndex = 14;
            // 
            // txtTX02
            // 
            this.txtTX02.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtTX02.Location = new System.Drawing.Point(5, 54);
            this.txtTX02.Margin = new System.Windows.Forms.Padding(2);
            this.txtTX02.Name = "txtTX02";
            this.txtTX02.Size = new System.Drawing.Size(267, 20);
            this.txtTX02.TabIndex = 15;
            // 
            // txtTX03
            // 
            this.txtTX03.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtTX03.Location = new System.Drawing.Point(5, 78);
            this.txtTX03.Margin = new System.Windows.Forms.Padding(2);
            this.txtTX03.Name = "txtTX03";
            this.txtTX03.Size = new System.Drawing.Size(267, 20);
            this.txtTX03.TabIndex = 16;
            // 
            // txtTX04
            // 
            this.txtTX04.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtTX04.Location = new System.Drawing.Point(5, 102);
            this.txtTX04.Margin = new System.Windows.Forms.Padding(2);
            this.txtTX04.Name = "txtTX04";
            this.txtTX04.Size = new System.Drawing.Size(267, 20);
            this.txtTX04.TabIndex = 17;
            // 
            // txtTX05
            // 
            this.txtTX05.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtTX05.Location = new System.Drawing.Point(5, 126);
            this.txtTX05.Margin = new System.Windows.Forms.Padding(2);
            this.txtTX05.Name = "txtTX05";
            this.txtTX05.Size = new System.Drawing.Size(267, 20);
            this.txtTX05.TabIndex = 18;
            // 
            // txtTX06
            // 
            this.txtTX06.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtTX06.Location = new System.Drawing.Point(5, 150);
            this.txtTX06.Margin = new System.Windows.Forms.Padding(2);
            this.txtTX06.Name = "txtTX06";
            this.txtTX06.Size = new System.Drawing.Size(267, 20);
            this.txtTX06.TabIndex = 19;
            // 
            // txtTX07
            // 
            this.txtTX07.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtTX07.Location = new System.Drawing.Point(5, 174);
            this.txtTX07.Margin = new System.Windows.Forms.Padding(2);
            this.txtTX07.Name = "txtTX07";
            this.txtTX07.Size = new System.Drawing.Size(267, 20);
            this.txtTX07.TabIndex = 20;
            // 
            // txtTX08
            // 
            this.txtTX08.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtTX08.Location = new System.Drawing.Point(5, 198);
            this.txtTX08.Margin = new System.Windows.Forms.Padding(2);
            this.txtTX08.Name = "txtTX08";
            this.txtTX08.Size = new System.Drawing.Size(267, 20);
            this.txtTX08.TabIndex = 21;
            // 
            // txtTX09
            // 
            this.txtTX09.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtTX09.Location = new System.Drawing.Point(5, 222);
            this.txtTX09.Margin = new System.Windows.Forms.Padding(2);
            this.txtTX09.Name = "txtTX09";
            this.txtTX09.Size = new System.Drawing.Size(267, 20);
            this.txtTX09.TabIndex = 22;
            // 
            // cmbBPS_off
            // 
            this.cmbBPS_off.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbBPS_off.FormattingEnabled = true;
            this.cmbBPS_off.Location = new System.Drawing.Point(146, 33);
            this.cmbBPS_off.Margin = new System.Windows.Forms.Padding(2);
            this.cmbBPS_off.Name = "cmbBPS_off";
            this.cmbBPS_off.Size = new System.Drawing.Size(86, 21);
            this.cmbBPS_off.TabIndex = 32;
            // 
            // chkAddLF
            // 
            this.chkAddLF.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.chkAddLF.AutoSize = true;
            this.chkAddLF.Checked = true;
            this.chkAddLF.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkAddLF.Location = new System.Drawing.Point(790, 483);
            this.chkAddLF.Margin = new System.Windows.Forms.Padding(2);
            this.chkAddLF.Name = "chkAddLF";
            this.chkAddLF.Size = new System.Drawing.Size(60, 17);
            this.chkAddLF.TabIndex = 33;
            this.chkAddLF.Text = "Add LF";
            this.chkAddLF.UseVisualStyleBackColor = true;
            // 
            // txtBin0
            // 
            this.txtBin0.Location = new System.Drawing.Point(573, 563);
            this.txtBin0.Margin = new System.Windows.Forms.Padding(2);
            this.txtBin0.Name = "txtBin0";
            this.txtBin0.Size = new System.Drawing.Size(26, 20);
            this.txtBin0.TabIndex = 34;
            this.txtBin0.Text = "0";
            // 
            // txtBin1
            // 
            this.txtBin1.Location = new System.Drawing.Point(573, 582);
            this.txtBin1.Margin = new System.Windows.Forms.Padding(2);
            this.txtBin1.Name = "txtBin1";
            this.txtBin1.Size = new System.Drawing.Size(26, 20);
            this.txtBin1.TabIndex = 35;
            this.txtBin1.Text = "0";
            // 
            // btnSendBin0
            // 
            this.btnSendBin0.Location = new System.Drawing.Point(600, 563);
            this.btnSendBin0.Margin = new System.Windows.Forms.Padding(2);
            this.btnSendBin0.Name = "btnSendBin0";
            this.btnSendBin0.Size = new System.Drawing.Size(70, 20);
            this.btnSendBin0.TabIndex = 36;
            this.btnSendBin0.Text = "send byte";
            this.btnSendBin0.UseVisualStyleBackColor = true;
            this.btnSendBin0.Click += new System.EventHandler(this.btnSendBin0_Click);
            // 
            // btnSendBin1
            // 
            this.btnSendBin1.Location = new System.Drawing.Point(600, 582);
            this.btnSendBin1.Margin = new System.Windows.Forms.Padding(2);
            this.btnSendBin1.Name = "btnSendBin1";
            this.btnSendBin1.Size = new System.Drawing.Size(70, 20);
            this.btnSendBin1.TabIndex = 37;
            this.btnSendBin1.Text = "send byte";
            this.btnSendBin1.UseVisualStyleBackColor = true;
            this.btnSendBin1.Click += new System.EventHandler(this.btnSendBin1_Click);
            // 
            // btnBinTestTX_run
            // 
            this.btnBinTestTX_run.Location = new System.Drawing.Point(117, 232);
            this.btnBinTestTX_run.Margin = new System.Windows.Forms.Padding(2);
            this.btnBinTestTX_run.Name = "btnBinTestTX_run";
            this.btnBinTestTX_run.Size = new System.Drawing.Size(108, 23);
            this.btnBinTestTX_run.TabIndex = 38;
            this.btnBinTestTX_run.Text = "Bin Test TX";
            this.btnBinTestTX_run.UseVisualStyleBackColor = true;
            // 
            // btnBinTestRX_run
            // 
            this.btnBinTestRX_run.Location = new System.Drawing.Point(5, 232);
            this.btnBinTestRX_run.Margin = new System.Windows.Forms.Padding(2);
            this.btnBinTestRX_run.Name = "btnBinTestRX_run";
            this.btnBinTestRX_run.Size = new System.Drawing.Size(108, 23);
            this.btnBinTestRX_run.TabIndex = 39;
            this.btnBinTestRX_run.Text = "Bin Test RX";
            this.btnBinTestRX_run.UseVisualStyleBackColor = true;
            // 
            // txtBinx1
            // 
            this.txtBinx1.Location = new System.Drawing.Point(600, 601);
            this.txtBinx1.Margin = new System.Windows.Forms.Padding(2);
            this.txtBinx1.Name = "txtBinx1";
            this.txtBinx1.Size = new System.Drawing.Size(26, 20);
            this.txtBinx1.TabIndex = 40;
            this.txtBinx1.Text = "0";
            // 
            // txtBinx2
            // 
            this.txtBinx2.Location = new System.Drawing.Point(627, 601);
            this.txtBinx2.Margin = new System.Windows.Forms.Padding(2);
            this.txtBinx2.Name = "txtBinx2";
            this.txtBinx2.Size = new System.Drawing.Size(26, 20);
            this.txtBinx2.TabIndex = 41;
            this.txtBinx2.Text = "0";
            // 
            // txtBinx3
            // 
            this.txtBinx3.Location = new System.Drawing.Point(655, 601);
            this.txtBinx3.Margin = new System.Windows.Forms.Padding(2);
            this.txtBinx3.Name = "txtBinx3";
            this.txtBinx3.Size = new System.Drawing.Size(26, 20);
            this.txtBinx3.TabIndex = 42;
            this.txtBinx3.Text = "0";
            // 
            // txtBinx0
            // 
            this.txtBinx0.Location = new System.Drawing.Point(573, 601);
            this.txtBinx0.Margin = new System.Windows.Forms.Padding(2);
            this.txtBinx0.Name = "txtBinx0";
            this.txtBinx0.Size = new System.Drawing.Size(26, 20);
            this.txtBinx0.TabIndex = 43;
            this.txtBinx0.Text = "0";
            // 
            // btnSendByteX4
            // 
            this.btnSendByteX4.Location = new System.Drawing.Point(682, 601);
            this.btnSendByteX4.Margin = new System.Windows.Forms.Padding(2);
            this.btnSendByteX4.Name = "btnSendByteX4";
            this.btnSendByteX4.Size = new System.Drawing.Size(89, 20);
            this.btnSendByteX4.TabIndex = 44;
            this.btnSendByteX4.Text = "send 4 bytes";
            this.btnSendByteX4.UseVisualStyleBackColor = true;
            this.btnSendByteX4.Click += new System.EventHandler(this.btnSendByteX4_Click);
            // 
            // btnSaveTermCLI
            // 
            this.btnSaveTermCLI.Location = new System.Drawing.Point(172, 6);
            this.btnSaveTermCLI.Name = "btnSaveTermCLI";
            this.btnSaveTermCLI.Size = new System.Drawing.Size(98, 28);
            this.btnSaveTermCLI.TabIndex = 45;
            this.btnSaveTermCLI.Text = "Save TX Text";
            this.btnSaveTermCLI.UseVisualStyleBackColor = true;
            this.btnSaveTermCLI.Click += new System.EventHandler(this.btnSaveTermCLI_Click);
            // 
            // btnOpenTermCLI
            // 
            this.btnOpenTermCLI.BackColor = System.Drawing.Color.Transparent;
            this.btnOpenTermCLI.Location = new System.Drawing.Point(6, 6);
            this.btnOpenTermCLI.Name = "btnOpenTermCLI";
            this.btnOpenTermCLI.Size = new System.Drawing.Size(97, 28);
            this.btnOpenTermCLI.TabIndex = 46;
            this.btnOpenTermCLI.Text = "Open TX Text";
            this.btnOpenTermCLI.UseVisualStyleBackColor = false;
            this.btnOpenTermCLI.Click += new System.EventHandler(this.btnOpenTermCLI_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(264, 173);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(34, 13);
            this.label1.TabIndex = 47;
            this.label1.Text = "ASCII";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(304, 173);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(36, 13);
            this.label2.TabIndex = 48;
            this.label2.Text = "Binary";
            // 
            // tabTX
            // 
            this.tabTX.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabTX.Controls.Add(this.TX1);
            this.tabTX.Controls.Add(this.TX2);
            this.tabTX.Controls.Add(this.TX3);
            this.tabTX.Controls.Add(this.TX4);
            this.tabTX.Controls.Add(this.TXA);
            this.tabTX.Controls.Add(this.Util);
            this.tabTX.Location = new System.Drawing.Point(572, 196);
            this.tabTX.Name = "tabTX";
            this.tabTX.SelectedIndex = 0;
            this.tabTX.Size = new System.Drawing.Size(284, 286);
            this.tabTX.TabIndex = 61;
            // 
            // TX1
            // 
            this.TX1.Controls.Add(this.txtTX00);
            this.TX1.Controls.Add(this.txtTX01);
            this.TX1.Controls.Add(this.txtTX02);
            this.TX1.Controls.Add(this.txtTX03);
            this.TX1.Controls.Add(this.txtTX04);
            this.TX1.Controls.Add(this.txtTX05);
            this.TX1.Controls.Add(this.txtTX06);
            this.TX1.Controls.Add(this.txtTX07);
            this.TX1.Controls.Add(this.txtTX08);
            this.TX1.Controls.Add(this.txtTX09);
            this.TX1.Location = new System.Drawing.Point(4, 22);
            this.TX1.Name = "TX1";
            this.TX1.Padding = new System.Windows.Forms.Padding(3);
            this.TX1.Size = new System.Drawing.Size(276, 260);
            this.TX1.TabIndex = 0;
            this.TX1.Text = "TX1";
            this.TX1.UseVisualStyleBackColor = true;
            // 
            // TX2
            // 
            this.TX2.Controls.Add(this.txtTX19);
            this.TX2.Controls.Add(this.txtTX18);
            this.TX2.Controls.Add(this.txtTX17);
            this.TX2.Controls.Add(this.txtTX16);
            this.TX2.Controls.Add(this.txtTX15);
            this.TX2.Controls.Add(this.txtTX14);
            this.TX2.Controls.Add(this.txtTX13);
            this.TX2.Controls.Add(this.txtTX12);
            this.TX2.Controls.Add(this.txtTX11);
            this.TX2.Controls.Add(this.txtTX10);
            this.TX2.Location = new System.Drawing.Point(4, 22);
            this.TX2.Name = "TX2";
            this.TX2.Padding = new System.Windows.Forms.Padding(3);
            this.TX2.Size = new System.Drawing.Size(276, 260);
            this.TX2.TabIndex = 1;
            this.TX2.Text = "TX2";
            this.TX2.UseVisualStyleBackColor = true;
            // 
            // txtTX19
            // 
            this.txtTX19.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtTX19.Location = new System.Drawing.Point(5, 221);
            this.txtTX19.Margin = new System.Windows.Forms.Padding(2);
            this.txtTX19.Name = "txtTX19";
            this.txtTX19.Size = new System.Drawing.Size(266, 20);
            this.txtTX19.TabIndex = 68;
            // 
            // txtTX18
            // 
            this.txtTX18.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtTX18.Location = new System.Drawing.Point(5, 197);
            this.txtTX18.Margin = new System.Windows.Forms.Padding(2);
            this.txtTX18.Name = "txtTX18";
            this.txtTX18.Size = new System.Drawing.Size(266, 20);
            this.txtTX18.TabIndex = 67;
            // 
            // txtTX17
            // 
            this.txtTX17.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtTX17.Location = new System.Drawing.Point(5, 173);
            this.txtTX17.Margin = new System.Windows.Forms.Padding(2);
            this.txtTX17.Name = "txtTX17";
            this.txtTX17.Size = new System.Drawing.Size(266, 20);
            this.txtTX17.TabIndex = 66;
            // 
            // txtTX16
            // 
            this.txtTX16.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtTX16.Location = new System.Drawing.Point(5, 149);
            this.txtTX16.Margin = new System.Windows.Forms.Padding(2);
            this.txtTX16.Name = "txtTX16";
            this.txtTX16.Size = new System.Drawing.Size(266, 20);
            this.txtTX16.TabIndex = 65;
            // 
            // txtTX15
            // 
            this.txtTX15.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtTX15.Location = new System.Drawing.Point(5, 125);
            this.txtTX15.Margin = new System.Windows.Forms.Padding(2);
            this.txtTX15.Name = "txtTX15";
            this.txtTX15.Size = new System.Drawing.Size(266, 20);
            this.txtTX15.TabIndex = 64;
            // 
            // txtTX14
            // 
            this.txtTX14.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtTX14.Location = new System.Drawing.Point(5, 101);
            this.txtTX14.Margin = new System.Windows.Forms.Padding(2);
            this.txtTX14.Name = "txtTX14";
            this.txtTX14.Size = new System.Drawing.Size(266, 20);
            this.txtTX14.TabIndex = 63;
            // 
            // txtTX13
            // 
            this.txtTX13.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtTX13.Location = new System.Drawing.Point(5, 77);
            this.txtTX13.Margin = new System.Windows.Forms.Padding(2);
            this.txtTX13.Name = "txtTX13";
            this.txtTX13.Size = new System.Drawing.Size(266, 20);
            this.txtTX13.TabIndex = 62;
            // 
            // txtTX12
            // 
            this.txtTX12.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtTX12.Location = new System.Drawing.Point(5, 53);
            this.txtTX12.Margin = new System.Windows.Forms.Padding(2);
            this.txtTX12.Name = "txtTX12";
            this.txtTX12.Size = new System.Drawing.Size(266, 20);
            this.txtTX12.TabIndex = 61;
            // 
            // txtTX11
            // 
            this.txtTX11.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtTX11.Location = new System.Drawing.Point(5, 29);
            this.txtTX11.Margin = new System.Windows.Forms.Padding(2);
            this.txtTX11.Name = "txtTX11";
            this.txtTX11.Size = new System.Drawing.Size(266, 20);
            this.txtTX11.TabIndex = 60;
            // 
            // txtTX10
            // 
            this.txtTX10.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtTX10.Location = new System.Drawing.Point(5, 5);
            this.txtTX10.Margin = new System.Windows.Forms.Padding(2);
            this.txtTX10.Name = "txtTX10";
            this.txtTX10.Size = new System.Drawing.Size(266, 20);
            this.txtTX10.TabIndex = 58;
            // 
            // TX3
            // 
            this.TX3.Controls.Add(this.txtTX29);
            this.TX3.Controls.Add(this.txtTX28);
            this.TX3.Controls.Add(this.txtTX27);
            this.TX3.Controls.Add(this.txtTX26);
            this.TX3.Controls.Add(this.txtTX25);
            this.TX3.Controls.Add(this.txtTX24);
            this.TX3.Controls.Add(this.txtTX23);
            this.TX3.Controls.Add(this.txtTX22);
            this.TX3.Controls.Add(this.txtTX21);
            this.TX3.Controls.Add(this.txtTX20);
            this.TX3.Location = new System.Drawing.Point(4, 22);
            this.TX3.Name = "TX3";
            this.TX3.Padding = new System.Windows.Forms.Padding(3);
            this.TX3.Size = new System.Drawing.Size(276, 260);
            this.TX3.TabIndex = 2;
            this.TX3.Text = "TX3";
            this.TX3.UseVisualStyleBackColor = true;
            // 
            // txtTX29
            // 
            this.txtTX29.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtTX29.Location = new System.Drawing.Point(5, 222);
            this.txtTX29.Margin = new System.Windows.Forms.Padding(2);
            this.txtTX29.Name = "txtTX29";
            this.txtTX29.Size = new System.Drawing.Size(266, 20);
            this.txtTX29.TabIndex = 69;
            // 
            // txtTX28
            // 
            this.txtTX28.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtTX28.Location = new System.Drawing.Point(5, 198);
            this.txtTX28.Margin = new System.Windows.Forms.Padding(2);
            this.txtTX28.Name = "txtTX28";
            this.txtTX28.Size = new System.Drawing.Size(266, 20);
            this.txtTX28.TabIndex = 68;
            // 
            // txtTX27
            // 
            this.txtTX27.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtTX27.Location = new System.Drawing.Point(5, 174);
            this.txtTX27.Margin = new System.Windows.Forms.Padding(2);
            this.txtTX27.Name = "txtTX27";
            this.txtTX27.Size = new System.Drawing.Size(266, 20);
            this.txtTX27.TabIndex = 67;
            // 
            // txtTX26
            // 
            this.txtTX26.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtTX26.Location = new System.Drawing.Point(5, 150);
            this.txtTX26.Margin = new System.Windows.Forms.Padding(2);
            this.txtTX26.Name = "txtTX26";
            this.txtTX26.Size = new System.Drawing.Size(266, 20);
            this.txtTX26.TabIndex = 66;
            // 
            // txtTX25
            // 
            this.txtTX25.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtTX25.Location = new System.Drawing.Point(5, 126);
            this.txtTX25.Margin = new System.Windows.Forms.Padding(2);
            this.txtTX25.Name = "txtTX25";
            this.txtTX25.Size = new System.Drawing.Size(266, 20);
            this.txtTX25.TabIndex = 65;
            // 
            // txtTX24
            // 
            this.txtTX24.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtTX24.Location = new System.Drawing.Point(5, 102);
            this.txtTX24.Margin = new System.Windows.Forms.Padding(2);
            this.txtTX24.Name = "txtTX24";
            this.txtTX24.Size = new System.Drawing.Size(266, 20);
            this.txtTX24.TabIndex = 64;
            // 
            // txtTX23
            // 
            this.txtTX23.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtTX23.Location = new System.Drawing.Point(5, 78);
            this.txtTX23.Margin = new System.Windows.Forms.Padding(2);
            this.txtTX23.Name = "txtTX23";
            this.txtTX23.Size = new System.Drawing.Size(266, 20);
            this.txtTX23.TabIndex = 63;
            // 
            // txtTX22
            // 
            this.txtTX22.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtTX22.Location = new System.Drawing.Point(5, 54);
            this.txtTX22.Margin = new System.Windows.Forms.Padding(2);
            this.txtTX22.Name = "txtTX22";
            this.txtTX22.Size = new System.Drawing.Size(266, 20);
            this.txtTX22.TabIndex = 62;
            // 
            // txtTX21
            // 
            this.txtTX21.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtTX21.Location = new System.Drawing.Point(5, 30);
            this.txtTX21.Margin = new System.Windows.Forms.Padding(2);
            this.txtTX21.Name = "txtTX21";
            this.txtTX21.Size = new System.Drawing.Size(266, 20);
            this.txtTX21.TabIndex = 61;
            // 
            // txtTX20
            // 
            this.txtTX20.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtTX20.Location = new System.Drawing.Point(5, 6);
            this.txtTX20.Margin = new System.Windows.Forms.Padding(2);
            this.txtTX20.Name = "txtTX20";
            this.txtTX20.Size = new System.Drawing.Size(266, 20);
            this.txtTX20.TabIndex = 59;
            // 
            // TX4
            // 
            this.TX4.Controls.Add(this.txtTX39);
            this.TX4.Controls.Add(this.txtTX38);
            this.TX4.Controls.Add(this.txtTX37);
            this.TX4.Controls.Add(this.txtTX36);
            this.TX4.Controls.Add(this.txtTX35);
            this.TX4.Controls.Add(this.txtTX34);
            this.TX4.Controls.Add(this.txtTX33);
            this.TX4.Controls.Add(this.txtTX32);
            this.TX4.Controls.Add(this.txtTX31);
            this.TX4.Controls.Add(this.txtTX30);
            this.TX4.Location = new System.Drawing.Point(4, 22);
            this.TX4.Name = "TX4";
            this.TX4.Padding = new System.Windows.Forms.Padding(3);
            this.TX4.Size = new System.Drawing.Size(276, 260);
            this.TX4.TabIndex = 3;
            this.TX4.Text = "TX4";
            this.TX4.UseVisualStyleBackColor = true;
            // 
            // txtTX39
            // 
            this.txtTX39.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtTX39.Location = new System.Drawing.Point(5, 221);
            this.txtTX39.Margin = new System.Windows.Forms.Padding(2);
            this.txtTX39.Name = "txtTX39";
            this.txtTX39.Size = new System.Drawing.Size(266, 20);
            this.txtTX39.TabIndex = 89;
            // 
            // txtTX38
            // 
            this.txtTX38.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtTX38.Location = new System.Drawing.Point(5, 197);
            this.txtTX38.Margin = new System.Windows.Forms.Padding(2);
            this.txtTX38.Name = "txtTX38";
            this.txtTX38.Size = new System.Drawing.Size(266, 20);
            this.txtTX38.TabIndex = 88;
            // 
            // txtTX37
            // 
            this.txtTX37.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtTX37.Location = new System.Drawing.Point(5, 173);
            this.txtTX37.Margin = new System.Windows.Forms.Padding(2);
            this.txtTX37.Name = "txtTX37";
            this.txtTX37.Size = new System.Drawing.Size(266, 20);
            this.txtTX37.TabIndex = 87;
            // 
            // txtTX36
            // 
            this.txtTX36.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtTX36.Location = new System.Drawing.Point(5, 149);
            this.txtTX36.Margin = new System.Windows.Forms.Padding(2);
            this.txtTX36.Name = "txtTX36";
            this.txtTX36.Size = new System.Drawing.Size(266, 20);
            this.txtTX36.TabIndex = 86;
            // 
            // txtTX35
            // 
            this.txtTX35.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtTX35.Location = new System.Drawing.Point(5, 125);
            this.txtTX35.Margin = new System.Windows.Forms.Padding(2);
            this.txtTX35.Name = "txtTX35";
            this.txtTX35.Size = new System.Drawing.Size(266, 20);
            this.txtTX35.TabIndex = 85;
            // 
            // txtTX34
            // 
            this.txtTX34.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtTX34.Location = new System.Drawing.Point(5, 101);
            this.txtTX34.Margin = new System.Windows.Forms.Padding(2);
            this.txtTX34.Name = "txtTX34";
            this.txtTX34.Size = new System.Drawing.Size(266, 20);
            this.txtTX34.TabIndex = 84;
            // 
            // txtTX33
            // 
            this.txtTX33.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtTX33.Location = new System.Drawing.Point(5, 77);
            this.txtTX33.Margin = new System.Windows.Forms.Padding(2);
            this.txtTX33.Name = "txtTX33";
            this.txtTX33.Size = new System.Drawing.Size(266, 20);
            this.txtTX33.TabIndex = 83;
            // 
            // txtTX32
            // 
            this.txtTX32.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtTX32.Location = new System.Drawing.Point(5, 53);
            this.txtTX32.Margin = new System.Windows.Forms.Padding(2);
            this.txtTX32.Name = "txtTX32";
            this.txtTX32.Size = new System.Drawing.Size(266, 20);
            this.txtTX32.TabIndex = 82;
            // 
            // txtTX31
            // 
            this.txtTX31.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtTX31.Location = new System.Drawing.Point(5, 29);
            this.txtTX31.Margin = new System.Windows.Forms.Padding(2);
            this.txtTX31.Name = "txtTX31";
            this.txtTX31.Size = new System.Drawing.Size(266, 20);
            this.txtTX31.TabIndex = 81;
            // 
            // txtTX30
            // 
            this.txtTX30.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtTX30.Location = new System.Drawing.Point(5, 5);
            this.txtTX30.Margin = new System.Windows.Forms.Padding(2);
            this.txtTX30.Name = "txtTX30";
            this.txtTX30.Size = new System.Drawing.Size(266, 20);
            this.txtTX30.TabIndex = 79;
            // 
            // TXA
            // 
            this.TXA.Controls.Add(this.txtTX40);
            this.TXA.Controls.Add(this.txtTXA_pace);
            this.TXA.Controls.Add(this.chkPace);
            this.TXA.Location = new System.Drawing.Point(4, 22);
            this.TXA.Name = "TXA";
            this.TXA.Padding = new System.Windows.Forms.Padding(3);
            this.TXA.Size = new System.Drawing.Size(276, 260);
            this.TXA.TabIndex = 5;
            this.TXA.Text = "TXA";
            this.TXA.UseVisualStyleBackColor = true;
            // 
            // txtTX40
            // 
            this.txtTX40.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtTX40.Location = new System.Drawing.Point(5, 5);
            this.txtTX40.Margin = new System.Windows.Forms.Padding(2);
            this.txtTX40.Name = "txtTX40";
            this.txtTX40.Size = new System.Drawing.Size(266, 20);
            this.txtTX40.TabIndex = 90;
            // 
            // txtTXA_pace
            // 
            this.txtTXA_pace.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtTXA_pace.Location = new System.Drawing.Point(5, 29);
            this.txtTXA_pace.Margin = new System.Windows.Forms.Padding(2);
            this.txtTXA_pace.Multiline = true;
            this.txtTXA_pace.Name = "txtTXA_pace";
            this.txtTXA_pace.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtTXA_pace.Size = new System.Drawing.Size(266, 202);
            this.txtTXA_pace.TabIndex = 80;
            // 
            // chkPace
            // 
            this.chkPace.AutoSize = true;
            this.chkPace.Checked = true;
            this.chkPace.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkPace.Location = new System.Drawing.Point(5, 235);
            this.chkPace.Margin = new System.Windows.Forms.Padding(2);
            this.chkPace.Name = "chkPace";
            this.chkPace.Size = new System.Drawing.Size(81, 17);
            this.chkPace.TabIndex = 62;
            this.chkPace.Text = "Pace (1mS)";
            this.chkPace.UseVisualStyleBackColor = true;
            // 
            // Util
            // 
            this.Util.Controls.Add(this.btnClearTX);
            this.Util.Controls.Add(this.btnBinTestRX_run);
            this.Util.Controls.Add(this.btnBinTestTX_run);
            this.Util.Controls.Add(this.btnSaveTermCLI);
            this.Util.Controls.Add(this.btnOpenTermCLI);
            this.Util.Location = new System.Drawing.Point(4, 22);
            this.Util.Name = "Util";
            this.Util.Padding = new System.Windows.Forms.Padding(3);
            this.Util.Size = new System.Drawing.Size(276, 260);
            this.Util.TabIndex = 4;
            this.Util.Text = "Util";
            this.Util.UseVisualStyleBackColor = true;
            // 
            // btnClearTX
            // 
            this.btnClearTX.Location = new System.Drawing.Point(7, 192);
            this.btnClearTX.Name = "btnClearTX";
            this.btnClearTX.Size = new System.Drawing.Size(106, 26);
            this.btnClearTX.TabIndex = 47;
            this.btnClearTX.Text = "Clear TX";
            this.btnClearTX.UseVisualStyleBackColor = true;
            this.btnClearTX.Click += new System.EventHandler(this.btnClearTX_Click);
            // 
            // txtTX_0
            // 
            this.txtTX_0.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtTX_0.Location = new System.Drawing.Point(573, 53);
            this.txtTX_0.Margin = new System.Windows.Forms.Padding(2);
            this.txtTX_0.Name = "txtTX_0";
            this.txtTX_0.Size = new System.Drawing.Size(280, 20);
            this.txtTX_0.TabIndex = 65;
            this.txtTX_0.Text = "/idn";
            // 
            // txtTX_1
            // 
            this.txtTX_1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtTX_1.Location = new System.Drawing.Point(573, 77);
            this.txtTX_1.Margin = new System.Windows.Forms.Padding(2);
            this.txtTX_1.Name = "txtTX_1";
            this.txtTX_1.Size = new System.Drawing.Size(280, 20);
            this.txtTX_1.TabIndex = 66;
            this.txtTX_1.Text = "/getConfig";
            // 
            // txtTX_2
            // 
            this.txtTX_2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtTX_2.Location = new System.Drawing.Point(573, 101);
            this.txtTX_2.Margin = new System.Windows.Forms.Padding(2);
            this.txtTX_2.Name = "txtTX_2";
            this.txtTX_2.Size = new System.Drawing.Size(280, 20);
            this.txtTX_2.TabIndex = 67;
            this.txtTX_2.Text = "/T";
            // 
            // txtTX_3
            // 
            this.txtTX_3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtTX_3.Location = new System.Drawing.Point(573, 125);
            this.txtTX_3.Margin = new System.Windows.Forms.Padding(2);
            this.txtTX_3.Name = "txtTX_3";
            this.txtTX_3.Size = new System.Drawing.Size(280, 20);
            this.txtTX_3.TabIndex = 68;
            this.txtTX_3.Text = "/setConfig";
            // 
            // txtTX_4
            // 
            this.txtTX_4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtTX_4.Location = new System.Drawing.Point(573, 149);
            this.txtTX_4.Margin = new System.Windows.Forms.Padding(2);
            this.txtTX_4.Name = "txtTX_4";
            this.txtTX_4.Size = new System.Drawing.Size(280, 20);
            this.txtTX_4.TabIndex = 69;
            this.txtTX_4.Text = "/getCal calTable all";
            // 
            // txtTX_5
            // 
            this.txtTX_5.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtTX_5.Location = new System.Drawing.Point(573, 173);
            this.txtTX_5.Margin = new System.Windows.Forms.Padding(2);
            this.txtTX_5.Name = "txtTX_5";
            this.txtTX_5.Size = new System.Drawing.Size(280, 20);
            this.txtTX_5.TabIndex = 70;
            this.txtTX_5.Text = "/reboot";
            // 
            // label3
            // 
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(573, 10);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(279, 39);
            this.label3.TabIndex = 71;
            this.label3.Text = "Enter or <double click> inside text box to send";
            // 
            // frmComV3
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(859, 632);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.txtTX_5);
            this.Controls.Add(this.txtTX_4);
            this.Controls.Add(this.txtTX_3);
            this.Controls.Add(this.txtTX_2);
            this.Controls.Add(this.txtTX_1);
            this.Controls.Add(this.txtTX_0);
            this.Controls.Add(this.tabTX);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnSendByteX4);
            this.Controls.Add(this.txtBinx0);
            this.Controls.Add(this.txtBinx3);
            this.Controls.Add(this.txtBinx2);
            this.Controls.Add(this.txtBinx1);
            this.Controls.Add(this.btnSendBin1);
            this.Controls.Add(this.btnSendBin0);
            this.Controls.Add(this.txtBin1);
            this.Controls.Add(this.txtBin0);
            this.Controls.Add(this.chkAddLF);
            this.Controls.Add(this.cmbBPS_off);
            this.Controls.Add(this.txtTermHex);
            this.Controls.Add(this.btnClear);
            this.Controls.Add(this.lblState);
            this.Controls.Add(this.btnOpenClose);
            this.Controls.Add(this.cmbComPorts_off);
            this.Controls.Add(this.btnComScan);
            this.Controls.Add(this.txtTerminal);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "frmComV3";
            this.Text = "ComV3 2022-09-22";
            this.tabTX.ResumeLayout(false);
            this.TX1.ResumeLayout(false);
            this.TX1.PerformLayout();
            this.TX2.ResumeLayout(false);
            this.TX2.PerformLayout();
            this.TX3.ResumeLayout(false);
            this.TX3.PerformLayout();
            this.TX4.ResumeLayout(false);
            this.TX4.PerformLayout();
            this.TXA.ResumeLayout(false);
            this.TXA.PerformLayout();
            this.Util.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TextBox txtTerminal;
        private System.Windows.Forms.Button btnComScan;
        private System.Windows.Forms.ComboBox cmbComPorts_off;
        private System.Windows.Forms.Button btnOpenClose;
        private System.Windows.Forms.TextBox txtTX00;
        private System.Windows.Forms.Label lblState;
        private System.Windows.Forms.Button btnClear;
        private System.Windows.Forms.TextBox txtTermHex;
        private System.Windows.Forms.TextBox txtTX01;
        private System.Windows.Forms.TextBox txtTX02;
        private System.Windows.Forms.TextBox txtTX03;
        private System.Windows.Forms.TextBox txtTX04;
        private System.Windows.Forms.TextBox txtTX05;
        private System.Windows.Forms.TextBox txtTX06;
        private System.Windows.Forms.TextBox txtTX07;
        private System.Windows.Forms.TextBox txtTX08;
        private System.Windows.Forms.TextBox txtTX09;
        private System.Windows.Forms.ComboBox cmbBPS_off;
        private System.Windows.Forms.CheckBox chkAddLF;
        private System.Windows.Forms.TextBox txtBin0;
        private System.Windows.Forms.TextBox txtBin1;
        private System.Windows.Forms.Button btnSendBin0;
        private System.Windows.Forms.Button btnSendBin1;
        private System.Windows.Forms.Button btnBinTestTX_run;
        private System.Windows.Forms.Button btnBinTestRX_run;
        private System.Windows.Forms.TextBox txtBinx1;
        private System.Windows.Forms.TextBox txtBinx2;
        private System.Windows.Forms.TextBox txtBinx3;
        private System.Windows.Forms.TextBox txtBinx0;
        private System.Windows.Forms.Button btnSendByteX4;
        private System.Windows.Forms.Button btnSaveTermCLI;
        private System.Windows.Forms.Button btnOpenTermCLI;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TabControl tabTX;
        private System.Windows.Forms.TabPage TX1;
        private System.Windows.Forms.TabPage TX2;
        private System.Windows.Forms.TextBox txtTX19;
        private System.Windows.Forms.TextBox txtTX18;
        private System.Windows.Forms.TextBox txtTX17;
        private System.Windows.Forms.TextBox txtTX16;
        private System.Windows.Forms.TextBox txtTX15;
        private System.Windows.Forms.TextBox txtTX14;
        private System.Windows.Forms.TextBox txtTX13;
        private System.Windows.Forms.TextBox txtTX12;
        private System.Windows.Forms.TextBox txtTX11;
        private System.Windows.Forms.TextBox txtTX10;
        private System.Windows.Forms.TabPage TX3;
        private System.Windows.Forms.TextBox txtTX29;
        private System.Windows.Forms.TextBox txtTX28;
        private System.Windows.Forms.TextBox txtTX27;
        private System.Windows.Forms.TextBox txtTX26;
        private System.Windows.Forms.TextBox txtTX25;
        private System.Windows.Forms.TextBox txtTX24;
        private System.Windows.Forms.TextBox txtTX23;
        private System.Windows.Forms.TextBox txtTX22;
        private System.Windows.Forms.TextBox txtTX21;
        private System.Windows.Forms.TextBox txtTX20;
        private System.Windows.Forms.TabPage TX4;
        private System.Windows.Forms.TabPage Util;
        private System.Windows.Forms.CheckBox chkPace;
        private System.Windows.Forms.TextBox txtTX_0;
        private System.Windows.Forms.TextBox txtTX_1;
        private System.Windows.Forms.TextBox txtTX_2;
        private System.Windows.Forms.TextBox txtTX_3;
        private System.Windows.Forms.TextBox txtTX_4;
        private System.Windows.Forms.TextBox txtTX_5;
        private System.Windows.Forms.TextBox txtTX39;
        private System.Windows.Forms.TextBox txtTX38;
        private System.Windows.Forms.TextBox txtTX37;
        private System.Windows.Forms.TextBox txtTX36;
        private System.Windows.Forms.TextBox txtTX35;
        private System.Windows.Forms.TextBox txtTX34;
        private System.Windows.Forms.TextBox txtTX33;
        private System.Windows.Forms.TextBox txtTX32;
        private System.Windows.Forms.TextBox txtTX31;
        private System.Windows.Forms.TextBox txtTX30;
        private System.Windows.Forms.TabPage TXA;
        private System.Windows.Forms.TextBox txtTXA_pace;
        private System.Windows.Forms.TextBox txtTX40;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button btnClearTX;
    }
}
