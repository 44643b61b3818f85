/*
 * Drives the running server end to end through the shared Desktop window, with WebSocket print
 * requests to /print, plain HTTP GETs and requests that no service serves. Send opens a WebSocket,
 * sends one LocalPrintObject as JSON text, reads one reply and closes. Each print test first picks
 * a printer in the window and takes the queue's completed job ids. It then sends the job and waits
 * through Desktop.PrintedText for new jobs, whose PDF text it checks. The tests use the CUPS
 * queues Labels, Invoices and Office, and the server that Desktop.Window runs on Desktop.Port.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Ralbetra.Space.Shared.DataObject;
using Xunit;

namespace WebPrintServer.Tests
{
    public class ServerTests
    {
        static readonly string Url = "localhost:" + Desktop.Port;

        static string Send(LocalPrintObject job)
        {
            using (var socket = new ClientWebSocket())
            {
                socket.ConnectAsync(new Uri("ws://" + Url + "/print"), CancellationToken.None).Wait();
                var json = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(job));
                socket.SendAsync(new ArraySegment<byte>(json), WebSocketMessageType.Text, true, CancellationToken.None).Wait();
                // Only the first receive is read, into 100 bytes, which is enough for the expected
                // replies "OK" and "BAD CONTENT TYPE".
                var reply = new byte[100];
                int count = socket.ReceiveAsync(new ArraySegment<byte>(reply), CancellationToken.None).Result.Count;
                socket.CloseAsync(WebSocketCloseStatus.NormalClosure, null, CancellationToken.None).Wait();
                return Encoding.UTF8.GetString(reply, 0, count);
            }
        }

        static void AssertSystemPrinterIsDefault()
        {
            // lpstat -d prints CUPS's default destination in this form, so this checks that the
            // window's system printer is the default again.
            Assert.Equal("system default destination: " + Desktop.Window.SystemPrinter, Desktop.Run("lpstat", "-d").Trim());
        }

        [Fact]
        public void PrintText_PrintsOnTheTargetPrinterAndRestoresTheSystemPrinter()
        {
            // Selects Labels in the specialty list and clicks its set button, so a specialty job
            // goes to Labels.
            Desktop.Pick(Desktop.Window, "SpecialtyPrinters", "Labels", "btnSetSpecialtyPrinter");
            // Ids of jobs already completed on Labels, so that PrintedText counts only jobs that
            // finish after this point.
            string[] before = Desktop.Jobs("Labels");

            // The CRLF between the two lines must still give two lines of text in the printed PDF.
            Assert.Equal("OK", Send(new LocalPrintObject { PrintTarget = TargetPrinter.specialty, ContentType = "text/plain", Content = "line 1\r\nline 2", Font = "DejaVu Sans", FontSize = 10 }));

            string text = Desktop.PrintedText("Labels", before, 1);
            Assert.Contains("line 1", text);
            Assert.Contains("line 2", text);
            // Office is expected to stay recorded as the system printer even though the job went
            // to Labels.
            Assert.Equal("Office", Desktop.Window.SystemPrinter);
            AssertSystemPrinterIsDefault();
        }

        [Fact]
        public void PrintWebPage_PrintsEachListedPage()
        {
            Desktop.Pick(Desktop.Window, "ApplicationPrinters", "Invoices", "btnSetApplicationPrinter");
            // The pages go into the program folder, which the HTTP side serves, so the server can
            // fetch them back by URL. One page uses CRLF and the other LF line endings.
            File.WriteAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "page1.txt"), "first page\r\nof two");
            File.WriteAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "page2.txt"), "second page\nof two");
            string[] before = Desktop.Jobs("Invoices");
            // The first line is a text/uri-list comment, so only the two URLs below it should
            // print.
            string uris = "# two pages\r\nhttp://" + Url + "/page1.txt\r\nhttp://" + Url + "/page2.txt";

            Assert.Equal("OK", Send(new LocalPrintObject { PrintTarget = TargetPrinter.application, ContentType = "text/uri-list", Content = uris, Font = "DejaVu Sans", FontSize = 10 }));

            // Two jobs are expected, one for each listed page.
            string text = Desktop.PrintedText("Invoices", before, 2);
            Assert.Contains("first page", text);
            Assert.Contains("second page", text);
        }

        [Fact]
        public void WrongContentType_PrintsNothingAndRestoresTheSystemPrinter()
        {
            Desktop.Pick(Desktop.Window, "SpecialtyPrinters", "Labels", "btnSetSpecialtyPrinter");
            // An empty queue with -W all makes lpstat list jobs of every state on all queues, so
            // comparing the lists before and after shows that nothing was queued anywhere.
            string[] before = Desktop.Jobs("", "all");

            // application/pdf is not a content type the server prints, so it should answer with
            // this text instead of OK.
            Assert.Equal("BAD CONTENT TYPE", Send(new LocalPrintObject { PrintTarget = TargetPrinter.specialty, ContentType = "application/pdf", Content = "%PDF" }));

            Assert.Equal(before, Desktop.Jobs("", "all"));
            AssertSystemPrinterIsDefault();
        }

        [Fact]
        public void HttpGet_ServesFilesOfTheProgramFolderElse404()
        {
            // Written into the folder that the test expects the server to serve files from.
            File.WriteAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "served.txt"), "served");
            using (var client = new WebClient())
            {
                Assert.Equal("served", client.DownloadString("http://" + Url + "/served.txt"));
                // WebClient throws on a 404, and the status code is read from the response carried
                // by the exception.
                var missing = Assert.Throws<WebException>(() => client.DownloadString("http://" + Url + "/missing.txt"));
                Assert.Equal(HttpStatusCode.NotFound, ((HttpWebResponse)missing.Response).StatusCode);
            }
        }

        /// <summary>
        /// The first request is a valid WebSocket upgrade but for a path other than /print. The
        /// second is not a GET at all. Both should get a 400.
        /// </summary>
        [Theory]
        [InlineData("GET /other HTTP/1.1\r\nUpgrade: websocket\r\nConnection: Upgrade\r\nSec-WebSocket-Key: dGhlIHNhbXBsZSBub25jZQ==\r\n\r\n")]
        [InlineData("HELLO\r\n\r\n")]
        public void UnservedRequest_IsABadRequest(string request)
        {
            using (var client = new TcpClient("localhost", Desktop.Port))
            {
                byte[] bytes = Encoding.ASCII.GetBytes(request);
                client.GetStream().Write(bytes, 0, bytes.Length);
                // Only the status line is read, so the headers and body of the answer are not
                // checked.
                Assert.Equal("HTTP/1.1 400 Bad Request", new StreamReader(client.GetStream()).ReadLine());
            }
        }
    }
}
