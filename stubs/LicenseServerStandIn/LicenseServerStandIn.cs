// Stand-in for the licence server (activation, licence file, licence status, registration and
// floating-session services). It listens on 127.0.0.1 only and refuses every request with
// 403 Forbidden, so no activation, check or session can ever succeed against it.
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace LicenseServerStandIn
{
    /// <summary>
    /// A licence server on 127.0.0.1 that refuses every request.
    /// </summary>
    public sealed class RefusingLicenseServer : IDisposable
    {
        private readonly HttpListener listener;
        private readonly Thread thread;

        /// <summary>
        /// Starts listening on the given port of 127.0.0.1, or on a free one when port is 0.
        /// </summary>
        public RefusingLicenseServer(int port = 0)
        {
            if (port == 0)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }

            Url = "http://127.0.0.1:" + port;
            listener = new HttpListener();
            listener.Prefixes.Add(Url + "/");
            listener.Start();
            thread = new Thread(Serve) { IsBackground = true };
            thread.Start();
        }

        /// <summary>
        /// The server's address, e.g. http://127.0.0.1:5080, without a trailing slash.
        /// </summary>
        public string Url { get; }

        /// <summary>
        /// The number of requests refused so far.
        /// </summary>
        public int Refused { get; private set; }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (HttpListenerException)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }

                Refused++;
                byte[] body = Encoding.UTF8.GetBytes("Licence request refused.");
                context.Response.StatusCode = (int)HttpStatusCode.Forbidden;
                context.Response.ContentType = "text/plain";
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            listener.Close();
        }

        /// <summary>
        /// Runs the stand-in until Enter is pressed: <c>LicenseServerStandIn [port]</c>. Point the
        /// program at it with the application setting LicenseServer.
        /// </summary>
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 5080;
            using (RefusingLicenseServer server = new RefusingLicenseServer(port))
            {
                Console.WriteLine("Licence server stand-in refusing every request at " + server.Url);
                Console.ReadLine();
            }
        }
    }
}
