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

        private static NumericUpDown N(Control parent, int col, int row)
        {
            NumericUpDown nud = new ValueBox { Maximum = 255, Width = 56, Location = Cell(col, row) };
            parent.Controls.Add(nud);
            return nud;
        }

        private static Label L(Control parent, int col, int row, string text)
        {
            Label lbl = new Label { Text = text, AutoSize = true, Location = Cell(col, row) + new Size(0, 3) };
            parent.Controls.Add(lbl);
            return lbl;
        }

        private static GroupBox G(Control parent, string text, int x, int y, int cols, int rows)
        {
            GroupBox grp = new GroupBox { Text = text, Location = new Point(x, y), Size = new Size(124 + cols * 62, 26 + rows * 26) };
            parent.Controls.Add(grp);
            return grp;
        }

        private TabPage T(string text)
        {
            TabPage page = new TabPage(text);
            tabCtlBands.TabPages.Add(page);
            return page;
        }

        private Button B(string text, int x, EventHandler click)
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
            tabPage1 = T("BK4819");
            tabPage2 = T("调试设置");
            tabPage3 = T("射频时序");
            tabPage4 = T("DMR 设置");
            tabPage5 = T("BK4819 静噪");
            tabPage6 = T("3288 静噪");

            grpIFGain = G(tabPage1, "中频增益", 6, 6, 1, 2);
            gain1Tuning = N(grpIFGain, 1, 0);
            label7 = L(grpIFGain, 0, 0, "增益1 调谐");
            gain2Tuning = N(grpIFGain, 1, 1);
            lblDigitalGainRx = L(grpIFGain, 0, 1, "数字接收增益");

            groupBox1 = G(tabPage1, "模拟滤波", 198, 6, 2, 6);
            nudRxHPF300FAna = N(groupBox1, 1, 1);
            nudTxHPF300FAna = N(groupBox1, 2, 1);
            label2 = L(groupBox1, 1, 0, "接收");
            nudRxLPFAna = N(groupBox1, 1, 2);
            nudTxLPFAna = N(groupBox1, 2, 2);
            nudRxDeEmpAna = N(groupBox1, 1, 3);
            nudTxPreEmpAna = N(groupBox1, 2, 3);
            label3 = L(groupBox1, 2, 0, "发射");
            label4 = L(groupBox1, 0, 1, "300Hz 高通");
            label5 = L(groupBox1, 0, 2, "低通");
            label6 = L(groupBox1, 0, 3, "去加重/预加重");
            loutputEn = N(groupBox1, 1, 4);
            label8 = L(groupBox1, 0, 4, "输出使能");
            biasOutPut = N(groupBox1, 1, 5);
            label9 = L(groupBox1, 0, 5, "偏置输出");

            grpAnalogTxDeviation = G(tabPage1, "模拟发射", 6, 90, 1, 1);
            nudMICSensitivity = N(grpAnalogTxDeviation, 1, 0);
            lblDTMF = L(grpAnalogTxDeviation, 0, 0, "麦克风灵敏度");

            grpSMeter = G(tabPage1, "扩展器", 6, 148, 1, 3);
            nudExpanderRatio = N(grpSMeter, 1, 0);
            label24 = L(grpSMeter, 0, 0, "扩展比率");
            nudExpanderdBPoint = N(grpSMeter, 1, 1);
            nudExpanderNoisePoint = N(grpSMeter, 1, 2);
            lblSMeterLowEnd = L(grpSMeter, 0, 1, "扩展 dB 点");
            lblSMeterHighEnd = L(grpSMeter, 0, 2, "扩展噪声点");

            groupBox4 = G(tabPage1, "音调增益与压缩器", 452, 6, 2, 6);
            nudDCSGainN = N(groupBox4, 1, 1);
            nudDCSGainW = N(groupBox4, 2, 1);
            label25 = L(groupBox4, 0, 1, "DCS 增益");
            nudCTCGainN = N(groupBox4, 1, 2);
            nudCTCGainW = N(groupBox4, 2, 2);
            nudTxDevTunN = N(groupBox4, 1, 3);
            nudTxDevTunW = N(groupBox4, 2, 3);
            label26 = L(groupBox4, 0, 2, "CTC 增益");
            label27 = L(groupBox4, 0, 3, "发射频偏");
            label39 = L(groupBox4, 1, 0, "窄带");
            label40 = L(groupBox4, 2, 0, "宽带");
            label38 = L(groupBox4, 0, 4, "压缩比率");
            nudCompressRatio = N(groupBox4, 1, 4);
            nudCompressdBPoint = N(groupBox4, 1, 5);
            label1 = L(groupBox4, 0, 5, "压缩dB点/噪声点");

            groupBox6 = G(tabPage1, "检测门限", 6, 258, 1, 2);
            nudFoundDetThr = N(groupBox6, 1, 0);
            label48 = L(groupBox6, 0, 0, "发现门限");
            nudLostDetThr = N(groupBox6, 1, 1);
            label47 = L(groupBox6, 0, 1, "丢失门限");

            groupBox5 = G(tabPage1, "接收与 DAC 增益", 452, 194, 3, 4);
            nudRxGain1V = N(groupBox5, 1, 1);
            nudRxGain2V = N(groupBox5, 1, 2);
            nudDACGainV = N(groupBox5, 1, 3);
            label46 = L(groupBox5, 1, 0, "V");
            nudRxGain1N = N(groupBox5, 2, 1);
            nudRxGain1W = N(groupBox5, 3, 1);
            label41 = L(groupBox5, 2, 0, "窄带");
            nudRxGain2N = N(groupBox5, 2, 2);
            nudRxGain2W = N(groupBox5, 3, 2);
            nudDACGainN = N(groupBox5, 2, 3);
            nudDACGainW = N(groupBox5, 3, 3);
            label42 = L(groupBox5, 3, 0, "宽带");
            label43 = L(groupBox5, 0, 1, "接收增益1");
            label44 = L(groupBox5, 0, 2, "接收增益2");
            label45 = L(groupBox5, 0, 3, "DAC 增益");

            groupBox7 = G(tabPage1, "数字滤波", 198, 194, 2, 4);
            nudRxHPF300FDig = N(groupBox7, 1, 1);
            nudTxHPF300FDig = N(groupBox7, 2, 1);
            label49 = L(groupBox7, 1, 0, "接收");
            nudRxLPFDig = N(groupBox7, 1, 2);
            nudTxLPFDig = N(groupBox7, 2, 2);
            nudRxDeEmpDig = N(groupBox7, 1, 3);
            nudTxPreEmpDig = N(groupBox7, 2, 3);
            label50 = L(groupBox7, 2, 0, "发射");
            label51 = L(groupBox7, 0, 1, "300Hz 高通");
            label52 = L(groupBox7, 0, 2, "低通");
            label53 = L(groupBox7, 0, 3, "去加重/预加重");
            nudCompressNoisePoint = N(groupBox4, 2, 5);

            groupBox9 = G(tabPage2, "功率", 6, 6, 3, 7);
            nudV_LEndPowerL = N(groupBox9, 1, 1);
            nudV_MEndPowerL = N(groupBox9, 1, 2);
            nudV_HEndPowerL = N(groupBox9, 1, 3);
            nudV_LEndPowerM = N(groupBox9, 2, 1);
            nudV_LEndPowerH = N(groupBox9, 3, 1);
            label66 = L(groupBox9, 1, 0, "低功率");
            nudV_MEndPowerM = N(groupBox9, 2, 2);
            nudV_MEndPowerH = N(groupBox9, 3, 2);
            nudV_HEndPowerM = N(groupBox9, 2, 3);
            nudV_HEndPowerH = N(groupBox9, 3, 3);
            label67 = L(groupBox9, 2, 0, "中功率");
            label68 = L(groupBox9, 3, 0, "高功率");
            nudU_LEndPowerL = N(groupBox9, 1, 4);
            nudU_MEndPowerL = N(groupBox9, 1, 5);
            nudU_HEndPowerL = N(groupBox9, 1, 6);
            label60 = L(groupBox9, 0, 1, "VHF 低端");
            nudU_LEndPowerM = N(groupBox9, 2, 4);
            nudU_LEndPowerH = N(groupBox9, 3, 4);
            label61 = L(groupBox9, 0, 2, "VHF 中端");
            nudU_MEndPowerM = N(groupBox9, 2, 5);
            nudU_MEndPowerH = N(groupBox9, 3, 5);
            nudU_HEndPowerM = N(groupBox9, 2, 6);
            nudU_HEndPowerH = N(groupBox9, 3, 6);
            label62 = L(groupBox9, 0, 3, "VHF 高端");
            label63 = L(groupBox9, 0, 4, "UHF 低端");
            label64 = L(groupBox9, 0, 5, "UHF 中端");
            label65 = L(groupBox9, 0, 6, "UHF 高端");

            groupBox8 = G(tabPage2, "VOX 与频率校准", 322, 6, 1, 7);
            nudVoxLevel4 = N(groupBox8, 1, 3);
            label59 = L(groupBox8, 0, 3, "VOX 等级4");
            nudVoxLevel3 = N(groupBox8, 1, 2);
            label58 = L(groupBox8, 0, 2, "VOX 等级3");
            nudVoxLevel2 = N(groupBox8, 1, 1);
            label54 = L(groupBox8, 0, 1, "VOX 等级2");
            nudVoxLevel1 = N(groupBox8, 1, 0);
            label55 = L(groupBox8, 0, 0, "VOX 等级1");
            nudV_Freq_Adjust = N(groupBox8, 1, 5);
            label56 = L(groupBox8, 0, 5, "VHF 频率校准");
            nudU_Freq_Adjust = N(groupBox8, 1, 6);
            label57 = L(groupBox8, 0, 6, "UHF 频率校准");
            nudVoxLevel5 = N(groupBox8, 1, 4);
            label120 = L(groupBox8, 0, 4, "VOX 等级5");

            groupBox10 = G(tabPage2, "省电与电池", 514, 6, 1, 7);
            nudSaveCloseTime = N(groupBox10, 1, 0);
            nudSaveOpenTime = N(groupBox10, 1, 1);
            label69 = L(groupBox10, 0, 0, "省电关闭时间");
            label75 = L(groupBox10, 0, 1, "省电打开时间");
            nudBat_Level3 = N(groupBox10, 1, 2);
            nudBat_Level2 = N(groupBox10, 1, 3);
            nudBat_Level1 = N(groupBox10, 1, 4);
            nudBat_Charge = N(groupBox10, 1, 5);
            nudBat_PowerOff = N(groupBox10, 1, 6);
            label70 = L(groupBox10, 0, 2, "电池等级3");
            label71 = L(groupBox10, 0, 3, "电池等级2");
            label72 = L(groupBox10, 0, 4, "电池等级1");
            label73 = L(groupBox10, 0, 5, "充电");
            label74 = L(groupBox10, 0, 6, "关机电压");

            groupBox12 = G(tabPage3, "射频时序", 6, 6, 6, 3);
            nudV_RfTime_Length_L = N(groupBox12, 1, 1);
            nudV_RfTime_Length_H = N(groupBox12, 2, 1);
            nudV_RfTime_Length_M = N(groupBox12, 3, 1);
            nudV_RfTime_Offset_L = N(groupBox12, 4, 1);
            nudV_RfTime_Offset_H = N(groupBox12, 5, 1);
            nudV_RfTime_Offset_M = N(groupBox12, 6, 1);
            nudU_RfTime_Length_L = N(groupBox12, 1, 2);
            nudU_RfTime_Length_H = N(groupBox12, 2, 2);
            nudU_RfTime_Length_M = N(groupBox12, 3, 2);
            nudU_RfTime_Offset_L = N(groupBox12, 4, 2);
            nudU_RfTime_Offset_H = N(groupBox12, 5, 2);
            nudU_RfTime_Offset_M = N(groupBox12, 6, 2);
            label104 = L(groupBox12, 1, 0, "长度: 低 / 高 / 中");
            label105 = L(groupBox12, 4, 0, "偏移: 低 / 高 / 中");
            label106 = L(groupBox12, 0, 1, "VHF");
            label107 = L(groupBox12, 0, 2, "UHF");

            label94 = L(tabPage4, 0, 0, "模拟参数");
            label93 = L(tabPage4, 0, 0, "窄带");
            label92 = L(tabPage4, 0, 0, "宽带");
            label94.Location = new Point(266, 8);
            label93.Location = new Point(438, 8);
            label92.Location = new Point(376, 8);

            groupBox13 = G(tabPage4, "解调增益", 6, 6, 1, 2);
            nudV_DemodGain = N(groupBox13, 1, 0);
            label95 = L(groupBox13, 0, 0, "VHF");
            nudU_DemodGain = N(groupBox13, 1, 1);
            label99 = L(groupBox13, 0, 1, "UHF");

            groupBox14 = G(tabPage4, "音量与增益", 6, 90, 2, 5);
            label102 = L(groupBox14, 1, 0, "UHF");
            nudU_Rx_Volume = N(groupBox14, 1, 1);
            nudV_Rx_Volume = N(groupBox14, 2, 1);
            label96 = L(groupBox14, 2, 0, "VHF");
            label97 = L(groupBox14, 0, 1, "接收音量");
            nudU_MicGain = N(groupBox14, 1, 2);
            nudV_MicGain = N(groupBox14, 2, 2);
            nudU_SpeakGain = N(groupBox14, 1, 3);
            nudV_SpeakGain = N(groupBox14, 2, 3);
            nudU_Mod_Gain = N(groupBox14, 1, 4);
            nudV_Mod_Gain = N(groupBox14, 2, 4);
            label98 = L(groupBox14, 0, 2, "麦克风增益");
            label100 = L(groupBox14, 0, 3, "扬声器增益");
            label101 = L(groupBox14, 0, 4, "调制增益");

            groupBox15 = G(tabPage4, "宽带滤波", 514, 6, 1, 6);
            nudbAlt_LPF_W = N(groupBox15, 1, 0);
            label110 = L(groupBox15, 0, 0, "Alt 低通");
            nudbDCS_HPF_W = N(groupBox15, 1, 1);
            label111 = L(groupBox15, 0, 1, "DCS 高通");
            nudbAnaToneCfg_W = N(groupBox15, 1, 2);
            label112 = L(groupBox15, 0, 2, "模拟音调配置");
            nudbPreDe_Emp_W = N(groupBox15, 1, 3);
            label109 = L(groupBox15, 0, 3, "预加重/去加重");
            nudbBB_CH_Sel_W = N(groupBox15, 1, 4);
            label103 = L(groupBox15, 0, 4, "基带通道选择");
            nudbFilter_Bypass_W = N(groupBox15, 1, 5);
            label108 = L(groupBox15, 0, 5, "滤波器旁路");

            groupBox16 = G(tabPage4, "窄带滤波", 514, 194, 2, 4);
            label121 = L(groupBox16, 0, 1, "Alt 低通/DCS 高通");
            label122 = L(groupBox16, 0, 2, "音调配置/预加重");
            label113 = L(groupBox16, 0, 3, "基带选择/旁路");
            label114 = L(groupBox16, 0, 0, "每行两项");
            nudbAlt_LPF_N = N(groupBox16, 1, 1);
            nudbDCS_HPF_N = N(groupBox16, 2, 1);
            nudbAnaToneCfg_N = N(groupBox16, 1, 2);
            nudbPreDe_Emp_N = N(groupBox16, 2, 2);
            nudbBB_CH_Sel_N = N(groupBox16, 1, 3);
            nudbFilter_Bypass_N = N(groupBox16, 2, 3);

            groupBox18 = G(tabPage4, "VHF", 260, 26, 2, 5);
            nudV_RxVolume_Wide = N(groupBox18, 1, 0);
            nudV_RxVolume_Nar = N(groupBox18, 2, 0);
            nudV_DCSGain_Wide = N(groupBox18, 1, 1);
            nudV_DCSGain_Nar = N(groupBox18, 2, 1);
            nudV_CTCSSGain_Wide = N(groupBox18, 1, 2);
            nudV_CTCSSGain_Nar = N(groupBox18, 2, 2);
            nudV_TxGainAfter_Wide = N(groupBox18, 1, 3);
            nudV_TxGainAfter_Nar = N(groupBox18, 2, 3);
            nudV_TxGainBefore_Wide = N(groupBox18, 1, 4);
            nudV_TxGainBefore_Nar = N(groupBox18, 2, 4);
            label115 = L(groupBox18, 0, 0, "接收音量");
            label116 = L(groupBox18, 0, 1, "DCS 增益");
            label117 = L(groupBox18, 0, 2, "CTCSS 增益");
            label118 = L(groupBox18, 0, 3, "发射后级增益");
            label119 = L(groupBox18, 0, 4, "发射前级增益");

            groupBox17 = G(tabPage4, "UHF", 260, 188, 2, 5);
            nudU_RxVolume_Wide = N(groupBox17, 1, 0);
            nudU_RxVolume_Nar = N(groupBox17, 2, 0);
            nudU_DCSGain_Wide = N(groupBox17, 1, 1);
            nudU_DCSGain_Nar = N(groupBox17, 2, 1);
            nudU_CTCSSGain_Wide = N(groupBox17, 1, 2);
            nudU_CTCSSGain_Nar = N(groupBox17, 2, 2);
            nudU_TxGainAfter_Wide = N(groupBox17, 1, 3);
            nudU_TxGainAfter_Nar = N(groupBox17, 2, 3);
            nudU_TxGainBefore_Wide = N(groupBox17, 1, 4);
            nudU_TxGainBefore_Nar = N(groupBox17, 2, 4);
            label126 = L(groupBox17, 0, 0, "接收音量");
            label127 = L(groupBox17, 0, 1, "DCS 增益");
            label128 = L(groupBox17, 0, 2, "CTCSS 增益");
            label129 = L(groupBox17, 0, 3, "发射后级增益");
            label130 = L(groupBox17, 0, 4, "发射前级增益");

            panel1 = new Panel { Dock = DockStyle.Fill };
            tabPage5.Controls.Add(panel1);
            panel2 = new Panel { Dock = DockStyle.Fill };
            tabPage6.Controls.Add(panel2);

            btnReadFromRadio = B("读频", 4, (s, e) => readDataFromRadio());
            btnWrite = B("写频", 90, (s, e) => writeDataToRadio());
            btnReadFile = B("读文件", 176, (s, e) => { if (ofdMain.ShowDialog() == DialogResult.OK) readFromFile(ofdMain.FileName); });
            btnSaveFile = B("存文件", 262, (s, e) => { if (sfdMain.ShowDialog() == DialogResult.OK) saveToFile(sfdMain.FileName); });
            btnClose = B("关闭", 696, (s, e) => Close());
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
