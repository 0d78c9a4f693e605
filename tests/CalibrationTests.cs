using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DMR;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class CalibrationTests
{
    // The band controls are held per process, so every test works on the same form.
    private static readonly CalibrationForm1 form = new CalibrationForm1();

    /// <summary>
    /// Throws NullReferenceException when no private instance field has this name, and
    /// InvalidCastException when it is not a T.
    /// </summary>
    private static T Field<T>(string name)
    {
        return (T)typeof(CalibrationForm1).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
    }

    private static void Click(string button)
    {
        // Calls the protected OnClick to raise the Click handlers directly; PerformClick would do
        // nothing, because it requires a selectable button and the form is never shown.
        typeof(Button).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Field<Button>(button), new object[] { EventArgs.Empty });
    }

    private static byte[] Pattern(int length, int seed)
    {
        // Byte i is i*7+seed cut to its low byte; with seed 1, index 37 gives 260, stored as 4.
        return Enumerable.Range(0, length).Select(i => (byte)(i * 7 + seed)).ToArray();
    }

    /// <summary>
    /// Starts the stand-in radio on image, linked as /dev/serial/by-id/usb-0-test-radio; disposing
    /// the result stops it.
    /// </summary>
    private sealed class Radio : IDisposable
    {
        private readonly Process process;
        /// <summary>
        /// GetTempFileName creates the empty file, which the constructor then overwrites with the
        /// image.
        /// </summary>
        public readonly string Image = Path.GetTempFileName();

        public Radio(byte[] image)
        {
            File.WriteAllBytes(Image, image);
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/radio");
            process = Process.Start(new ProcessStartInfo(exe, Image + " usb-0-test-radio") { UseShellExecute = false, RedirectStandardOutput = true });
            // Blocks until the radio prints its first line or closes its output, so no test talks
            // to it earlier.
            process.StandardOutput.ReadLine();
        }

        public void Signal(string signal)
        {
            // Waits for kill to finish, so the signal has been sent before the caller goes on.
            Process.Start("kill", "-" + signal + " " + process.Id).WaitForExit();
        }

        public void Dispose()
        {
            // A stopped process keeps TERM pending until continued, so without CONT first a test
            // that sent STOP would hang in WaitForExit.
            Signal("CONT");
            Signal("TERM");
            process.WaitForExit();
            // File.Delete does not throw when a test has already removed the image.
            File.Delete(Image);
        }
    }

    [Fact]
    public void BlocksShowInTheirControlsAndComeBack()
    {
        BK4819CfgDT bk = form.Data;
        bk.gain1Tuning = 7;
        bk.SqControl = Pattern(96, 1);
        form.Data = bk;
        Assert.Equal(7, Field<NumericUpDown>("gain1Tuning").Value);
        // Each of the 16 controls shows 6 bytes of the 96-byte block: control k holds bytes 6k to
        // 6k+5, so control 15 holds bytes 90 to 95.
        Assert.Equal(Pattern(96, 1).Skip(90), SqControlManager.GetControlByIndex(15).Values);

        DebugCfgDT debug = form.Data2;
        debug.VoxLevel5 = 200;
        form.Data2 = debug;
        Assert.Equal(200, Field<NumericUpDown>("nudVoxLevel5").Value);

        DmrCfgDT dmr = form.DataDmr;
        dmr.Sq3288Control = Pattern(96, 2);
        form.DataDmr = dmr;
        Assert.Equal(Pattern(96, 2).Take(6), Sq3288ControlManager.GetControlByIndex(0).Values);

        // Setting the controls directly and then reading the properties shows that the getters
        // gather their values from the controls; control 3 maps to bytes 18 to 23.
        Field<NumericUpDown>("nudbFilter_Bypass_N").Value = 33;
        Field<NumericUpDown>("biasOutPut").Value = 34;
        Field<NumericUpDown>("nudU_RfTime_Offset_M").Value = 35;
        Sq3288ControlManager.GetControlByIndex(3).Values = new byte[] { 1, 2, 3, 4, 5, 6 };
        Assert.Equal(33, form.DataDmr.bFilter_Bypass_N);
        Assert.Equal(34, form.Data.biasOutPut);
        Assert.Equal(35, form.Data2.U_RfTime_Offset_M);
        Assert.Equal(new byte[] { 1, 2, 3, 4, 5, 6 }, form.DataDmr.Sq3288Control.Skip(18).Take(6));
    }

    [Fact]
    public void ReadFromRadioShowsEveryBlock()
    {
        // Image length DEBUG_DMRSEL_START covers all three blocks: BK4819 at 0, debug config at
        // DEBUG_CONFIG_START and the DMR block running to the end.
        byte[] image = Pattern(CpsAddrCfg.DEBUG_DMRSEL_START, 3);
        using (new Radio(image))
            Click("btnReadFromRadio");
        Assert.Equal("读频成功", Field<Label>("lblMessage").Text);
        Assert.Equal(100, Field<ProgressBar>("progressBar1").Value);
        Assert.Equal(image.Take(CpsAddrCfg.DEBUG_BK4819_LEN), Settings.StructureToByte(form.Data));
        Assert.Equal(image.Skip(CpsAddrCfg.DEBUG_CONFIG_START).Take(CpsAddrCfg.DEBUG_CONFIG_LEN), Settings.StructureToByte(form.Data2));
        Assert.Equal(image.Skip(CpsAddrCfg.DEBUG_DMRCFG_START), Settings.StructureToByte(form.DataDmr));
        // The DMR block ends the image, so its final byte is the last byte of Sq3288Control, shown
        // as byte 5 of control 15.
        Assert.Equal(image[CpsAddrCfg.DEBUG_DMRSEL_START - 1], Sq3288ControlManager.GetControlByIndex(15).Values[5]);
    }

    [Fact]
    public void ReadFromRadioGivesUpOnASilentRadio()
    {
        // A value set before the failed read must survive it, as the last assertion checks.
        Field<NumericUpDown>("biasOutPut").Value = 34;
        using (Radio radio = new Radio(new byte[16]))
        {
            // A stopped radio never answers, so the read runs out of timeout retries and leaves
            // the progress bar at 0.
            radio.Signal("STOP");
            Assert.False(form.readDataFromRadio());
        }
        Assert.Equal("读取失败：超时重试次数已达上限", Field<Label>("lblMessage").Text);
        Assert.Equal(0, Field<ProgressBar>("progressBar1").Value);
        Assert.Equal(34, form.Data.biasOutPut);
    }

    [Fact]
    public void ReadFromRadioGivesUpOnRefusedRequests()
    {
        using (Radio radio = new Radio(new byte[16]))
        {
            // Removing the image while the radio keeps running gives the response-error message,
            // not the timeout one.
            File.Delete(radio.Image);
            Assert.False(form.readDataFromRadio());
        }
        Assert.Equal("读取失败：响应错误重试次数已达上限", Field<Label>("lblMessage").Text);
    }

    [Fact]
    public void ChecksumCoversTheRequestHeader()
    {
        byte[] request = { (byte)'T', (byte)'I', (byte)'D', 0, 6, 1, 0, 0, 0, 0x90, 0x90, 0 };
        // The expected value equals indices 3 through 10 summed (0+6+1+0+0+0+0x90+0x90 = 0x127)
        // with only the low byte, 0x27, kept.
        Assert.Equal(0x27, tid.Common.CalculateChecksum(request, 3, 10));
    }

    [Fact]
    public void WriteProfileStringWritesAndReplaces()
    {
        string ini = Path.ChangeExtension(typeof(IniFileUtils).Assembly.Location, ".ini");
        File.WriteAllLines(ini, new[] { "[Other]", "LastCommPort=keep" });
        IniFileUtils.WriteProfileString("Setup", "LastCommPort", "/dev/a");
        IniFileUtils.WriteProfileString("Setup", "Other", "x");
        IniFileUtils.WriteProfileString("setup", "lastcommport", "/dev/b");
        // Section and key match without regard to case; the replaced key keeps its place but takes
        // the case of the latest write, the new section is appended, and the other section is left
        // alone.
        Assert.Equal(new[] { "[Other]", "LastCommPort=keep", "[Setup]", "lastcommport=/dev/b", "Other=x" }, File.ReadAllLines(ini));
    }

    [Fact]
    public void StandardTransferReadsTheCalibrationArea()
    {
        int location = CalibrationForm1.CALIBRATION_MEMORY_LOCATION_OFFICIAL_USB_PROTOCOL;
        byte[] image = Pattern(location + 100, 5);
        string file = Path.GetTempFileName();
        File.WriteAllBytes(file, image);
        Environment.SetEnvironmentVariable("USB_RADIO_IMAGE", file);
        // Filling the buffer with 0xFF shows which bytes the read overwrote: the byte just before
        // location must stay 0xFF.
        MainForm.CommsBuffer = Enumerable.Repeat((byte)0xFF, 1048576).ToArray();
        CodeplugComms.CommunicationMode = CodeplugComms.CommunicationType.calibrationRead;
        Assert.Equal(DialogResult.OK, new CommPrgForm(true).ShowDialog());
        Assert.Equal(image.Skip(location), MainForm.CommsBuffer.Skip(location).Take(100));
        // Bytes past the end of the image read as 0, so the rest of the calibration area comes
        // back as zeros.
        Assert.All(MainForm.CommsBuffer.Skip(location + 100).Take(CalibrationForm1.CALIBRATION_DATA_SIZE - 100), b => Assert.Equal(0, b));
        Assert.Equal(0xFF, MainForm.CommsBuffer[location - 1]);

        File.Delete(file);
        // With the image gone the link's read throws, and the dialog ends with Abort.
        Assert.Equal(DialogResult.Abort, new CommPrgForm(true).ShowDialog());
    }

    [Fact]
    public void SavedFileReadsBack()
    {
        byte[] saved = Pattern(CpsAddrCfg.DEBUG_DMRSEL_START, 9);
        string file = Path.GetTempFileName();
        File.WriteAllBytes(file, saved);
        Assert.True(form.readFromFile(file));
        File.Delete(file);
        // Saving right after a load must reproduce the loaded file byte for byte.
        form.saveToFile(file);
        Assert.Equal(saved, File.ReadAllBytes(file));

        form.Data = Settings.ByteToStructure<BK4819CfgDT>(new byte[CpsAddrCfg.DEBUG_BK4819_LEN]);
        Assert.True(form.readFromFile(file));
        Assert.Equal(saved.Take(CpsAddrCfg.DEBUG_BK4819_LEN), Settings.StructureToByte(form.Data));

        // A file one byte short is rejected, and the form keeps the blocks it already had.
        File.WriteAllBytes(file, new byte[CpsAddrCfg.DEBUG_DMRSEL_START - 1]);
        Assert.False(form.readFromFile(file));
        Assert.Equal("读文件失败：文件长度不符", Field<Label>("lblMessage").Text);
        Assert.Equal(saved.Take(CpsAddrCfg.DEBUG_BK4819_LEN), Settings.StructureToByte(form.Data));
        File.Delete(file);
    }

    [Fact]
    public void WrittenBlocksReadBackFromTheRadio()
    {
        byte[] written = Pattern(CpsAddrCfg.DEBUG_DMRSEL_START, 11);
        // The radio starts on an empty image, so after the write its file must be exactly the
        // three blocks.
        using (Radio radio = new Radio(new byte[0]))
        {
            form.Data = Settings.ByteToStructure<BK4819CfgDT>(written);
            form.Data2 = Settings.ByteToStructure<DebugCfgDT>(written.Skip(CpsAddrCfg.DEBUG_CONFIG_START).ToArray());
            form.DataDmr = Settings.ByteToStructure<DmrCfgDT>(written.Skip(CpsAddrCfg.DEBUG_DMRCFG_START).ToArray());
            Click("btnWrite");
            Assert.Equal("写频成功", Field<Label>("lblMessage").Text);
            Assert.Equal(written, File.ReadAllBytes(radio.Image));

            form.Data = Settings.ByteToStructure<BK4819CfgDT>(new byte[CpsAddrCfg.DEBUG_BK4819_LEN]);
            Assert.True(form.readDataFromRadio());
            Assert.Equal(written.Take(CpsAddrCfg.DEBUG_BK4819_LEN), Settings.StructureToByte(form.Data));
        }
    }
}
