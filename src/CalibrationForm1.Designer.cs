using System;
using System.Drawing;
using System.Windows.Forms;

namespace DMR
{
    partial class CalibrationForm1
    {
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Column 0 of a group holds the row captions; each further column holds value boxes.
        /// </summary>
        private static Point Cell(int col, int row)
        {
            return new Point(col == 0 ? 8 : 116 + (col - 1) * 62, 20 + row * 26);
        }

        private static NumericUpDown Box(Control parent, int col, int row)
        {
            NumericUpDown nud = new ValueBox { Maximum = 255, Width = 56, Location = Cell(col, row) };
            parent.Controls.Add(nud);
            return nud;
        }

        private static Label Caption(Control parent, int col, int row, string text)
        {
            Label lbl = new Label { Text = text, AutoSize = true, Location = Cell(col, row) + new Size(0, 3) };
            parent.Controls.Add(lbl);
            return lbl;
        }

        private static GroupBox Group(Control parent, string text, int x, int y, int cols, int rows)
        {
            GroupBox grp = new GroupBox { Text = text, Location = new Point(x, y), Size = new Size(124 + cols * 62, 26 + rows * 26) };
            parent.Controls.Add(grp);
            return grp;
        }

        private TabPage Page(string text)
        {
            TabPage page = new TabPage(text);
            tabCtlBands.TabPages.Add(page);
            return page;
        }

        private Button ActionButton(string text, int x, EventHandler click)
        {
            Button btn = new Button { Text = text, Location = new Point(x, 400), Width = 80 };
            btn.Click += click;
            Controls.Add(btn);
            return btn;
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            tabCtlBands = new TabControl { Location = new Point(4, 4), Size = new Size(776, 390) };
            tabPage1 = Page("BK4819");
            tabPage2 = Page("调试设置");
            tabPage3 = Page("射频时序");
            tabPage4 = Page("DMR 设置");
            tabPage5 = Page("BK4819 静噪");
            tabPage6 = Page("3288 静噪");

            grpIFGain = Group(tabPage1, "中频增益", 6, 6, 1, 2);
            gain1Tuning = Box(grpIFGain, 1, 0);
            label7 = Caption(grpIFGain, 0, 0, "增益1 调谐");
            gain2Tuning = Box(grpIFGain, 1, 1);
            lblDigitalGainRx = Caption(grpIFGain, 0, 1, "数字接收增益");

            groupBox1 = Group(tabPage1, "模拟滤波", 198, 6, 2, 6);
            nudRxHPF300FAna = Box(groupBox1, 1, 1);
            nudTxHPF300FAna = Box(groupBox1, 2, 1);
            label2 = Caption(groupBox1, 1, 0, "接收");
            nudRxLPFAna = Box(groupBox1, 1, 2);
            nudTxLPFAna = Box(groupBox1, 2, 2);
            nudRxDeEmpAna = Box(groupBox1, 1, 3);
            nudTxPreEmpAna = Box(groupBox1, 2, 3);
            label3 = Caption(groupBox1, 2, 0, "发射");
            label4 = Caption(groupBox1, 0, 1, "300Hz 高通");
            label5 = Caption(groupBox1, 0, 2, "低通");
            label6 = Caption(groupBox1, 0, 3, "去加重/预加重");
            loutputEn = Box(groupBox1, 1, 4);
            label8 = Caption(groupBox1, 0, 4, "输出使能");
            biasOutPut = Box(groupBox1, 1, 5);
            label9 = Caption(groupBox1, 0, 5, "偏置输出");

            grpAnalogTxDeviation = Group(tabPage1, "模拟发射", 6, 90, 1, 1);
            nudMICSensitivity = Box(grpAnalogTxDeviation, 1, 0);
            lblDTMF = Caption(grpAnalogTxDeviation, 0, 0, "麦克风灵敏度");

            grpSMeter = Group(tabPage1, "扩展器", 6, 148, 1, 3);
            nudExpanderRatio = Box(grpSMeter, 1, 0);
            label24 = Caption(grpSMeter, 0, 0, "扩展比率");
            nudExpanderdBPoint = Box(grpSMeter, 1, 1);
            nudExpanderNoisePoint = Box(grpSMeter, 1, 2);
            lblSMeterLowEnd = Caption(grpSMeter, 0, 1, "扩展 dB 点");
            lblSMeterHighEnd = Caption(grpSMeter, 0, 2, "扩展噪声点");

            groupBox4 = Group(tabPage1, "音调增益与压缩器", 452, 6, 2, 6);
            nudDCSGainN = Box(groupBox4, 1, 1);
            nudDCSGainW = Box(groupBox4, 2, 1);
            label25 = Caption(groupBox4, 0, 1, "DCS 增益");
            nudCTCGainN = Box(groupBox4, 1, 2);
            nudCTCGainW = Box(groupBox4, 2, 2);
            nudTxDevTunN = Box(groupBox4, 1, 3);
            nudTxDevTunW = Box(groupBox4, 2, 3);
            label26 = Caption(groupBox4, 0, 2, "CTC 增益");
            label27 = Caption(groupBox4, 0, 3, "发射频偏");
            label39 = Caption(groupBox4, 1, 0, "窄带");
            label40 = Caption(groupBox4, 2, 0, "宽带");
            label38 = Caption(groupBox4, 0, 4, "压缩比率");
            nudCompressRatio = Box(groupBox4, 1, 4);
            nudCompressdBPoint = Box(groupBox4, 1, 5);
            label1 = Caption(groupBox4, 0, 5, "压缩dB点/噪声点");

            groupBox6 = Group(tabPage1, "检测门限", 6, 258, 1, 2);
            nudFoundDetThr = Box(groupBox6, 1, 0);
            label48 = Caption(groupBox6, 0, 0, "发现门限");
            nudLostDetThr = Box(groupBox6, 1, 1);
            label47 = Caption(groupBox6, 0, 1, "丢失门限");

            groupBox5 = Group(tabPage1, "接收与 DAC 增益", 452, 194, 3, 4);
            nudRxGain1V = Box(groupBox5, 1, 1);
            nudRxGain2V = Box(groupBox5, 1, 2);
            nudDACGainV = Box(groupBox5, 1, 3);
            label46 = Caption(groupBox5, 1, 0, "V");
            nudRxGain1N = Box(groupBox5, 2, 1);
            nudRxGain1W = Box(groupBox5, 3, 1);
            label41 = Caption(groupBox5, 2, 0, "窄带");
            nudRxGain2N = Box(groupBox5, 2, 2);
            nudRxGain2W = Box(groupBox5, 3, 2);
            nudDACGainN = Box(groupBox5, 2, 3);
            nudDACGainW = Box(groupBox5, 3, 3);
            label42 = Caption(groupBox5, 3, 0, "宽带");
            label43 = Caption(groupBox5, 0, 1, "接收增益1");
            label44 = Caption(groupBox5, 0, 2, "接收增益2");
            label45 = Caption(groupBox5, 0, 3, "DAC 增益");

            groupBox7 = Group(tabPage1, "数字滤波", 198, 194, 2, 4);
            nudRxHPF300FDig = Box(groupBox7, 1, 1);
            nudTxHPF300FDig = Box(groupBox7, 2, 1);
            label49 = Caption(groupBox7, 1, 0, "接收");
            nudRxLPFDig = Box(groupBox7, 1, 2);
            nudTxLPFDig = Box(groupBox7, 2, 2);
            nudRxDeEmpDig = Box(groupBox7, 1, 3);
            nudTxPreEmpDig = Box(groupBox7, 2, 3);
            label50 = Caption(groupBox7, 2, 0, "发射");
            label51 = Caption(groupBox7, 0, 1, "300Hz 高通");
            label52 = Caption(groupBox7, 0, 2, "低通");
            label53 = Caption(groupBox7, 0, 3, "去加重/预加重");
            nudCompressNoisePoint = Box(groupBox4, 2, 5);

            groupBox9 = Group(tabPage2, "功率", 6, 6, 3, 7);
            nudV_LEndPowerL = Box(groupBox9, 1, 1);
            nudV_MEndPowerL = Box(groupBox9, 1, 2);
            nudV_HEndPowerL = Box(groupBox9, 1, 3);
            nudV_LEndPowerM = Box(groupBox9, 2, 1);
            nudV_LEndPowerH = Box(groupBox9, 3, 1);
            label66 = Caption(groupBox9, 1, 0, "低功率");
            nudV_MEndPowerM = Box(groupBox9, 2, 2);
            nudV_MEndPowerH = Box(groupBox9, 3, 2);
            nudV_HEndPowerM = Box(groupBox9, 2, 3);
            nudV_HEndPowerH = Box(groupBox9, 3, 3);
            label67 = Caption(groupBox9, 2, 0, "中功率");
            label68 = Caption(groupBox9, 3, 0, "高功率");
            nudU_LEndPowerL = Box(groupBox9, 1, 4);
            nudU_MEndPowerL = Box(groupBox9, 1, 5);
            nudU_HEndPowerL = Box(groupBox9, 1, 6);
            label60 = Caption(groupBox9, 0, 1, "VHF 低端");
            nudU_LEndPowerM = Box(groupBox9, 2, 4);
            nudU_LEndPowerH = Box(groupBox9, 3, 4);
            label61 = Caption(groupBox9, 0, 2, "VHF 中端");
            nudU_MEndPowerM = Box(groupBox9, 2, 5);
            nudU_MEndPowerH = Box(groupBox9, 3, 5);
            nudU_HEndPowerM = Box(groupBox9, 2, 6);
            nudU_HEndPowerH = Box(groupBox9, 3, 6);
            label62 = Caption(groupBox9, 0, 3, "VHF 高端");
            label63 = Caption(groupBox9, 0, 4, "UHF 低端");
            label64 = Caption(groupBox9, 0, 5, "UHF 中端");
            label65 = Caption(groupBox9, 0, 6, "UHF 高端");

            groupBox8 = Group(tabPage2, "VOX 与频率校准", 322, 6, 1, 7);
            nudVoxLevel4 = Box(groupBox8, 1, 3);
            label59 = Caption(groupBox8, 0, 3, "VOX 等级4");
            nudVoxLevel3 = Box(groupBox8, 1, 2);
            label58 = Caption(groupBox8, 0, 2, "VOX 等级3");
            nudVoxLevel2 = Box(groupBox8, 1, 1);
            label54 = Caption(groupBox8, 0, 1, "VOX 等级2");
            nudVoxLevel1 = Box(groupBox8, 1, 0);
            label55 = Caption(groupBox8, 0, 0, "VOX 等级1");
            nudV_Freq_Adjust = Box(groupBox8, 1, 5);
            label56 = Caption(groupBox8, 0, 5, "VHF 频率校准");
            nudU_Freq_Adjust = Box(groupBox8, 1, 6);
            label57 = Caption(groupBox8, 0, 6, "UHF 频率校准");
            nudVoxLevel5 = Box(groupBox8, 1, 4);
            label120 = Caption(groupBox8, 0, 4, "VOX 等级5");

            groupBox10 = Group(tabPage2, "省电与电池", 514, 6, 1, 7);
            nudSaveCloseTime = Box(groupBox10, 1, 0);
            nudSaveOpenTime = Box(groupBox10, 1, 1);
            label69 = Caption(groupBox10, 0, 0, "省电关闭时间");
            label75 = Caption(groupBox10, 0, 1, "省电打开时间");
            nudBat_Level3 = Box(groupBox10, 1, 2);
            nudBat_Level2 = Box(groupBox10, 1, 3);
            nudBat_Level1 = Box(groupBox10, 1, 4);
            nudBat_Charge = Box(groupBox10, 1, 5);
            nudBat_PowerOff = Box(groupBox10, 1, 6);
            label70 = Caption(groupBox10, 0, 2, "电池等级3");
            label71 = Caption(groupBox10, 0, 3, "电池等级2");
            label72 = Caption(groupBox10, 0, 4, "电池等级1");
            label73 = Caption(groupBox10, 0, 5, "充电");
            label74 = Caption(groupBox10, 0, 6, "关机电压");

            groupBox12 = Group(tabPage3, "射频时序", 6, 6, 6, 3);
            nudV_RfTime_Length_L = Box(groupBox12, 1, 1);
            nudV_RfTime_Length_H = Box(groupBox12, 2, 1);
            nudV_RfTime_Length_M = Box(groupBox12, 3, 1);
            nudV_RfTime_Offset_L = Box(groupBox12, 4, 1);
            nudV_RfTime_Offset_H = Box(groupBox12, 5, 1);
            nudV_RfTime_Offset_M = Box(groupBox12, 6, 1);
            nudU_RfTime_Length_L = Box(groupBox12, 1, 2);
            nudU_RfTime_Length_H = Box(groupBox12, 2, 2);
            nudU_RfTime_Length_M = Box(groupBox12, 3, 2);
            nudU_RfTime_Offset_L = Box(groupBox12, 4, 2);
            nudU_RfTime_Offset_H = Box(groupBox12, 5, 2);
            nudU_RfTime_Offset_M = Box(groupBox12, 6, 2);
            label104 = Caption(groupBox12, 1, 0, "长度: 低 / 高 / 中");
            label105 = Caption(groupBox12, 4, 0, "偏移: 低 / 高 / 中");
            label106 = Caption(groupBox12, 0, 1, "VHF");
            label107 = Caption(groupBox12, 0, 2, "UHF");

            label94 = Caption(tabPage4, 0, 0, "模拟参数");
            label93 = Caption(tabPage4, 0, 0, "窄带");
            label92 = Caption(tabPage4, 0, 0, "宽带");
            label94.Location = new Point(266, 8);
            label93.Location = new Point(438, 8);
            label92.Location = new Point(376, 8);

            groupBox13 = Group(tabPage4, "解调增益", 6, 6, 1, 2);
            nudV_DemodGain = Box(groupBox13, 1, 0);
            label95 = Caption(groupBox13, 0, 0, "VHF");
            nudU_DemodGain = Box(groupBox13, 1, 1);
            label99 = Caption(groupBox13, 0, 1, "UHF");

            groupBox14 = Group(tabPage4, "音量与增益", 6, 90, 2, 5);
            label102 = Caption(groupBox14, 1, 0, "UHF");
            nudU_Rx_Volume = Box(groupBox14, 1, 1);
            nudV_Rx_Volume = Box(groupBox14, 2, 1);
            label96 = Caption(groupBox14, 2, 0, "VHF");
            label97 = Caption(groupBox14, 0, 1, "接收音量");
            nudU_MicGain = Box(groupBox14, 1, 2);
            nudV_MicGain = Box(groupBox14, 2, 2);
            nudU_SpeakGain = Box(groupBox14, 1, 3);
            nudV_SpeakGain = Box(groupBox14, 2, 3);
            nudU_Mod_Gain = Box(groupBox14, 1, 4);
            nudV_Mod_Gain = Box(groupBox14, 2, 4);
            label98 = Caption(groupBox14, 0, 2, "麦克风增益");
            label100 = Caption(groupBox14, 0, 3, "扬声器增益");
            label101 = Caption(groupBox14, 0, 4, "调制增益");

            groupBox15 = Group(tabPage4, "宽带滤波", 514, 6, 1, 6);
            nudbAlt_LPF_W = Box(groupBox15, 1, 0);
            label110 = Caption(groupBox15, 0, 0, "Alt 低通");
            nudbDCS_HPF_W = Box(groupBox15, 1, 1);
            label111 = Caption(groupBox15, 0, 1, "DCS 高通");
            nudbAnaToneCfg_W = Box(groupBox15, 1, 2);
            label112 = Caption(groupBox15, 0, 2, "模拟音调配置");
            nudbPreDe_Emp_W = Box(groupBox15, 1, 3);
            label109 = Caption(groupBox15, 0, 3, "预加重/去加重");
            nudbBB_CH_Sel_W = Box(groupBox15, 1, 4);
            label103 = Caption(groupBox15, 0, 4, "基带通道选择");
            nudbFilter_Bypass_W = Box(groupBox15, 1, 5);
            label108 = Caption(groupBox15, 0, 5, "滤波器旁路");

            groupBox16 = Group(tabPage4, "窄带滤波", 514, 194, 2, 4);
            label121 = Caption(groupBox16, 0, 1, "Alt 低通/DCS 高通");
            label122 = Caption(groupBox16, 0, 2, "音调配置/预加重");
            label113 = Caption(groupBox16, 0, 3, "基带选择/旁路");
            label114 = Caption(groupBox16, 0, 0, "每行两项");
            nudbAlt_LPF_N = Box(groupBox16, 1, 1);
            nudbDCS_HPF_N = Box(groupBox16, 2, 1);
            nudbAnaToneCfg_N = Box(groupBox16, 1, 2);
            nudbPreDe_Emp_N = Box(groupBox16, 2, 2);
            nudbBB_CH_Sel_N = Box(groupBox16, 1, 3);
            nudbFilter_Bypass_N = Box(groupBox16, 2, 3);

            groupBox18 = Group(tabPage4, "VHF", 260, 26, 2, 5);
            nudV_RxVolume_Wide = Box(groupBox18, 1, 0);
            nudV_RxVolume_Nar = Box(groupBox18, 2, 0);
            nudV_DCSGain_Wide = Box(groupBox18, 1, 1);
            nudV_DCSGain_Nar = Box(groupBox18, 2, 1);
            nudV_CTCSSGain_Wide = Box(groupBox18, 1, 2);
            nudV_CTCSSGain_Nar = Box(groupBox18, 2, 2);
            nudV_TxGainAfter_Wide = Box(groupBox18, 1, 3);
            nudV_TxGainAfter_Nar = Box(groupBox18, 2, 3);
            nudV_TxGainBefore_Wide = Box(groupBox18, 1, 4);
            nudV_TxGainBefore_Nar = Box(groupBox18, 2, 4);
            label115 = Caption(groupBox18, 0, 0, "接收音量");
            label116 = Caption(groupBox18, 0, 1, "DCS 增益");
            label117 = Caption(groupBox18, 0, 2, "CTCSS 增益");
            label118 = Caption(groupBox18, 0, 3, "发射后级增益");
            label119 = Caption(groupBox18, 0, 4, "发射前级增益");

            groupBox17 = Group(tabPage4, "UHF", 260, 188, 2, 5);
            nudU_RxVolume_Wide = Box(groupBox17, 1, 0);
            nudU_RxVolume_Nar = Box(groupBox17, 2, 0);
            nudU_DCSGain_Wide = Box(groupBox17, 1, 1);
            nudU_DCSGain_Nar = Box(groupBox17, 2, 1);
            nudU_CTCSSGain_Wide = Box(groupBox17, 1, 2);
            nudU_CTCSSGain_Nar = Box(groupBox17, 2, 2);
            nudU_TxGainAfter_Wide = Box(groupBox17, 1, 3);
            nudU_TxGainAfter_Nar = Box(groupBox17, 2, 3);
            nudU_TxGainBefore_Wide = Box(groupBox17, 1, 4);
            nudU_TxGainBefore_Nar = Box(groupBox17, 2, 4);
            label126 = Caption(groupBox17, 0, 0, "接收音量");
            label127 = Caption(groupBox17, 0, 1, "DCS 增益");
            label128 = Caption(groupBox17, 0, 2, "CTCSS 增益");
            label129 = Caption(groupBox17, 0, 3, "发射后级增益");
            label130 = Caption(groupBox17, 0, 4, "发射前级增益");

            panel1 = new Panel { Dock = DockStyle.Fill };
            tabPage5.Controls.Add(panel1);
            panel2 = new Panel { Dock = DockStyle.Fill };
            tabPage6.Controls.Add(panel2);

            btnReadFromRadio = ActionButton("读频", 4, (s, e) => readDataFromRadio());
            btnWrite = ActionButton("写频", 90, (s, e) => writeDataToRadio());
            btnReadFile = ActionButton("读文件", 176, (s, e) => { if (ofdMain.ShowDialog() == DialogResult.OK) readFromFile(ofdMain.FileName); });
            btnSaveFile = ActionButton("存文件", 262, (s, e) => { if (sfdMain.ShowDialog() == DialogResult.OK) saveToFile(sfdMain.FileName); });
            btnClose = ActionButton("关闭", 696, (s, e) => Close());
            progressBar1 = new ProgressBar { Location = new Point(4, 432), Size = new Size(500, 20), Minimum = 0, Maximum = 100 };
            lblMessage = new Label { Location = new Point(512, 435), AutoSize = true };
            sfdMain = new SaveFileDialog();
            ofdMain = new OpenFileDialog();

            Controls.Add(tabCtlBands);
            Controls.Add(progressBar1);
            Controls.Add(lblMessage);
            ClientSize = new Size(784, 460);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            Text = "校准";
        }
    }
}
