// Stand-in for the wrapper of the Windows device-setup API, which this platform lacks: a serial
// port's friendly name is the name of its entry in /dev/serial/by-id.
using System;
using System.IO;
using System.Linq;

namespace DMR
{
    public static class SetupDiWrap
    {
        private const string ByIdFolder = "/dev/serial/by-id";

        /// <summary>
        /// The friendly names of the serial ports, in ordinal order; none when the folder is missing.
        /// </summary>
        public static string[] FriendlyNames()
        {
            if (!Directory.Exists(ByIdFolder))
                return new string[0];
            return Directory.GetFileSystemEntries(ByIdFolder).Select(Path.GetFileName).OrderBy(name => name, StringComparer.Ordinal).ToArray();
        }

        /// <summary>
        /// The path of the first port whose friendly name starts with prefix, ignoring case, or null.
        /// </summary>
        public static string ComPortNameFromFriendlyNamePrefix(string prefix)
        {
            return FriendlyNames().Where(name => name.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                .Select(name => Path.Combine(ByIdFolder, name)).FirstOrDefault();
        }
    }
}
