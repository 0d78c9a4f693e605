namespace tid
{
    public static class Common
    {
        /// <summary>
        /// The low byte of the sum of buffer[start] to buffer[end], both included.
        /// </summary>
        public static byte CalculateChecksum(byte[] buffer, int start, int end)
        {
            int sum = 0;
            for (int i = start; i <= end; i++)
                sum += buffer[i];
            return (byte)sum;
        }
    }
}
