// Stand-in for the VELNONOR server (which commands other machines and is not rebuilt here), used to run and test LorroZa.
//
// Codec of the binary data frames of the variable data link (the same layout as LorroZa's VelnonorUnsafeUdp).
// All fields little-endian:
//   offset 0: Int32 CountFrame   frame counter, increments per frame
//   offset 4: Int16 NumVars      number of values in the frame (at most 1024)
//   offset 6: Byte  IsNew        1 = new form, 0 = old form
//   offset 7: Byte  reserved (0)
//   new form: NumVars x Double (8 bytes), values in list-slot order
//   old form: NumVars x (Int16 Id, Double Value), 10 bytes each; Id = slot index in add.list order
using System;
using System.IO;

namespace VelnonorStandIn
{
	class DataFrame
	{
		public int CountFrame;
		public bool IsNew;
		public short[] Ids;      // slot of each value (0..n-1 in the new form)
		public double[] Values;
	}

	static class Frames
	{
		public const int MaxValues = 1024;
		public const int HeaderSize = 8;

		// Codes one frame. ids is used only by the old form (null = 0..n-1).
		public static byte[] Code(int countFrame, bool isNew, double[] values, short[] ids)
		{
			if (values.Length > MaxValues) throw new ArgumentException("too many values in one frame");
			var ms = new MemoryStream();
			var w = new BinaryWriter(ms);   // BinaryWriter is always little-endian
			w.Write(countFrame);
			w.Write((short)values.Length);
			w.Write((byte)(isNew ? 1 : 0));
			w.Write((byte)0);
			for (int i = 0; i < values.Length; i++)
			{
				if (!isNew) w.Write(ids == null ? (short)i : ids[i]);
				w.Write(values[i]);
			}
			w.Flush();
			return ms.ToArray();
		}

		// Decodes one frame; null when the bytes are not a valid frame.
		public static DataFrame Decode(byte[] b, int len)
		{
			if (len < HeaderSize) return null;
			var r = new BinaryReader(new MemoryStream(b, 0, len));
			var f = new DataFrame();
			f.CountFrame = r.ReadInt32();
			int n = r.ReadInt16();
			byte isNew = r.ReadByte();
			r.ReadByte();
			if (n < 0 || n > MaxValues || isNew > 1) return null;
			f.IsNew = isNew == 1;
			if (len < HeaderSize + n * (f.IsNew ? 8 : 10)) return null;
			f.Ids = new short[n];
			f.Values = new double[n];
			for (int i = 0; i < n; i++)
			{
				f.Ids[i] = f.IsNew ? (short)i : r.ReadInt16();
				f.Values[i] = r.ReadDouble();
			}
			return f;
		}
	}
}
