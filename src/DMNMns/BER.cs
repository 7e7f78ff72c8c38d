/*
 * Reads big-endian integers from a stream byte by byte, shifting the value left eight bits before
 * OR-ing in each next byte.
 */
using System.IO;

namespace DMNMns
{
	public class BER
	{
		private Stream si;

		public BER(Stream si)
		{
			this.si = si;
		}
		public virtual Stream BaseStream { get { return si; } }
		public byte ReadByte()
		{
			int res = si.ReadByte();
			// Stream.ReadByte returns -1 at the end, and throwing here stops that value from
			// becoming 0xFF.
			if (res < 0)
			{
				throw new EndOfStreamException();
			}
			return (byte)res;
		}
		public int ReadInt32()
		{
			int res;
			res = ReadByte();
			res <<= 8;  res |= ReadByte();
			res <<= 8;  res |= ReadByte();
			res <<= 8;  res |= ReadByte();
			return res;
		}
		public ushort ReadUInt16()
		{
			ushort res;
			res = ReadByte();
			res <<= 8;  res |= ReadByte();
			return res;
		}
		public short ReadInt16()
		{
			ushort res;
			res = ReadByte();
			res <<= 8;  res |= ReadByte();
			return (short)res;
		}
	}
}
