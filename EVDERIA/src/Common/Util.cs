/*
 * Static helpers for XML escaping, control-character replacement, GZip and raw Deflate
 * compression, and extraction of tar and zip archives to a folder. The compressors read the whole
 * input into one buffer and write it through a compression stream that leaves the output open; the
 * decompressors copy a compressed stream into an output stream until it ends. The archive helpers
 * use SharpZipLib and write files below a destination folder.
 */
using System;
using System.Security;
using System.IO;
using System.IO.Compression;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.GZip;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Tar;



namespace EVDERIA.Common
{
	public class Util
	{

		/// <summary>Proviene de NET Serializer</summary>    
		/// <summary>Replaces the XML characters(&gt), (&lt), (&amp), 
		/// (&apos), and (&quot) with their equivalents, 
		/// '&gt;', '&lt;', '&amp;', '&apos;', and '&quot;'</summary>    
		/// <param name="value">The value to escape</param>
		public static string EscapeXML(string value)
		{
			// SecurityElement.Escape turns <, >, &, " and ' into their entity forms; for example
			// a<b becomes a&lt;b.
			return SecurityElement.Escape(value);
		}
		/// <summary>Proviene de NET Serializer</summary>    
		/// <summary>Replaces the XML characters '&gt;', '&lt;', '&amp;', 
		/// '&apos;', and '&quot;' with the (&gt), (&lt), (&amp), (&apos;),
		/// and (&quot) respectively</summary>    
		/// <param name="value">The value to unescape</param>
		public static string UnescapeXML(string value)
		{
			if (String.IsNullOrEmpty(value))
				return value;
			// &amp; is replaced last so escaped entities lose only one level: "&amp;lt;" becomes
			// "&lt;", not "<". Numeric and other named entities are left as they are.
			return value.Replace("&apos;", "'").Replace("&quot;", "\"").Replace("&gt;", ">").Replace("&lt;", "<").Replace("&amp;", "&");

		}

		/// <summary>
		/// Replaces each character below code 32, such as tab, CR and LF, with replaceWith; an
		/// empty replaceWith removes them. DEL (127) and higher characters are kept, and value must
		/// not be null.
		/// </summary>
		public static string ReplaceNonPrintableChars(string value, string replaceWith)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < value.Length; i++)
			{
				char ch = value[i];
				if (ch < 32)
				{
					sb.Append(replaceWith);
				}
				else
				{
					sb.Append(ch);
				}
			}
			return sb.ToString();

		}



		public static void GZipCompress(Stream infile, Stream OutputStream, bool closeInputStream)
		{
			try
			{
				// The whole input, sized from Length, must arrive in one Read, so the stream must
				// support Length; a short read closes the input whatever closeInputStream says and
				// ends in the wrapped exception below.
				byte[] buffer = new byte[infile.Length];
				if (infile.Read(buffer, 0, buffer.Length) != buffer.Length)
				{
					infile.Close();
					throw new Exception("GZipCompress: Unable to read data from input stream!");
				}
				if (closeInputStream)
					infile.Close();

				// leaveOpen is true, so closing the GZipStream flushes the compressed data and
				// GZip footer but keeps OutputStream open for the caller.
				System.IO.Compression.GZipStream outputFileStream = new System.IO.Compression.GZipStream(OutputStream, System.IO.Compression.CompressionMode.Compress, true);

				outputFileStream.Write(buffer, 0, buffer.Length);
				outputFileStream.Close();

			}
			catch (Exception e)
			{
				// Every failure, including the short read above, reaches the caller wrapped, with
				// the original as InnerException.
				throw new Exception("GZipCompress: Error Compressing file.", e);
			}
		}

		public static void RawCompress(Stream infile, Stream OutputStream, bool closeInputStream)
		{
			try
			{
				byte[] buffer = new byte[infile.Length];
				if (infile.Read(buffer, 0, buffer.Length) != buffer.Length)
				{
					infile.Close();
					throw new Exception("GZipCompress: Unable to read data from input stream!");
				}
				if (closeInputStream)
					infile.Close();

				// Same as GZipCompress but writes a raw Deflate stream with no GZip header or
				// footer; RawDecompress reverses it.
				System.IO.Compression.DeflateStream outputFileStream = new System.IO.Compression.DeflateStream(OutputStream, System.IO.Compression.CompressionMode.Compress, true);

				outputFileStream.Write(buffer, 0, buffer.Length);
				outputFileStream.Close();

			}
			catch (Exception e)
			{
				throw new Exception("RawCompress: Error Compressing file.", e);
			}
		}

		public static void GZipDecompress(Stream originalFileStream, ref Stream OutStream)
		{
            // Disposing the GZipStream also closes originalFileStream; OutStream stays open,
            // positioned after the decompressed data.
            using (System.IO.Compression.GZipStream decompressionStream = new System.IO.Compression.GZipStream(originalFileStream, System.IO.Compression.CompressionMode.Decompress))
            {
                decompressionStream.CopyTo(OutStream);
            }
		}

		public static void RawDecompress(Stream originalFileStream, ref Stream OutStream)
		{
            // Reverses RawCompress; as with GZipDecompress, the input stream is closed on dispose
            // and OutStream is left open.
            using (System.IO.Compression.DeflateStream decompressionStream = new System.IO.Compression.DeflateStream(originalFileStream, System.IO.Compression.CompressionMode.Decompress))
            {
                decompressionStream.CopyTo(OutStream);
            }
		}
		public static void ExtractTar(string tarFileName, string destFolder)
		{

			// The using block closes the file stream even if extraction throws before the explicit
			// Close calls.
			using (FileStream inStream = File.OpenRead(tarFileName))
			{
				TarArchive tarArchive = TarArchive.CreateInputTarArchive(inStream);
				tarArchive.ExtractContents(destFolder);
				tarArchive.Close();
				inStream.Close();
			}

		}
        public static void ExtractZipFile(string archiveFilenameIn, string password, string outFolder)
        {

            ZipFile zf = null;

            try
            {
                zf = new ZipFile(File.OpenRead(archiveFilenameIn));

                // The base folder is made absolute and given a trailing separator so the prefix
                // test below matches whole folder names: with base C:\out\, a path C:\out2\a.txt
                // does not match. An empty outFolder means the current directory.
                string baseFolder = Path.GetFullPath(String.IsNullOrEmpty(outFolder) ? "." : outFolder);
                if (!baseFolder.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    baseFolder += Path.DirectorySeparatorChar;
                }

                if (!String.IsNullOrEmpty(password))
                {
                    zf.Password = password;     // AES encrypted entries are handled automatically
                }
                // Directory entries are skipped and each file's folders are created as needed;
                // files written before a failing entry remain on disk.
                foreach (ZipEntry zipEntry in zf)
                {
                    if (!zipEntry.IsFile)
                    {
                        continue;           // Ignore directories
                    }
                    String entryFileName = zipEntry.Name;

                    byte[] buffer = new byte[4096];     // 4K is optimum

                    Stream zipStream = zf.GetInputStream(zipEntry);

                    String fullZipToPath = Path.GetFullPath(Path.Combine(baseFolder, entryFileName));
                    // Example: entry ..\x.txt under C:\out\ resolves to C:\x.txt, fails this test
                    // and stops extraction with InvalidDataException.
                    if (!fullZipToPath.StartsWith(baseFolder, StringComparison.OrdinalIgnoreCase))
                    {
                        throw new InvalidDataException("Zip entry '" + entryFileName + "' is outside of the destination folder.");
                    }
                    string directoryName = Path.GetDirectoryName(fullZipToPath);
                    if (directoryName.Length > 0)
                        Directory.CreateDirectory(directoryName);

                    // Unzip file in buffered chunks. This is just as fast as unpacking to a buffer the full size
                    // of the file, but does not waste memory.
                    // The "using" will close the stream even if an exception occurs.

                    using (FileStream streamWriter = File.Create(fullZipToPath))
                    {
                        StreamUtils.Copy(zipStream, streamWriter, buffer);
                    }
                }
            }
            finally
            {
                if (zf != null)
                {
                    zf.IsStreamOwner = true; // Makes close also shut the underlying stream
                    zf.Close(); // Ensure we release resources
                }
            }
        }
	}
}
