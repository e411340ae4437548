/*
 * Checks helpers in EVDERIA.Common.Util: gzip and raw compression round trips, control-character
 * replacement, and zip and tar extraction. The extraction tests build their archives with
 * SharpZipLib inside a per-instance temporary folder. NewFolder creates that folder on demand, and
 * Dispose deletes it recursively.
 */
using System;
using System.IO;
using System.Text;
using EVDERIA.Common;
using ICSharpCode.SharpZipLib.Tar;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

namespace NoahSync4.Tests
{
    public class UtilTests : IDisposable
    {
        /// <summary>
        /// A 5000-character run of one letter makes the data highly repetitive, so both compressors
        /// must shrink it.
        /// </summary>
        static readonly byte[] Text = Encoding.UTF8.GetBytes("<EVDERIA postURL=\"http://127.0.0.1/\">" + new string('x', 5000) + "</EVDERIA>");
        readonly string _folder = Path.Combine(Path.GetTempPath(), "utiltests-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// The folder is created only when a test asks for it, and Dispose removes it only if it
        /// exists.
        /// </summary>
        string NewFolder()
        {
            Directory.CreateDirectory(_folder);
            return _folder;
        }

        public void Dispose()
        {
            if (Directory.Exists(_folder))
                Directory.Delete(_folder, true);
        }

        [Fact]
        public void GZipAndRawCompressionRoundTrip()
        {
            MemoryStream gz = new MemoryStream(), raw = new MemoryStream();
            Util.GZipCompress(new MemoryStream(Text), gz, true);
            Util.RawCompress(new MemoryStream(Text), raw, true);
            Assert.True(gz.Length < Text.Length && raw.Length < Text.Length);

            Stream outGz = new MemoryStream(), outRaw = new MemoryStream();
            // Both compressed streams are rewound before decompressing; otherwise reading would
            // start at their end.
            gz.Position = 0;
            raw.Position = 0;
            Util.GZipDecompress(gz, ref outGz);
            Util.RawDecompress(raw, ref outRaw);
            Assert.Equal(Text, ((MemoryStream)outGz).ToArray());
            Assert.Equal(Text, ((MemoryStream)outRaw).ToArray());
        }

        [Fact]
        public void ReplaceNonPrintableCharsReplacesControlCodesOnly()
        {
            // Characters above the ASCII range are kept. Only the 0x07 control code is replaced
            // with "?".
            Assert.Equal("\u0106wik \u0100?", Util.ReplaceNonPrintableChars("\u0106wik \u0100\u0007", "?"));
        }

        [Fact]
        public void ExtractZipFileRefusesAnEntryOutsideTheDestination()
        {
            string folder = NewFolder();
            string zip = Path.Combine(folder, "evil.zip");
            using (ZipOutputStream zs = new ZipOutputStream(File.Create(zip)))
            {
                // The entry name climbs out of the destination with "..". Extraction must throw
                // InvalidDataException and write nothing next to the archive.
                zs.PutNextEntry(new ZipEntry("../escaped.txt"));
                zs.Write(Text, 0, Text.Length);
            }

            string dest = Path.Combine(folder, "out");
            Assert.Throws<InvalidDataException>(() => Util.ExtractZipFile(zip, null, dest));
            Assert.False(File.Exists(Path.Combine(folder, "escaped.txt")));
        }

        [Fact]
        public void ExtractTarUnpacksItsEntries()
        {
            string folder = NewFolder();
            string tar = Path.Combine(folder, "legacy.scl");
            using (TarOutputStream ts = new TarOutputStream(File.Create(tar), Encoding.UTF8))
            {
                TarEntry entry = TarEntry.CreateTarEntry("NOAH.xml");
                // The entry's size must be set before PutNextEntry, because the tar header is
                // written from it.
                entry.Size = Text.Length;
                ts.PutNextEntry(entry);
                ts.Write(Text, 0, Text.Length);
                ts.CloseEntry();
            }

            string dest = Path.Combine(folder, "out");
            Util.ExtractTar(tar, dest);
            Assert.Equal(Text, File.ReadAllBytes(Path.Combine(dest, "NOAH.xml")));
        }
    }
}
