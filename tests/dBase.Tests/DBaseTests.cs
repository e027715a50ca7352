using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using Xunit;

namespace dBase.Tests
{
    public class DBaseTests
    {
        // Schreibt eine dBase-III-Tabelle: Kopf, Felder (Name, Typ, Größe, Nachkommastellen), 0x0D,
        // Datensätze mit Löschkennung, 0x1A. Jedes Zeichen wird als ein Byte (Latin-1) geschrieben.
        private static string writeTable(object[][] fields, string[] records)
        {
            List<byte> data = new List<byte>();
            // Starts at 1 for the deletion-marker byte in front of each record; the six test
            // fields add up to 1+10+3+7+1+10+8 = 40.
            int recsize = 1;
            foreach (object[] f in fields) recsize += (int)f[2];
            // A 32-byte header, a 32-byte descriptor per field and one terminator byte: for six
            // fields 32+192+1 = 225, the Headersize the test expects.
            int headersize = 32 + 32 * fields.Length + 1;
            data.AddRange(new byte[] { 3, 126, 12, 13 });
            // 4 leading bytes, the 4-byte record count, 2-byte header size and 2-byte record
            // length, then 20 zero bytes, fill the header to 32 bytes.
            data.AddRange(BitConverter.GetBytes((uint)records.Length));
            data.AddRange(BitConverter.GetBytes((ushort)headersize));
            data.AddRange(BitConverter.GetBytes((ushort)recsize));
            data.AddRange(new byte[20]);
            foreach (object[] f in fields)
            {
                // Names are zero-padded to 11 bytes; a longer name would run past the array and
                // throw.
                byte[] name = new byte[11];
                for (int i = 0; i < ((string)f[0]).Length; i++) name[i] = (byte)((string)f[0])[i];
                data.AddRange(name);
                // Type (1), 4 zero bytes, size (1), decimals (1) and 14 zero bytes complete the
                // 32-byte descriptor.
                data.Add((byte)(char)f[1]);
                data.AddRange(new byte[4]);
                data.Add((byte)(int)f[2]);
                data.Add((byte)(int)f[3]);
                data.AddRange(new byte[14]);
            }
            data.Add(13);
            foreach (string r in records)
            {
                // Each record string must be exactly recsize characters, marker included.
                Assert.Equal(recsize, r.Length);
                foreach (char c in r) data.Add((byte)c);
            }
            data.Add(26);
            string path = Path.GetTempFileName();
            File.WriteAllBytes(path, data.ToArray());
            return path;
        }

        [Fact]
        public void readdBaseFile2String_liestKopfFelderUndNichtGeloeschteDatensaetze()
        {
            // Fixes the thread culture so the expected number text doesn't depend on the machine's
            // settings.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            // The second record begins with '*', so it counts as deleted and must not appear in
            // the report.
            string path = writeTable(
                new[]
                {
                    new object[] { "NAME", 'C', 10, 0 },
                    new object[] { "AGE", 'N', 3, 0 },
                    new object[] { "PRICE", 'N', 7, 2 },
                    new object[] { "OK", 'L', 1, 0 },
                    new object[] { "NOTE", 'M', 10, 0 },
                    new object[] { "BORN", 'D', 8, 0 },
                },
                new[]
                {
                    " M\u00fcller     42" + "1234.50" + "T" + "         1" + "19800115",
                    "*Gel\u00f6scht    7" + "   1.00" + "F" + "         2" + "19990101",
                    " Schmidt    -5" + "  -0.25" + "N" + "          " + "20011231",
                });
            try
            {
                string s;
                // Ein anderes Programm hält die Datei nur lesend offen.
                using (new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
                    s = new DBase().readdBaseFile2String(path);
                string nl = Environment.NewLine;

                // The header and field blocks are matched with literal \r\n, the record lines with
                // Environment.NewLine.
                Assert.Contains("Id: 3\r\nDatum: 2026.12.13\r\nAnz-Datens\u00e4tze: 3\r\n" +
                    "Headersize: 225\r\nL\u00e4nge eines Datensatzes: 40", s);
                Assert.Contains("fieldname: NAME\r\nTyp: C\r\nsize: 10\r\nnk: 0\r\n", s);
                Assert.Contains("fieldname: AGE\r\nTyp: I\r\nsize: 3\r\nnk: 0\r\n", s);
                Assert.Contains("fieldname: PRICE\r\nTyp: F\r\nsize: 7\r\nnk: 2\r\n", s);
                Assert.Contains("fieldname: OK\r\nTyp: L\r\n", s);
                Assert.Contains("fieldname: NOTE\r\nTyp: M\r\nsize: 10\r\n", s);
                Assert.Contains("fieldname: BORN\r\nTyp: D\r\n", s);
                // Values are trimmed and each is followed by five spaces; T and N come out as True
                // and False, the date stays as stored, and the memo field's values 1 and 2 are
                // left out, so "Müller" is followed directly by 42.
                Assert.Contains("anzDatensaetze:2" + nl +
                    "M\u00fcller     42     1234.50     True     19800115     " + nl +
                    "Schmidt     -5     -0.25     False     20011231     " + nl, s);
                Assert.DoesNotContain("Gel\u00f6scht", s);
                Assert.DoesNotContain("Fehler", s);
            }
            finally
            {
                // Runs even when an assertion fails, so no temporary file is left behind.
                File.Delete(path);
            }
        }

        [Fact]
        public void readdBaseFile2String_meldetFehlendeDatei()
        {
            // A fresh GUID in the name makes sure the file doesn't exist.
            string path = Path.Combine(Path.GetTempPath(), "fehlt_" + Guid.NewGuid().ToString() + ".dbf");

            string s = new DBase().readdBaseFile2String(path);

            string nl = Environment.NewLine;
            // The error text starts with the message, then the path indented by two spaces on its
            // own line.
            Assert.StartsWith("Fehler beim \u00d6ffnen der Datei:" + nl + "  " + path + nl, s);
        }
    }
}
