/*
 * Drives IDNBSORJNI.main through its commands, capturing the console and using a loopback TCP
 * listener as the receiver of results, then checks both what main printed and the bytes it sent.
 * Environment variables choose the behaviour: SOR_WS_ODT for sample responses,
 * SORWS_TESTBATCH_PATH for the batch script, and SORWS_DATA_PATH for the XML data of the stub
 * service, which each test copies into its own temp directory. Dispose clears these variables and
 * IDNBSORJNI's static attribute filter so no test leaks into another, and for the same reason
 * parallel runs are turned off.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using com.quavanex.dnbsorbase.dnbsorjni;
using com.quavanex.dnbsorwebservices.dnbsorws;
using Xunit;

// The tests share environment variables and IDNBSORJNI's statics.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DNBSORDLLImp.Tests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so each test gets a fresh temp directory, and it
    /// calls Dispose after each test.
    /// </summary>
    public class IDNBSORJNITests : IDisposable
    {
        private readonly string dir = Directory.CreateTempSubdirectory().FullName;

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("SOR_WS_ODT", null);
            Environment.SetEnvironmentVariable("SORWS_TESTBATCH_PATH", null);
            Environment.SetEnvironmentVariable("SORWS_DATA_PATH", null);
            // Without this reset, a filter set by setAttributeNameAndValue in one test would
            // narrow the product queries of later tests.
            IDNBSORJNI.attrName = null;
            IDNBSORJNI.attrValue = null;
            Directory.Delete(dir, true);
        }

        // Points SORWS_DATA_PATH at a copy of the sample data.
        private void useSampleData()
        {
            // The tests work on a copy because SetReleaseTable saves into this file, and the
            // shared sample must stay unchanged.
            File.Copy(Path.Combine(AppContext.BaseDirectory, "sorws-data.xml"), dir + "/data.xml");
            Environment.SetEnvironmentVariable("SORWS_DATA_PATH", dir + "/data.xml");
        }

        // Runs main as the start does and answers what it printed.
        private static string run(params string[] args)
        {
            var console = new StringWriter();
            var saved = Console.Out;
            // java.lang.System.out looks up Console.Out on every write, so this redirect captures
            // what main prints.
            Console.SetOut(console);
            try
            {
                IDNBSORJNI.main(args);
            }
            finally
            {
                // The restore sits in finally so a throwing main doesn't leave the console
                // redirected for later tests.
                Console.SetOut(saved);
            }
            return console.ToString();
        }

        // Runs main with the port of a listener on 127.0.0.1 and answers what the listener received.
        private static byte[] runListening(out string console, Func<string, string[]> args)
        {
            // Port 0 lets the system pick a free port, which is read back from LocalEndpoint.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // CopyTo reads until main closes its connection, so waiting on Result also waits for
            // main to finish writing.
            Task<byte[]> received = Task.Run(() =>
            {
                using var client = listener.AcceptTcpClient();
                var bytes = new MemoryStream();
                client.GetStream().CopyTo(bytes);
                return bytes.ToArray();
            });
            // args receives the port as text, so each test places it where its command expects the
            // port.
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
            // The script writes to a temp file and then renames it, so out appears only once its
            // content is complete.
            File.WriteAllText(script, "#!/bin/sh\necho \"$1\" > \"" + dir + "/out.tmp\"\nmv \"" + dir + "/out.tmp\" \"" + dir + "/out\"\n");
            File.SetUnixFileMode(script, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
            Environment.SetEnvironmentVariable("SORWS_TESTBATCH_PATH", script);
            run("GenerateSOI", "job1");
            // exec doesn't wait for the script, so the test polls for up to 100 × 100 ms = 10 s.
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
            // Header AC ED 00 05, TC_STRING 0x74, then length 0x000F = 15, the byte count of
            // "Sample response".
            Assert.Equal(new byte[] { 0xAC, 0xED, 0x00, 0x05, 0x74, 0x00, 0x0F }, serialized[..7]);
            Assert.Equal("Sample response", Encoding.UTF8.GetString(serialized[7..]));
        }

        [Fact]
        public void withNothingListeningTheCommandSaysSo()
        {
            Environment.SetEnvironmentVariable("SOR_WS_ODT", "1");
            // Stopping the listener leaves a port that was free and now has nothing listening, so
            // the connect is refused and the stub raises ConnectException.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            string port = ((IPEndPoint) listener.LocalEndpoint).Port.ToString();
            listener.Stop();
            Assert.Contains("There is no server Listening to write back the output", run("GetProductIDList", "u", "p", "P", "127.0.0.1", port));
        }

        [Fact]
        public void getProductIDListWritesTheProjectsProducts()
        {
            useSampleData();
            byte[] ids = runListening(out string console, port => new[] { "GetProductIDList", "dnbuser", "dnbpass", "PRJ1", "127.0.0.1", port });
            // The socket receives the ids joined by commas and ending in a newline, while the
            // console gets one "JOB :" line per id.
            Assert.Equal("PRD1,PRD2,PRD3\n", Encoding.UTF8.GetString(ids));
            Assert.Contains("JOB :PRD1\nJOB :PRD2\nJOB :PRD3\n", console);

            // The filter set through an instance lands in the statics that main reads, so only
            // PRD3, whose line is B, is returned next.
            new IDNBSORJNI().setAttributeNameAndValue(new[] { new E5Attribute("line", "B") });
            ids = runListening(out _, port => new[] { "GetProductIDList", "dnbuser", "dnbpass", "PRJ1", "127.0.0.1", port });
            Assert.Equal("PRD3\n", Encoding.UTF8.GetString(ids));

            // With a wrong password the stub finds no project and answers null, which main reports
            // on the console.
            runListening(out console, port => new[] { "GetProductIDList", "dnbuser", "wrong", "PRJ1", "127.0.0.1", port });
            Assert.Contains("OUTPUT is null", console);
        }

        [Fact]
        public void getJobListWritesTheJobsOfTheRelation()
        {
            useSampleData();
            // The tenth argument sig prefixes the answer with "sig=", and relation assembly keeps
            // JOB1 and JOB2 only.
            byte[] ids = runListening(out _, port => new[] { "GetJobList", "dnbuser", "dnbpass", "PRJ1", "f", "PRD1", "assembly", "127.0.0.1", port, "sig" });
            Assert.Equal("sig=JOB1,JOB2\n", Encoding.UTF8.GetString(ids));

            // An empty relation skips the stub's relation filter, so all three jobs come back.
            ids = runListening(out _, port => new[] { "GetJobList", "dnbuser", "dnbpass", "PRJ1", "f", "PRD1", "", "127.0.0.1", port });
            Assert.Equal("JOB1,JOB2,JOB3\n", Encoding.UTF8.GetString(ids));
        }

        [Fact]
        public void getReleaseTableAnswersWhatSetReleaseTableSet()
        {
            useSampleData();
            // The argument TRUE is expected to reach the stub as a true flag, which the stub
            // stores as pdXML="true".
            runListening(out _, port => new[] { "SetReleaseTable", "dnbuser", "dnbpass", "PRJ1", "f", "JOB2", "2028", "Released", "TRUE", "127.0.0.1", port });
            byte[] serialized = runListening(out _, port => new[] { "GetReleaseTable", "dnbuser", "dnbpass", "PRJ1", "f", "JOB2", "x", "y", "127.0.0.1", port });
            // The first 7 bytes are the header, the tag and the two-byte length, so the length is
            // read big-endian from bytes 5 and 6 and the text starts at byte 7.
            string table = Encoding.UTF8.GetString(serialized, 7, serialized[5] << 8 | serialized[6]);
            // The stub renders the job element with the attributes it set after id and relation,
            // in the order it set them.
            Assert.Equal("<job id=\"JOB2\" relation=\"assembly\" effectivity=\"2028\" soiState=\"Released\" pdXML=\"true\" />", table);
        }

        [Fact]
        public void theAttributeFilterReachesTheProductQuery()
        {
            useSampleData();
            var jni = new IDNBSORJNI();
            jni.setAttributeNameAndValue(new[] { new E5Attribute("line", "A") });
            // Called directly with the statics that were just filled, so line A keeps PRD1 and
            // PRD2.
            Assert.Equal(new[] { "PRD1", "PRD2" }, jni.getProductIDList("dnbuser", "dnbpass", "PRJ1", IDNBSORJNI.attrName, IDNBSORJNI.attrValue));
        }
    }
}
