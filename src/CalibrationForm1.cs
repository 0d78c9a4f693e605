/*
 * Edits three radio configuration blocks (BK4819CfgDT, DebugCfgDT and DmrCfgDT) in a form and
 * moves them between the radio, a file and the screen. The properties Data, Data2 and DataDmr are
 * the only route in and out: setting one pushes the block into the controls by reflection, and
 * reading one rebuilds it from the controls, so the controls always hold the current values.
 * readDataFromRadio reads one image over a serial port in chunks through ReadFlashOrEEPROM, or
 * uses the CommPrgForm path through MainForm.CommsBuffer when no port name is obtained.
 * writeDataToRadio sends the image built by blocksToBytes back in chunks, and saveToFile and
 * readFromFile use the same layout on disk. The band strips must exist before any block is set,
 * because ToControls and FromControls find each band's controls by index in the two control
 * managers.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.IO.Ports;
using System.Threading;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;

namespace DMR
{
    public partial class CalibrationForm1 : Form
    {       
        /// <summary>
        /// Offset past CALIBRATION_MEMORY_LOCATION_OFFICIAL_USB_PROTOCOL in MainForm.CommsBuffer
        /// where the standard path takes the bytes for Data.
        /// </summary>
        private const int VHF_OFFSET = 112;
        /// <summary>
        /// The calibration area of the standard transfer path: CALIBRATION_DATA_SIZE bytes at
        /// CALIBRATION_MEMORY_LOCATION_OFFICIAL_USB_PROTOCOL in the radio and in MainForm.CommsBuffer.
        /// It also sizes the serial read's buffer, so it holds DEBUG_DMRSEL_START bytes and the
        /// block copied at VHF_OFFSET.
        /// </summary>
        public const int CALIBRATION_DATA_SIZE = 1024;
        /// <summary>
        /// Serves as the radio address for the first standard read and as an index into the
        /// 1048576-byte CommsBuffer. It must therefore stay low enough that VHF_OFFSET plus the
        /// BK4819CfgDT size still fits in that buffer.
        /// </summary>
        public const int CALIBRATION_MEMORY_LOCATION_OFFICIAL_USB_PROTOCOL = 0xF000;
        /// <summary>
        /// Largest chunk per request in both directions. It has to fit the one-byte length field of
        /// a request, and a full write request is 12 + 144 = 156 bytes long.
        /// </summary>
        private const int MAX_TRANSFER_SIZE = 144;

        /// <summary>
        /// One label per band, 16 in all. The array index is the band index used by both control
        /// managers, and labels.Length sets how many bands ToControls and FromControls walk.
        /// </summary>
        private string[] labels = new string[] {
            "136-146 MHz",
            "146-156 MHz",
            "156-166 MHz",
            "166-176 MHz",
            "400-410 MHz",
            "410-420 MHz",
            "420-430 MHz",
            "430-440 MHz",
            "440-450 MHz",
            "450-460 MHz",
            "460-470 MHz",
            "470-480 MHz",
            "480-490 MHz",
            "490-500 MHz",
            "500-510 MHz",
            "510-520 MHz"
        };
        /// <summary>
        /// Column headings of each band's table. headers.Length (6) is also the stride of a squelch
        /// table array, so band b's values start at index b * 6, and band 3 starts at 18.
        /// </summary>
        private string[] headers = new string[]{
            "数字高",
            "数字低",
            "模拟高宽带",
            "模拟低宽带",
            "模拟高窄带",
            "模拟低窄带"
        };

        /// <summary>
        /// Opened and closed inside each readDataFromRadio and writeDataToRadio call. sendCommand
        /// and ReadFlashOrEEPROM use it only while it is open.
        /// </summary>
        private SerialPort _port = null;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Backing fields of Data, Data2 and DataDmr. Each read of a property overwrites them with
        /// the values the controls show at that moment.
        /// </summary>
        private BK4819CfgDT data;
        private DebugCfgDT data2;
        private DmrCfgDT dataDmr;

        private Button btnWrite;
        private Button btnClose;
        private Button btnReadFile;
        private Button btnReadFromRadio;
        private Label lblMessage;
        private TabPage tabPage1;
        private GroupBox grpIFGain;
        private NumericUpDown gain1Tuning;
        private Label label7;
        private NumericUpDown gain2Tuning;
        private Label lblDigitalGainRx;
        private GroupBox groupBox1;
        private NumericUpDown nudRxHPF300FAna;
        private NumericUpDown nudTxHPF300FAna;
        private Label label2;
        private NumericUpDown nudRxLPFAna;
        private NumericUpDown nudTxLPFAna;
        private NumericUpDown nudRxDeEmpAna;
        private NumericUpDown nudTxPreEmpAna;
        private Label label3;
        private Label label4;
        private Label label5;
        private Label label6;
        private TabControl tabCtlBands;
        private NumericUpDown loutputEn;
        private Label label8;
        private NumericUpDown biasOutPut;
        private Label label9;
        private GroupBox grpAnalogTxDeviation;
        private NumericUpDown nudMICSensitivity;
        private Label lblDTMF;
        private GroupBox grpSMeter;
        private NumericUpDown nudExpanderRatio;
        private Label label24;
        private NumericUpDown nudExpanderdBPoint;
        private NumericUpDown nudExpanderNoisePoint;
        private Label lblSMeterLowEnd;
        private Label lblSMeterHighEnd;
        private GroupBox groupBox4;
        private NumericUpDown nudDCSGainN;
        private NumericUpDown nudDCSGainW;
        private Label label25;
        private NumericUpDown nudCTCGainN;
        private NumericUpDown nudCTCGainW;
        private NumericUpDown nudTxDevTunN;
        private NumericUpDown nudTxDevTunW;
        private Label label26;
        private Label label27;
        private Label label39;
        private Label label40;
        private Label label38;
        private NumericUpDown nudCompressRatio;
        private NumericUpDown nudCompressdBPoint;
        private Label label1;
        private GroupBox groupBox6;
        private NumericUpDown nudFoundDetThr;
        private Label label48;
        private NumericUpDown nudLostDetThr;
        private Label label47;
        private GroupBox groupBox5;
        private NumericUpDown nudRxGain1V;
        private NumericUpDown nudRxGain2V;
        private NumericUpDown nudDACGainV;
        private Label label46;
        private NumericUpDown nudRxGain1N;
        private NumericUpDown nudRxGain1W;
        private Label label41;
        private NumericUpDown nudRxGain2N;
        private NumericUpDown nudRxGain2W;
        private NumericUpDown nudDACGainN;
        private NumericUpDown nudDACGainW;
        private Label label42;
        private Label label43;
        private Label label44;
        private Label label45;
        private TabPage tabPage2;
        private GroupBox groupBox9;
        private NumericUpDown nudV_LEndPowerL;
        private NumericUpDown nudV_MEndPowerL;
        private NumericUpDown nudV_HEndPowerL;
        private NumericUpDown nudV_LEndPowerM;
        private NumericUpDown nudV_LEndPowerH;
        private Label label66;
        private NumericUpDown nudV_MEndPowerM;
        private NumericUpDown nudV_MEndPowerH;
        private NumericUpDown nudV_HEndPowerM;
        private NumericUpDown nudV_HEndPowerH;
        private Label label67;
        private Label label68;
        private NumericUpDown nudU_LEndPowerL;
        private NumericUpDown nudU_MEndPowerL;
        private NumericUpDown nudU_HEndPowerL;
        private Label label60;
        private NumericUpDown nudU_LEndPowerM;
        private NumericUpDown nudU_LEndPowerH;
        private Label label61;
        private NumericUpDown nudU_MEndPowerM;
        private NumericUpDown nudU_MEndPowerH;
        private NumericUpDown nudU_HEndPowerM;
        private NumericUpDown nudU_HEndPowerH;
        private Label label62;
        private Label label63;
        private Label label64;
        private Label label65;
        private GroupBox groupBox8;
        private NumericUpDown nudVoxLevel4;
        private Label label59;
        private NumericUpDown nudVoxLevel3;
        private Label label58;
        private NumericUpDown nudVoxLevel2;
        private Label label54;
        private NumericUpDown nudVoxLevel1;
        private Label label55;
        private NumericUpDown nudV_Freq_Adjust;
        private Label label56;
        private NumericUpDown nudU_Freq_Adjust;
        private Label label57;
        private GroupBox groupBox10;
        private NumericUpDown nudSaveCloseTime;
        private NumericUpDown nudSaveOpenTime;
        private Label label69;
        private Label label75;
        private NumericUpDown nudBat_Level3;
        private NumericUpDown nudBat_Level2;
        private NumericUpDown nudBat_Level1;
        private NumericUpDown nudBat_Charge;
        private NumericUpDown nudBat_PowerOff;
        private Label label70;
        private Label label71;
        private Label label72;
        private Label label73;
        private Label label74;
        private GroupBox groupBox7;
        private NumericUpDown nudRxHPF300FDig;
        private NumericUpDown nudTxHPF300FDig;
        private Label label49;
        private NumericUpDown nudRxLPFDig;
        private NumericUpDown nudTxLPFDig;
        private NumericUpDown nudRxDeEmpDig;
        private NumericUpDown nudTxPreEmpDig;
        private Label label50;
        private Label label51;
        private Label label52;
        private Label label53;
        private NumericUpDown nudCompressNoisePoint;
        private TabPage tabPage3;
        private GroupBox groupBox12;
        private NumericUpDown nudV_RfTime_Length_L;
        private NumericUpDown nudV_RfTime_Length_H;
        private NumericUpDown nudV_RfTime_Length_M;
        private NumericUpDown nudV_RfTime_Offset_L;
        private NumericUpDown nudV_RfTime_Offset_H;
        private NumericUpDown nudV_RfTime_Offset_M;
        private NumericUpDown nudU_RfTime_Length_L;
        private NumericUpDown nudU_RfTime_Length_H;
        private NumericUpDown nudU_RfTime_Length_M;
        private NumericUpDown nudU_RfTime_Offset_L;
        private NumericUpDown nudU_RfTime_Offset_H;
        private NumericUpDown nudU_RfTime_Offset_M;
        private Label label104;
        private Label label105;
        private Label label106;
        private Label label107;
        private TabPage tabPage4;
        private Label label94;
        private Label label93;
        private Label label92;
        private GroupBox groupBox13;
        private NumericUpDown nudV_DemodGain;
        private Label label95;
        private NumericUpDown nudU_DemodGain;
        private Label label99;
        private GroupBox groupBox14;
        private Label label102;
        private NumericUpDown nudU_Rx_Volume;
        private NumericUpDown nudV_Rx_Volume;
        private Label label96;
        private Label label97;
        private NumericUpDown nudU_MicGain;
        private NumericUpDown nudV_MicGain;
        private NumericUpDown nudU_SpeakGain;
        private NumericUpDown nudV_SpeakGain;
        private NumericUpDown nudU_Mod_Gain;
        private NumericUpDown nudV_Mod_Gain;
        private Label label98;
        private Label label100;
        private Label label101;
        private GroupBox groupBox15;
        private NumericUpDown nudbAlt_LPF_W;
        private Label label110;
        private NumericUpDown nudbDCS_HPF_W;
        private Label label111;
        private NumericUpDown nudbAnaToneCfg_W;
        private Label label112;
        private NumericUpDown nudbPreDe_Emp_W;
        private Label label109;
        private NumericUpDown nudbBB_CH_Sel_W;
        private Label label103;
        private NumericUpDown nudbFilter_Bypass_W;
        private Label label108;
        private GroupBox groupBox16;
        private Label label121;
        private Label label122;
        private Label label113;
        private Label label114;
        private NumericUpDown nudbAlt_LPF_N;
        private NumericUpDown nudbDCS_HPF_N;
        private NumericUpDown nudbAnaToneCfg_N;
        private NumericUpDown nudbPreDe_Emp_N;
        private NumericUpDown nudbBB_CH_Sel_N;
        private NumericUpDown nudbFilter_Bypass_N;
        private GroupBox groupBox18;
        private NumericUpDown nudV_RxVolume_Wide;
        private NumericUpDown nudV_RxVolume_Nar;
        private NumericUpDown nudV_DCSGain_Wide;
        private NumericUpDown nudV_DCSGain_Nar;
        private NumericUpDown nudV_CTCSSGain_Wide;
        private NumericUpDown nudV_CTCSSGain_Nar;
        private NumericUpDown nudV_TxGainAfter_Wide;
        private NumericUpDown nudV_TxGainAfter_Nar;
        private NumericUpDown nudV_TxGainBefore_Wide;
        private NumericUpDown nudV_TxGainBefore_Nar;
        private Label label115;
        private Label label116;
        private Label label117;
        private Label label118;
        private Label label119;
        private GroupBox groupBox17;
        private NumericUpDown nudU_RxVolume_Wide;
        private NumericUpDown nudU_RxVolume_Nar;
        private NumericUpDown nudU_DCSGain_Wide;
        private NumericUpDown nudU_DCSGain_Nar;
        private NumericUpDown nudU_CTCSSGain_Wide;
        private NumericUpDown nudU_CTCSSGain_Nar;
        private NumericUpDown nudU_TxGainAfter_Wide;
        private NumericUpDown nudU_TxGainAfter_Nar;
        private NumericUpDown nudU_TxGainBefore_Wide;
        private NumericUpDown nudU_TxGainBefore_Nar;
        private Label label126;
        private Label label127;
        private Label label128;
        private Label label129;
        private Label label130;
        /// <summary>
        /// Set only through updateProgress, which may be called from a thread other than the UI
        /// thread.
        /// </summary>
        private ProgressBar progressBar1;
        private Button btnSaveFile;
        private SaveFileDialog sfdMain;
        private OpenFileDialog ofdMain;
        private NumericUpDown nudVoxLevel5;
        private Label label120;
        private TabPage tabPage5;
        /// <summary>
        /// Receives the SqControl strip built by LoadControls; panel2 receives the Sq3288Control
        /// strip.
        /// </summary>
        private Panel panel1;
        private TabPage tabPage6;
        private Panel panel2;

        /// <summary>
        /// Builds a single-row strip in panel1 that scrolls and does not wrap. For each band it
        /// reuses the control the manager already holds, or creates one labelled from labels, and
        /// then registers it so BandControl can find it by index. It must run before any block is
        /// set, because the property setters look up these controls.
        /// </summary>
        private void LoadControls()
        {
            FlowLayoutPanel flowPanel = new FlowLayoutPanel
            {
                Dock = DockStyle.Fill,
                AutoScroll = true, // Automatically add scrollbars if content exceeds the visible area
                FlowDirection = FlowDirection.LeftToRight, // Arrange controls from left to right
                WrapContents = false // Prevent wrapping to the next line
            };
            // The count of 16 matches labels.Length; a larger count would index past the end of
            // labels.
            for (int x = 0; x < 16; x++)
            {
                SqControl bandControl = SqControlManager.GetControlByIndex(x);
                if (bandControl == null)
                    bandControl = new SqControl(x, labels[x]);

                flowPanel.Controls.Add(bandControl);
                SqControlManager.AddControl(bandControl);
                // Pauses 2 ms per band, which adds at least 32 ms to building the form.
                Thread.Sleep(2);
            }
            // Add the FlowLayoutPanel to the target panel
            panel1.Controls.Add(flowPanel);
        }

        /// <summary>
        /// Does for Sq3288Control and panel2 what LoadControls does for SqControl. BandControl
        /// later treats these controls as SqControl instances.
        /// </summary>
        private void LoadControlsSq3288()
        {
            FlowLayoutPanel flowPanel = new FlowLayoutPanel
            {
                Dock = DockStyle.Fill,
                AutoScroll = true, // Automatically add scrollbars if content exceeds the visible area
                FlowDirection = FlowDirection.LeftToRight, // Arrange controls from left to right
                WrapContents = false // Prevent wrapping to the next line
            };
            for (int x = 0; x < 16; x++)
            {
                Sq3288Control bandControl = Sq3288ControlManager.GetControlByIndex(x);
                if (bandControl == null)
                    bandControl = new Sq3288Control(x, labels[x]);

                flowPanel.Controls.Add(bandControl);
                Sq3288ControlManager.AddControl(bandControl);
                Thread.Sleep(2);
            }
            // Add the FlowLayoutPanel to the target panel
            panel2.Controls.Add(flowPanel);
        }

        /// <summary>
        /// Builds each block from a zero-filled array of its *_LEN. Setting each property runs
        /// ToControls, so the form opens showing the zero-filled blocks.
        /// </summary>
        void LoadInitData()
        {
            byte[] bBuffer = new byte[CpsAddrCfg.DEBUG_BK4819_LEN];
            Data = Settings.ByteToStructure<BK4819CfgDT>(bBuffer);

            bBuffer = new byte[CpsAddrCfg.DEBUG_CONFIG_LEN];
            Data2 = Settings.ByteToStructure<DebugCfgDT>(bBuffer);

            bBuffer = new byte[CpsAddrCfg.DEBUG_DMRCFG_LEN];
            DataDmr = Settings.ByteToStructure<DmrCfgDT>(bBuffer);
        }

        public CalibrationForm1()
        {
            // The order matters: the designer controls must exist before the band strips are added
            // to panel1 and panel2, and both strips must exist before LoadInitData's setters
            // search them.
            InitializeComponent();
            Icon = Icon.ExtractAssociatedIcon(Application.ExecutablePath);
            LoadControls();
            LoadControlsSq3288();
            LoadInitData();
            AutoScaleMode = AutoScaleMode.Dpi;
        }

        /// <summary>
        /// Sends a frame that starts with 'C' and the command number, then waits for a reply. It
        /// returns whether byte 1 of the reply echoes the command. Only commands 2 and 6 fill extra
        /// bytes; any other command sends just the two header bytes and zeros.
        /// </summary>
        private bool sendCommand(int commandNumber, int x_or_command_option_number = 0, int y = 0, int iSize = 0, int alignment = 0, int isInverted = 0, string message = "")
        {
            byte[] command = new byte[64];
            command[0] = (byte)'C'; // prefix/Signature byte
            command[1] = (byte)commandNumber; // command or request

            // perform any manipulation depending on command/request
            switch (commandNumber)
            {
                case 2: // set output
                    command[3] = (byte)y; // row/line
                    command[4] = (byte)iSize; // size (2 = double-size, 3=can be inverted by the 'isInverted byte
                    command[5] = (byte)alignment; // alignment 1 = left aligned, 2 = centred
                    command[6] = (byte)isInverted; // inverse output
                    // The text starts at byte 7 and is cut to 16 characters, so it ends by byte
                    // 22, inside the 32 bytes that are sent. The ASCII encoding gives one byte per
                    // character.
                    System.Buffer.BlockCopy(System.Text.Encoding.ASCII.GetBytes(message), 0, command, 7, Math.Min(message.Length, 16));
                    break;
                case 6: // play FC-1002 tone
                    command[2] = (byte)x_or_command_option_number;
                    break;
            }

            // Sends only the first 32 of the 64 bytes. The reply is then read into the same array,
            // which overwrites the request.
            _port.Write(command, 0, 32);

            // Yields the thread repeatedly until at least one reply byte is waiting.
            while (!(_port.BytesToRead > 0))
                Thread.Sleep(0);

            // Read returns whatever has arrived, up to 64 bytes, and only byte 1 of it is checked.
            _port.Read(command, 0, 64);

            return (command[1] == commandNumber);
        }

        /// <summary>
        /// Marshals the update to the UI thread when needed. Setting Value outside the bar's
        /// Minimum to Maximum range throws ArgumentOutOfRangeException; the callers here pass
        /// values from 0 to 100.
        /// </summary>
        private void updateProgress(int progressPercentage)
        {
            if (progressBar1.InvokeRequired)
            {
                progressBar1.Invoke(new MethodInvoker(delegate { progressBar1.Value = progressPercentage; }));
            }
            else
            {
                progressBar1.Value = progressPercentage;
            }
        }

        /// <summary>
        /// Reads transferLength bytes starting at startDataAddressInTheRadio into dataBuff, from
        /// localDataBufferStartPosition on, one request per chunk. start and local both advance by
        /// the payload bytes actually received, so the size of the next chunk is worked out from
        /// what remains. Each chunk gets up to 5 tries, counting timeouts, bad replies and
        /// exceptions alike. On the fifth failure it resets the progress bar, shows the reason in
        /// lblMessage and returns false.
        /// </summary>
        bool ReadFlashOrEEPROM(OpenGD77CommsTransferData dataObj)
        {
            int oldProgress = 0;
            byte[] txBuffer = new byte[512];
            byte[] rxBuffer = new byte[512];

            int start = dataObj.startDataAddressInTheRadio;
            int local = dataObj.localDataBufferStartPosition;
            // At first this equals transferLength. For a transfer of 300 bytes with full replies,
            // the chunks are 144, 144 and 12.
            int length = dataObj.startDataAddressInTheRadio + dataObj.transferLength - start;

            while (length > 0)
            {
                const int maxRetries = 5;
                int retryCount = 0;
                bool success = false;

                // Caps the chunk so its length fits the single length byte of the request.
                if (length > MAX_TRANSFER_SIZE)
                {
                    length = MAX_TRANSFER_SIZE;
                }

                // Prepare txBuffer
                txBuffer[0] = (byte)'T';
                txBuffer[1] = (byte)'I';
                txBuffer[2] = (byte)'D';
                txBuffer[3] = 0;
                txBuffer[4] = 6;
                txBuffer[5] = 1;
                txBuffer[6] = (byte)(local >> 24);
                txBuffer[7] = (byte)(local >> 16);
                txBuffer[8] = (byte)(local >> 8);
                txBuffer[9] = (byte)(local & 0xFF);
                txBuffer[10] = (byte)length;

                if (txBuffer[10] == 0)
                {
                    return true;
                }

                // The checksum goes in byte 11, after the 11 header bytes that precede it.
                txBuffer[11] = tid.Common.CalculateChecksum(txBuffer, 3, 10);

                // Retry loop
                while (!success && retryCount < maxRetries)
                {
                    try
                    {
                        if (retryCount > 0)
                        {
                            if (lblMessage.InvokeRequired)
                                lblMessage.Invoke(new MethodInvoker(() => lblMessage.Text = string.Format("通信失败，正在重试 ({0}/{1})...", retryCount, maxRetries)));
                            else
                                lblMessage.Text = string.Format("通信失败，正在重试 ({0}/{1})...", retryCount, maxRetries);
                        }

                        _port.Write(txBuffer, 0, 12);

                        int timeout = 0;
                        // Each poll sleeps 30 ms but adds 10 to the counter, so a try gives up
                        // after 100 polls, about 3 seconds.
                        while (_port.BytesToRead == 0 && timeout < 1000)
                        {
                            Thread.Sleep(30);
                            timeout += 10;
                        }

                        if (timeout >= 1000)
                        {
                            retryCount++;
                            if (retryCount < maxRetries)
                            {
                                Thread.Sleep(10);
                                continue;
                            }
                            else
                            {
                                updateProgress(0);
                                if (lblMessage.InvokeRequired)
                                    lblMessage.Invoke(new MethodInvoker(() => lblMessage.Text = "读取失败：超时重试次数已达上限"));
                                else
                                    lblMessage.Text = "读取失败：超时重试次数已达上限";

                                close_data_mode();
                                return false;
                            }
                        }

                        // Waits 100 ms so the rest of the reply can arrive, then reads up to 256
                        // bytes in one call.
                        Thread.Sleep(100);
                        _port.Read(rxBuffer, 0, 256);

                        // Reply bytes 3 and 4 hold a big-endian length; subtracting 5 gives the
                        // payload size. A length field of 149 gives 144 bytes, copied from
                        // rxBuffer[10] onward.
                        int packetSize = (rxBuffer[3] << 8) + rxBuffer[4] - 5;
                        // Besides the 'T' acknowledgement, the checks keep the copy inside
                        // rxBuffer past its 10-byte header and inside dataBuff from local onward.
                        // If DEBUG_DMRSEL_START exceeds the 1024-byte buffer, the last chunk fails
                        // here on every try.
                        if (rxBuffer[0] == (byte)'T' // T=ACK
                            && packetSize >= 0
                            && packetSize <= rxBuffer.Length - 10
                            && local >= 0
                            && packetSize <= dataObj.dataBuff.Length - local)
                        {
                            for (var i = 0; i < packetSize; i++)
                            {
                                dataObj.dataBuff[local++] = rxBuffer[i + 10];
                            }

                            // The percentage is taken before start advances, so it reflects only
                            // the chunks completed before this one. After 288 of 1000 bytes, the
                            // next chunk reports 28. The caller sets 100 once the read succeeds.
                            int percent = (start - dataObj.startDataAddressInTheRadio) * 100 / dataObj.transferLength;
                            if (oldProgress != percent)
                            {
                                updateProgress(percent);
                                oldProgress = percent;
                            }

                            success = true;
                            start += packetSize;
                            if (retryCount > 0)
                            {
                                if (lblMessage.InvokeRequired)
                                    lblMessage.Invoke(new MethodInvoker(() => lblMessage.Text = "通信已恢复，继续读取..."));
                                else
                                    lblMessage.Text = "通信已恢复，继续读取...";
                            }
                        }
                        else
                        {
                            // A reply that does not start with 'T', or whose length fails the
                            // bounds checks, counts as a failed try.
                            retryCount++;
                            if (retryCount < maxRetries)
                            {
                                Thread.Sleep(10);
                                continue;
                            }
                            else
                            {
                                updateProgress(0);
                                if (lblMessage.InvokeRequired)
                                    lblMessage.Invoke(new MethodInvoker(() => lblMessage.Text = "读取失败：响应错误重试次数已达上限"));
                                else
                                    lblMessage.Text = "读取失败：响应错误重试次数已达上限";

                                close_data_mode();
                                return false;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Exceptions from Write or Read, including a TimeoutException after
                        // ReadTimeout, also count as failed tries. The last exception's message is
                        // shown.
                        retryCount++;
                        if (retryCount < maxRetries)
                        {
                            Thread.Sleep(10);
                            continue;
                        }
                        else
                        {
                            updateProgress(0);
                            if (lblMessage.InvokeRequired)
                                lblMessage.Invoke(new MethodInvoker(() => lblMessage.Text = "读取失败：异常重试次数已达上限 (" + ex.Message + ")"));
                            else
                                lblMessage.Text = "读取失败：异常重试次数已达上限 (" + ex.Message + ")";

                            close_data_mode();
                            return false;
                        }
                    }
                }

                if (!success)
                {
                    updateProgress(0);
                    if (lblMessage.InvokeRequired)
                        lblMessage.Invoke(new MethodInvoker(() => lblMessage.Text = "读取失败：未知错误"));
                    else
                        lblMessage.Text = "读取失败：未知错误";

                    close_data_mode();
                    return false;
                }

                // Works out what remains from start, which has advanced by the bytes actually
                // received.
                length = dataObj.startDataAddressInTheRadio + dataObj.transferLength - start;
            }

            close_data_mode();
            return true;
        }
        void close_data_mode()
        {
        }

        /// <summary>
        /// Direct path: uses the first port whose friendly name starts with "USB". It reads
        /// DEBUG_DMRSEL_START bytes from DEBUG_BK4819_START into a CALIBRATION_DATA_SIZE buffer,
        /// and on success splits that buffer into the three blocks. Standard path: two CommPrgForm
        /// dialogs fill MainForm.CommsBuffer and only Data is rebuilt. Returns false when the read
        /// or the dialog fails.
        /// </summary>
        public bool readDataFromRadio()
        {
            bool ret = true;
            DialogResult result = DialogResult.OK;

            lblMessage.Text = "";

            int size = Marshal.SizeOf(typeof(BK4819CfgDT));
            byte[] buf = new byte[size];

            string portname = SetupDiWrap.ComPortNameFromFriendlyNamePrefix("USB");
            if (portname == null)
            {
                // The selector is shown only when no USB port was found and it has no selection.
                // The port it yields is saved as LastCommPort in the Setup section.
                CommPortSelector commPortSelector = new CommPortSelector();
                if (commPortSelector.SelectedPort == null)
                {
                    if (DialogResult.OK == commPortSelector.ShowDialog())
                    {
                        portname = SetupDiWrap.ComPortNameFromFriendlyNamePrefix(commPortSelector.SelectedPort);
                        IniFileUtils.WriteProfileString("Setup", "LastCommPort", portname);
                    }
                }
            }

            if (portname != null)
            {
                // The port runs at 112500 baud, 8 data bits, no parity, one stop bit. Reads that
                // get no data throw after 1 s.
                _port = new SerialPort(portname, 112500, Parity.None, 8, StopBits.One);
                _port.ReadTimeout = 1000;

                OpenGD77CommsTransferData dataObj = new OpenGD77CommsTransferData(OpenGD77CommsTransferData.CommsAction.NONE);

                // Close does nothing on a port that was never opened, so this only makes sure Open
                // starts from a closed port.
                _port.Close();
                _port.Open();

                dataObj.mode = OpenGD77CommsTransferData.CommsDataMode.DataModeReadFlash;
                // Index 0 of dataBuff corresponds to radio address DEBUG_BK4819_START.
                dataObj.dataBuff = new byte[CALIBRATION_DATA_SIZE];
                dataObj.localDataBufferStartPosition = 0;
                dataObj.startDataAddressInTheRadio = CpsAddrCfg.DEBUG_BK4819_START;
                dataObj.transferLength = CpsAddrCfg.DEBUG_DMRSEL_START;

                if (ReadFlashOrEEPROM(dataObj) == false)
                {
                    result = DialogResult.Abort;
                    ret = false;
                    dataObj.responseCode = 1;
                }
                else
                {
                    updateProgress(100);
                    lblMessage.Text = "读频成功";
                }

                // The port is closed, and all three structures are rebuilt from dataBuff only when
                // the read succeeded; a failed read leaves them as they were.
                _port.Close();

                if (ret)
                {
                    // Copies DEBUG_BK4819_LEN bytes into buf, which is sized by Marshal.SizeOf of
                    // BK4819CfgDT, so that length must not exceed the structure's size. The other
                    // two blocks are taken at their *_START offsets into dataBuff.
                    Array.Copy(dataObj.dataBuff, 0, buf, 0, CpsAddrCfg.DEBUG_BK4819_LEN);
                    Data = Settings.ByteToStructure<BK4819CfgDT>(buf);

                    buf = new byte[CpsAddrCfg.DEBUG_CONFIG_LEN];
                    Array.Copy(dataObj.dataBuff, CpsAddrCfg.DEBUG_CONFIG_START, buf, 0, CpsAddrCfg.DEBUG_CONFIG_LEN);
                    Data2 = Settings.ByteToStructure<DebugCfgDT>(buf);

                    buf = new byte[CpsAddrCfg.DEBUG_DMRCFG_LEN];
                    Array.Copy(dataObj.dataBuff, CpsAddrCfg.DEBUG_DMRCFG_START, buf, 0, CpsAddrCfg.DEBUG_DMRCFG_LEN);
                    DataDmr = Settings.ByteToStructure<DmrCfgDT>(buf);
                }
            }
            else
            {
                // Standard path: a 1 MiB buffer; the first dialog reads 32 bytes at
                // CALIBRATION_MEMORY_LOCATION_OFFICIAL_USB_PROTOCOL in dataRead mode, and the
                // second runs in calibrationRead mode. Only the second dialog's result decides
                // success.
                MainForm.CommsBuffer = new byte[1048576];
                CodeplugComms.CommunicationMode = CodeplugComms.CommunicationType.dataRead;
                CommPrgForm prgFrm = new CommPrgForm(true);
                prgFrm.StartPosition = FormStartPosition.CenterParent;

                // 1st read
                CodeplugComms.startAddress = CalibrationForm1.CALIBRATION_MEMORY_LOCATION_OFFICIAL_USB_PROTOCOL;
                CodeplugComms.transferLength = 32;
                result = prgFrm.ShowDialog();

                // 2nd read
                CodeplugComms.CommunicationMode = CodeplugComms.CommunicationType.calibrationRead;
                prgFrm = new CommPrgForm(true);
                prgFrm.StartPosition = FormStartPosition.CenterParent;

                result = prgFrm.ShowDialog();

                if (result == DialogResult.OK)
                {
                    Array.Copy(MainForm.CommsBuffer, CALIBRATION_MEMORY_LOCATION_OFFICIAL_USB_PROTOCOL, buf, 0, size);
                    buf = new byte[size];
                    // Data is built from the bytes VHF_OFFSET past the calibration address; Data2
                    // and DataDmr keep their values on this path.
                    Array.Copy(MainForm.CommsBuffer, CALIBRATION_MEMORY_LOCATION_OFFICIAL_USB_PROTOCOL + VHF_OFFSET, buf, 0, size);
                    Data = Settings.ByteToStructure<BK4819CfgDT>(buf);
                }
                else
                {
                    lblMessage.Text = "Error";
                    ret = false;
                }
            }
            return ret;
        }

        /// <summary>
        /// The getter reads every field back from the controls and stores the result in data before
        /// returning it. Each read therefore costs a full reflection pass over the block's fields
        /// and band controls.
        /// </summary>
        public BK4819CfgDT Data
        {
            get { return data = (BK4819CfgDT)FromControls(data); }
            set { ToControls(data = value); }
        }

        public DebugCfgDT Data2
        {
            get { return data2 = (DebugCfgDT)FromControls(data2); }
            set { ToControls(data2 = value); }
        }

        public DmrCfgDT DataDmr
        {
            get { return dataDmr = (DmrCfgDT)FromControls(dataDmr); }
            set { ToControls(dataDmr = value); }
        }

        /// <summary>
        /// The value box of a block's byte field: the control named as the field with the nud
        /// prefix, or as the field itself.
        /// </summary>
        private NumericUpDown FieldControl(FieldInfo field)
        {
            // Looks up a private instance field named "nud" plus the block field's name first,
            // then the bare name. A field Bat_Charge maps to nudBat_Charge, while a name such as
            // loutputEn maps to that control directly. With neither name, GetField returns null
            // and GetValue throws NullReferenceException. A match that is not a NumericUpDown
            // throws InvalidCastException.
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
            FieldInfo control = typeof(CalibrationForm1).GetField("nud" + field.Name, flags) ?? typeof(CalibrationForm1).GetField(field.Name, flags);
            return (NumericUpDown)control.GetValue(this);
        }

        /// <summary>
        /// One band's controls of a squelch table field: Sq3288Control is the 3288 table.
        /// </summary>
        private static SqControl BandControl(FieldInfo table, int band)
        {
            // Only a field named exactly Sq3288Control reads the 3288 manager; every other table
            // field uses SqControlManager.
            return table.Name == "Sq3288Control" ? Sq3288ControlManager.GetControlByIndex(band) : SqControlManager.GetControlByIndex(band);
        }

        /// <summary>
        /// Shows each byte of a block in its value box and each squelch table in its band
        /// controls, band by band, headers.Length values each.
        /// </summary>
        private void ToControls(object block)
        {
            // Walks the block's public fields. A byte field goes to its value box, and setting a
            // value outside the box's range throws ArgumentOutOfRangeException. Every other field
            // is treated as a byte[] table. Band b receives the elements from index b * 6 to the
            // end, because Skip is not followed by Take, so the control's Values setter decides
            // how many it uses. Band 2, for example, starts at index 12.
            foreach (FieldInfo field in block.GetType().GetFields())
            {
                if (field.FieldType == typeof(byte))
                    FieldControl(field).Value = (byte)field.GetValue(block);
                else
                    for (int band = 0; band < labels.Length; band++)
                        BandControl(field, band).Values = ((byte[])field.GetValue(block)).Skip(band * headers.Length).ToArray();
            }
        }

        /// <summary>
        /// The boxed block with the values its controls show now.
        /// </summary>
        private object FromControls(object block)
        {
            // Byte fields are read from their value boxes; converting a decimal above 255 to byte
            // throws OverflowException. Each table field is rebuilt by joining the Values of bands
            // 0 to 15 in order, so its length is the sum of those arrays, 16 × 6 = 96 when each
            // band returns 6.
            foreach (FieldInfo field in block.GetType().GetFields())
            {
                if (field.FieldType == typeof(byte))
                    field.SetValue(block, (byte)FieldControl(field).Value);
                else
                    field.SetValue(block, Enumerable.Range(0, labels.Length).SelectMany(band => BandControl(field, band).Values).ToArray());
            }
            // SetValue has written into the object that was passed in, and that same object is
            // returned for the caller to cast back.
            return block;
        }

        /// <summary>
        /// The three blocks as the radio holds them: DEBUG_DMRSEL_START bytes, each block at its
        /// *_START.
        /// </summary>
        private byte[] blocksToBytes()
        {
            // Reading Data, Data2 and DataDmr pulls the current control values. Bytes not covered
            // by any block stay zero. A block that runs past DEBUG_DMRSEL_START makes CopyTo throw
            // ArgumentException.
            byte[] bytes = new byte[CpsAddrCfg.DEBUG_DMRSEL_START];
            Settings.StructureToByte(Data).CopyTo(bytes, CpsAddrCfg.DEBUG_BK4819_START);
            Settings.StructureToByte(Data2).CopyTo(bytes, CpsAddrCfg.DEBUG_CONFIG_START);
            Settings.StructureToByte(DataDmr).CopyTo(bytes, CpsAddrCfg.DEBUG_DMRCFG_START);
            return bytes;
        }

        public void saveToFile(string fileName)
        {
            // Overwrites any existing file. I/O exceptions reach the caller, and then the success
            // message is not set.
            File.WriteAllBytes(fileName, blocksToBytes());
            lblMessage.Text = "存文件成功";
        }

        /// <summary>
        /// Shows the blocks of a file laid out as saveToFile writes it. A file of any other
        /// length is refused and changes nothing.
        /// </summary>
        public bool readFromFile(string fileName)
        {
            byte[] bytes = File.ReadAllBytes(fileName);
            // The exact length is the only check made on the file's content.
            if (bytes.Length != CpsAddrCfg.DEBUG_DMRSEL_START)
            {
                lblMessage.Text = "读文件失败：文件长度不符";
                return false;
            }
            // Each structure is built from the rest of the file, starting at its block's *_START
            // offset.
            Data = Settings.ByteToStructure<BK4819CfgDT>(bytes.Skip(CpsAddrCfg.DEBUG_BK4819_START).ToArray());
            Data2 = Settings.ByteToStructure<DebugCfgDT>(bytes.Skip(CpsAddrCfg.DEBUG_CONFIG_START).ToArray());
            DataDmr = Settings.ByteToStructure<DmrCfgDT>(bytes.Skip(CpsAddrCfg.DEBUG_DMRCFG_START).ToArray());
            lblMessage.Text = "读文件成功";
            return true;
        }

        /// <summary>
        /// Writes the three blocks to the radio in chunks of at most MAX_TRANSFER_SIZE. A request
        /// is laid out like ReadFlashOrEEPROM's, with command 2, a length that counts the payload
        /// too, the payload after byte 10 and the checksum after the payload. The radio
        /// acknowledges each chunk with a reply that starts with 'T'.
        /// </summary>
        public bool writeDataToRadio()
        {
            // Unlike readDataFromRadio, this offers no port selector and no standard path; without
            // a USB port it fails at once.
            string portname = SetupDiWrap.ComPortNameFromFriendlyNamePrefix("USB");
            if (portname == null)
            {
                lblMessage.Text = "写频失败：未找到 USB 串口";
                return false;
            }

            // The image is taken from the controls before the port opens, so a conversion error in
            // FromControls throws here, with no port to close.
            byte[] bytes = blocksToBytes();
            byte[] rxBuffer = new byte[256];
            _port = new SerialPort(portname, 112500, Parity.None, 8, StopBits.One);
            _port.ReadTimeout = 1000;
            _port.Open();
            try
            {
                // With an image of 300 bytes, the chunks are 144, 144 and 12 at offsets 0, 144 and
                // 288 from DEBUG_BK4819_START.
                for (int done = 0; done < bytes.Length; done += MAX_TRANSFER_SIZE)
                {
                    int length = Math.Min(MAX_TRANSFER_SIZE, bytes.Length - done);
                    int address = CpsAddrCfg.DEBUG_BK4819_START + done;
                    // 'T', 'I', 'D', a big-endian length of 6 + length (150 for a full chunk),
                    // command 2, the big-endian address, the length byte, the payload and one zero
                    // byte kept for the checksum: 12 + length bytes in all.
                    byte[] txBuffer = new byte[] { (byte)'T', (byte)'I', (byte)'D', (byte)((6 + length) >> 8), (byte)(6 + length), 2,
                        (byte)(address >> 24), (byte)(address >> 16), (byte)(address >> 8), (byte)address, (byte)length }
                        .Concat(bytes.Skip(done).Take(length)).Concat(new byte[1]).ToArray();
                    // The checksum replaces the zero byte at index 11 + length, the last byte of
                    // the request.
                    txBuffer[11 + length] = tid.Common.CalculateChecksum(txBuffer, 3, 10 + length);

                    // Drops any stale bytes so the Read below sees only this chunk's reply.
                    _port.DiscardInBuffer();
                    _port.Write(txBuffer, 0, txBuffer.Length);
                    // Read waits up to ReadTimeout for the acknowledgement and throws without one.
                    _port.Read(rxBuffer, 0, rxBuffer.Length);
                    // Only the first byte of the reply is checked; anything else ends the write.
                    if (rxBuffer[0] != (byte)'T')
                        throw new IOException("响应错误");
                    // Reaches 100 after the last chunk, for example (288 + 12) * 100 / 300.
                    updateProgress((done + length) * 100 / bytes.Length);
                }
                lblMessage.Text = "写频成功";
                return true;
            }
            catch (Exception ex)
            {
                // Any exception stops the write at the current chunk, and the chunks before it
                // have already been sent. The progress bar resets and the message shows the
                // reason.
                updateProgress(0);
                lblMessage.Text = "写频失败：" + ex.Message;
                return false;
            }
            finally
            {
                // Closes the port on every path, including both returns.
                _port.Close();
            }
        }
    }
}
