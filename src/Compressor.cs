/*
 * Provides string and file compression helpers: GZip through Ionic.Zlib, BZip2 through
 * SharpZipLib, plain Base64, and zip extraction. The in-memory GZip form is Base64 of a 4-byte
 * length prefix followed by the compressed bytes. With the optional flag, a leading '0' or '1'
 * marks plain or compressed text, so compress and decompress must be called with the same
 * IsOptional value. The file helpers write and read raw GZip text with no prefix.
 */
using System;
using System.IO;
using System.Text;

public class Compressor
{
	public Compressor()
	{
	}

    public static void CompressStringGZipToFile(string Filename, string Text)
    {
        // FileMode.Create overwrites any existing file at this path.
        using (FileStream decompressedFileStream = new FileStream(Filename, FileMode.Create))
        {
            using (Ionic.Zlib.GZipStream decompressionStream = new Ionic.Zlib.GZipStream(decompressedFileStream, Ionic.Zlib.CompressionMode.Compress))
            {
                using (StreamWriter writer = new StreamWriter(decompressionStream))
                {
                    writer.Write(Text);
                    writer.Close();
                }
            }
        }
    }

    public static string ReadStringGZipFromFile(string Filename)
    {
        if (!File.Exists(Filename))
        {
            // A missing file yields an empty string rather than null.
            return string.Empty;
        }

        string text = null;
        using (FileStream decompressedFileStream = new FileStream(Filename, FileMode.Open))
        {
            using (Ionic.Zlib.GZipStream decompressionStream = new Ionic.Zlib.GZipStream(decompressedFileStream, Ionic.Zlib.CompressionMode.Decompress))
            {
                using (StreamReader reader = new StreamReader(decompressionStream))
                {
                    text = reader.ReadToEnd();

                    reader.Close();
                }
            }
        }
        return text;
    }

    public static string CompressStringGZip(string text, bool IsOptional)
    {
        if (text == null)
            text = string.Empty;

        // Short optional text is stored uncompressed behind a "0" marker; "abc" becomes "0abc".
        if (IsOptional && text.Length < 2000)
            return "0" + text;

        var buffer = Encoding.UTF8.GetBytes(text);
        var ms = new MemoryStream();
        // Passing true leaves the MemoryStream open after the GZip stream closes, so the
        // compressed bytes can still be read back.
        using (var zip = new Ionic.Zlib.GZipStream(ms, Ionic.Zlib.CompressionMode.Compress, true))
        {
            zip.Write(buffer, 0, buffer.Length);
            zip.Close();
        }

        ms.Position = 0;

        var compressed = new byte[ms.Length];
        ms.Read(compressed, 0, compressed.Length);

        ms.Close();

        // In the layout, bytes 0–3 hold the UTF-8 byte length from BitConverter and the rest is
        // GZip data. For example, 5000 text bytes compressed to 800 give an 804-byte buffer.
        var gzBuffer = new byte[compressed.Length + 4];
        System.Buffer.BlockCopy(compressed, 0, gzBuffer, 4, compressed.Length);
        System.Buffer.BlockCopy(System.BitConverter.GetBytes(buffer.Length), 0, gzBuffer, 0, 4);
        string result = Convert.ToBase64String(gzBuffer);
        if (IsOptional)
            result = "1" + result;

        return result;
    }

    public static string DecompressStringGZip(string compressedText, bool IsOptional = false)
    {
        if (IsOptional)
        {
            // The first character is taken as the marker. '0' returns the remainder unchanged; any
            // other character treats the remainder as Base64 GZip.
            char indicator = compressedText[0];
            compressedText = compressedText.Substring(1);

            if (indicator == '0')
                return compressedText;
        }
        
        var gzBuffer = Convert.FromBase64String(compressedText);
        using (var ms = new MemoryStream())
        {
            // The length prefix sizes the output buffer before decompression begins.
            var msgLength = System.BitConverter.ToInt32(gzBuffer, 0);
            ms.Write(gzBuffer, 4, gzBuffer.Length - 4);

            var buffer = new byte[msgLength];

            ms.Position = 0;
            using (var zip = new Ionic.Zlib.GZipStream(ms, Ionic.Zlib.CompressionMode.Decompress))
            {
                zip.Read(buffer, 0, buffer.Length);
                zip.Close();
            }

            return Encoding.UTF8.GetString(buffer);
        }
    }

    /// <summary>
    /// Base64 of the BZip2-compressed UTF-8 text.
    /// </summary>
    public static string CompressStringBZip(string text)
    {
        byte[] buffer = Encoding.UTF8.GetBytes(text ?? string.Empty);
        using (MemoryStream ms = new MemoryStream())
        {
            using (ICSharpCode.SharpZipLib.BZip2.BZip2OutputStream bzip = new ICSharpCode.SharpZipLib.BZip2.BZip2OutputStream(ms, 9))
            {
                // The MemoryStream stays open after the BZip2 stream is disposed, which flushes
                // its last block, so ToArray sees the complete output. Level 9 is the largest
                // block size.
                bzip.IsStreamOwner = false;
                bzip.Write(buffer, 0, buffer.Length);
            }
            return Convert.ToBase64String(ms.ToArray());
        }
    }

    /// <summary>
    /// The reverse of CompressStringBZip; an empty string stays empty.
    /// </summary>
    public static string DecompressStringBZip(string compressedText)
    {
        if (string.IsNullOrEmpty(compressedText))
            return string.Empty;
        using (MemoryStream ms = new MemoryStream(Convert.FromBase64String(compressedText)))
        using (ICSharpCode.SharpZipLib.BZip2.BZip2InputStream bzip = new ICSharpCode.SharpZipLib.BZip2.BZip2InputStream(ms))
        using (StreamReader reader = new StreamReader(bzip, Encoding.UTF8))
        {
            return reader.ReadToEnd();
        }
    }

    public static string EncodeTo64(string text)
    {
        // Only exactly empty input short-circuits. Other text is encoded to UTF-8 and then to
        // Base64.
        if (text == string.Empty)
            return string.Empty;

        byte[] toEncodeAsBytes = System.Text.Encoding.UTF8.GetBytes(text);
        string returnValue = Convert.ToBase64String(toEncodeAsBytes);
        return returnValue;
    }

    public static string DecodeFrom64(string encodedText)
    {
        if ( encodedText == string.Empty )
            return string.Empty;

        byte[] encodedDataAsBytes = Convert.FromBase64String(encodedText);
        string returnValue = Encoding.UTF8.GetString(encodedDataAsBytes);
        return returnValue;
    }

    public static string UnzipFileToLocation( string Filename, string TargetFolder )
    {
        if ( !File.Exists( Filename ) )
        {
            // Failures are reported through the returned message rather than by throwing. Existing
            // files in the target folder are overwritten without prompting.
            return "Not found source: " + Filename;
        }

        int count = 0;
        using ( Ionic.Zip.ZipFile zipFile = new Ionic.Zip.ZipFile( Filename ) )
        {
            count = zipFile.Entries.Count;

            zipFile.ExtractAll( TargetFolder,
                Ionic.Zip.ExtractExistingFileAction.OverwriteSilently );
        }

        return "SUCCESS! UNPACKED " + count + " FILES";
    }
}
