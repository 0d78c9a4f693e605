namespace DMR
{
    /// <summary>
    /// One transfer with the radio: transferLength bytes from startDataAddressInTheRadio, kept in
    /// dataBuff from localDataBufferStartPosition on.
    /// </summary>
    public class OpenGD77CommsTransferData
    {
        public enum CommsAction { NONE }

        public enum CommsDataMode { DataModeReadFlash }

        public CommsDataMode mode;
        public byte[] dataBuff;
        public int localDataBufferStartPosition;
        public int startDataAddressInTheRadio;
        public int transferLength;
        public int responseCode;

        public OpenGD77CommsTransferData(CommsAction action)
        {
        }
    }
}
