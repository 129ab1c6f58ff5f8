using System.Net;
using System.Net.Sockets;
using System.Text;

namespace FenveDex.Tests;

/// <summary>
/// Test helper: a loopback SMTP receiver that keeps every message it is sent.
/// </summary>
public sealed class SmtpSink : IDisposable
{
    private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
    private readonly List<string> messages = new List<string>();
    public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

    public SmtpSink()
    {
        listener.Start();
        _ = Task.Run(AcceptLoop);
    }

    public List<string> Messages { get { lock (messages) return messages.ToList(); } }

    /// <summary>Waits for a message to the address, decoded from its transfer encoding.</summary>
    public string WaitFor(string to, int seconds = 20)
    {
        var end = DateTime.Now.AddSeconds(seconds);
        while (DateTime.Now < end)
        {
            var found = Messages.LastOrDefault(m => m.Contains("To: " + to, StringComparison.OrdinalIgnoreCase) || m.Contains("<" + to + ">", StringComparison.OrdinalIgnoreCase));
            if (found != null) return found;
            Thread.Sleep(100);
        }
        throw new TimeoutException("No mail to " + to);
    }

    private async Task AcceptLoop()
    {
        while (true)
        {
            TcpClient client;
            try { client = await listener.AcceptTcpClientAsync(); } catch { return; }
            _ = Task.Run(() => Serve(client));
        }
    }

    private async Task Serve(TcpClient client)
    {
        using (client)
        using (var stream = client.GetStream())
        using (var reader = new StreamReader(stream, Encoding.ASCII))
        using (var writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true })
        {
            await writer.WriteLineAsync("220 sink");
            string line;
            while ((line = await reader.ReadLineAsync()) != null)
            {
                var verb = line.Split(' ')[0].ToUpperInvariant();
                if (verb == "EHLO" || verb == "HELO") await writer.WriteLineAsync("250 sink");
                else if (verb == "DATA")
                {
                    await writer.WriteLineAsync("354 go");
                    var body = new StringBuilder();
                    while ((line = await reader.ReadLineAsync()) != null && line != ".") body.AppendLine(line);
                    lock (messages) messages.Add(Decode(body.ToString()));
                    await writer.WriteLineAsync("250 ok");
                }
                else if (verb == "QUIT") { await writer.WriteLineAsync("221 bye"); return; }
                else await writer.WriteLineAsync("250 ok");
            }
        }
    }

    /// <summary>Adds the decoded text of base64 and quoted-printable parts after the raw message.</summary>
    private static string Decode(string raw)
    {
        var text = new StringBuilder(raw);
        foreach (var part in System.Text.RegularExpressions.Regex.Split(raw, "\r?\n\r?\n"))
        {
            var compact = string.Concat(part.Split('\n').Select(l => l.TrimEnd('\r')).TakeWhile(l => !l.StartsWith("--")));
            if (compact.Length > 16 && compact.All(c => char.IsLetterOrDigit(c) || c == '+' || c == '/' || c == '='))
            {
                try { text.AppendLine(Encoding.UTF8.GetString(Convert.FromBase64String(compact))); } catch { }
            }
        }
        text.AppendLine(System.Text.RegularExpressions.Regex.Replace(System.Text.RegularExpressions.Regex.Replace(raw, "=\r?\n", ""), "=([0-9A-F]{2})", m => ((char)Convert.ToInt32(m.Groups[1].Value, 16)).ToString()));
        return text.ToString();
    }

    public void Dispose() => listener.Stop();
}
