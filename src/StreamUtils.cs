using System;
using System.IO;

/// <summary>
/// This class contains a few useful Streams-related methods.
/// </summary>
public sealed class StreamUtils
{

  /// <summary>
  /// Read from the stream into the specified buffer.<br />
  /// The Buffer should be new byte[32767].<br />
  /// This function will fill the entire buffer; if it cannot do so then
  /// it will throw an EndOfStreamException.
  /// </summary>
  /// <param name="stream">The stream to read</param>
  /// <param name="buffer">The buffer to read into</param>
  public static void ReadFully( Stream stream, byte[] buffer
  )
  {
    ReadFully( stream, buffer, 0, buffer.Length );
  }

  /// <summary>
  /// Read from the stream into the specified buffer, starting at the specified offset,
  /// and up to the specified count.<br />
  /// The Buffer should be new byte[32767].<br />
  /// This function will fill the entire buffer; if it cannot do so then
  /// it will throw an EndOfStreamException.
  /// </summary>
  /// <param name="stream">The stream to read</param>
  /// <param name="buffer">The buffer to read into</param>
  /// <param name="offset">The byte to start writing to</param>
  /// <param name="count">The number of bytes to write</param>
  public static void ReadFully( Stream stream, byte[] buffer, int offset, int count )
  {
    if ( stream == null )
    {
      throw new ArgumentNullException( "stream" );
    }
    if ( buffer == null )
    {
      throw new ArgumentNullException( "buffer" );
    }
    // Offset may equal buffer.Length, but only together with a count of 0.
    if ( offset < 0 || offset > buffer.Length )
    {
      throw new ArgumentOutOfRangeException( "offset" );
    }
    // With offset + count kept within the buffer, every Read below stays in bounds.
    if ( count < 0 || offset + count > buffer.Length )
    {
      throw new ArgumentOutOfRangeException( "count" );
    }
    // Stream.Read may return fewer bytes than asked for, so this loops until count reaches zero. A
    // return of 0 means the stream ended early.
    while ( count > 0 )
    {
      int bytesRead = stream.Read( buffer, offset, count );
      if ( bytesRead <= 0 )
      {
        throw new EndOfStreamException();
      }
      offset += bytesRead;
      count -= bytesRead;
    }
  }

  /// <summary>
  /// Copy from the source stream to the destination stream in blocks of the given size.
  /// </summary>
  /// <param name="source">The source Stream to read from</param>
  /// <param name="destination">The destination Stream to write to</param>
  /// <param name="buffer">The buffer to use (should be at least 128 bytes; probably 32767)</param>
  public static void Copy( Stream source, Stream destination, byte[] buffer )
  {
    if ( source == null )
    {
      throw new ArgumentNullException( "source" );
    }
    if ( destination == null )
    {
      throw new ArgumentNullException( "destination" );
    }
    if ( buffer == null )
    {
      throw new ArgumentNullException( "buffer" );
    }
    if ( buffer.Length < 128 )
    {
      throw new ArgumentException( "Buffer is too small", "buffer" );
    }

    bool copying = true;

    // This reads until Read returns 0, then flushes the destination once. Neither stream is closed
    // or rewound.
    while ( copying )
    {
      int bytesRead = source.Read( buffer, 0, buffer.Length );
      if ( bytesRead > 0 )
      {
        destination.Write( buffer, 0, bytesRead );
      } else
      {
        destination.Flush();
        copying = false;
      }

    }
  }

  /// <summary>
  /// Copy from the source stream to the destination stream in blocks of the given size.<br />
  /// Keeps the given event handler informed as to the progress by the given interval in seconds.
  /// </summary>
  /// <param name="source">The source Stream to read from</param>
  /// <param name="destination">The destination Stream to write to</param>
  /// <param name="buffer">The buffer to use (should be at least 128 bytes; probably 32767)</param>
  /// <param name="progressHandler">The delegate to call to update the user on progress</param>
  /// <param name="updateInterval">The TimeSpan betwen updates</param>
  /// <param name="sender">The sender of the ProgressEventArgs</param>
  /// <param name="name">The name that the progress corresponds to</param>
  public static void Copy( Stream source, Stream destination, byte[] buffer,
    ProgressHandler progressHandler, TimeSpan updateInterval, object sender, string name
  )
  {
    // A target of -1 means none is fixed, so the total is taken from the source when it can seek.
    Copy( source, destination, buffer,
      progressHandler, updateInterval, sender, name, -1 );
  }

  /// <summary>
  /// Copy from the source stream to the destination stream in blocks of the given size.<br />
  /// Keeps the given event handler informed as to the progress by the given interval in seconds.
  /// </summary>
  /// <param name="source">The source Stream to read from</param>
  /// <param name="destination">The destination Stream to write to</param>
  /// <param name="buffer">The buffer to use (should be at least 128 bytes; probably 32767)</param>
  /// <param name="progressHandler">The delegate to call to update the user on progress</param>
  /// <param name="updateInterval">The TimeSpan betwen updates</param>
  /// <param name="sender">The sender of the ProgressEventArgs</param>
  /// <param name="name">The name that the progress corresponds to</param>
  public static void Copy( Stream source, Stream destination, byte[] buffer,
    ProgressHandler progressHandler, TimeSpan updateInterval, object sender, string name,
    long fixedTarget
  )
  {
    if ( source == null )
    {
      throw new ArgumentNullException( "source" );
    }
    if ( destination == null )
    {
      throw new ArgumentNullException( "destination" );
    }
    if ( buffer == null )
    {
      throw new ArgumentNullException( "buffer" );
    }
    if ( buffer.Length < 128 )
    {
      throw new ArgumentException( "Buffer is too small", "buffer" );
    }
    if ( progressHandler == null )
    {
      throw new ArgumentNullException( "progressHandler" );
    }

    bool copying = true;
    DateTime lastUpdateTime = DateTime.Now;
    long currentValue = 0;
    long target = 0;
    // A fixedTarget of 0 or more wins. Otherwise the target is the bytes left in a seekable
    // source, and it stays 0 when the source cannot seek.
    if ( fixedTarget >= 0 )
    {
      target = fixedTarget;
    } else if ( source.CanSeek )
    {
      target = source.Length - source.Position;
    }
    ProgressEventArgs pea = new ProgressEventArgs( name, currentValue, target );
    // The handler is always called once with 0 progress before any data moves.
    progressHandler( sender, pea );
    bool callHandlerAtEnd = false;

    while ( copying )
    {
      int bytesRead = source.Read( buffer, 0, buffer.Length );
      if ( bytesRead > 0 )
      {
        currentValue += bytesRead;
        callHandlerAtEnd = true;
        destination.Write( buffer, 0, bytesRead );
      } else
      {
        destination.Flush();
        copying = false;
      }

      // The time check runs after every read, including the last empty one. It uses local
      // DateTime.Now, so a clock change can delay or hurry an update.
      if ( DateTime.Now - lastUpdateTime > updateInterval )
      {
        callHandlerAtEnd = false;
        lastUpdateTime = DateTime.Now;
        pea = new ProgressEventArgs( name, currentValue, target );
        progressHandler( sender, pea );
        // A handler can stop the copy early by clearing ContinueRunning. The bytes already written
        // stay, and the destination is not flushed on that path.
        copying = pea.ContinueRunning;
      }
    }

    // A final report is sent only if bytes were copied since the last report, so the handler still
    // sees the end total even when the interval never ran out.
    if ( callHandlerAtEnd )
    {
      pea = new ProgressEventArgs( name, currentValue, target );
      progressHandler( sender, pea );
    }
  }

  private StreamUtils()
  {
  }
}
