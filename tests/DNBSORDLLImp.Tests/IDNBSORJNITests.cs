using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using com.quavanex.dnbsorbase.dnbsorjni;
using Xunit;

// The tests share environment variables and IDNBSORJNI's statics.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DNBSORDLLImp.Tests
{
    public class IDNBSORJNITests : IDisposable
    {
        private readonly string dir = Directory.CreateTempSubdirectory().FullName;

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("SOR_WS_ODT", null);
            Environment.SetEnvironmentVariable("SORWS_TESTBATCH_PATH", null);
            Directory.Delete(dir, true);
        }

        // Runs main as the start does and answers what it printed.
        private static string run(params string[] args)
        {
            var console = new StringWriter();
            var saved = Console.Out;
            Console.SetOut(console);
            try
            {
                IDNBSORJNI.main(args);
            }
            finally
            {
                Console.SetOut(saved);
            }
            return console.ToString();
        }

        // Runs main with the port of a listener on 127.0.0.1 and answers what the listener received.
        private static byte[] runListening(out string console, Func<string, string[]> args)
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Task<byte[]> received = Task.Run(() =>
            {
                using var client = listener.AcceptTcpClient();
                var bytes = new MemoryStream();
                client.GetStream().CopyTo(bytes);
                return bytes.ToArray();
            });
            console = run(args(((IPEndPoint) listener.LocalEndpoint).Port.ToString()));
            byte[] answer = received.Result;
            listener.Stop();
            return answer;
        }

        [Fact]
        public void generateSOIRunsTheTestBatchWithItsArgument()
        {
            Assert.Contains("Please set the variable for SORWS_TESTBATCH_PATH", run("GenerateSOI", "job1"));

            string script = Path.Combine(dir, "doit.sh");
            File.WriteAllText(script, "#!/bin/sh\necho \"$1\" > \"" + dir + "/out.tmp\"\nmv \"" + dir + "/out.tmp\" \"" + dir + "/out\"\n");
            File.SetUnixFileMode(script, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
            Environment.SetEnvironmentVariable("SORWS_TESTBATCH_PATH", script);
            run("GenerateSOI", "job1");
            for (int i = 0; i < 100 && !File.Exists(dir + "/out"); i++)
                Thread.Sleep(100);
            Assert.Equal("job1\n", File.ReadAllText(dir + "/out"));
        }

        [Fact]
        public void odtModeWritesSampleResponseAsTextOrSerialized()
        {
            Environment.SetEnvironmentVariable("SOR_WS_ODT", "1");
            byte[] text = runListening(out _, port => new[] { "GetJobList", "u", "p", "P", "f", "PRD", "r", "127.0.0.1", port });
            Assert.Equal("Sample response\n", Encoding.UTF8.GetString(text));

            byte[] serialized = runListening(out _, port => new[] { "GetReleaseTable", "u", "p", "P", "f", "J", "x", "y", "127.0.0.1", port });
            Assert.Equal(new byte[] { 0xAC, 0xED, 0x00, 0x05, 0x74, 0x00, 0x0F }, serialized[..7]);
            Assert.Equal("Sample response", Encoding.UTF8.GetString(serialized[7..]));
        }

        [Fact]
        public void withNothingListeningTheCommandSaysSo()
        {
            Environment.SetEnvironmentVariable("SOR_WS_ODT", "1");
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            string port = ((IPEndPoint) listener.LocalEndpoint).Port.ToString();
            listener.Stop();
            Assert.Contains("There is no server Listening to write back the output", run("GetProductIDList", "u", "p", "P", "127.0.0.1", port));
        }
    }
}
