/*
 * Exercises the COM SMTP client's Send in two ways: argument checks that fail before any server
 * reply, and a full send to a one-message SMTP dialogue served on a loopback TcpListener. The
 * delivery test starts Receive on a worker task before calling Send, so the listener is already
 * accepting when the client connects. Receive logs every line it reads and returns that log once
 * the client quits or closes the stream. The assertions then search the log for envelope commands
 * and headers. The listener binds port 0 so the operating system picks a free port, which is read
 * back from LocalEndpoint and passed to Initialize.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using jalteza.Common.Mail;
using Xunit;
using Interop = jalteza.Common.Interop;

namespace jalteza.Tests.Common
{
    /// <summary>J35: sending e-mail through the COM SMTP client, checks without a server and one send to a local sink.</summary>
    public class MailTests
    {
        /// <summary>
        /// Wraps the items in an ArrayList, the list type Send takes for recipients and
        /// attachments; called with no arguments it yields an empty list.
        /// </summary>
        private static ArrayList List(params string[] items) => new ArrayList(items);

        [Fact]
        public void Send_MapsInvalidSenderAndRecipientsToStatusCodesWithoutServer()
        {
            using (var client = new Interop.SmtpClient())
            {
                // No sink is started for these checks, so each expected status has to come from
                // argument validation rather than from a server reply.
                client.Initialize("127.0.0.1", 0, false, null, null, true);

                // An empty sender gives InvalidFromValue and an empty To list gives
                // InvalidToValue, each read from the returned status object's Code.
                Assert.Equal(MailSendStatusCode.InvalidFromValue, client.Send("", List("a@example.org"), List(), List(), "A", List(), "b", "s", false).Code);
                Assert.Equal(MailSendStatusCode.InvalidToValue, client.Send("f@example.org", List(), List(), List(), "A", List(), "b", "s", false).Code);
                // Malformed addresses are reported as an invalid message, naming the parameter.
                var badTo = client.Send("f@example.org", List("kein-empfaenger"), List(), List(), "A", List(), "b", "s", false);
                Assert.Equal(MailSendStatusCode.InvalidMessage, badTo.Code);
                Assert.StartsWith("Parameter To:", badTo.ErrorDescription);
                // This overload takes the recipient lists first and the sender after them, and its
                // result is compared directly with a status code rather than through Code.
                Assert.Equal(MailSendStatusCode.InvalidMessage, client.Send(List("a@example.org"), List(), List(), "kein absender", "A", List(), "b", "s", false));
                // The attachment path is a newly generated GUID file name in the temp folder, so
                // the file does not exist and the send is refused with InvalidAttachmentValue.
                Assert.Equal(MailSendStatusCode.InvalidAttachmentValue, client.Send(List("a@example.org"), List(), List(), "f@example.org", "A", List(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".pdf")), "b", "s", false));
                // Port 0 means the standard port.
                Assert.Equal(25, client.Port);
            }
        }

        [Fact]
        public void Send_DeliversTheMessageToTheServer()
        {
            // Port 0 lets the operating system choose a free loopback port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                // Receive runs on a worker task and blocks in AcceptTcpClient until the client
                // connects.
                var sink = Task.Run(() => Receive(listener));
                using (var client = new Interop.SmtpClient())
                {
                    client.Initialize("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port, false, null, null, false);
                    // Set to 10000, the same figure as the sink's ReceiveTimeout and the wait
                    // below.
                    client.Timeout = 10000;

                    // The To list holds an empty entry and the subject contains CRLF; the
                    // assertions below check how the client handles both.
                    var status = client.Send("f@example.org", List("a@example.org", ""), List(), List(), "Absender", List(), "Hallo Welt", "Betreff\r\nzwei", false, MailSendEncoding.UTF8);

                    // The error description is passed as the assertion message, so a failed send
                    // reports its reason.
                    Assert.True(status.Code == MailSendStatusCode.Success, status.ErrorDescription);
                }
                // Waits up to 10 seconds for the sink to see QUIT or the end of the stream; Result
                // is read only after that.
                Assert.True(sink.Wait(10000));
                var data = sink.Result;
                Assert.Contains("RCPT TO:<a@example.org>", data);
                Assert.Contains("Subject: Betreffzwei", data);   // line breaks removed from the subject
                Assert.Contains("From: \"Absender\" <f@example.org>", data);
                // The empty recipient entry is skipped; the body may be sent plain or base64-encoded.
                Assert.Contains("To: a@example.org", data.Split(new[] { Environment.NewLine }, StringSplitOptions.None));
                // Either form passes; on failure the whole dialogue is shown as the message.
                Assert.True(data.Contains("Hallo Welt") || data.Contains(Convert.ToBase64String(Encoding.UTF8.GetBytes("Hallo Welt"))), data);
            }
            finally
            {
                // Stop releases the port even when an assertion has thrown.
                listener.Stop();
            }
        }

        /// <summary>A minimal SMTP server for one message: answers each command and returns the dialogue.</summary>
        private static string Receive(TcpListener listener)
        {
            // Collects every line the client sends, message body included, in order.
            var log = new StringBuilder();
            using (var tcp = listener.AcceptTcpClient())
            using (var stream = tcp.GetStream())
            using (var reader = new StreamReader(stream, Encoding.ASCII))
            using (var writer = new StreamWriter(stream, Encoding.ASCII) { AutoFlush = true, NewLine = "\r\n" })
            {
                // A read that stalls for 10 seconds throws instead of hanging the test.
                tcp.ReceiveTimeout = 10000;
                // SMTP begins with the server greeting, so it is written before the first read.
                writer.WriteLine("220 sink");
                string line;
                // True between DATA and the lone dot that ends the body; body lines get no reply.
                var inData = false;
                while ((line = reader.ReadLine()) != null)
                {
                    log.AppendLine(line);
                    if (inData)
                    {
                        // A line holding only a dot ends the body and is acknowledged with 250.
                        if (line == ".") { inData = false; writer.WriteLine("250 queued"); }
                        continue;
                    }
                    // The verb is the first four characters upper-cased; a line shorter than four
                    // is used unchanged, so it can never match DATA or QUIT and gets the default
                    // 250.
                    var verb = line.Length >= 4 ? line.Substring(0, 4).ToUpperInvariant() : line;
                    // DATA gets 354 and switches to body mode, QUIT gets 221 and ends the loop,
                    // and every other command, EHLO included, is accepted with 250.
                    if (verb == "DATA") { inData = true; writer.WriteLine("354 go"); }
                    else if (verb == "QUIT") { writer.WriteLine("221 bye"); break; }
                    else writer.WriteLine("250 ok");
                }
            }
            // Reached once QUIT arrives or ReadLine returns null because the client closed the
            // stream.
            return log.ToString();
        }
    }
}
