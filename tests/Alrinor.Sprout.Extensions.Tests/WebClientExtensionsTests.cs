/*
 * Starts a local HTTP listener that accepts a request but never answers it. The test then checks
 * that cancelling a token registered on the WebClient ends the pending download.
 */
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace Alrinor.Sprout.Extensions.Tests
{
    public class WebClientExtensionsTests
    {
        [Fact]
        public async Task RegisterCancellationCancelsADownloadInFlight()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            // Port 0 lets the OS choose a free port. The probe is stopped so HttpListener can take
            // that port.
            probe.Start();
            var address = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();

            var server = new HttpListener();
            server.Prefixes.Add(address);
            server.Start();

            try
            {
                // Proxy = null sends the request straight to the loopback address.
                using (var client = new WebClient { Proxy = null })
                using (var cancellation = new CancellationTokenSource())
                {
                    var download = client.DownloadStringTaskAsync(address);
                    // The token is registered after the download has started, so cancellation must
                    // reach a request already in flight.
                    client.RegisterCancellation(cancellation.Token);

                    // The request is held open: the server never answers it.
                    await server.GetContextAsync();
                    cancellation.Cancel();

                    // The 10-second delay stops a broken cancellation from hanging the test. The
                    // download must finish first.
                    Assert.Same(download, await Task.WhenAny(download, Task.Delay(10000)));
                    var error = await Record.ExceptionAsync(() => download);
                    // The cancellation can show up either as a canceled task or as a WebException
                    // with RequestCanceled.
                    Assert.True(
                        download.IsCanceled || ((WebException)error).Status == WebExceptionStatus.RequestCanceled);
                }
            }
            finally
            {
                // The listener is closed even when an assertion fails.
                server.Close();
            }
        }
    }
}
