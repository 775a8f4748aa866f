/*
 * Runs native interpolation on the part of a tabular text series selected by iCol and loads the
 * result as chart points. AddPoints sizes the request from the input's line count and sends the
 * text as a null-terminated ASCII buffer. It calls the linear, spline or polar export of the
 * library that matches the process bitness. The returned bytes are copied into managed memory,
 * decoded, and split into an x line and a y line that replace PointList's contents.
 */
using System;
using System.Text;
using System.Drawing;
using System.Runtime.InteropServices;
using ZedGraph;

namespace LorroZa
{
    /// <summary>
    /// Inherits Interpolation, Derivates, D1, D2 and MemCpy from VelnonorInterpSerie and overrides
    /// only the three-argument AddPoints, so the two-argument overload still returns 0.
    /// </summary>
    class Velnonor2DInterpVertSerie : VelnonorInterpSerie
    {
        /// <summary>
        /// Both libraries take the column and point count as unsigned int.
        /// </summary>
        [DllImport("InterpolationDll.dll", EntryPoint = "_Z27Get2DRowLinearInterpolationPKcPjjj", CharSet = CharSet.Auto)]
        extern static private IntPtr Get2DRowLinearInterpolation_32(byte[] pBuf, ref UInt32 buffLen, UInt32 Row, UInt32 nY);
        [DllImport("InterpolationDll.dll", EntryPoint = "_Z27Get2DRowSplineInterpolationPKcPjbffjj", CharSet = CharSet.Auto)]
        extern static private IntPtr Get2DRowSplineInterpolation_32(byte[] pBuf, ref UInt32 buffLen, bool bDerivates, float D1, float D2, UInt32 Row, UInt32 nY);
        [DllImport("InterpolationDll.dll", EntryPoint = "_Z26Get2DRowPolarInterpolationPKcPjbffjj", CharSet = CharSet.Auto)]
        extern static private IntPtr Get2DRowPolarInterpolation_32(byte[] pBuf, ref UInt32 buffLen, bool bDerivates, float D1, float D2, UInt32 Row, UInt32 nY);

        [DllImport("InterpolationDllx64.dll", EntryPoint = "_Z27Get2DRowLinearInterpolationPKcPjjj", CharSet = CharSet.Auto)]
        extern static private IntPtr Get2DRowLinearInterpolation_64(byte[] pBuf, ref UInt32 buffLen, UInt32 Row, UInt32 nY);
        [DllImport("InterpolationDllx64.dll", EntryPoint = "_Z27Get2DRowSplineInterpolationPKcPjbffjj", CharSet = CharSet.Auto)]
        extern static private IntPtr Get2DRowSplineInterpolation_64(byte[] pBuf, ref UInt32 buffLen, bool bDerivates, float D1, float D2, UInt32 Row, UInt32 nY);
        [DllImport("InterpolationDllx64.dll", EntryPoint = "_Z26Get2DRowPolarInterpolationPKcPjbffjj", CharSet = CharSet.Auto)]
        extern static private IntPtr Get2DRowPolarInterpolation_64(byte[] pBuf, ref UInt32 buffLen, bool bDerivates, float D1, float D2, UInt32 Row, UInt32 nY);

        public Velnonor2DInterpVertSerie(string strName, VelnonorItem fiParent) : base(strName, fiParent)
        {
        }

        /// <summary>
        /// iCol goes to the native call as its Row argument, and xFactor scales the requested point
        /// count. Returns that requested count, not the number of points parsed. Any exception,
        /// including a null strSerie failing at Split, is reported through FMng.StatusMsg and
        /// yields 0.
        /// </summary>
        override public int AddPoints(string strSerie, int iCol, int xFactor)
        {
            Double dx, dy;
            int xLength = 0;

            try
            {
                string[] lines = strSerie.Split(new Char[] { '\n' });
                // Point count is the number of gaps between the lines after the header, times
                // xFactor; a header and five lines with xFactor 4 give (6 - 2) * 4 = 16.
                xLength = (lines.Length - 2) * xFactor;

                System.Text.ASCIIEncoding asciiEncoding = new System.Text.ASCIIEncoding();
                // The appended '\0' marks the end of the text for the native side, which receives
                // only a byte pointer; ASCIIEncoding turns any non-ASCII character into '?'.
                byte[] inBuf = asciiEncoding.GetBytes(strSerie + "\0");

                IntPtr Unmanagedpointer;
                UInt32 buffLen = 0;
                // IntPtr.Size is 8 only in a 64-bit process, which can load only the x64 library.
                if (IntPtr.Size == 8)
                {
                    // Linear takes no derivative settings, while spline and polar also receive
                    // Derivates, D1 and D2. Any Interpolation value other than 0, 1 or 2 falls
                    // back to linear.
                    switch (Interpolation)
                    {
                        case 0:
                            Unmanagedpointer = Get2DRowLinearInterpolation_64(inBuf, ref buffLen, (UInt32)iCol, (UInt32)xLength);
                            break;
                        case 1:
                            Unmanagedpointer = Get2DRowSplineInterpolation_64(inBuf, ref buffLen, this.Derivates, this.D1, this.D2, (UInt32)iCol, (UInt32)xLength);
                            break;
                        case 2:
                            Unmanagedpointer = Get2DRowPolarInterpolation_64(inBuf, ref buffLen, this.Derivates, this.D1, this.D2, (UInt32)iCol, (UInt32)xLength);
                            break;
                        default:
                            Unmanagedpointer = Get2DRowLinearInterpolation_64(inBuf, ref buffLen, (UInt32)iCol, (UInt32)xLength);
                            break;
                    }
                }
                else
                {
                    switch (Interpolation)
                    {
                        case 0:
                            Unmanagedpointer = Get2DRowLinearInterpolation_32(inBuf, ref buffLen, (UInt32)iCol, (UInt32)xLength);
                            break;
                        case 1:
                            Unmanagedpointer = Get2DRowSplineInterpolation_32(inBuf, ref buffLen, this.Derivates, this.D1, this.D2, (UInt32)iCol, (UInt32)xLength);
                            break;
                        case 2:
                            Unmanagedpointer = Get2DRowPolarInterpolation_32(inBuf, ref buffLen, this.Derivates, this.D1, this.D2, (UInt32)iCol, (UInt32)xLength);
                            break;
                        default:
                            Unmanagedpointer = Get2DRowLinearInterpolation_32(inBuf, ref buffLen, (UInt32)iCol, (UInt32)xLength);
                            break;
                    }
                }

                // buffLen, written by the native call, is the byte length of the result.
                byte[] buf = new byte[buffLen];

                unsafe
                {
                    // fixed pins buf so the garbage collector cannot move it while MemCpy writes
                    // through the raw pointer. A buffLen of 0 copies nothing and leaves an empty
                    // result string.
                    fixed (byte* aux = buf)
                    {
                        MemCpy(aux, Unmanagedpointer.ToPointer(), buffLen);
                    }
                }

                string ret = asciiEncoding.GetString(buf);

                // The list is cleared only after the native call and the copy succeed, so a
                // failure there keeps the old points. A parse failure below leaves the list partly
                // filled.
                PointList.Clear();

                string[] retLines = ret.Split(new Char[] { '\n' });

                // The result carries x values on its first line and y values on its second,
                // tab-separated and paired by position. A one-line result makes retLines[1] throw,
                // and the method then returns 0.
                string[] xVals = retLines[0].Split(new Char[] { '\t' });
                string[] yVals = retLines[1].Split(new Char[] { '\t' });

                // Añado los puntos.
                for (int i = 0; i < xVals.Length; i++)
                {
                    // Skips empty x fields, such as the one after a trailing tab, together with
                    // the y at the same index. yVals must be at least as long as xVals.
                    if (xVals[i] == "")
                        continue;

                    dx = System.Convert.ToDouble(xVals[i], FMng.Format);
                    dy = System.Convert.ToDouble(yVals[i], FMng.Format);
                    PointList.Add(dx, dy);
                }
            }
            catch (Exception Ex)
            {
                FMng.StatusMsg(ItemName, Ex.Message);
                return 0;
            }

            return xLength;
        }
    }
}
