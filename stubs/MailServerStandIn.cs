// Stand-in for the mail servers the site sends through (smtp.gmail.com, smtp.mail.yahoo.com, smtp.mail.outlook.com).
// SMTP on 127.0.0.1:587 with STARTTLS (TLS 1.0 and up) and AUTH LOGIN taking any login; saves each message it receives as a file.
// Usage: mono MailServerStandIn.exe <certificate .pfx> <folder for the messages>
using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;

class MailServerStandIn
{
    static int count;

    static void Main(string[] args)
    {
        var certificate = new X509Certificate2(args[0], "");
        var listener = new TcpListener(IPAddress.Loopback, 587);
        listener.Start();
        while (true)
        {
            var client = listener.AcceptTcpClient();
            new Thread(() =>
            {
                try
                {
                    Serve(client.GetStream(), certificate, args[1]);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine(e);
                }
                client.Close();
            }).Start();
        }
    }

    static void Serve(Stream stream, X509Certificate2 certificate, string folder)
    {
        var reader = new StreamReader(stream, Encoding.ASCII);
        var writer = new StreamWriter(stream, Encoding.ASCII) { AutoFlush = true, NewLine = "\r\n" };
        writer.WriteLine("220 localhost ESMTP stand-in");
        string line;
        while ((line = reader.ReadLine()) != null)
        {
            string command = line.Split(' ')[0].ToUpperInvariant();
            if (command == "EHLO" || command == "HELO")
                writer.WriteLine(stream is SslStream ? "250-localhost\r\n250 AUTH LOGIN" : "250-localhost\r\n250 STARTTLS");
            else if (command == "STARTTLS")
            {
                writer.WriteLine("220 Ready to start TLS");
                var tls = new SslStream(stream);
                tls.AuthenticateAsServer(certificate, false, SslProtocols.Tls | SslProtocols.Tls11 | SslProtocols.Tls12, false);
                stream = tls;
                reader = new StreamReader(stream, Encoding.ASCII);
                writer = new StreamWriter(stream, Encoding.ASCII) { AutoFlush = true, NewLine = "\r\n" };
            }
            else if (command == "AUTH")
            {
                // AUTH LOGIN: asks for the user name and the password ("Username:", "Password:" in base64), takes any.
                for (int i = line.Split(' ').Length; i < 4; i++)
                {
                    writer.WriteLine(i == 2 ? "334 VXNlcm5hbWU6" : "334 UGFzc3dvcmQ6");
                    reader.ReadLine();
                }
                // Success is answered whatever user name and password were sent, unlike a real
                // SMTP server, which checks them and answers 535 when they are wrong.
                writer.WriteLine("235 Authentication successful");
            }
            else if (command == "DATA")
            {
                writer.WriteLine("354 End data with <CR><LF>.<CR><LF>");
                var message = new StringBuilder();
                while ((line = reader.ReadLine()) != null && line != ".")
                    message.Append(line.StartsWith(".") ? line.Substring(1) : line).Append("\r\n");
                string name = DateTime.UtcNow.ToString("yyyyMMddHHmmssfff") + "-" + Interlocked.Increment(ref count) + ".eml";
                // The message is only written to a file in the given folder and never relayed to
                // its recipients, as a real mail server would do.
                File.WriteAllText(Path.Combine(folder, name), message.ToString());
                writer.WriteLine("250 OK: saved as " + name);
            }
            else if (command == "QUIT")
            {
                writer.WriteLine("221 Bye");
                return;
            }
            else
                writer.WriteLine("250 OK");
        }
    }
}
