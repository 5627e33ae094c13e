// Stand-in for the game's time server: an HTTP server on 127.0.0.1 that answers the current time as a
// JSON object ({"now": "<ISO 8601 time>"}).
using System;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

public sealed class TimeServer : IDisposable
{
    private readonly HttpListener listener = new HttpListener();
    public string Url { get; }

    public TimeServer()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Url = "http://127.0.0.1:" + port + "/now.php";
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Task.Run(Serve);
    }

    private async Task Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext ctx;
            try { ctx = await listener.GetContextAsync(); }
            catch (Exception) { return; }
            var now = DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture);
            var body = Encoding.UTF8.GetBytes("{\"now\":\"" + now + "\"}");
            ctx.Response.ContentType = "application/json";
            ctx.Response.ContentLength64 = body.Length;
            await ctx.Response.OutputStream.WriteAsync(body, 0, body.Length);
            ctx.Response.Close();
        }
    }

    public void Dispose() { if (listener.IsListening) listener.Stop(); listener.Close(); }
}
