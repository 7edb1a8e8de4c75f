/*
 * Static helpers that copy one stream into another byte by byte through SharpZipLib's BZip2
 * decompressor or compressor. Decompress disposes the output stream when it finishes, and Compress
 * disposes the input stream. Both throw ArgumentNullException for a null stream before reading
 * anything.
 */
using System;
using System.IO;
using ICSharpCode.SharpZipLib.BZip2;
namespace Zenmevel.Universal
{
	public sealed class BZip2
	{
		/// <summary>
		/// The private constructor keeps the class from being instantiated.
		/// </summary>
		private BZip2()
		{
		}
		public static void Decompress(Stream inStream, Stream outStream)
		{
			if (inStream == null)
			{
				throw new ArgumentNullException("inStream");
			}
			if (outStream == null)
			{
				throw new ArgumentNullException("outStream");
			}
			using (outStream)
			{
				using (BZip2InputStream bZip2InputStream = new BZip2InputStream(inStream))
				{
					// ReadByte returns -1 at the end of the data, which stops the copy.
					for (int num = bZip2InputStream.ReadByte(); num != -1; num = bZip2InputStream.ReadByte())
					{
						outStream.WriteByte((byte)num);
					}
				}
			}
		}
		public static void Compress(Stream inStream, Stream outStream, int blockSize)
		{
			if (inStream == null)
			{
				throw new ArgumentNullException("inStream");
			}
			if (outStream == null)
			{
				throw new ArgumentNullException("outStream");
			}
			using (inStream)
			{
				// The compressor is disposed when this block exits, after the last input byte has
				// been written.
				using (BZip2OutputStream bZip2OutputStream = new BZip2OutputStream(outStream, blockSize))
				{
					for (int num = inStream.ReadByte(); num != -1; num = inStream.ReadByte())
					{
						bZip2OutputStream.WriteByte((byte)num);
					}
				}
			}
		}
	}
}
