/*
 * Listens on a loopback port and answers just enough of the SMTP dialogue for a client to deliver
 * mail, storing each message's text in Messages. One background thread accepts clients and serves
 * them one at a time, so a second connection waits until the first sends QUIT or closes.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Quariza.UAMS.Tests
{
    /// <summary>A minimal SMTP server on loopback for the tests: it keeps the raw text of each message it takes.</summary>
    public class SmtpRecorder
    {
        /// <summary>
        /// Serve adds to this list under a lock on the list itself.
        /// </summary>
        public readonly List<string> Messages = new List<string>();

        public SmtpRecorder(int port)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            // A background thread does not keep the process alive once the tests finish.
            new Thread(() => { while (true) Serve(listener.AcceptTcpClient()); }) { IsBackground = true }.Start();
        }

        private void Serve(TcpClient client)
        {
            using (client)
            {
                StreamReader reader = new StreamReader(client.GetStream());
                // AutoFlush sends each reply at once, and replies end in CRLF as SMTP expects.
                StreamWriter writer = new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\r\n" };
                writer.WriteLine("220 localhost");
                // Not null only between DATA and the closing dot line, while message text is being
                // collected.
                StringBuilder data = null;
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (data != null)
                    {
                        // A line holding a single dot ends the message. Every other line is kept
                        // as received.
                        if (line != ".")
                        {
                            data.AppendLine(line);
                            continue;
                        }
                        lock (Messages)
                            Messages.Add(data.ToString());
                        data = null;
                        writer.WriteLine("250 OK");
                    }
                    else if (line.StartsWith("DATA"))
                    {
                        data = new StringBuilder();
                        writer.WriteLine("354 Go on");
                    }
                    else if (line.StartsWith("QUIT"))
                    {
                        writer.WriteLine("221 Bye");
                        break;
                    }
                    else
                    {
                        // Every other command, such as the greeting or sender and recipient lines,
                        // is accepted without checks.
                        writer.WriteLine("250 OK");
                    }
                }
            }
        }
    }
}
