using System;

namespace LorroZa
{
    /// <summary>
    /// Codec of the variable data frames exchanged with the server over UDP. One frame per
    /// datagram, little-endian:
    ///   offset 0  Int32   CountFrame, the frame counter
    ///   offset 4  Int16   NumVars, the number of values
    ///   offset 6  Byte    IsNew: 1 = new form, 0 = old form
    ///   offset 7  Byte    0
    ///   offset 8  new form: NumVars x Double, the values in the order of the stream's list;
    ///             old form: NumVars x (Int16 Id, Double Value), Id = position in that list.
    /// </summary>
    public class VelnonorUnsafeUdp
    {
        public const int MAXVARS = 1024;
        const int HEADER = 8;

        public struct NewVar
        {
            public double Value;
        }

        public struct OldVar
        {
            public short Id;
            public double Value;
        }

        public readonly int SIMPLY_MAXBUFFER = HEADER + MAXVARS * 10;
        public bool IsNew;
        public int CountFrame;
        public int NumVars;
        public NewVar[] NewVars = new NewVar[MAXVARS];
        public OldVar[] OldVars = new OldVar[MAXVARS];

        /// <summary>
        /// Writes the frame into buffer and returns its length.
        /// </summary>
        public unsafe int CodeUdpStream(ref byte[] buffer)
        {
            int iLen = HEADER + NumVars * (IsNew ? 8 : 10);
            if (buffer.Length < iLen) buffer = new byte[iLen];
            fixed (byte* p = buffer)
            {
                *(int*)p = CountFrame;
                *(short*)(p + 4) = (short)NumVars;
                p[6] = (byte)(IsNew ? 1 : 0);
                p[7] = 0;
                byte* q = p + HEADER;
                for (int i = 0; i < NumVars; i++)
                {
                    if (IsNew)
                    {
                        *(double*)q = NewVars[i].Value;
                        q += 8;
                    }
                    else
                    {
                        *(short*)q = OldVars[i].Id;
                        *(double*)(q + 2) = OldVars[i].Value;
                        q += 10;
                    }
                }
            }
            return iLen;
        }

        /// <summary>
        /// Reads a frame into CountFrame, NumVars, IsNew and the values; false when the frame is
        /// shorter than its header says.
        /// </summary>
        public unsafe bool DecodeUdpStream(byte[] buffer, int iLen)
        {
            if (iLen < HEADER) return false;
            fixed (byte* p = buffer)
            {
                int iNum = *(short*)(p + 4);
                bool bNew = p[6] == 1;
                if (iNum < 0 || iNum > MAXVARS || iLen < HEADER + iNum * (bNew ? 8 : 10)) return false;
                CountFrame = *(int*)p;
                NumVars = iNum;
                IsNew = bNew;
                byte* q = p + HEADER;
                for (int i = 0; i < NumVars; i++)
                {
                    if (IsNew)
                    {
                        NewVars[i].Value = *(double*)q;
                        q += 8;
                    }
                    else
                    {
                        OldVars[i].Id = *(short*)q;
                        OldVars[i].Value = *(double*)(q + 2);
                        q += 10;
                    }
                }
            }
            return true;
        }
    }
}
