// The wire format between the Photon client replacement and the room server of stubs/server (its
// own, not Photon's): a frame is its length, its kind (operation, response or event), its code, a
// return code and message, and a parameter table of typed values.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace ExitGames.Client.Photon
{
    /// <summary>
    /// Only null, bool, byte, short, int, long, string, the three dictionary kinds and object
    /// arrays can be sent here, with an enum sent as its int value. A float, double or byte[]
    /// throws ArgumentException, unlike Photon's own serializer, which sends all three.
    /// </summary>
    public static class Protocol
    {
        public const byte Operation = 1;
        public const byte Response = 2;
        public const byte Event = 3;

        public static void Write(Stream stream, byte kind, byte code, short returnCode, string message, Dictionary<byte, object> parameters)
        {
            MemoryStream frame = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(frame, Encoding.UTF8);
            writer.Write(kind);
            writer.Write(code);
            writer.Write(returnCode);
            writer.Write(message ?? "");
            writeValue(writer, parameters);
            lock (stream)
            {
                stream.Write(BitConverter.GetBytes((int)frame.Length), 0, 4);
                frame.WriteTo(stream);
                stream.Flush();
            }
        }

        /// <summary>Reads one frame; false at the end of the stream.</summary>
        public static bool Read(Stream stream, out byte kind, out byte code, out short returnCode, out string message, out Dictionary<byte, object> parameters)
        {
            kind = code = 0;
            returnCode = 0;
            message = null;
            parameters = null;
            byte[] length = readExactly(stream, 4);
            if (length == null)
            {
                return false;
            }
            byte[] body = readExactly(stream, BitConverter.ToInt32(length, 0));
            if (body == null)
            {
                return false;
            }
            BinaryReader reader = new BinaryReader(new MemoryStream(body), Encoding.UTF8);
            kind = reader.ReadByte();
            code = reader.ReadByte();
            returnCode = reader.ReadInt16();
            message = reader.ReadString();
            parameters = (Dictionary<byte, object>)readValue(reader);
            return true;
        }

        private static byte[] readExactly(Stream stream, int count)
        {
            byte[] buffer = new byte[count];
            for (int read = 0; read < count;)
            {
                int got = stream.Read(buffer, read, count - read);
                if (got <= 0)
                {
                    return null;
                }
                read += got;
            }
            return buffer;
        }

        private static void writeValue(BinaryWriter writer, object value)
        {
            switch (value)
            {
                case null: writer.Write((byte)0); break;
                case bool b: writer.Write((byte)1); writer.Write(b); break;
                case byte b: writer.Write((byte)2); writer.Write(b); break;
                case short s: writer.Write((byte)3); writer.Write(s); break;
                case int i: writer.Write((byte)4); writer.Write(i); break;
                case long l: writer.Write((byte)5); writer.Write(l); break;
                case string s: writer.Write((byte)6); writer.Write(s); break;
                case Dictionary<byte, object> d: writer.Write((byte)7); writeEntries(writer, d); break;
                case Dictionary<string, object> d: writer.Write((byte)8); writeEntries(writer, d); break;
                case Hashtable h: writer.Write((byte)9); writeEntries(writer, h); break;
                case object[] array:
                    writer.Write((byte)10);
                    writer.Write(array.Length);
                    foreach (object item in array)
                    {
                        writeValue(writer, item);
                    }
                    break;
                case Enum e: writeValue(writer, Convert.ToInt32(e)); break;
                default: throw new ArgumentException("Cannot send a " + value.GetType().Name);
            }
        }

        private static void writeEntries(BinaryWriter writer, IDictionary entries)
        {
            writer.Write(entries.Count);
            foreach (DictionaryEntry entry in entries)
            {
                writeValue(writer, entry.Key);
                writeValue(writer, entry.Value);
            }
        }

        private static object readValue(BinaryReader reader)
        {
            switch (reader.ReadByte())
            {
                case 0: return null;
                case 1: return reader.ReadBoolean();
                case 2: return reader.ReadByte();
                case 3: return reader.ReadInt16();
                case 4: return reader.ReadInt32();
                case 5: return reader.ReadInt64();
                case 6: return reader.ReadString();
                case 7: return readEntries(reader, new Dictionary<byte, object>());
                case 8: return readEntries(reader, new Dictionary<string, object>());
                case 9: return readEntries(reader, new Hashtable());
                default:
                    object[] array = new object[reader.ReadInt32()];
                    for (int i = 0; i < array.Length; i++)
                    {
                        array[i] = readValue(reader);
                    }
                    return array;
            }
        }

        private static IDictionary readEntries(BinaryReader reader, IDictionary entries)
        {
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                object key = readValue(reader);
                entries[key] = readValue(reader);
            }
            return entries;
        }
    }
}
