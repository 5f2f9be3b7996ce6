/*
 * Drives a firmware update of a device over a plain serial port or a USB virtual serial port from
 * a WinForms form. The UI handlers choose product and target, fill defaults and check input;
 * btnStart_Click opens the connection, can send a text reboot command, then starts Run on a
 * background thread. Run chains handshake, version reads, parameter query, file slicing, erase,
 * chunked download, CRC check, confirmation and application start, and stops at the first step
 * that returns false. Every command goes through Execute, which resends and polls the client's
 * ResponseList, and CreateRequestTelegram wraps commands for a forwarded slave device when
 * _IsRetransmission is set. Logging and the final Stop from the worker are marshalled to the UI
 * thread through Invoke.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;
using XmasCE.CRC;
using XmasCE.Conversion;
using System.IO.Ports;
using System.Threading;
using System.Management;

namespace BootloaderV2Test
{
    public partial class MainForm : Form
    {
        #region 通信地址
        /// <summary>
        /// Source and destination address bytes passed to every SELVENOLoaderV2Request built in
        /// this class.
        /// </summary>
        const byte SourceAddress = 0xC0;
        const byte DestinationAddress = 0x01;
        const byte SlaveDeviceDestinationAddress = 0x01;
        /// <summary>
        /// Milliseconds. Used as the whole handshake window and as the per-attempt wait of Execute
        /// for short commands such as version reads, slave start, confirmation and run.
        /// </summary>
        const int _Timeout = 2000;
        /// <summary>
        /// Milliseconds of CRC calculation time allowed in Verify for each started mebibyte of
        /// data.
        /// </summary>
        const int _CalculateCRCTimeoutFor1M = 2000;
        #endregion

        #region 成员变量
        /// <summary>
        /// Shared by the UI thread (Open, Stop, SendSReset) and the worker thread; Handshake and
        /// Execute read its ResponseList, and Execute locks client.locker while searching it.
        /// </summary>
        private SerialPortClient client = new SerialPortClient();
        /// <summary>
        /// True between Start and Stop; decides whether a click on the start button begins an
        /// update or ends one.
        /// </summary>
        private bool isRunning = false;
        private Thread thread = null;
        /// <summary>
        /// Set by cboxCommModule_SelectedIndexChanged; makes Open use DetectUSB instead of
        /// OpenSerialPort and lets VerifyConfig skip the port check.
        /// </summary>
        private bool _IsUSB = false;
        /// <summary>
        /// True whenever a target other than the first is selected; makes CreateRequestTelegram
        /// wrap commands and adds the slave steps in Run and RunApplication.
        /// </summary>
        private bool _IsRetransmission = false;
        /// <summary>
        /// Parsed from txtRetransmission by VerifyConfig and sent as the second data byte of the
        /// slave start command.
        /// </summary>
        private int _SelectedSlaveDeviceID = 0;
        /// <summary>
        /// Internal flash limits from the parameter reply: the largest data bytes per download
        /// packet, the per-packet timeout and the erase timeout; both timeouts are handed to
        /// Execute as milliseconds.
        /// </summary>
        private int _PackageMaxLength_InternalFlash = 0;
        private int _PackageMaxTimeout_InternalFlash = 0;
        private int _ErasureFlashTimeout_InternalFlash = 0;
        /// <summary>
        /// Address is where the region is written on the device, UsableLength the largest size the
        /// region may take, Offset the position in the file where the region begins.
        /// </summary>
        private int _VectorTableAddress = 0;
        private int _VectorTableUsableLength = 0;
        private int _VectorTableOffset = 0;
        private int _CodeAddress = 0;
        private int _CodeUsableLength = 0;
        private int _CodeOffset = 0;
        /// <summary>
        /// External flash counterparts; its erase timeout applies per started mebibyte of data
        /// rather than as a total.
        /// </summary>
        private int _PackageMaxLength_ExternalFlash = 0;
        private int _PackageMaxTimeout_ExternalFlash = 0;
        private int _ErasureFlashTimeoutFor1M_ExternalFlash = 0;
        private int _ExternalFlashAddress = 0;
        private int _ExternalFlashUsableLength = 0;
        private int _ExternalFlashOffset = 0;
        /// <summary>
        /// Slices of the chosen files produced by ReadFile and consumed by ErasureFlash, Download
        /// and Verify.
        /// </summary>
        private byte[] _VectorTableData = null;
        private byte[] _CodeData = null;
        private byte[] _ExternalFlashData = null;
        private string _Vid = string.Empty;
        private string _Pid = string.Empty;
        /// <summary>
        /// CRCs of those slices, computed locally in ReadFile and compared with the device's answer
        /// in Verify.
        /// </summary>
        private ushort _VectorTableCRC = 0;
        private ushort _CodeCRC = 0;
        private ushort _ExternalFlashCRC = 0;
        #endregion

        #region 窗体加载
        public MainForm()
        {
            InitializeComponent();

            // Both callbacks only log through AddMessage, which marshals to the UI thread.
            client.ErrorResponseCallback = ErrorResponseCallback;
            client.ErrorDataCallback = ErrorDataCallback;
        }
        #endregion

        #region 配置
        /// <summary>
        /// 窗体加载
        /// </summary>
        private void MainForm_Load(object sender, EventArgs e)
        {
            // Reuses the refresh handler to fill the port list; it does not look at sender or e,
            // so nulls are passed.
            btnRefreshSerialPortNames_Click(null, null);

            // Defaults: the second baud entry, no parity, the fourth data-bit entry ("8") and the
            // third stop-bit entry ("Two").
            cboxBaudRate.SelectedIndex = 1;
            cboxParity.SelectedIndex = 0;
            cboxDataBits.SelectedIndex = 3;
            cboxStopBits.SelectedIndex = 2;
            // Chosen last because the product handler overrides some of the values above, such as
            // the baud rate.
            cboxProduct.SelectedIndex = 0;
        }

        /// <summary>
        /// 产品改变
        /// </summary>
        private void cboxProduct_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Each of the first three products gets its own target list, forces USB virtual serial
            // mode with fixed VID and PID text and picks the third baud entry ("115200"); the last
            // entry keeps the current communication mode and lets the user change it.
            if (cboxProduct.SelectedIndex == 0)//P15
            {
                cboxTarget.DataSource = new string[] { "升级主机", "转发-EM", "转发-ES", "转发-TM", "转发-DRTD", "转发-DTM", "转发-IPM", "转发-EPMA" };
                cboxTarget.SelectedIndex = 0;

                // Setting index 1 runs cboxCommModule_SelectedIndexChanged when the index changes,
                // which sets _IsUSB and enables the USB panel; disabling the box afterwards keeps
                // the user from switching back.
                cboxCommModule.SelectedIndex = 1;
                cboxCommModule.Enabled = false;
                txtVID.Text = "0483";
                txtPID.Text = "5740";

                cboxBaudRate.SelectedIndex = 2;
            }
            else if (cboxProduct.SelectedIndex == 1)//T04
            {
                cboxTarget.DataSource = new string[] { "升级主机", "转发-电测板" };
                cboxTarget.SelectedIndex = 0;

                cboxCommModule.SelectedIndex = 1;
                cboxCommModule.Enabled = false;
                txtVID.Text = "0483";
                txtPID.Text = "5740";

                cboxBaudRate.SelectedIndex = 2;
            }
            else if (cboxProduct.SelectedIndex == 2)//P22
            {
                cboxTarget.DataSource = new string[] { "升级主机", "转发压力模块" };
                cboxTarget.SelectedIndex = 0;

                cboxCommModule.SelectedIndex = 1;
                cboxCommModule.Enabled = false;
                txtVID.Text = "0483";
                txtPID.Text = "5740";

                cboxBaudRate.SelectedIndex = 2;
            }
            else//默认
            {
                // Custom product: only the host and one generic forward target; its forward ID has
                // to be typed by the user, because GetSlaveDeviceID returns 0 for it.
                cboxTarget.DataSource = new string[] { "升级主机", "转发" };
                cboxTarget.SelectedIndex = 0;

                cboxCommModule.Enabled = true;
            }
        }

        /// <summary>
        /// 获取从设备ID
        /// </summary>
        private int GetSlaveDeviceID()
        {
            // Maps the target index to the forward ID. The mapping does not follow list order:
            // index 1 gives 3, index 2 gives 1 and index 6 gives 2. Index 0, the host, falls to
            // the default 0.
            if (cboxProduct.SelectedIndex == 0)//P15
            {
                switch (cboxTarget.SelectedIndex)
                {
                    case 1://转发-EM
                        return 3;
                    case 2://转发-ES
                        return 1;
                    case 3://转发-TM
                        return 4;
                    case 4://转发-DRTD
                        return 5;
                    case 5://转发-DTM
                        return 6;
                    case 6://转发-IPM
                        return 2;
                    case 7://转发-EPMA
                        return 7;
                    default:
                        return 0;
                }
            }
            else if (cboxProduct.SelectedIndex == 1)//T04
            {
                // The second product has a single forward target, with ID 1.
                switch (cboxTarget.SelectedIndex)
                {
                    case 1://转发-电测板
                        return 1;
                    default:
                        return 0;
                }
            }
            else
            {
                // The third product and the custom entry always yield 0 here.
                return 0;
            }
        }

        /// <summary>
        /// 目标改变
        /// </summary>
        private void cboxTarget_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Overwrites any typed forward ID every time the target changes.
            txtRetransmission.Text = GetSlaveDeviceID().ToString();

            // For the first two products only the host target also writes an external file; their
            // forward targets, and both targets of the third product, disable it. The ID box stays
            // locked for these products since their IDs are fixed.
            if (cboxProduct.SelectedIndex == 0 || cboxProduct.SelectedIndex == 1)
            {
                //P15 T04
                if (cboxTarget.SelectedIndex == 0)
                {
                    chboxExternalFile.Checked = true;
                    pnlExternalFile.Enabled = true;
                }
                else
                {
                    chboxExternalFile.Checked = false;
                    pnlExternalFile.Enabled = false;
                }
                pnlRetransmission.Enabled = false;
            }
            else if (cboxProduct.SelectedIndex == 2)
            {
                //P22
                if (cboxTarget.SelectedIndex == 0)
                {
                    chboxExternalFile.Checked = false;
                    pnlExternalFile.Enabled = false;
                }
                else
                {
                    chboxExternalFile.Checked = false;
                    pnlExternalFile.Enabled = false;
                }
                pnlRetransmission.Enabled = false;
            }
            else
            {
                //默认
                chboxExternalFile.Checked = false;
                // Custom product: the external panel is enabled but left unchecked, and the ID box
                // opens only for the forward target.
                pnlExternalFile.Enabled = true;
                if (cboxTarget.SelectedIndex == 0)
                {
                    pnlRetransmission.Enabled = false;
                }
                else
                {
                    pnlRetransmission.Enabled = true;
                }
            }

            // Any target after the first means every command is forwarded through the host.
            if (cboxTarget.SelectedIndex > 0)
            {
                _IsRetransmission = true;
            }
            else
            {
                _IsRetransmission = false;
            }
        }

        /// <summary>
        /// 通讯模块改变
        /// </summary>
        private void cboxCommModule_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 0 is the plain serial port; any other index is the USB virtual serial port,
            // whose port name DetectUSB finds from VID and PID, so the port selector is disabled.
            if (cboxCommModule.SelectedIndex == 0)
            {
                _IsUSB = false;
                cboxSerialPortName.Enabled = true;
                pnlUSB.Enabled = false;
            }
            else
            {
                _IsUSB = true;
                cboxSerialPortName.Enabled = false;
                pnlUSB.Enabled = true;
            }
        }

        /// <summary>
        /// 选择内部文件
        /// </summary>
        private void btnInnerFile_Click(object sender, EventArgs e)
        {
            // Both browse buttons share one OpenFileDialog; only an OK result replaces the path,
            // and cancelling keeps the old one.
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                txtInnerFile.Text = openFileDialog.FileName;
            }
        }

        /// <summary>
        /// 选择外部文件
        /// </summary>
        private void btnExternalFile_Click(object sender, EventArgs e)
        {
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                txtExternalFile.Text = openFileDialog.FileName;
            }
        }

        /// <summary>
        /// 刷新串口号
        /// </summary>
        private void btnRefreshSerialPortNames_Click(object sender, EventArgs e)
        {
            // The selection is read before rebinding, since a new DataSource replaces the items;
            // it is put back only if the same name still exists.
            var selectedPortName = (string)cboxSerialPortName.SelectedItem;
            cboxSerialPortName.DataSource = SerialPort.GetPortNames();
            if (!string.IsNullOrEmpty(selectedPortName))
            {
                if (cboxSerialPortName.Items.Contains(selectedPortName))
                    cboxSerialPortName.SelectedItem = selectedPortName;
            }
        }

        /// <summary>
        /// 开始
        /// </summary>
        private void btnStart_Click(object sender, EventArgs e)
        {
            // Re-entrancy guard: the button stays disabled while the click is handled, including
            // the blocking USB search and the soft-reset wait, and the finally block enables it
            // again on every path.
            if (!btnStart.Enabled)
                return;
            btnStart.Enabled = false;
            try
            {
                if (!isRunning)
                {
                    #region 开始

                    //验证配置
                    string errorMessage = string.Empty;
                    // A failed check returns before Start, so the form stays idle and needs no
                    // Stop.
                    if (!VerifyConfig(out errorMessage))
                    {
                        MessageBox.Show(errorMessage);
                        return;
                    }
                    AddMessage("开始");

                    //更改显示
                    Start();

                    //软复位
                    if (rbtnSReset.Checked)
                    {
                        // The soft reset uses its own connection: it is opened, the reboot text is
                        // sent, the port is closed and one second passes before the connection is
                        // opened again for the loader.
                        if (!Open())
                        {
                            Stop();
                            return;
                        }

                        SendSReset();

                        client.Close();
                        Thread.Sleep(1000);
                    }

                    //打开
                    if (!Open())
                    {
                        Stop();
                        return;
                    }

                    //运行
                    thread = new Thread(new ThreadStart(Run));
                    // As a background thread it does not keep the process alive after the form
                    // closes.
                    thread.IsBackground = true;
                    thread.Start();

                    #endregion
                }
                else
                {
                    #region 中断

                    // Clicking while an update runs ends it.
                    AddMessage("结束");

                    // A thread that is still alive is aborted, also while it sleeps between polls.
                    if (thread != null && thread.IsAlive)
                    {
                        thread.Abort();
                        thread = null;
                    }

                    // Run's finally block also invokes Stop, so both the abort and the normal end
                    // leave the same idle state.
                    Stop();

                    #endregion
                }
            }
            finally
            {
                btnStart.Enabled = true;
            }
        }

        /// <summary>
        /// 验证配置
        /// </summary>
        private bool VerifyConfig(out string errorMessage)
        {
            errorMessage = string.Empty;

            // Parsed on every start, also when nothing is forwarded; a non-number stops the start.
            // Only the low byte is sent later by SlaveDeviceStartUpdate, so 257 goes out as 1.
            if (!int.TryParse(txtRetransmission.Text, out _SelectedSlaveDeviceID))
            {
                errorMessage = "转发ID不合法";
                return false;
            }
            else if (chboxInnerFile.Checked && string.IsNullOrEmpty(txtInnerFile.Text))
            {
                // chboxInnerFile starts checked and disabled and nothing in this form changes it,
                // so an internal file path is always required.
                errorMessage = "请选择内部文件";
                return false;
            }
            else if (chboxExternalFile.Checked && string.IsNullOrEmpty(txtExternalFile.Text))
            {
                errorMessage = "请选择外部文件";
                return false;
            }
            else if (!_IsUSB)//串口
            {
                // Only serial mode needs a chosen port here; in USB mode DetectUSB picks it.
                if (cboxSerialPortName.SelectedIndex < 0)
                {
                    errorMessage = "请选择串口";
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 打开
        /// </summary>
        private bool Open()
        {
            // Either path returns true only after the client was opened.
            if (_IsUSB)
            {
                return DetectUSB();
            }
            else
            {
                return OpenSerialPort();
            }
        }

        /// <summary>
        /// 打开串口
        /// </summary>
        private bool OpenSerialPort()
        {
            // The combo items are plain numbers and the names of the Parity and StopBits members,
            // so these parses succeed; a failed parse would leave 0 or the enum default.
            int baudRate;
            int.TryParse((string)cboxBaudRate.SelectedItem, out baudRate);
            Parity parity;
            Enum.TryParse<Parity>((string)cboxParity.SelectedItem, out parity);
            int dataBits;
            int.TryParse((string)cboxDataBits.SelectedItem, out dataBits);
            StopBits stopBits;
            Enum.TryParse<StopBits>((string)cboxStopBits.SelectedItem, out stopBits);
            string errorMessage;
            // Failure comes back as text in errorMessage and is shown in a message box.
            if (!client.Open((string)cboxSerialPortName.SelectedItem
                , baudRate, parity, dataBits, stopBits, out errorMessage))
            {
                MessageBox.Show(errorMessage);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 探测USB
        /// </summary>
        private bool DetectUSB()
        {
            try
            {
                // With hard reset the user restarts the device by hand, and the search below keeps
                // looking for up to seven seconds.
                if (rbtnHReset.Checked)
                {
                    AddMessage("请手动重启设备");
                }

                DateTime dtStart = DateTime.Now;
                // Re-queries the Plug and Play devices of the class GUID in the query every 10 ms
                // until one with matching IDs appears or seven seconds pass. Example: VID text
                // "0483" and PID text "5740" match a first hardware ID containing "VID_0483" and
                // "PID_5740".
                while ((DateTime.Now - dtStart).TotalSeconds < 7)
                {
                    //枚举串口设备
                    ManagementObjectSearcher searcher
                        = new ManagementObjectSearcher(@"root\CIMV2"
                            , @"SELECT * FROM Win32_PnPEntity WHERE ClassGuid=""{4d36e978-e325-11ce-bfc1-08002be10318}""");
                    ManagementObjectCollection collection = searcher.Get();
                    foreach (ManagementObject o in collection)
                    {
                        //根据VID和PID查询要操作的设备
                        String[] hardwareID = (String[])o.GetPropertyValue("HardwareID");
                        // Only the first HardwareID entry is searched, for the substrings "VID_" +
                        // text and "PID_" + text. The text fields are used as typed. A device
                        // without a hardware ID is skipped.
                        if (hardwareID != null && hardwareID.Length > 0
                            && hardwareID[0].Contains("VID_" + txtVID.Text)
                            && hardwareID[0].Contains("PID_" + txtPID.Text))
                        {
                            //提取出串口的名称
                            string name = o.GetPropertyValue("Name").ToString();
                            // Takes the text inside the first pair of parentheses of the device
                            // name as the port name, for example "COM5". A name without
                            // parentheses is skipped and the search goes on.
                            string[] t = name.Split('(', ')');
                            if (t.Length < 2)
                                continue;
                            string portName = t[1];

                            //重新获取设备名称下拉列表
                            btnRefreshSerialPortNames_Click(null, null);
                            //显示要操作的设备名称
                            cboxSerialPortName.Text = portName;

                            //打开端口
                            return OpenSerialPort();
                        }
                    }
                    collection.Dispose();
                    searcher.Dispose();
                    Thread.Sleep(10);
                }

                // Reached only when no device matched in time; an exception from the query lands
                // in the catch and returns false without a message.
                MessageBox.Show("未扫描到设备");
            }
            catch (Exception)
            {

            }

            return false;
        }

        /// <summary>
        /// 开始
        /// </summary>
        private void Start()
        {
            // Locks the configuration and the reset choice while an update runs and turns the
            // button into the stop control.
            isRunning = true;
            btnStart.Text = "停止";
            pnlConfig.Enabled = false;
            pnlReset.Enabled = false;
        }

        /// <summary>
        /// 停止
        /// </summary>
        private void Stop()
        {
            // Counterpart of Start; it also closes the client.
            isRunning = false;
            btnStart.Text = "开始";
            pnlConfig.Enabled = true;
            pnlReset.Enabled = true;
            client.Close();
        }

        /// <summary>
        /// 添加信息
        /// </summary>
        /// <param name="message"></param>
        private void AddMessage(string message)
        {
            // Invoke runs the append on the UI thread and blocks the caller until it is done, so
            // worker messages keep their order; called on the UI thread it runs directly.
            this.Invoke(new Action(() =>
            {
                rtxtMessage.AppendText(message + "\r\n");
            }));
        }

        /// <summary>
        /// 发送传统复位
        /// </summary>
        private void SendSReset()
        {
            string commandString = string.Empty;
            // Only the first and third products have a reboot text; for the second product and the
            // custom entry nothing is written and the caller only waits.
            if (cboxProduct.SelectedIndex == 0)//P15
            {
                commandString = "DIAGnostic:SOFTreboot\r\n";
            }
            else if (cboxProduct.SelectedIndex == 1)//T04
            {

            }
            else if (cboxProduct.SelectedIndex == 2)//P22
            {
                commandString = "DIAGnostic:SYSTem:REBoot 7\r\n";
            }

            if (!string.IsNullOrEmpty(commandString))
            {
                // A bare line ending goes out first, then after 200 ms the command line, both as
                // ASCII bytes.
                client.Write(Encoding.ASCII.GetBytes("\r\n").ToList());
                Thread.Sleep(200);
                client.Write(Encoding.ASCII.GetBytes(commandString).ToList());
            }
        }
        #endregion

        #region 核心流程
        /// <summary>
        /// 运行
        /// </summary>
        private void Run()
        {
            // Each step logs its own failure, so a false result only returns; the finally block
            // always prints the end marker and restores the form.
            try
            {
                if (!Handshake())
                {
                    return;
                }

                // The host version is always read with an unwrapped request before any forwarding
                // step.
                if (!GetLoaderVersion(false))
                {
                    return;
                }

                // Forwarding adds two steps: the host is told to start the slave update, then the
                // slave's loader version is read through a wrapped request.
                if (_IsRetransmission)
                {
                    if (!SlaveDeviceStartUpdate())
                    {
                        return;
                    }

                    if (!GetLoaderVersion(true))
                    {
                        return;
                    }
                }

                if (!GetDownloadParameters())
                {
                    return;
                }

                if (!ReadFile())
                {
                    return;
                }

                if (!ErasureFlash())
                {
                    return;
                }

                if (!Download())
                {
                    return;
                }

                if (!Verify())
                {
                    return;
                }

                if (!Confirm())
                {
                    return;
                }

                if (!RunApplication())
                {
                    return;
                }
            }
            finally
            {
                AddMessage("====================结束====================");
                // Stop changes controls, so it is marshalled to the UI thread.
                this.Invoke(new Action(() =>
                {
                    Stop();
                }));
            }
        }

        /// <summary>
        /// 握手
        /// </summary>
        private bool Handshake()
        {
            AddMessage("正在握手");
            // Each loop tick is 10 ms: a handshake request goes out on every fifth tick, every 50
            // ms, and after 200 ticks the 2000 ms limit ends the wait, so at most 40 requests are
            // sent. Any reply at all counts as success.
            int time = 0;
            while (true)
            {
                if (client.ResponseList.Count > 0)
                {
                    client.ResponseList.Clear();
                    AddMessage("握手成功");
                    // Replies to the repeated handshake frames can still arrive; waiting 500 ms
                    // and clearing again drops them so Execute does not match them.
                    Thread.Sleep(500);//确保下一条命令是2000的指令
                    client.ResponseList.Clear();
                    return true;
                }

                if (time * 10 >= _Timeout)
                {
                    AddMessage("握手超时（2s）");
                    return false;
                }
                if (time % 5 == 0)
                {
                    var shakehandCMD = new SELVENOLoaderV2Request(SourceAddress, DestinationAddress, 0x00);
                    client.Write(shakehandCMD.ToBytes());
                }

                time++;
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// 执行命令
        /// </summary>
        /// <param name="timeoutMilliseconds">超时时间</param>
        public bool Execute(SELVENOLoaderV2Request cmd, int timeoutMilliseconds, out SELVENOLoaderV2Response response)
        {
            // Sends the request up to five times; after each send it polls the response list every
            // 10 ms until the wait exceeds timeoutMilliseconds. Example: 2000 ms ends an attempt
            // after 201 ticks, so five failed attempts take over ten seconds.
            response = null;

            //执行5次
            for (int i = 0; i < 5; i++)
            {
                // The same bytes are sent on each attempt; the list is not cleared between
                // attempts, so a late reply to an earlier attempt can satisfy a later one.
                client.Write(cmd.ToBytes());
                //等待响应
                int time = 0;
                while (true)
                {
                    if (client.ResponseList.Count > 0)
                    {
                        lock (client.locker)
                        {
                            //从响应集合中查看功能码是否相同
                            response = client.ResponseList.FirstOrDefault(t => t.GetFunctionCode() == cmd.GetFunctionCode());
                            if (response != null)
                            {
                                //判断是否有转发
                                if (response.GetFunctionCode() == 0xF0)//有转发
                                {
                                    //检查从设备功能码是否相同
                                    byte[] tmpData = response.GetData();
                                    if (tmpData != null && tmpData.Length > 1
                                        && tmpData[1] == cmd.SlaveDeviceFunctionCode)
                                    {
                                        //移除转发ID
                                        response.RemoveData();
                                        //清空集合
                                        client.ResponseList.Clear();
                                        // On a match the whole list is cleared, dropping other
                                        // replies too; a 0xF0 reply for another slave code stays
                                        // in the list and the wait goes on.
                                        return true;
                                    }
                                }
                                else//无转发
                                {
                                    //清空集合
                                    client.ResponseList.Clear();
                                    return true;
                                }
                            }
                        }
                    }

                    if (time * 10 > timeoutMilliseconds)
                    {
                        // A timed-out attempt is logged with its number before the request is sent
                        // again.
                        AddMessage(string.Format("超时-第{0}次", i + 1));
                        break;
                    }
                    time++;
                    Thread.Sleep(10);
                }
            }

            return false;
        }

        /// <summary>
        /// 从设备控制命令
        /// </summary>
        private bool SlaveDeviceStartUpdate()
        {
            AddMessage("正在开始二级从设备升级");

            //生成指令
            byte[] data = new byte[2];
            // Always goes to the host unwrapped under function 0xF3; for forward ID 3 the data is
            // {0x01, 0x03}.
            data[0] = 0x01;//开始二级从设备升级
            data[1] = (byte)_SelectedSlaveDeviceID;
            var cmd = new SELVENOLoaderV2Request(SourceAddress, DestinationAddress, 0xF3, data);
            SELVENOLoaderV2Response outResponse;
            if (!Execute(cmd, _Timeout, out outResponse))//P2000
            {
                AddMessage("开始二级从设备升级失败");
                return false;
            }
            AddMessage("开始二级从设备升级成功");
            return true;
        }

        /// <summary>
        /// 创建请求报文
        /// </summary>
        private SELVENOLoaderV2Request CreateRequestTelegram(byte functionCode, byte[] data = null)
        {
            SELVENOLoaderV2Request cmd;
            if (_IsRetransmission)
            {
                //生成转发数据
                int dataLength = data == null ? 0 : data.Length;
                byte[] buffer = new byte[2 + dataLength];
                buffer[0] = 0x01;//需要被转发
                buffer[1] = functionCode;//从设备功能码
                if (dataLength > 0)
                {
                    Array.Copy(data, 0, buffer, 2, data.Length);
                }
                //生成请求
                cmd = new SELVENOLoaderV2Request(SourceAddress, DestinationAddress, 0xF0, buffer);
                // Execute compares this with the second data byte of 0xF0 replies.
                cmd.SlaveDeviceFunctionCode = functionCode;
            }
            else
            {
                //生成请求
                cmd = new SELVENOLoaderV2Request(SourceAddress, DestinationAddress, functionCode, data);
            }
            return cmd;
        }

        /// <summary>
        /// 获取Loader版本
        /// </summary>
        private bool GetLoaderVersion(bool isSlaveDevice)
        {
            string msg = string.Empty;
            SELVENOLoaderV2Request cmd = null;
            // The slave request goes through CreateRequestTelegram and is wrapped, while the host
            // request is built directly so it reaches the host even in forwarding mode.
            if (isSlaveDevice)
            {
                msg = "从机";
                cmd = CreateRequestTelegram(0x02);
            }
            else
            {
                msg = "主机";
                cmd = new SELVENOLoaderV2Request(SourceAddress, DestinationAddress, 0x02);
            }

            AddMessage("正在读" + msg + "Loader版本");

            //生成指令
            SELVENOLoaderV2Response outResponse;
            if (!Execute(cmd, _Timeout, out outResponse))
            {
                AddMessage("读" + msg + "Loader版本失败");
                return false;
            }
            // Any non-empty reply is accepted and shown as ASCII text.
            var tmp = outResponse.GetData();
            if (tmp.Length < 1)
            {
                AddMessage("读" + msg + "Loader版本失败");
                return false;
            }
            else
            {
                AddMessage(msg + "Loader版本 " + Encoding.ASCII.GetString(tmp));
                AddMessage("读" + msg + "Loader版本成功");
            }

            return true;
        }

        /// <summary>
        /// 获取下载参数
        /// </summary>
        private bool GetDownloadParameters()
        {
            AddMessage("正在初始化升级信息");
            if (chboxInnerFile.Checked)//内部
            {
                //生成指令
                SELVENOLoaderV2Request cmd = CreateRequestTelegram(0x01, new byte[1]);
                SELVENOLoaderV2Response outResponse;
                if (!Execute(cmd, _Timeout, out outResponse))
                {
                    AddMessage("初始化升级信息失败");
                    return false;
                }
                var tmp = outResponse.GetData();
                // Internal reply layout, read with IBitConverter and the flag false: three 16-bit
                // values at offsets 0, 2 and 4, then six 32-bit values at 6, 10, 14, 18, 22 and
                // 26, 30 bytes in all; extra bytes are ignored.
                if (tmp.Length < 30)
                {
                    AddMessage("初始化升级信息失败");
                    return false;
                }
                else
                {
                    _PackageMaxLength_InternalFlash = IBitConverter.ToInt16(tmp, 0, false);
                    _PackageMaxTimeout_InternalFlash = IBitConverter.ToInt16(tmp, 2, false);
                    _ErasureFlashTimeout_InternalFlash = IBitConverter.ToInt16(tmp, 4, false);
                    _VectorTableAddress = IBitConverter.ToInt32(tmp, 6, false);
                    _VectorTableUsableLength = IBitConverter.ToInt32(tmp, 10, false);
                    _VectorTableOffset = IBitConverter.ToInt32(tmp, 14, false);
                    _CodeAddress = IBitConverter.ToInt32(tmp, 18, false);
                    _CodeUsableLength = IBitConverter.ToInt32(tmp, 22, false);
                    _CodeOffset = IBitConverter.ToInt32(tmp, 26, false);

                    AddMessage("最大包长度 " + _PackageMaxLength_InternalFlash.ToString());
                    AddMessage("最大包长度超时时间 " + _PackageMaxTimeout_InternalFlash.ToString());
                    AddMessage("擦除Flash超时时间 " + _ErasureFlashTimeout_InternalFlash.ToString());
                }
            }
            if (chboxExternalFile.Checked)//外部
            {
                //生成指令
                SELVENOLoaderV2Request cmd = CreateRequestTelegram(0x01, new byte[1] { 0x01 });
                SELVENOLoaderV2Response outResponse;
                if (!Execute(cmd, _Timeout, out outResponse))
                {
                    AddMessage("初始化升级信息失败");
                    return false;
                }
                var tmp = outResponse.GetData();
                // External reply: three 16-bit values, then three 32-bit values at 6, 10 and 14,
                // 18 bytes in all.
                if (tmp.Length < 18)
                {
                    AddMessage("初始化升级信息失败");
                    return false;
                }
                else
                {
                    _PackageMaxLength_ExternalFlash = IBitConverter.ToInt16(tmp, 0, false);
                    _PackageMaxTimeout_ExternalFlash = IBitConverter.ToInt16(tmp, 2, false);
                    _ErasureFlashTimeoutFor1M_ExternalFlash = IBitConverter.ToInt16(tmp, 4, false);
                    _ExternalFlashAddress = IBitConverter.ToInt32(tmp, 6, false);
                    _ExternalFlashUsableLength = IBitConverter.ToInt32(tmp, 10, false);
                    _ExternalFlashOffset = IBitConverter.ToInt32(tmp, 14, false);

                    AddMessage("最大包长度_外部Flash " + _PackageMaxLength_ExternalFlash.ToString());
                    AddMessage("最大包长度超时时间_外部Flash " + _PackageMaxTimeout_ExternalFlash.ToString());
                    AddMessage("擦除Flash超时时间_外部Flash " + _ErasureFlashTimeoutFor1M_ExternalFlash.ToString());
                }
            }

            AddMessage("初始化升级信息成功");
            return true;
        }

        /// <summary>
        /// 读文件
        /// </summary>
        private bool ReadFile()
        {
            AddMessage("正在读文件");
            if (chboxInnerFile.Checked)
            {
                byte[] fileData;
                if (!ReadFile(txtInnerFile.Text, out fileData))
                {
                    AddMessage("内部文件打开失败");
                    return false;
                }
                // The file must cover the whole vector table region and reach at least one byte
                // past the code offset. Example: vector offset 0, usable length 512 and code
                // offset 1024 need a file of at least 1025 bytes.
                if (fileData.Length < (_VectorTableOffset + _VectorTableUsableLength)
                    || fileData.Length <= _CodeOffset)
                {
                    AddMessage("内部文件长度不够");
                    return false;
                }

                //获得中断向量
                _VectorTableData = new byte[_VectorTableUsableLength];
                // The vector table is always taken at its full usable length, while the code is
                // everything from the code offset to the end of the file.
                Array.Copy(fileData, _VectorTableOffset, _VectorTableData, 0, _VectorTableUsableLength);
                //计算中断向量CRC
                CRCEntity crc = new CRCEntity(CRCCoding.Reversed);
                // CRCEntity in reversed mode over the whole slice, cast to 16 bits; the same
                // instance is used again for the code.
                _VectorTableCRC = (ushort)crc.Sum(_VectorTableData, 0, _VectorTableData.Length);
                //获得代码段
                int codeLength = fileData.Length - _CodeOffset;
                // Example: a 40000-byte file with code offset 1024 gives 38976 code bytes,
                // accepted only if the usable code length is at least that.
                if (codeLength > _CodeUsableLength)
                {
                    AddMessage("代码段超长");
                    return false;
                }
                _CodeData = new byte[codeLength];
                Array.Copy(fileData, _CodeOffset, _CodeData, 0, codeLength);
                //计算代码段CRC
                _CodeCRC = (ushort)crc.Sum(_CodeData, 0, _CodeData.Length);
            }
            if (chboxExternalFile.Checked)
            {
                byte[] fileData;
                if (!ReadFile(txtExternalFile.Text, out fileData))
                {
                    AddMessage("外部文件打开失败");
                    return false;
                }
                // External data runs from the offset to the end of the file; it needs at least one
                // byte and must fit the usable length.
                if (!(fileData.Length > _ExternalFlashOffset))
                {
                    AddMessage("外部文件长度不够");
                    return false;
                }

                //获得外部Flash内容
                int length = fileData.Length - _ExternalFlashOffset;
                if (length > _ExternalFlashUsableLength)
                {
                    AddMessage("外部Flash超长");
                    return false;
                }
                _ExternalFlashData = new byte[length];
                Array.Copy(fileData, _ExternalFlashOffset, _ExternalFlashData, 0, length);
                //计算外部Flash内容CRC
                CRCEntity crc = new CRCEntity(CRCCoding.Reversed);
                _ExternalFlashCRC = (ushort)crc.Sum(_ExternalFlashData, 0, _ExternalFlashData.Length);
            }

            AddMessage("读文件成功");
            return true;
        }

        /// <summary>
        /// 读文件
        /// </summary>
        private bool ReadFile(string filePath, out byte[] data)
        {
            // Reads the whole file into one array sized by the stream length; any exception, such
            // as a missing file, gives false with data left null.
            data = null;

            FileStream fs = null;
            try
            {
                fs = File.Open(filePath, FileMode.Open, FileAccess.Read);
                data = new byte[fs.Length];
                fs.Read(data, 0, data.Length);

                return true;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                    fs.Dispose();
                }
            }
        }

        /// <summary>
        /// 擦除Flash
        /// </summary>
        private bool ErasureFlash()
        {
            AddMessage("正在擦除Flash");

            //内部Flash
            if (chboxInnerFile.Checked)
            {
                AddMessage(string.Format("擦除内部Flash开始时间：{0}", DateTime.Now.ToString()));
                //拼装数据
                byte[] data = new byte[8];
                // Erase data: a 4-byte start address and a 4-byte length. The internal erase
                // starts at the vector table address and spans vector table plus code, e.g. 512 +
                // 38976 = 39488 bytes.
                Array.Copy(IBitConverter.GetBytes(_VectorTableAddress, false), 0, data, 0, 4);
                Array.Copy(IBitConverter.GetBytes(_VectorTableData.Length + _CodeData.Length, false), 0, data, 4, 4);
                //生成指令
                SELVENOLoaderV2Request cmd = CreateRequestTelegram(0x0A, data);
                SELVENOLoaderV2Response outResponse;
                // The erase timeout reported by the device applies to each of the five attempts.
                if (!Execute(cmd, _ErasureFlashTimeout_InternalFlash, out outResponse))
                {
                    AddMessage("擦除内部Flash失败");
                    return false;
                }
                AddMessage(string.Format("擦除内部Flash结束时间：{0}", DateTime.Now.ToString()));
            }

            //外部Flash
            if (chboxExternalFile.Checked)
            {
                AddMessage(string.Format("擦除外部Flash开始时间：{0}", DateTime.Now.ToString()));
                //拼装数据
                byte[] data = new byte[8];
                Array.Copy(IBitConverter.GetBytes(_ExternalFlashAddress, false), 0, data, 0, 4);
                Array.Copy(IBitConverter.GetBytes(_ExternalFlashData.Length, false), 0, data, 4, 4);
                //生成指令
                SELVENOLoaderV2Request cmd = CreateRequestTelegram(0x0A, data);
                // One per-mebibyte timeout for each started mebibyte, by integer division plus
                // one. Example: 2,500,000 bytes gives 2 + 1 = 3 times the device value.
                int timeout = (_ExternalFlashData.Length / (1024 * 1024) + 1) * _ErasureFlashTimeoutFor1M_ExternalFlash;
                SELVENOLoaderV2Response outResponse;
                if (!Execute(cmd, timeout, out outResponse))
                {
                    AddMessage("擦除外部Flash失败");
                    return false;
                }
                AddMessage(string.Format("擦除外部Flash结束时间：{0}", DateTime.Now.ToString()));
            }

            AddMessage("擦除Flash成功");

            return true;
        }

        /// <summary>
        /// 下载
        /// </summary>
        private bool Download()
        {
            // Order: vector table, then code, then external flash, each with its own packet size
            // and timeout.
            if (chboxInnerFile.Checked)
            {
                //-------------------------------第一步：下载中断向量

                if (!Download(_VectorTableData, _VectorTableAddress, _PackageMaxLength_InternalFlash
                    , _PackageMaxTimeout_InternalFlash, "中断向量表"))
                {
                    return false;
                }

                //-------------------------------第二步：下载应用程序
                if (!Download(_CodeData, _CodeAddress, _PackageMaxLength_InternalFlash
                    , _PackageMaxTimeout_InternalFlash, "代码段"))
                {
                    return false;
                }
            }

            if (chboxExternalFile.Checked)
            {
                //-------------------------------第三步：下载外部Flash
                if (!Download(_ExternalFlashData, _ExternalFlashAddress, _PackageMaxLength_ExternalFlash
                    , _PackageMaxTimeout_ExternalFlash, "外部Flash"))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 下载文件
        /// </summary>
        private bool Download(byte[] data, int address, int packageMaxLength, int packageMaxTimeout, string message)
        {
            // i is the offset of the next packet both in data and on the device. Example: 600
            // bytes with a 256-byte limit send 256 bytes at address, 256 at address+256 and 88 at
            // address+512. Empty data sends nothing and reports success.
            int i = 0;
            while (i < data.Length)
            {
                // Progress is logged before each packet, so it never shows 100 %; the success line
                // follows the loop.
                AddMessage(string.Format("正在下载{0}（{1}%） {2}/{3}"
                    , message, ((double)i / data.Length * 100).ToString("0.00"), i, data.Length));
                int length = packageMaxLength;
                if ((data.Length - i) < packageMaxLength)
                {
                    length = data.Length - i;
                }

                //拼装数据
                byte[] tempData = new byte[4 + length];
                // Packet data: the 4-byte device address of the chunk followed by the chunk
                // itself, wrapped by CreateRequestTelegram when forwarding.
                Array.Copy(IBitConverter.GetBytes(address + i, false), 0, tempData, 0, 4);
                Array.Copy(data, i, tempData, 4, length);
                //生成指令
                SELVENOLoaderV2Request cmd = CreateRequestTelegram(0x0B, tempData);
                SELVENOLoaderV2Response outResponse;
                if (!Execute(cmd, packageMaxTimeout, out outResponse))
                {
                    AddMessage("下载" + message + "失败");
                    return false;
                }

                i += length;
            }

            AddMessage("下载" + message + "成功");
            return true;
        }

        /// <summary>
        /// 校验
        /// </summary>
        private bool Verify()
        {
            AddMessage("正在校验");

            if (chboxInnerFile.Checked)
            {
                //-------------------------------第四步：校验中断向量
                int timeout = (_VectorTableData.Length / (1024 * 1024) + 1) * _CalculateCRCTimeoutFor1M;
                if (!Verify(_VectorTableAddress, _VectorTableData.Length, _VectorTableCRC, timeout, "中断向量表"))
                {
                    return false;
                }

                //-------------------------------第五步：校验应用程序
                timeout = (_CodeData.Length / (1024 * 1024) + 1) * _CalculateCRCTimeoutFor1M;
                if (!Verify(_CodeAddress, _CodeData.Length, _CodeCRC, timeout, "代码段"))
                {
                    return false;
                }
            }

            if (chboxExternalFile.Checked)
            {
                //-------------------------------第六步：校验外部Flash
                int timeout = (_ExternalFlashData.Length / (1024 * 1024) + 1) * _CalculateCRCTimeoutFor1M;
                if (!Verify(_ExternalFlashAddress, _ExternalFlashData.Length, _ExternalFlashCRC, timeout, "外部Flash"))
                {
                    return false;
                }
            }

            AddMessage("校验成功");

            return true;
        }

        /// <summary>
        /// 校验
        /// </summary>
        private bool Verify(int address, int length, ushort crc, int timeout, string message)
        {
            //拼装数据
            byte[] verifyData = new byte[8];
            // Asks the device for the CRC of length bytes from address and compares the first two
            // reply bytes, read with IBitConverter, with the locally computed value.
            Array.Copy(IBitConverter.GetBytes(address, false), 0, verifyData, 0, 4);
            Array.Copy(IBitConverter.GetBytes(length, false), 0, verifyData, 4, 4);
            //生成指令
            SELVENOLoaderV2Request cmd = CreateRequestTelegram(0x04, verifyData);
            SELVENOLoaderV2Response outResponse;

            if (!Execute(cmd, timeout, out outResponse))
            {
                AddMessage(message + "校验失败");
                return false;
            }
            var tmp = outResponse.GetData();
            if (tmp.Length < 2)
            {
                AddMessage(message + "校验失败");
                return false;
            }
            else if (IBitConverter.ToUInt16(tmp, 0, false) != crc)
            {
                // A mismatch fails the step like a missing reply but is logged differently.
                AddMessage("CRC错误");
                return false;
            }

            return true;
        }

        /// <summary>
        /// 完成确认
        /// </summary>
        private bool Confirm()
        {
            AddMessage("正在完成确认");

            //生成指令
            var cmd = CreateRequestTelegram(0x0C);
            SELVENOLoaderV2Response outResponse;
            if (!Execute(cmd, _Timeout, out outResponse))//P2000
            {
                AddMessage("完成确认失败");
                return false;
            }

            AddMessage("完成确认成功");
            return true;
        }

        /// <summary>
        /// 运行应用程序
        /// </summary>
        private bool RunApplication()
        {
            // When forwarding, the slave is first told to run its program with a wrapped 0x0F;
            // then the host gets an unwrapped 0x0F in every mode.
            if (_IsRetransmission)
            {
                AddMessage("正在运行模块用户程序");

                //生成指令
                var cmd = CreateRequestTelegram(0x0F);
                SELVENOLoaderV2Response outResponse;
                if (!Execute(cmd, _Timeout, out outResponse))//P2000
                {
                    AddMessage("运行模块用户程序失败");
                    return false;
                }

                AddMessage("运行模块用户程序成功");
            }
            AddMessage("正在运行用户程序");

            var cmd1 = new SELVENOLoaderV2Request(SourceAddress, DestinationAddress, 0x0F);
            SELVENOLoaderV2Response outResponse1;
            if (!Execute(cmd1, _Timeout, out outResponse1))//P2000
            {
                AddMessage("运行用户程序失败");
                return false;
            }

            AddMessage("运行用户程序成功");
            return true;
        }

        /// <summary>
        /// 接收到错误码数据响应报文
        /// </summary>
        private void ErrorResponseCallback(SELVENOLoaderV2Response response)
        {
            AddMessage("收到错误码报文:");
            // Each byte becomes two hex digits and a space, so {0xC0, 0x01} is logged as "C0 01 ".
            var bytes = response.ToBytes();
            string data = string.Empty;
            if (bytes != null)
            {
                for (int i = 0; i < bytes.Count; i++)
                {
                    data += bytes[i].ToString("X2") + " ";
                }
            }
            AddMessage(data);
        }

        /// <summary>
        /// 接收到错误数据
        /// </summary>
        private void ErrorDataCallback(List<byte> errorData)
        {
            // Same formatting for raw bytes the client could not use; null gives an empty line.
            AddMessage("收到错误数据:");
            string data = string.Empty;
            if (errorData != null)
            {
                for (int i = 0; i < errorData.Count; i++)
                {
                    data += errorData[i].ToString("X2") + " ";
                }
            }
            AddMessage(data);
        }
        #endregion
    }
}
