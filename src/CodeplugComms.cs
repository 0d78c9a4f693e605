using System;

namespace DMR
{
    /// <summary>
    /// The standard transfer path: reads from the radio's USB link into MainForm.CommsBuffer at
    /// the radio's own addresses.
    /// </summary>
    public static class CodeplugComms
    {
        public enum CommunicationType { dataRead, calibrationRead }

        private const int BLOCK_SIZE = 32;

        public static CommunicationType CommunicationMode;
        public static int startAddress;
        public static int transferLength;

        /// <summary>
        /// dataRead reads transferLength bytes at startAddress; calibrationRead reads the
        /// calibration area. Reports the percentage done after each block and throws when the
        /// link fails.
        /// </summary>
        public static void Transfer(Action<int> progress)
        {
            int address = startAddress;
            int length = transferLength;
            if (CommunicationMode == CommunicationType.calibrationRead)
            {
                address = CalibrationForm1.CALIBRATION_MEMORY_LOCATION_OFFICIAL_USB_PROTOCOL;
                length = CalibrationForm1.CALIBRATION_DATA_SIZE;
            }
            for (int done = 0; done < length; done += BLOCK_SIZE)
            {
                int count = Math.Min(BLOCK_SIZE, length - done);
                UsbRadioLink.Read(address + done, MainForm.CommsBuffer, address + done, count);
                progress((done + count) * 100 / length);
            }
        }
    }
}
