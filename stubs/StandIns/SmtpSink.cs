// Stand-in for the mail server: an SMTP sink that accepts every message and keeps it, so that a test can read
// the mail the program sent (GET /smtp/messages; DELETE /smtp/messages empties the box).
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace StandIns
{
    public class MailMessageRecord
    {
        public string From { get; set; }
        public List<string> To { get; set; } = new List<string>();
        public string User { get; set; }
        public string Data { get; set; }
    }

    public static class SmtpSink
    {
        static readonly ConcurrentQueue<MailMessageRecord> Messages = new ConcurrentQueue<MailMessageRecord>();

        public static void Start(WebApplication app, int port)
        {
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            _ = Task.Run(async () =>
            {
                while (true)
                {
                    var client = await listener.AcceptTcpClientAsync();
                    _ = Task.Run(() => Serve(client));
                }
            });
            app.MapGet("/smtp/messages", () => Messages.ToArray());
            app.MapDelete("/smtp/messages", () => { Messages.Clear(); return Results.Ok(); });
        }

        static async Task Serve(TcpClient client)
        {
            using (client)
            {
                var stream = client.GetStream();
                var reader = new StreamReader(stream, Encoding.UTF8);
                var writer = new StreamWriter(stream, new UTF8Encoding(false)) { NewLine = "\r\n", AutoFlush = true };
                var message = new MailMessageRecord();
                await writer.WriteLineAsync("220 127.0.0.1 eInspectionPlus SMTP sink");
                string line;
                while ((line = await reader.ReadLineAsync()) != null)
                {
                    string verb = line.Split(' ')[0].ToUpperInvariant();
                    switch (verb)
                    {
                        case "EHLO":
                            // STARTTLS is not offered, so a client that requires TLS cannot send
                            // here.
                            await writer.WriteLineAsync("250-127.0.0.1");
                            await writer.WriteLineAsync("250-AUTH PLAIN LOGIN XOAUTH2");
                            await writer.WriteLineAsync("250 8BITMIME");
                            break;
                        case "AUTH":
                            string[] parts = line.Split(' ');
                            if (parts.Length > 2 && parts[1].ToUpperInvariant() == "PLAIN")
                            {
                                message.User = Encoding.UTF8.GetString(Convert.FromBase64String(parts[2])).Split('\0').ElementAtOrDefault(1);
                            }
                            else if (parts.Length > 2 && parts[1].ToUpperInvariant() == "XOAUTH2")
                            {
                                message.User = Encoding.UTF8.GetString(Convert.FromBase64String(parts[2])).Split('\u0001')[0].Replace("user=", "");
                            }
                            else if (parts.Length > 1 && parts[1].ToUpperInvariant() == "LOGIN")
                            {
                                await writer.WriteLineAsync("334 VXNlcm5hbWU6");
                                message.User = Encoding.UTF8.GetString(Convert.FromBase64String(await reader.ReadLineAsync()));
                                await writer.WriteLineAsync("334 UGFzc3dvcmQ6");
                                await reader.ReadLineAsync();
                            }
                            // Any credentials are accepted, and an AUTH with no known mechanism
                            // still gets 235.
                            await writer.WriteLineAsync("235 Authentication successful");
                            break;
                        case "MAIL":
                            message.From = Address(line);
                            await writer.WriteLineAsync("250 OK");
                            break;
                        case "RCPT":
                            message.To.Add(Address(line));
                            await writer.WriteLineAsync("250 OK");
                            break;
                        case "DATA":
                            await writer.WriteLineAsync("354 End data with <CR><LF>.<CR><LF>");
                            var data = new StringBuilder();
                            while ((line = await reader.ReadLineAsync()) != null && line != ".")
                            {
                                data.Append(line.StartsWith("..") ? line.Substring(1) : line).Append("\r\n");
                            }
                            message.Data = data.ToString();
                            Messages.Enqueue(message);
                            message = new MailMessageRecord { User = message.User };
                            await writer.WriteLineAsync("250 OK queued");
                            break;
                        case "QUIT":
                            await writer.WriteLineAsync("221 Bye");
                            return;
                        default:
                            // Every other command gets 250 without effect: RSET leaves the sender
                            // and recipients in place, and unknown commands are not rejected as a
                            // real server would reject them.
                            await writer.WriteLineAsync("250 OK");
                            break;
                    }
                }
            }
        }

        static string Address(string line)
        {
            int start = line.IndexOf('<'), end = line.IndexOf('>');
            return start >= 0 && end > start ? line.Substring(start + 1, end - start - 1) : line.Substring(line.IndexOf(':') + 1).Trim();
        }
    }
}
