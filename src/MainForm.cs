namespace DMR
{
    public static class MainForm
    {
        /// <summary>
        /// The standard transfer path's buffer, indexed by the radio's own addresses.
        /// </summary>
        public static byte[] CommsBuffer;
    }
}
