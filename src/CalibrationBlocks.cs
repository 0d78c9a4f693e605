using System.Runtime.InteropServices;

namespace DMR
{
    /// <summary>
    /// The BK4819 chip settings of tabPage1, one byte per value box, then the BK4819 squelch
    /// table: 16 bands of 6 bytes, in the order of CalibrationForm1.headers.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct BK4819CfgDT
    {
        public byte gain1Tuning, gain2Tuning;
        public byte RxHPF300FAna, TxHPF300FAna, RxLPFAna, TxLPFAna, RxDeEmpAna, TxPreEmpAna, loutputEn, biasOutPut;
        public byte MICSensitivity;
        public byte ExpanderRatio, ExpanderdBPoint, ExpanderNoisePoint;
        public byte DCSGainN, DCSGainW, CTCGainN, CTCGainW, TxDevTunN, TxDevTunW, CompressRatio, CompressdBPoint;
        public byte FoundDetThr, LostDetThr;
        public byte RxGain1V, RxGain2V, DACGainV, RxGain1N, RxGain1W, RxGain2N, RxGain2W, DACGainN, DACGainW;
        public byte RxHPF300FDig, TxHPF300FDig, RxLPFDig, TxLPFDig, RxDeEmpDig, TxPreEmpDig, CompressNoisePoint;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 96)]
        public byte[] SqControl;
    }

    /// <summary>
    /// The debug settings of tabPage2 and tabPage3: power, VOX, frequency adjust, battery,
    /// save times and RF timing.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DebugCfgDT
    {
        public byte V_LEndPowerL, V_MEndPowerL, V_HEndPowerL, V_LEndPowerM, V_LEndPowerH, V_MEndPowerM, V_MEndPowerH, V_HEndPowerM, V_HEndPowerH;
        public byte U_LEndPowerL, U_MEndPowerL, U_HEndPowerL, U_LEndPowerM, U_LEndPowerH, U_MEndPowerM, U_MEndPowerH, U_HEndPowerM, U_HEndPowerH;
        public byte VoxLevel4, VoxLevel3, VoxLevel2, VoxLevel1, V_Freq_Adjust, U_Freq_Adjust, VoxLevel5;
        public byte SaveCloseTime, SaveOpenTime, Bat_Level3, Bat_Level2, Bat_Level1, Bat_Charge, Bat_PowerOff;
        public byte V_RfTime_Length_L, V_RfTime_Length_H, V_RfTime_Length_M, V_RfTime_Offset_L, V_RfTime_Offset_H, V_RfTime_Offset_M;
        public byte U_RfTime_Length_L, U_RfTime_Length_H, U_RfTime_Length_M, U_RfTime_Offset_L, U_RfTime_Offset_H, U_RfTime_Offset_M;
    }

    /// <summary>
    /// The DMR settings of tabPage4, then the 3288 squelch table laid out like the BK4819 one.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DmrCfgDT
    {
        public byte V_DemodGain, U_DemodGain;
        public byte U_Rx_Volume, V_Rx_Volume, U_MicGain, V_MicGain, U_SpeakGain, V_SpeakGain, U_Mod_Gain, V_Mod_Gain;
        public byte bAlt_LPF_W, bDCS_HPF_W, bAnaToneCfg_W, bPreDe_Emp_W, bBB_CH_Sel_W, bFilter_Bypass_W;
        public byte bAlt_LPF_N, bDCS_HPF_N, bAnaToneCfg_N, bPreDe_Emp_N, bBB_CH_Sel_N, bFilter_Bypass_N;
        public byte V_RxVolume_Wide, V_RxVolume_Nar, V_DCSGain_Wide, V_DCSGain_Nar, V_CTCSSGain_Wide, V_CTCSSGain_Nar, V_TxGainAfter_Wide, V_TxGainAfter_Nar, V_TxGainBefore_Wide, V_TxGainBefore_Nar;
        public byte U_RxVolume_Wide, U_RxVolume_Nar, U_DCSGain_Wide, U_DCSGain_Nar, U_CTCSSGain_Wide, U_CTCSSGain_Nar, U_TxGainAfter_Wide, U_TxGainAfter_Nar, U_TxGainBefore_Wide, U_TxGainBefore_Nar;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 96)]
        public byte[] Sq3288Control;
    }

    /// <summary>
    /// Where the calibration blocks lie in the radio: back to back from DEBUG_BK4819_START, each
    /// as long as its structure. DEBUG_DMRSEL_START follows the last block.
    /// </summary>
    public static class CpsAddrCfg
    {
        public static readonly int DEBUG_BK4819_START = 0;
        public static readonly int DEBUG_BK4819_LEN = Marshal.SizeOf(typeof(BK4819CfgDT));
        public static readonly int DEBUG_CONFIG_START = DEBUG_BK4819_START + DEBUG_BK4819_LEN;
        public static readonly int DEBUG_CONFIG_LEN = Marshal.SizeOf(typeof(DebugCfgDT));
        public static readonly int DEBUG_DMRCFG_START = DEBUG_CONFIG_START + DEBUG_CONFIG_LEN;
        public static readonly int DEBUG_DMRCFG_LEN = Marshal.SizeOf(typeof(DmrCfgDT));
        public static readonly int DEBUG_DMRSEL_START = DEBUG_DMRCFG_START + DEBUG_DMRCFG_LEN;
    }

    public static class Settings
    {
        /// <summary>
        /// Reads a T from the start of bytes, which must hold at least the size of T.
        /// </summary>
        public static T ByteToStructure<T>(byte[] bytes)
        {
            GCHandle handle = GCHandle.Alloc(bytes, GCHandleType.Pinned);
            try
            {
                return (T)Marshal.PtrToStructure(handle.AddrOfPinnedObject(), typeof(T));
            }
            finally
            {
                handle.Free();
            }
        }

        /// <summary>
        /// The counterpart of ByteToStructure: the bytes of value as the radio holds them.
        /// </summary>
        public static byte[] StructureToByte<T>(T value)
        {
            byte[] bytes = new byte[Marshal.SizeOf(typeof(T))];
            GCHandle handle = GCHandle.Alloc(bytes, GCHandleType.Pinned);
            try
            {
                Marshal.StructureToPtr(value, handle.AddrOfPinnedObject(), false);
                return bytes;
            }
            finally
            {
                handle.Free();
            }
        }
    }
}
