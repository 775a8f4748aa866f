/*
 * Runs native interpolation on the part of a tabular text series selected by iCol and loads the
 * result as chart points. AddPoints derives the requested count from the input's line count and
 * passes the text as a null-terminated ASCII buffer. It calls the linear, spline or polar export
 * of the library built for the current process bitness. It then copies the returned bytes and
 * parses the first two result lines into x and y values that replace PointList's contents.
 */
using System;
using System.Text;
using System.Drawing;
using System.Runtime.InteropServices;
using ZedGraph;

namespace LorroZa
{
    /// <summary>
    /// Overrides only the three-argument AddPoints, so the two-argument overload still returns 0
    /// for this type.
    /// </summary>
    class VelnonorWtpInterpVertSerie : VelnonorInterpSerie
    {
        [DllImport("InterpolationDll.dll", EntryPoint = "_Z28GetWTPRowLinearInterpolationPKcPjjj", CharSet = CharSet.Auto)]
        extern static private IntPtr GetWTPRowLinearInterpolation_32(byte[] pBuf, ref UInt32 buffLen, UInt32 Row, UInt32 nY);
        [DllImport("InterpolationDll.dll", EntryPoint = "_Z28GetWTPRowSplineInterpolationPKcPjbffjj", CharSet = CharSet.Auto)]
        extern static private IntPtr GetWTPRowSplineInterpolation_32(byte[] pBuf, ref UInt32 buffLen, bool bDerivates, float D1, float D2, UInt32 Row, UInt32 nY);
        [DllImport("InterpolationDll.dll", EntryPoint = "_Z27GetWTPRowPolarInterpolationPKcPjbffjj", CharSet = CharSet.Auto)]
        extern static private IntPtr GetWTPRowPolarInterpolation_32(byte[] pBuf, ref UInt32 buffLen, bool bDerivates, float D1, float D2, UInt32 Row, UInt32 nY);

        /// <summary>
        /// The same three exports as the 32-bit block, bound in the x64 library; AddPoints uses
        /// this set when IntPtr.Size is 8.
        /// </summary>
        [DllImport("InterpolationDllx64.dll", EntryPoint = "_Z28GetWTPRowLinearInterpolationPKcPjjj", CharSet = CharSet.Auto)]
        extern static private IntPtr GetWTPRowLinearInterpolation_64(byte[] pBuf, ref UInt32 buffLen, UInt32 Row, UInt32 nY);
        [DllImport("InterpolationDllx64.dll", EntryPoint = "_Z28GetWTPRowSplineInterpolationPKcPjbffjj", CharSet = CharSet.Auto)]
        extern static private IntPtr GetWTPRowSplineInterpolation_64(byte[] pBuf, ref UInt32 buffLen, bool bDerivates, float D1, float D2, UInt32 Row, UInt32 nY);
        [DllImport("InterpolationDllx64.dll", EntryPoint = "_Z27GetWTPRowPolarInterpolationPKcPjbffjj", CharSet = CharSet.Auto)]
        extern static private IntPtr GetWTPRowPolarInterpolation_64(byte[] pBuf, ref UInt32 buffLen, bool bDerivates, float D1, float D2, UInt32 Row, UInt32 nY);

        public VelnonorWtpInterpVertSerie(string strName, VelnonorItem fiParent ) : base( strName, fiParent )
        {
        }
 
        // Añado los puntos de una serie
        override public int AddPoints( string strSerie, int iCol, int xFactor )
        {
            // Returns the requested count, not the number of parsed points. Any exception,
            // including a null strSerie at Split, is reported through FMng.StatusMsg with ItemName
            // and makes the result 0.
            Double dx, dy;
            int xLength = 0;

            try
            {
                string[] lines  = strSerie.Split(new Char[] {'\n'});
                // Point count is the number of gaps between the lines after the header, times
                // xFactor; a header and three lines with xFactor 2 give (4 - 2) * 2 = 4.
                xLength = ( lines.Length - 2 ) * xFactor;

                System.Text.ASCIIEncoding asciiEncoding = new System.Text.ASCIIEncoding();
                // The trailing '\0' marks the end of the text for the native side, which gets a
                // byte pointer with no separate input length; ASCII encoding maps non-ASCII
                // characters to '?'.
                byte[] inBuf = asciiEncoding.GetBytes(strSerie + "\0");

                IntPtr Unmanagedpointer;
                // iCol and xLength are cast to UInt32 below, so both must be non-negative for the
                // native side to see the intended values.
                UInt32 buffLen = 0;
                if (IntPtr.Size == 8)
                {
                    // Mode 0 and any unlisted value use linear interpolation without derivative
                    // settings; modes 1 and 2 also pass Derivates, D1 and D2.
                    switch (Interpolation)
                    {
                        case 0:
                            Unmanagedpointer = GetWTPRowLinearInterpolation_64(inBuf, ref buffLen, (UInt32)iCol, (UInt32)xLength);
                            break;
                        case 1:
                            Unmanagedpointer = GetWTPRowSplineInterpolation_64(inBuf, ref buffLen, this.Derivates, this.D1, this.D2, (UInt32)iCol, (UInt32)xLength);
                            break;
                        case 2:
                            Unmanagedpointer = GetWTPRowPolarInterpolation_64(inBuf, ref buffLen, this.Derivates, this.D1, this.D2, (UInt32)iCol, (UInt32)xLength);
                            break;
                        default:
                            Unmanagedpointer = GetWTPRowLinearInterpolation_64(inBuf, ref buffLen, (UInt32)iCol, (UInt32)xLength);
                            break;
                    }
                }
                else
                {
                    switch (Interpolation)
                    {
                        case 0:
                            Unmanagedpointer = GetWTPRowLinearInterpolation_32(inBuf, ref buffLen, (UInt32)iCol, (UInt32)xLength);
                            break;
                        case 1:
                            Unmanagedpointer = GetWTPRowSplineInterpolation_32(inBuf, ref buffLen, this.Derivates, this.D1, this.D2, (UInt32)iCol, (UInt32)xLength);
                            break;
                        case 2:
                            Unmanagedpointer = GetWTPRowPolarInterpolation_32(inBuf, ref buffLen, this.Derivates, this.D1, this.D2, (UInt32)iCol, (UInt32)xLength);
                            break;
                        default:
                            Unmanagedpointer = GetWTPRowLinearInterpolation_32(inBuf, ref buffLen, (UInt32)iCol, (UInt32)xLength);
                            break;
                    }
                }

                // buffLen, written by the native call, is the byte length of the result.
                byte[] buf = new byte[ buffLen ];

                unsafe
                {
                    // buf is pinned for the copy so the collector cannot relocate it under the raw
                    // pointer. A buffLen of 0 yields an empty result string.
                    fixed (byte *aux = buf)
                    {
                        MemCpy(aux, Unmanagedpointer.ToPointer(), buffLen);
                    }
                }

                string ret = asciiEncoding.GetString( buf );

                // Old points are dropped only after the native result is in hand; a conversion
                // failure below keeps whatever points were added before it.
                PointList.Clear();

                string[] retLines  = ret.Split(new Char[] {'\n'});

                // x and y come from the first two result lines and are matched by index. A
                // single-line result makes retLines[1] throw.
                string[] xVals  = retLines[0].Split(new Char[] {'\t'});
                string[] yVals  = retLines[1].Split(new Char[] {'\t'});

                // Añado los puntos.
                for (int i=0; i<xVals.Length; i++)
                {
                    // A blank x field, such as one left by a trailing tab, is skipped together
                    // with the y at the same index.
                    if (xVals[i] == "" )
                        continue;

                    dx = System.Convert.ToDouble(xVals[i], FMng.Format );
                    dy = System.Convert.ToDouble(yVals[i], FMng.Format );
                    PointList.Add( dx, dy );
                }
            }
            catch (Exception Ex)
            {
                FMng.StatusMsg( ItemName, Ex.Message );
                return 0;
            }

            return xLength;
        }
    }
}
