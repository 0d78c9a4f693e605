// Stand-in for the radio's USB link on the standard transfer path, which is a device: it reads
// the memory image file named by the environment setting USB_RADIO_IMAGE, the same image the
// stand-in radio (radio.c) serves. Address 0 is the file's first byte; bytes past its end read as 0.
using System;
using System.IO;

namespace DMR
{
    public static class UsbRadioLink
    {
        /// <summary>
        /// Reads count bytes from the radio's address into buffer at offset; throws when the image
        /// cannot be read.
        /// </summary>
        public static void Read(int address, byte[] buffer, int offset, int count)
        {
            using (FileStream image = File.OpenRead(Environment.GetEnvironmentVariable("USB_RADIO_IMAGE")))
            {
                Array.Clear(buffer, offset, count);
                image.Position = address;
                int got;
                while (count > 0 && (got = image.Read(buffer, offset, count)) > 0)
                {
                    offset += got;
                    count -= got;
                }
            }
        }
    }
}
