/*
 * Builds fixed-width text files for the upload tests to read. Sample gives two states of cities,
 * with a blank line between them. State adds the six header lines, and City adds a city's three
 * lines, with each value placed at a fixed column by Fields. Write saves the lines to a new
 * temporary file and returns its path. Nothing here deletes that file.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace AlreRio.Modules.Tests
{
    /// <summary>
    /// Writes data files in the fixed-width form the upload reads: a title line, the state header
    /// line, four heading lines, then three lines a city.
    /// </summary>
    internal static class TaxDataFile
    {
        public static List<string> Sample()
        {
            List<string> lines = new List<string>();
            State(lines, "OHIO");
            City(lines, "AKRON", "2.500", "0.000", "2.500", "AKRON CITY", "390101", "R", "SUMMIT", "", "");
            City(lines, "ALLIANCE", "2.000", "0.500", "2.000", "ALLIANCE CITY", "390102", "N", "STARK", "", "");
            lines.Add("");
            State(lines, "PENNSYLVANIA");
            City(lines, "PITTSBURGH", "1.000", "2.000", "3.000", "PITTSBURGH CITY", "700102", "R", "ALLEGHENY", "SCHOOL DISTRICT", "NONE");
            City(lines, "PHILADELPHIA", "3.928", "0.000", "3.928", "PHILA CITY", "510101", "R", "PHILADELPHIA", "", "");
            City(lines, "PIKE TWP", "1.000", "", "1.000", "PIKE", "", "", "", "", "");
            // Replaces the last line PIKE TWP added, which holds its code line. The replacement
            // puts only 700999 at column 11 and leaves that line's other fields out.
            lines[lines.Count - 1] = Fields(new KeyValuePair<int, string>(11, "700999"));
            return lines;
        }

        public static void State(List<string> lines, string name)
        {
            lines.Add("LOCAL TAX RATES");
            // The state line is the start tag, a colon and the name, padded to 80 characters.
            lines.Add((CityTaxDataFileTests.StartTag + ": " + name).PadRight(80));
            lines.Add("LOCAL NAME");
            lines.Add("RATES");
            lines.Add("CODES");
            lines.Add(new string('-', 80));
        }

        public static void City(List<string> lines, string localName, string locRate, string schlRate, string whRate, string w2Name,
            string localCD, string resInd, string countyName, string additionalJur, string comments)
        {
            lines.Add(Fields(new KeyValuePair<int, string>(4, localName)));
            lines.Add(Fields(new KeyValuePair<int, string>(64, locRate), new KeyValuePair<int, string>(75, schlRate),
                new KeyValuePair<int, string>(88, whRate), new KeyValuePair<int, string>(100, w2Name)));
            lines.Add(Fields(new KeyValuePair<int, string>(11, localCD), new KeyValuePair<int, string>(21, resInd),
                new KeyValuePair<int, string>(30, countyName), new KeyValuePair<int, string>(48, additionalJur),
                new KeyValuePair<int, string>(93, comments)));
        }

        /// <summary>
        /// Each field is padded with spaces up to its column, written, then followed by one space.
        /// For "AKRON" at column 4, that gives four spaces, AKRON and a space, a length of 10.
        /// Columns must rise and leave room for the previous value. Otherwise the padding count is
        /// negative and Append throws.
        /// </summary>
        private static string Fields(params KeyValuePair<int, string>[] fields)
        {
            StringBuilder line = new StringBuilder();
            foreach (KeyValuePair<int, string> field in fields)
                line.Append(' ', field.Key - line.Length).Append(field.Value).Append(' ');
            return line.ToString();
        }

        public static string Write(List<string> lines)
        {
            // GetTempFileName creates a new empty file, and WriteAllLines then replaces its
            // content.
            string path = Path.GetTempFileName();
            File.WriteAllLines(path, lines);
            return path;
        }
    }
}
