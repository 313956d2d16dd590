/*
 * Logs every SOAP message by swapping the transport stream for an in-memory buffer. ChainStream
 * keeps the transport stream and returns a MemoryStream. ProcessMessage then works per stage:
 * outgoing messages are logged from the buffer and copied out after serialization, and incoming
 * ones are copied in and logged before deserialization.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Web.Services.Protocols;
using System.Xml;

namespace jalteza.Common.Soap.Extensions
{
    [ComVisible(false)]
    public class TraceExtension : SoapExtension, IDisposable
    {
        private Stream oldStream;
        private Stream newStream;
        private bool disposedValue;

        public override object GetInitializer(Type serviceType)
        {
            return null;
        }

        public override object GetInitializer(LogicalMethodInfo methodInfo, SoapExtensionAttribute attribute)
        {
            return null;
        }

        public override void Initialize(object initializer)
        {
        }

        public override void ProcessMessage(SoapMessage message)
        {
            switch (message.Stage)
            {
                case SoapMessageStage.BeforeSerialize:
                    break;
                case SoapMessageStage.AfterSerialize:
                    // Logging runs first because its rewind to position zero lets CopyStream read
                    // the whole buffer; the serializer leaves the position at the end.
                    Events.EventLog.WriteToEventLog(GetSoapEnvelope(this.newStream));
                    CopyStream(newStream, oldStream);
                    break;
                case SoapMessageStage.BeforeDeserialize:
                    // The copy leaves newStream at its end, and the rewind inside GetSoapEnvelope
                    // on the next line lets the deserializer read from the start.
                    CopyStream(oldStream, newStream);
                    Events.EventLog.WriteToEventLog(GetSoapEnvelope(this.newStream));
                    break;
                case SoapMessageStage.AfterDeserialize:
                    break;
                default:
                    throw new NotSupportedException("Stage undefined");
            }
        }

        private static XmlDocument GetSoapEnvelope(Stream stream)
        {
            XmlDocument envelope = new XmlDocument();
            // A stream that cannot seek or read yields an empty document, which is still logged.
            if (stream.CanSeek && stream.CanRead)
            {
                // Reset position to allow reading from the beginning
                stream.Position = 0;

                StreamReader sreader = new StreamReader(stream);
                envelope.LoadXml(sreader.ReadToEnd());

                // Reset position in case something else needs to read from stream again
                stream.Position = 0;
            }

            return envelope;
        }

        private static void CopyStream(Stream from, Stream to)
        {
            TextReader reader = new StreamReader(from);
            StreamWriter writer = new StreamWriter(to);
            // WriteLine adds a line terminator after the copied text. Neither the reader nor the
            // writer is disposed, so the streams they wrap stay open.
            writer.WriteLine(reader.ReadToEnd());
            writer.Flush();
        }

        public override Stream ChainStream(Stream stream)
        {
            // The transport stream is kept as the target for serialized output and the source of
            // incoming data, while the framework reads and writes the returned buffer.
            oldStream = stream;
            newStream = new MemoryStream();
            return newStream;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // This also disposes the stream that the pipeline passed to ChainStream.
                    if (newStream is not null)
                    {
                        newStream.Dispose();
                    }

                    if (oldStream is not null)
                    {
                        oldStream.Dispose();
                    }
                }

                newStream = null;
                oldStream = null;
            }
            disposedValue = true;
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
