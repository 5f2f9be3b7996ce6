namespace BootloaderV2Test
{
    partial class MainForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form 设计器生成的代码

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.cboxTarget = new System.Windows.Forms.ComboBox();
            this.lblTarget = new System.Windows.Forms.Label();
            this.pnlInnerFile = new System.Windows.Forms.Panel();
            this.chboxInnerFile = new System.Windows.Forms.CheckBox();
            this.btnInnerFile = new System.Windows.Forms.Button();
            this.txtInnerFile = new System.Windows.Forms.TextBox();
            this.chboxExternalFile = new System.Windows.Forms.CheckBox();
            this.btnExternalFile = new System.Windows.Forms.Button();
            this.txtExternalFile = new System.Windows.Forms.TextBox();
            this.pnlExternalFile = new System.Windows.Forms.Panel();
            this.lblSerialPortName = new System.Windows.Forms.Label();
            this.cboxSerialPortName = new System.Windows.Forms.ComboBox();
            this.btnRefreshSerialPortNames = new System.Windows.Forms.Button();
            this.btnStart = new System.Windows.Forms.Button();
            this.rtxtMessage = new System.Windows.Forms.RichTextBox();
            this.pnlSerialPort = new System.Windows.Forms.Panel();
            this.cboxStopBits = new System.Windows.Forms.ComboBox();
            this.label6 = new System.Windows.Forms.Label();
            this.cboxDataBits = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.cboxParity = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.cboxBaudRate = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.pnlConfig = new System.Windows.Forms.Panel();
            this.pnlRetransmission = new System.Windows.Forms.Panel();
            this.txtRetransmission = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.panel4 = new System.Windows.Forms.Panel();
            this.label7 = new System.Windows.Forms.Label();
            this.cboxCommModule = new System.Windows.Forms.ComboBox();
            this.pnlUSB = new System.Windows.Forms.Panel();
            this.txtPID = new System.Windows.Forms.TextBox();
            this.txtVID = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.cboxProduct = new System.Windows.Forms.ComboBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.pnlReset = new System.Windows.Forms.Panel();
            this.rbtnSReset = new System.Windows.Forms.RadioButton();
            this.rbtnHReset = new System.Windows.Forms.RadioButton();
            this.pnlInnerFile.SuspendLayout();
            this.pnlExternalFile.SuspendLayout();
            this.pnlSerialPort.SuspendLayout();
            this.pnlConfig.SuspendLayout();
            this.pnlRetransmission.SuspendLayout();
            this.panel4.SuspendLayout();
            this.pnlUSB.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.pnlReset.SuspendLayout();
            this.SuspendLayout();
            // 
            // cboxTarget
            // 
            this.cboxTarget.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboxTarget.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.cboxTarget.FormattingEnabled = true;
            this.cboxTarget.Location = new System.Drawing.Point(219, 5);
            this.cboxTarget.Name = "cboxTarget";
            this.cboxTarget.Size = new System.Drawing.Size(100, 24);
            this.cboxTarget.TabIndex = 0;
            this.cboxTarget.SelectedIndexChanged += new System.EventHandler(this.cboxTarget_SelectedIndexChanged);
            // 
            // lblTarget
            // 
            this.lblTarget.AutoSize = true;
            this.lblTarget.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblTarget.Location = new System.Drawing.Point(184, 12);
            this.lblTarget.Name = "lblTarget";
            this.lblTarget.Size = new System.Drawing.Size(29, 12);
            this.lblTarget.TabIndex = 1;
            this.lblTarget.Text = "目标";
            // 
            // pnlInnerFile
            // 
            this.pnlInnerFile.Controls.Add(this.chboxInnerFile);
            this.pnlInnerFile.Controls.Add(this.btnInnerFile);
            this.pnlInnerFile.Controls.Add(this.txtInnerFile);
            this.pnlInnerFile.Location = new System.Drawing.Point(12, 148);
            this.pnlInnerFile.Name = "pnlInnerFile";
            this.pnlInnerFile.Size = new System.Drawing.Size(760, 70);
            this.pnlInnerFile.TabIndex = 2;
            // 
            // chboxInnerFile
            // 
            this.chboxInnerFile.AutoSize = true;
            this.chboxInnerFile.Checked = true;
            this.chboxInnerFile.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chboxInnerFile.Enabled = false;
            this.chboxInnerFile.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.chboxInnerFile.Location = new System.Drawing.Point(5, 28);
            this.chboxInnerFile.Name = "chboxInnerFile";
            this.chboxInnerFile.Size = new System.Drawing.Size(72, 16);
            this.chboxInnerFile.TabIndex = 4;
            this.chboxInnerFile.Text = "内部文件";
            this.chboxInnerFile.UseVisualStyleBackColor = true;
            // 
            // btnInnerFile
            // 
            this.btnInnerFile.Location = new System.Drawing.Point(682, 15);
            this.btnInnerFile.Name = "btnInnerFile";
            this.btnInnerFile.Size = new System.Drawing.Size(75, 40);
            this.btnInnerFile.TabIndex = 2;
            this.btnInnerFile.Text = "浏览";
            this.btnInnerFile.UseVisualStyleBackColor = true;
            this.btnInnerFile.Click += new System.EventHandler(this.btnInnerFile_Click);
            // 
            // txtInnerFile
            // 
            this.txtInnerFile.Location = new System.Drawing.Point(83, 10);
            this.txtInnerFile.Multiline = true;
            this.txtInnerFile.Name = "txtInnerFile";
            this.txtInnerFile.ReadOnly = true;
            this.txtInnerFile.Size = new System.Drawing.Size(593, 50);
            this.txtInnerFile.TabIndex = 1;
            // 
            // chboxExternalFile
            // 
            this.chboxExternalFile.AutoSize = true;
            this.chboxExternalFile.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.chboxExternalFile.Location = new System.Drawing.Point(5, 28);
            this.chboxExternalFile.Name = "chboxExternalFile";
            this.chboxExternalFile.Size = new System.Drawing.Size(72, 16);
            this.chboxExternalFile.TabIndex = 3;
            this.chboxExternalFile.Text = "外部文件";
            this.chboxExternalFile.UseVisualStyleBackColor = true;
            // 
            // btnExternalFile
            // 
            this.btnExternalFile.Location = new System.Drawing.Point(682, 15);
            this.btnExternalFile.Name = "btnExternalFile";
            this.btnExternalFile.Size = new System.Drawing.Size(75, 40);
            this.btnExternalFile.TabIndex = 6;
            this.btnExternalFile.Text = "浏览";
            this.btnExternalFile.UseVisualStyleBackColor = true;
            this.btnExternalFile.Click += new System.EventHandler(this.btnExternalFile_Click);
            // 
            // txtExternalFile
            // 
            this.txtExternalFile.Location = new System.Drawing.Point(83, 10);
            this.txtExternalFile.Multiline = true;
            this.txtExternalFile.Name = "txtExternalFile";
            this.txtExternalFile.ReadOnly = true;
            this.txtExternalFile.Size = new System.Drawing.Size(593, 50);
            this.txtExternalFile.TabIndex = 5;
            // 
            // pnlExternalFile
            // 
            this.pnlExternalFile.Controls.Add(this.btnExternalFile);
            this.pnlExternalFile.Controls.Add(this.txtExternalFile);
            this.pnlExternalFile.Controls.Add(this.chboxExternalFile);
            this.pnlExternalFile.Location = new System.Drawing.Point(12, 224);
            this.pnlExternalFile.Name = "pnlExternalFile";
            this.pnlExternalFile.Size = new System.Drawing.Size(760, 70);
            this.pnlExternalFile.TabIndex = 3;
            // 
            // lblSerialPortName
            // 
            this.lblSerialPortName.AutoSize = true;
            this.lblSerialPortName.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblSerialPortName.Location = new System.Drawing.Point(9, 12);
            this.lblSerialPortName.Name = "lblSerialPortName";
            this.lblSerialPortName.Size = new System.Drawing.Size(41, 12);
            this.lblSerialPortName.TabIndex = 5;
            this.lblSerialPortName.Text = "串口号";
            // 
            // cboxSerialPortName
            // 
            this.cboxSerialPortName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboxSerialPortName.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.cboxSerialPortName.FormattingEnabled = true;
            this.cboxSerialPortName.Items.AddRange(new object[] {
            "主机",
            "EM",
            "ES",
            "TMS",
            "DRTD",
            "IPM",
            "EPMA"});
            this.cboxSerialPortName.Location = new System.Drawing.Point(56, 5);
            this.cboxSerialPortName.Name = "cboxSerialPortName";
            this.cboxSerialPortName.Size = new System.Drawing.Size(100, 24);
            this.cboxSerialPortName.TabIndex = 4;
            // 
            // btnRefreshSerialPortNames
            // 
            this.btnRefreshSerialPortNames.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnRefreshSerialPortNames.Location = new System.Drawing.Point(162, 4);
            this.btnRefreshSerialPortNames.Name = "btnRefreshSerialPortNames";
            this.btnRefreshSerialPortNames.Size = new System.Drawing.Size(100, 24);
            this.btnRefreshSerialPortNames.TabIndex = 6;
            this.btnRefreshSerialPortNames.Text = "刷新串口号列表";
            this.btnRefreshSerialPortNames.UseVisualStyleBackColor = true;
            this.btnRefreshSerialPortNames.Click += new System.EventHandler(this.btnRefreshSerialPortNames_Click);
            // 
            // btnStart
            // 
            this.btnStart.Location = new System.Drawing.Point(672, 261);
            this.btnStart.Name = "btnStart";
            this.btnStart.Size = new System.Drawing.Size(100, 40);
            this.btnStart.TabIndex = 7;
            this.btnStart.Text = "开始";
            this.btnStart.UseVisualStyleBackColor = true;
            this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
            // 
            // rtxtMessage
            // 
            this.rtxtMessage.Location = new System.Drawing.Point(95, 17);
            this.rtxtMessage.Name = "rtxtMessage";
            this.rtxtMessage.Size = new System.Drawing.Size(571, 284);
            this.rtxtMessage.TabIndex = 8;
            this.rtxtMessage.Text = "";
            // 
            // pnlSerialPort
            // 
            this.pnlSerialPort.Controls.Add(this.cboxStopBits);
            this.pnlSerialPort.Controls.Add(this.label6);
            this.pnlSerialPort.Controls.Add(this.cboxDataBits);
            this.pnlSerialPort.Controls.Add(this.label5);
            this.pnlSerialPort.Controls.Add(this.cboxParity);
            this.pnlSerialPort.Controls.Add(this.label4);
            this.pnlSerialPort.Controls.Add(this.cboxBaudRate);
            this.pnlSerialPort.Controls.Add(this.label3);
            this.pnlSerialPort.Controls.Add(this.cboxSerialPortName);
            this.pnlSerialPort.Controls.Add(this.lblSerialPortName);
            this.pnlSerialPort.Controls.Add(this.btnRefreshSerialPortNames);
            this.pnlSerialPort.Location = new System.Drawing.Point(359, 45);
            this.pnlSerialPort.Name = "pnlSerialPort";
            this.pnlSerialPort.Size = new System.Drawing.Size(413, 95);
            this.pnlSerialPort.TabIndex = 9;
            // 
            // cboxStopBits
            // 
            this.cboxStopBits.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboxStopBits.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.cboxStopBits.FormattingEnabled = true;
            this.cboxStopBits.Items.AddRange(new object[] {
            "None",
            "One",
            "Two",
            "OnePointFive"});
            this.cboxStopBits.Location = new System.Drawing.Point(251, 61);
            this.cboxStopBits.Name = "cboxStopBits";
            this.cboxStopBits.Size = new System.Drawing.Size(100, 24);
            this.cboxStopBits.TabIndex = 13;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label6.Location = new System.Drawing.Point(204, 68);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(41, 12);
            this.label6.TabIndex = 14;
            this.label6.Text = "停止位";
            // 
            // cboxDataBits
            // 
            this.cboxDataBits.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboxDataBits.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.cboxDataBits.FormattingEnabled = true;
            this.cboxDataBits.Items.AddRange(new object[] {
            "5",
            "6",
            "7",
            "8"});
            this.cboxDataBits.Location = new System.Drawing.Point(56, 61);
            this.cboxDataBits.Name = "cboxDataBits";
            this.cboxDataBits.Size = new System.Drawing.Size(100, 24);
            this.cboxDataBits.TabIndex = 11;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label5.Location = new System.Drawing.Point(9, 68);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(41, 12);
            this.label5.TabIndex = 12;
            this.label5.Text = "数据位";
            // 
            // cboxParity
            // 
            this.cboxParity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboxParity.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.cboxParity.FormattingEnabled = true;
            this.cboxParity.Items.AddRange(new object[] {
            "None",
            "Odd",
            "Even",
            "Mark",
            "Space"});
            this.cboxParity.Location = new System.Drawing.Point(251, 33);
            this.cboxParity.Name = "cboxParity";
            this.cboxParity.Size = new System.Drawing.Size(100, 24);
            this.cboxParity.TabIndex = 9;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label4.Location = new System.Drawing.Point(204, 40);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(41, 12);
            this.label4.TabIndex = 10;
            this.label4.Text = "校验位";
            // 
            // cboxBaudRate
            // 
            this.cboxBaudRate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboxBaudRate.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.cboxBaudRate.FormattingEnabled = true;
            this.cboxBaudRate.Items.AddRange(new object[] {
            "4800",
            "9600",
            "115200"});
            this.cboxBaudRate.Location = new System.Drawing.Point(56, 33);
            this.cboxBaudRate.Name = "cboxBaudRate";
            this.cboxBaudRate.Size = new System.Drawing.Size(100, 24);
            this.cboxBaudRate.TabIndex = 7;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label3.Location = new System.Drawing.Point(9, 39);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(41, 12);
            this.label3.TabIndex = 8;
            this.label3.Text = "波特率";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label1.Location = new System.Drawing.Point(60, 20);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(29, 12);
            this.label1.TabIndex = 7;
            this.label1.Text = "信息";
            // 
            // openFileDialog
            // 
            this.openFileDialog.FileName = "openFileDialog";
            // 
            // pnlConfig
            // 
            this.pnlConfig.Controls.Add(this.pnlRetransmission);
            this.pnlConfig.Controls.Add(this.panel4);
            this.pnlConfig.Controls.Add(this.pnlUSB);
            this.pnlConfig.Controls.Add(this.panel1);
            this.pnlConfig.Controls.Add(this.pnlInnerFile);
            this.pnlConfig.Controls.Add(this.pnlExternalFile);
            this.pnlConfig.Controls.Add(this.pnlSerialPort);
            this.pnlConfig.Location = new System.Drawing.Point(0, 12);
            this.pnlConfig.Name = "pnlConfig";
            this.pnlConfig.Size = new System.Drawing.Size(780, 304);
            this.pnlConfig.TabIndex = 10;
            // 
            // pnlRetransmission
            // 
            this.pnlRetransmission.Controls.Add(this.txtRetransmission);
            this.pnlRetransmission.Controls.Add(this.label8);
            this.pnlRetransmission.Location = new System.Drawing.Point(359, 3);
            this.pnlRetransmission.Name = "pnlRetransmission";
            this.pnlRetransmission.Size = new System.Drawing.Size(166, 40);
            this.pnlRetransmission.TabIndex = 13;
            // 
            // txtRetransmission
            // 
            this.txtRetransmission.Font = new System.Drawing.Font("宋体", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.txtRetransmission.Location = new System.Drawing.Point(56, 7);
            this.txtRetransmission.Name = "txtRetransmission";
            this.txtRetransmission.Size = new System.Drawing.Size(100, 23);
            this.txtRetransmission.TabIndex = 10;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label8.Location = new System.Drawing.Point(9, 12);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(41, 12);
            this.label8.TabIndex = 2;
            this.label8.Text = "转发ID";
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.label7);
            this.panel4.Controls.Add(this.cboxCommModule);
            this.panel4.Location = new System.Drawing.Point(12, 45);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(175, 40);
            this.panel4.TabIndex = 12;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label7.Location = new System.Drawing.Point(6, 13);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(53, 12);
            this.label7.TabIndex = 2;
            this.label7.Text = "通讯方式";
            // 
            // cboxCommModule
            // 
            this.cboxCommModule.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboxCommModule.Font = new System.Drawing.Font("宋体", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.cboxCommModule.FormattingEnabled = true;
            this.cboxCommModule.Items.AddRange(new object[] {
            "串口",
            "USB模拟串口"});
            this.cboxCommModule.Location = new System.Drawing.Point(65, 8);
            this.cboxCommModule.Name = "cboxCommModule";
            this.cboxCommModule.Size = new System.Drawing.Size(100, 22);
            this.cboxCommModule.TabIndex = 0;
            this.cboxCommModule.SelectedIndexChanged += new System.EventHandler(this.cboxCommModule_SelectedIndexChanged);
            // 
            // pnlUSB
            // 
            this.pnlUSB.Controls.Add(this.txtPID);
            this.pnlUSB.Controls.Add(this.txtVID);
            this.pnlUSB.Controls.Add(this.label10);
            this.pnlUSB.Controls.Add(this.label11);
            this.pnlUSB.Location = new System.Drawing.Point(189, 45);
            this.pnlUSB.Name = "pnlUSB";
            this.pnlUSB.Size = new System.Drawing.Size(164, 95);
            this.pnlUSB.TabIndex = 15;
            // 
            // txtPID
            // 
            this.txtPID.Font = new System.Drawing.Font("宋体", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.txtPID.Location = new System.Drawing.Point(42, 33);
            this.txtPID.Name = "txtPID";
            this.txtPID.Size = new System.Drawing.Size(100, 23);
            this.txtPID.TabIndex = 10;
            // 
            // txtVID
            // 
            this.txtVID.Font = new System.Drawing.Font("宋体", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.txtVID.Location = new System.Drawing.Point(42, 7);
            this.txtVID.Name = "txtVID";
            this.txtVID.Size = new System.Drawing.Size(100, 23);
            this.txtVID.TabIndex = 9;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label10.Location = new System.Drawing.Point(13, 38);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(23, 12);
            this.label10.TabIndex = 8;
            this.label10.Text = "PID";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label11.Location = new System.Drawing.Point(13, 12);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(23, 12);
            this.label11.TabIndex = 5;
            this.label11.Text = "VID";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.cboxTarget);
            this.panel1.Controls.Add(this.lblTarget);
            this.panel1.Controls.Add(this.cboxProduct);
            this.panel1.Location = new System.Drawing.Point(12, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(341, 40);
            this.panel1.TabIndex = 11;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label2.Location = new System.Drawing.Point(30, 12);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(29, 12);
            this.label2.TabIndex = 2;
            this.label2.Text = "产品";
            // 
            // cboxProduct
            // 
            this.cboxProduct.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboxProduct.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.cboxProduct.FormattingEnabled = true;
            this.cboxProduct.Items.AddRange(new object[] {
            "P15",
            "T04",
            "P22",
            "自定义"});
            this.cboxProduct.Location = new System.Drawing.Point(65, 5);
            this.cboxProduct.Name = "cboxProduct";
            this.cboxProduct.Size = new System.Drawing.Size(100, 24);
            this.cboxProduct.TabIndex = 0;
            this.cboxProduct.SelectedIndexChanged += new System.EventHandler(this.cboxProduct_SelectedIndexChanged);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.pnlReset);
            this.panel2.Controls.Add(this.label1);
            this.panel2.Controls.Add(this.rtxtMessage);
            this.panel2.Controls.Add(this.btnStart);
            this.panel2.Location = new System.Drawing.Point(0, 316);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(780, 315);
            this.panel2.TabIndex = 11;
            // 
            // pnlReset
            // 
            this.pnlReset.Controls.Add(this.rbtnHReset);
            this.pnlReset.Controls.Add(this.rbtnSReset);
            this.pnlReset.Location = new System.Drawing.Point(672, 183);
            this.pnlReset.Name = "pnlReset";
            this.pnlReset.Size = new System.Drawing.Size(100, 52);
            this.pnlReset.TabIndex = 9;
            // 
            // rbtnSReset
            // 
            this.rbtnSReset.AutoSize = true;
            this.rbtnSReset.Checked = true;
            this.rbtnSReset.Location = new System.Drawing.Point(20, 8);
            this.rbtnSReset.Name = "rbtnSReset";
            this.rbtnSReset.Size = new System.Drawing.Size(59, 16);
            this.rbtnSReset.TabIndex = 0;
            this.rbtnSReset.TabStop = true;
            this.rbtnSReset.Text = "软复位";
            this.rbtnSReset.UseVisualStyleBackColor = true;
            // 
            // rbtnHReset
            // 
            this.rbtnHReset.AutoSize = true;
            this.rbtnHReset.Location = new System.Drawing.Point(20, 30);
            this.rbtnHReset.Name = "rbtnHReset";
            this.rbtnHReset.Size = new System.Drawing.Size(59, 16);
            this.rbtnHReset.TabIndex = 1;
            this.rbtnHReset.Text = "硬复位";
            this.rbtnHReset.UseVisualStyleBackColor = true;
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(784, 636);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.pnlConfig);
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(800, 800);
            this.MinimumSize = new System.Drawing.Size(800, 600);
            this.Name = "MainForm";
            this.Text = "BootloaderV2Test";
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.pnlInnerFile.ResumeLayout(false);
            this.pnlInnerFile.PerformLayout();
            this.pnlExternalFile.ResumeLayout(false);
            this.pnlExternalFile.PerformLayout();
            this.pnlSerialPort.ResumeLayout(false);
            this.pnlSerialPort.PerformLayout();
            this.pnlConfig.ResumeLayout(false);
            this.pnlRetransmission.ResumeLayout(false);
            this.pnlRetransmission.PerformLayout();
            this.panel4.ResumeLayout(false);
            this.panel4.PerformLayout();
            this.pnlUSB.ResumeLayout(false);
            this.pnlUSB.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.pnlReset.ResumeLayout(false);
            this.pnlReset.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
        private System.Windows.Forms.ComboBox cboxTarget;
        private System.Windows.Forms.Label lblTarget;
        private System.Windows.Forms.Panel pnlInnerFile;
        private System.Windows.Forms.TextBox txtInnerFile;
        private System.Windows.Forms.Button btnInnerFile;
        private System.Windows.Forms.CheckBox chboxInnerFile;
        private System.Windows.Forms.CheckBox chboxExternalFile;
        private System.Windows.Forms.Button btnExternalFile;
        private System.Windows.Forms.TextBox txtExternalFile;
        private System.Windows.Forms.Panel pnlExternalFile;
        private System.Windows.Forms.Label lblSerialPortName;
        private System.Windows.Forms.ComboBox cboxSerialPortName;
        private System.Windows.Forms.Button btnRefreshSerialPortNames;
        private System.Windows.Forms.Button btnStart;
        private System.Windows.Forms.RichTextBox rtxtMessage;
        private System.Windows.Forms.Panel pnlSerialPort;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private System.Windows.Forms.Panel pnlConfig;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox cboxProduct;
        private System.Windows.Forms.ComboBox cboxStopBits;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.ComboBox cboxDataBits;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.ComboBox cboxParity;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ComboBox cboxBaudRate;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Panel pnlUSB;
        private System.Windows.Forms.TextBox txtPID;
        private System.Windows.Forms.TextBox txtVID;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.ComboBox cboxCommModule;
        private System.Windows.Forms.Panel pnlRetransmission;
        private System.Windows.Forms.TextBox txtRetransmission;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel pnlReset;
        private System.Windows.Forms.RadioButton rbtnHReset;
        private System.Windows.Forms.RadioButton rbtnSReset;
    }
}
