// Stands in for the Lidgren.Network gen2 library: NetBuffer, the message buffer that is written and read in order.
using System.IO;
using System.Net;
using System.Text;

namespace Lidgren.Network
{
    public class NetBuffer
    {
        private MemoryStream data = new MemoryStream();

        public NetBuffer() { }

        public void Write(byte value) { data.WriteByte(value); }
        /// <summary>Writes a 7-bit encoded byte count followed by the UTF-8 text.</summary>
        public void Write(string value) { using (BinaryWriter w = new BinaryWriter(data, Encoding.UTF8, true)) w.Write(value ?? string.Empty); }

        public byte ReadByte()
        {
            int b = data.ReadByte();
            if (b < 0) throw new NetException("Tried to read past the end of the buffer");
            return (byte)b;
        }
        public string ReadString()
        {
            try { using (BinaryReader r = new BinaryReader(data, Encoding.UTF8, true)) return r.ReadString(); }
            catch (EndOfStreamException) { throw new NetException("Tried to read past the end of the buffer"); }
        }
        public IPEndPoint ReadIPEndPoint()
        {
            IPAddress address = IPAddress.Parse(ReadString());
            return new IPEndPoint(address, int.Parse(ReadString()));
        }

        internal void Write(IPEndPoint endPoint) { Write(endPoint.Address.ToString()); Write(endPoint.Port.ToString()); }
        internal byte[] ToArray() { return data.ToArray(); }
        /// <summary>Replaces the contents with a received message, to be read from its start.</summary>
        internal void SetReceived(byte[] bytes)
        {
            data = new MemoryStream();
            data.Write(bytes, 0, bytes.Length);
            data.Position = 0;
        }
    }
}
