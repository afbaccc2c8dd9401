/*
 * Formats debug lines and writes them to a local named pipe, or drops them if no pipe server is
 * there. DebugLog builds the line and hands it to OutputPipeString, which reconnects through
 * GetPipe before each write. The pipe and writer are shared static state, nulled after a failure
 * so the next call reconnects.
 */
using System;
using System.Reflection;
using System.IO;
using System.IO.Pipes;
using System.Text;
using System.Security.Principal;
using System.Runtime.InteropServices;
using System.Threading;

namespace Intel.STC.Api
{
  public static class STCLogging
  {
    private const string pipeName = "STCEventPipe";
    static NamedPipeClientStream namedPipeStream;
    static StreamWriter namedPipeStreamWriter;
    static string moduleName=null;

    static void GetModuleName()
    {
      // A host without an entry assembly leaves moduleName null, which DebugLog allows for.
      Assembly entry = Assembly.GetEntryAssembly();
      if (entry == null)
        return;
      string mn = entry.Location;
      // With no backslash, LastIndexOf gives -1 and the +1 makes 0, so the whole location is kept;
      // "C:\apps\x.exe" gives "x.exe".
      int lastBackslash = mn.LastIndexOf("\\") + 1;
      moduleName = mn.Substring(lastBackslash, mn.Length - lastBackslash);
    }

    static bool GetPipe()
    {
      /* see if we can connect, drop the pipe if it fails */
      if (namedPipeStream == null || namedPipeStreamWriter == null)
      {
        if ((namedPipeStream = new NamedPipeClientStream(".", pipeName, PipeDirection.Out)) != null)
        {
          try
          {
            // The one-millisecond timeout keeps logging from blocking when no server listens; a
            // failure nulls the stream so the next call tries again.
            namedPipeStream.Connect(1);
            namedPipeStreamWriter = new StreamWriter(namedPipeStream);
          }
          catch (Exception)
          {
            namedPipeStream = null;
          }
        }
      }

      // check again to see if our pipeStream and writer are non-null, could have changed above

      return (null != namedPipeStream && null != namedPipeStreamWriter);
    }

    private static void OutputPipeString(char[] data)
    {
      // Locking the constant serializes writers across threads, so reconnects and writes never
      // interleave.
      lock (pipeName)
      {
        if (GetPipe())
        {
          try
          {
            namedPipeStreamWriter.Write(data);
            namedPipeStreamWriter.Flush();
          }
          catch (ObjectDisposedException)
          {
            namedPipeStreamWriter = null;
            namedPipeStream = null;
          }
          catch (IOException)
          {
            try
            {
              namedPipeStreamWriter.Close();
            }
            catch (Exception)
            {

            }
            finally
            {
              // Dropping both references makes the next GetPipe build a fresh connection.
              namedPipeStreamWriter = null;
              namedPipeStream = null;
            }
          }
        }
      }
    }

 
    public static void DebugLog(string data)
    {
      string suffixedInformation=null;
      if (moduleName == null)
      {
        GetModuleName();
      }
      if (moduleName == null)
      {
        suffixedInformation = string.Format("[{0}][{1}] - ", Thread.CurrentThread.ManagedThreadId, Environment.TickCount) + data + "\r\n";
      }
      else
      {
        // This format puts the module name between the brackets and the tick count right after
        // them, as "[7][x.exe]12345 - text".
        suffixedInformation = string.Format("[{0}][{1}]{2} - ", Thread.CurrentThread.ManagedThreadId, moduleName, Environment.TickCount) + data + "\r\n";
      }

        char[] charArray = null;
        byte[] bArray = null;

        System.Text.UnicodeEncoding unicode = new System.Text.UnicodeEncoding();
        System.Text.ASCIIEncoding ascii = new System.Text.ASCIIEncoding();

        // The text is encoded as UTF-16 bytes and each byte is then read as one ASCII char, so "A"
        // is written as 'A' followed by '\0'.
        bArray = unicode.GetBytes(suffixedInformation);
        charArray = ascii.GetChars(bArray);
        OutputPipeString(charArray);
    }
  }
}
