// Stand-in for the Visual J# runtime (vjslib), which no registry serves: only the members that
// IDNBSORJNI.cs calls, each doing its work through .NET.
using System.Net.Sockets;
using System.Text;

namespace java.lang
{
    public class System
    {
        public static readonly PrintStream @out = new PrintStream();

        public static string getenv(string name)
        {
            return global::System.Environment.GetEnvironmentVariable(name);
        }
    }

    // Writes to the console as Console.Out is at the time of the call.
    public class PrintStream
    {
        public void println(string s)
        {
            global::System.Console.Out.WriteLine(s);
        }

        public void print(string s)
        {
            global::System.Console.Out.Write(s);
        }

        public void flush()
        {
            global::System.Console.Out.Flush();
        }
    }

    public class Runtime
    {
        /// <summary>
        /// Answers a new Runtime on each call, where Java answers the single Runtime of the
        /// application.
        /// </summary>
        public static Runtime getRuntime()
        {
            return new Runtime();
        }

        /// <summary>
        /// Java's exec answers a Process tied to the started program, but this Process has no
        /// members and no link to it, so nothing can wait for the program or read its output.
        /// </summary>
        public Process exec(string[] cmdarray)
        {
            var info = new global::System.Diagnostics.ProcessStartInfo(cmdarray[0]);
            for (int i = 1; i < cmdarray.Length; i++)
                info.ArgumentList.Add(cmdarray[i]);
            global::System.Diagnostics.Process.Start(info);
            return new Process();
        }
    }

    public class Process
    {
    }

    public class Integer
    {
        public static int parseInt(string s)
        {
            return int.Parse(s, global::System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    public class StringBuffer
    {
        private readonly StringBuilder buffer = new StringBuilder();

        public StringBuffer append(object o)
        {
            buffer.Append(o == null ? "null" : o.ToString());
            return this;
        }

        public override string ToString()
        {
            return buffer.ToString();
        }
    }
}

namespace java.io
{
    public class IOException : global::System.Exception
    {
        public IOException(string message) : base(message)
        {
        }

        public void printStackTrace()
        {
            global::System.Console.Error.WriteLine(this);
        }
    }

    public class OutputStream
    {
        internal readonly global::System.IO.Stream stream;

        internal OutputStream(global::System.IO.Stream stream)
        {
            this.stream = stream;
        }
    }

    public class OutputStreamWriter
    {
        internal readonly global::System.IO.StreamWriter writer;

        public OutputStreamWriter(OutputStream os)
        {
            writer = new global::System.IO.StreamWriter(os.stream, new UTF8Encoding(false));
        }
    }

    public class PrintWriter
    {
        private readonly OutputStreamWriter w;
        private readonly bool autoFlush;

        public PrintWriter(OutputStreamWriter w, bool autoFlush)
        {
            this.w = w;
            this.autoFlush = autoFlush;
        }

        public void println(string s)
        {
            // Ends the line with \n on every platform, where Java's println uses the system line
            // separator.
            w.writer.Write(s + "\n");
            if (autoFlush)
                w.writer.Flush();
        }
    }

    // Writes Java's serialization format: the stream header, then a String as TC_STRING
    // with its modified UTF-8 length and bytes, or null as TC_NULL.
    public class ObjectOutputStream
    {
        private readonly global::System.IO.Stream stream;

        public ObjectOutputStream(OutputStream os)
        {
            stream = os.stream;
            stream.Write(new byte[] { 0xAC, 0xED, 0x00, 0x05 });
        }

        public void writeObject(string s)
        {
            if (s == null)
            {
                stream.WriteByte(0x70);
                return;
            }
            var bytes = new global::System.IO.MemoryStream();
            foreach (char c in s)
            {
                if (c >= 1 && c <= 0x7F)
                    bytes.WriteByte((byte) c);
                else if (c <= 0x7FF)
                    bytes.Write(new byte[] { (byte) (0xC0 | c >> 6), (byte) (0x80 | c & 0x3F) });
                else
                    bytes.Write(new byte[] { (byte) (0xE0 | c >> 12), (byte) (0x80 | c >> 6 & 0x3F), (byte) (0x80 | c & 0x3F) });
            }
            // The length takes two bytes and wraps above 65535, where Java writes longer text as
            // TC_LONGSTRING.
            stream.Write(new byte[] { 0x74, (byte) (bytes.Length >> 8), (byte) bytes.Length });
            bytes.WriteTo(stream);
        }

        public void flush()
        {
            stream.Flush();
        }

        public void close()
        {
            stream.Close();
        }
    }
}

namespace java.net
{
    public class ConnectException : java.io.IOException
    {
        public ConnectException(string message) : base(message)
        {
        }
    }

    public class Socket
    {
        private readonly TcpClient client;

        public Socket(string host, int port)
        {
            try
            {
                client = new TcpClient(host, port);
            }
            catch (SocketException e)
            {
                if (e.SocketErrorCode == SocketError.ConnectionRefused)
                    throw new ConnectException(e.Message);
                throw new java.io.IOException(e.Message);
            }
        }

        public java.io.OutputStream getOutputStream()
        {
            return new java.io.OutputStream(client.GetStream());
        }

        public void close()
        {
            client.Close();
        }
    }
}

namespace com.ms.vjsharp.lang
{
    public static class ObjectImpl
    {
        /// <summary>
        /// Answers the same object, where Java's clone answers a copy.
        /// </summary>
        public static object clone(object o)
        {
            return o;
        }

        public static string jloToString(object o)
        {
            return o.GetType().FullName + "@" + o.GetHashCode().ToString("x");
        }
    }

    public static class StringImpl
    {
        public static bool equals(string s, object o)
        {
            return s.Equals(o);
        }

        public static bool equalsIgnoreCase(string s, string other)
        {
            return string.Equals(s, other, global::System.StringComparison.OrdinalIgnoreCase);
        }

        public static string createString()
        {
            return "";
        }
    }
}

namespace com.ms.vjsharp.util
{
    public static class Utilities
    {
        public static void cleanupAfterMainReturns()
        {
            java.lang.System.@out.flush();
        }
    }
}
