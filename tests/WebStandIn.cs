using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Spelling.Tests
{
    /// <summary>
    /// A small web server on this machine, set as the default proxy, so that the fixed web
    /// addresses in the library reach it. Answers by the page function; null gives 404.
    /// </summary>
    public sealed class WebStandIn : IDisposable
    {
        private readonly HttpListener _Listener = new HttpListener();

        public WebStandIn(Func<Uri, string> pPage)
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            _Listener.Prefixes.Add("http://*:" + port + "/");
            _Listener.Start();
            new Thread(() =>
            {
                while (_Listener.IsListening)
                {
                    try
                    {
                        HttpListenerContext context = _Listener.GetContext();
                        string page = pPage(context.Request.Url);
                        byte[] body = Encoding.UTF8.GetBytes(page ?? "Not found");
                        context.Response.StatusCode = page == null ? 404 : 200;
                        context.Response.OutputStream.Write(body, 0, body.Length);
                        context.Response.Close();
                    }
                    catch (Exception) { }
                }
            }) { IsBackground = true }.Start();
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + port + "/");
        }

        public void Dispose()
        {
            _Listener.Close();
        }
    }
}
