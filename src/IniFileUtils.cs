using System;
using System.Collections.Generic;
using System.IO;

namespace DMR
{
    public static class IniFileUtils
    {
        /// <summary>
        /// The program's settings file, beside the executable.
        /// </summary>
        private static readonly string FileName = Path.ChangeExtension(typeof(IniFileUtils).Assembly.Location, ".ini");

        /// <summary>
        /// Sets key=value under [section] of the settings file, replacing that key's earlier
        /// value and keeping the rest of the file. Sections and keys match ignoring case; a null
        /// value removes the key.
        /// </summary>
        public static void WriteProfileString(string section, string key, string value)
        {
            List<string> lines = new List<string>(File.Exists(FileName) ? File.ReadAllLines(FileName) : new string[0]);
            int sectionLine = lines.FindIndex(line => line.Trim().Equals("[" + section + "]", StringComparison.OrdinalIgnoreCase));
            if (sectionLine < 0)
            {
                lines.Add("[" + section + "]");
                sectionLine = lines.Count - 1;
            }
            int end = sectionLine + 1;
            while (end < lines.Count && !lines[end].TrimStart().StartsWith("["))
                end++;
            int keyLine = lines.FindIndex(sectionLine + 1, end - sectionLine - 1,
                line => line.Split('=')[0].Trim().Equals(key, StringComparison.OrdinalIgnoreCase) && line.Contains("="));
            if (keyLine >= 0)
                lines.RemoveAt(keyLine);
            else
                keyLine = end;
            if (value != null)
                lines.Insert(keyLine, key + "=" + value);
            File.WriteAllLines(FileName, lines);
        }
    }
}
