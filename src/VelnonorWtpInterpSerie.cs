/*
 * Interpolates a whole tabular text series in native code and loads the result as chart points.
 * AddPoints counts the fields of the first input line to size the request. It sends the text as a
 * null-terminated ASCII buffer to the linear, spline or polar export of the library that matches
 * the process bitness. The returned bytes are copied into managed memory, and x values from the
 * first result line and y values from the third replace PointList's contents.
 */
using System;
using System.Text;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace LorroZa
{
    /// <summary>
    /// Overrides only the two-argument AddPoints, so the three-argument overload from
    /// VelnonorInterpSerie still returns 0.
    /// </summary>
    class VelnonorWtpInterpSerie : VelnonorInterpSerie
    {
        /// <summary>
        /// EntryPoint gives the exported symbol name, so each C# method name can differ from the
        /// export it binds to. The _32 and _64 sets differ only in their library file.
        /// </summary>
        [DllImport("InterpolationDll.dll", EntryPoint = "_Z25GetWTPLinearInterpolationPKcPjjj", CharSet = CharSet.Auto)]
        extern static private IntPtr GetWtpLinearInterpolation_32(byte[] pBuf, ref UInt32 buffLen, UInt32 nX, UInt32 nY);
        [DllImport("InterpolationDll.dll", EntryPoint = "_Z25GetWTPSplineInterpolationPKcPjbffjj", CharSet = CharSet.Auto)]
        extern static private IntPtr GetWtpSplineInterpolation_32(byte[] pBuf, ref UInt32 buffLen, bool bDerivates, float D1, float D2, UInt32 nX, UInt32 nY);
        [DllImport("InterpolationDll.dll", EntryPoint = "_Z24GetWTPPolarInterpolationPKcPjbffjj", CharSet = CharSet.Auto)]
        extern static private IntPtr GetWtpPolarInterpolation_32(byte[] pBuf, ref UInt32 buffLen, bool bDerivates, float D1, float D2, UInt32 nX, UInt32 nY);

        [DllImport("InterpolationDllx64.dll", EntryPoint = "_Z25GetWTPLinearInterpolationPKcPjjj", CharSet = CharSet.Auto)]
        extern static private IntPtr GetWtpLinearInterpolation_64(byte[] pBuf, ref UInt32 buffLen, UInt32 nX, UInt32 nY);
        [DllImport("InterpolationDllx64.dll", EntryPoint = "_Z25GetWTPSplineInterpolationPKcPjbffjj", CharSet = CharSet.Auto)]
        extern static private IntPtr GetWtpSplineInterpolation_64(byte[] pBuf, ref UInt32 buffLen, bool bDerivates, float D1, float D2, UInt32 nX, UInt32 nY);
        [DllImport("InterpolationDllx64.dll", EntryPoint = "_Z24GetWTPPolarInterpolationPKcPjbffjj", CharSet = CharSet.Auto)]
        extern static private IntPtr GetWtpPolarInterpolation_64(byte[] pBuf, ref UInt32 buffLen, bool bDerivates, float D1, float D2, UInt32 nX, UInt32 nY);

        public VelnonorWtpInterpSerie(string strName, VelnonorItem fiParent ) : base( strName, fiParent )
        {
        }
 
        // Añado los puntos de una serie
        override public int AddPoints( string strSerie, int xFactor )
        {
            // Returns the requested point count rather than the number parsed. It returns 0 when
            // anything throws, including a null strSerie at Split.
            Double dx, dy;
            int xLength = 0;

            try
            {
                string[] lines  = strSerie.Split(new Char[] {'\n'});
                string[] xVals = lines[0].Split(new Char[] {'\t'});
                // The first field of the first line is not counted, so a first line of four
                // tab-separated fields with xFactor 10 asks for (4 - 1) * 10 = 30 points.
                xLength = ( xVals.Length - 1 ) * xFactor;

                System.Text.ASCIIEncoding asciiEncoding = new System.Text.ASCIIEncoding();
                // The '\0' ends the text for the native side, which gets only a byte pointer;
                // non-ASCII characters become '?'.
                byte[] inBuf = asciiEncoding.GetBytes( strSerie + "\0" );

                // Y por fin llamo a la funcion
                IntPtr Unmanagedpointer;
                UInt32 buffLen = 0;
                // A 64-bit process must call the x64 library.
                if (IntPtr.Size == 8)
                {
                    // nY is fixed at 1 in every mode. Spline and polar also get Derivates, D1 and
                    // D2, and an Interpolation value outside 0 to 2 falls back to linear.
                    switch (Interpolation)
                    {
                        case 0:
                            Unmanagedpointer = GetWtpLinearInterpolation_64(inBuf, ref buffLen, (UInt32)xLength, 1);
                            break;
                        case 1:
                            Unmanagedpointer = GetWtpSplineInterpolation_64(inBuf, ref buffLen, this.Derivates, this.D1, this.D2, (UInt32)xLength, 1);
                            break;
                        case 2:
                            Unmanagedpointer = GetWtpPolarInterpolation_64(inBuf, ref buffLen, this.Derivates, this.D1, this.D2, (UInt32)xLength, 1);
                            break;
                        default:
                            Unmanagedpointer = GetWtpLinearInterpolation_64(inBuf, ref buffLen, (UInt32)xLength, 1);
                            break;
                    }
                }
                else
                {
                    switch (Interpolation)
                    {
                        case 0:
                            Unmanagedpointer = GetWtpLinearInterpolation_32(inBuf, ref buffLen, (UInt32)xLength, 1);
                            break;
                        case 1:
                            Unmanagedpointer = GetWtpSplineInterpolation_32(inBuf, ref buffLen, this.Derivates, this.D1, this.D2, (UInt32)xLength, 1);
                            break;
                        case 2:
                            Unmanagedpointer = GetWtpPolarInterpolation_32(inBuf, ref buffLen, this.Derivates, this.D1, this.D2, (UInt32)xLength, 1);
                            break;
                        default:
                            Unmanagedpointer = GetWtpLinearInterpolation_32(inBuf, ref buffLen, (UInt32)xLength, 1);
                            break;
                    }
                }

                // buffLen, set by the native call, is the length of the copy.
                byte[] buf = new byte[ buffLen ];

                unsafe
                {
                    // fixed pins buf while MemCpy writes through its address; a buffLen of 0
                    // copies nothing.
                    fixed (byte *aux = buf)
                    {
                        MemCpy(aux, Unmanagedpointer.ToPointer(), buffLen);
                    }
                }

                string ret = asciiEncoding.GetString( buf );

                // Clearing comes after the native call and the copy, so a failure there keeps the
                // previous points; a parse failure below leaves a partial list.
                PointList.Clear();

                string[] retLines  = ret.Split(new Char[] {'\n'});

                xVals  = retLines[0].Split(new Char[] {'\t'});
                // The second result line is not read. A result with fewer than three lines makes
                // retLines[2] throw, and the method returns 0.
                string[] yVals  = retLines[2].Split(new Char[] {'\t'});

                // Añado los puntos.
                for (int i=0; i<xVals.Length; i++)
                {
                    // Empty x fields, such as the one after a trailing tab, are skipped along with
                    // the y at the same index. yVals must be at least as long as xVals.
                    if (xVals[i] == "")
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
