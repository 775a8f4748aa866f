/*
 * Sends a tab- and newline-delimited text series to a native interpolation library and parses the
 * interpolated text it returns into PointList. AddPoints picks the 32- or 64-bit DLL by pointer
 * size and picks the method from the Interpolation setting. The native call reports its result
 * length through a ref argument, and the bytes are then copied out of unmanaged memory with
 * MemCpy. GetVal then does piecewise linear lookup over the stored points, using CalcSlope for
 * each segment.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Text;
using ZedGraph;

namespace LorroZa
{
    class Velnonor1DInterpSerie : VelnonorInterpSerie
    {
        #region External function imports
        /// <summary>
        /// The _32 and _64 imports bind the same entry points in two different DLLs, so both DLLs
        /// must expose matching exports for either process bitness to work.
        /// </summary>
        [DllImport("InterpolationDll.dll", EntryPoint = "_Z24Get1DLinearInterpolationPKcPjj", CharSet = CharSet.Auto)]
        private static extern IntPtr Get1DLinearInterpolation_32(byte[] pBuf, ref UInt32 buffLen, UInt32 nX);

        [DllImport("InterpolationDll.dll", EntryPoint = "_Z24Get1DSplineInterpolationPKcPjbffj", CharSet = CharSet.Auto)]
        private static extern IntPtr Get1DSplineInterpolation_32(byte[] pBuf, ref UInt32 buffLen, bool bDerivates, float D1, float D2, UInt32 nX);

        [DllImport("InterpolationDll.dll", EntryPoint = "_Z23Get1DPolarInterpolationPKcPjbffj", CharSet = CharSet.Auto)]
        private static extern IntPtr Get1DPolarInterpolation_32(byte[] pBuf, ref UInt32 buffLen, bool bDerivates, float D1, float D2, UInt32 nX);

        [DllImport("InterpolationDllx64.dll", EntryPoint = "_Z24Get1DLinearInterpolationPKcPjj", CharSet = CharSet.Auto)]
        private static extern IntPtr Get1DLinearInterpolation_64(byte[] pBuf, ref UInt32 buffLen, UInt32 nX);

        [DllImport("InterpolationDllx64.dll", EntryPoint = "_Z24Get1DSplineInterpolationPKcPjbffj", CharSet = CharSet.Auto)]
        private static extern IntPtr Get1DSplineInterpolation_64(byte[] pBuf, ref UInt32 buffLen, bool bDerivates, float D1, float D2, UInt32 nX);

        [DllImport("InterpolationDllx64.dll", EntryPoint = "_Z23Get1DPolarInterpolationPKcPjbffj", CharSet = CharSet.Auto)]
        private static extern IntPtr Get1DPolarInterpolation_64(byte[] pBuf, ref UInt32 buffLen, bool bDerivates, float D1, float D2, UInt32 nX);
        #endregion
        public Velnonor1DInterpSerie(string strName, VelnonorItem fiParent) : base(strName, fiParent) { }

        public override int AddPoints(string strSerie, int xFactor)
        {
            int xPoints = 0;
            double doubleX, doubleY;
            try
            {
                //1 - add the serie to interpolate (until max dll buffer length)
                string[] lineList = strSerie.Split('\n');
                string[] tempList = lineList[0].Split('\t');
                // The requested output count scales the field count of the first line, minus one;
                // for example, 4 tab-separated fields and xFactor 10 ask for 30 points.
                xPoints = (tempList.Length - 1) * xFactor;
                ASCIIEncoding asciiEncoding = new ASCIIEncoding();
                // The appended "\0" terminates the ASCII text for the native side, which takes it
                // as a C string.
                Byte[] inBytes = asciiEncoding.GetBytes(strSerie + "\0");
                // The native call sets this to the byte length of its result (unsigned int*).
                UInt32 outBufLen = 0;
                IntPtr finalIp;

                //interpolate
                switch (Interpolation)
                {
                    // Interpolation 0 selects linear, which takes no derivative settings.
                    case 0:
                        // IntPtr.Size is 8 only in a 64-bit process, which must load the x64 DLL.
                        if (IntPtr.Size == 8)
                            finalIp = Get1DLinearInterpolation_64(inBytes, ref outBufLen, (uint)xPoints);
                        else
                            finalIp = Get1DLinearInterpolation_32(inBytes, ref outBufLen, (uint)xPoints);
                        break;
                    // Spline and polar forward Derivates together with the D1 and D2 values.
                    case 1:
                        if (IntPtr.Size == 8)
                            finalIp = Get1DSplineInterpolation_64(inBytes, ref outBufLen, Derivates, D1, D2, (uint)xPoints);
                        else
                            finalIp = Get1DSplineInterpolation_32(inBytes, ref outBufLen, Derivates, D1, D2, (uint)xPoints);
                        break;
                    case 2:
                        if (IntPtr.Size == 8)
                            finalIp = Get1DPolarInterpolation_64(inBytes, ref outBufLen, Derivates, D1, D2, (uint)xPoints);
                        else
                            finalIp = Get1DPolarInterpolation_32(inBytes, ref outBufLen, Derivates, D1, D2, (uint)xPoints);
                        break;
                    // Any other Interpolation value falls back to linear.
                    default:
                        if (IntPtr.Size == 8)
                            finalIp = Get1DLinearInterpolation_64(inBytes, ref outBufLen, (uint)xPoints);
                        else
                            finalIp = Get1DLinearInterpolation_32(inBytes, ref outBufLen, (uint)xPoints);
                        break;
                }

                // get interpolation memory
                Byte[] outBytes = new byte[outBufLen];
                // The fixed block pins outBytes so that MemCpy can copy outBufLen bytes from the
                // native pointer into it.
                unsafe
                {
                    fixed (Byte* pOutBytes = outBytes)
                    {
                        MemCpy(pOutBytes, (void*)finalIp, outBufLen);
                    }
                }
                string strAnswer = asciiEncoding.GetString(outBytes);

                //2 - Convert and add points to the PointList
                PointList.Clear();

                //3 - convert into the serie
                string[] lineResults = strAnswer.Split('\n');
                // The result is read as two lines, x values first and y values second, matched by
                // index.
                string[] xResults = lineResults[0].Split('\t');
                string[] yResults = lineResults[1].Split('\t');
                for (int i = 0; i < xResults.Length; i++)
                {
                    // Empty fields, such as one produced by a trailing tab, are skipped; the y
                    // field at the same index is skipped along with them.
                    if (xResults[i] == "")
                        continue;
                    doubleX = Convert.ToDouble(xResults[i], FMng.Format);
                    doubleY = Convert.ToDouble(yResults[i], FMng.Format);
                    PointList.Add(doubleX, doubleY);
                }
            }
            catch (Exception exc)
            {
                // On a failure, such as a missing second result line or an unparsable number, the
                // message is shown and 0 is returned; PointList may already have been cleared or
                // partly filled.
                FMng.StatusMsg(ItemName, exc.Message);
                return 0;
            }
            // The requested count is returned, not the number of points actually added.
            return xPoints;
        }

        /// <summary>
        /// The scan finds the first point with X greater than xVal, or stops at the last point, and
        /// uses the segment ending there. It needs at least two points. Example: for points (0,0),
        /// (2,4), (4,6) and xVal 3, i stops at 2 and the slope is 1, giving 5.
        /// </summary>
        public override float GetVal(float xVal)
        {
            // data is sorted - fast search!
            int i = 0;
            while (xVal >= PointList[i].X)
            {
                if (i == PointList.Count - 1)
                    break;
                i++;
            }
            // Clamping i to 1 makes values below the first X extrapolate along the first segment.
            if (i == 0)
                i = 1;
            Single slope = CalcSlope(i - 1);
            // This is y0 + slope*(xVal - x0), expanded.
            return slope * xVal + (Single)PointList[i - 1].Y - slope * (Single)PointList[i - 1].X;
        }

        private Single CalcSlope(int i)
        {
            Single slp = (Single)(PointList[i + 1].X - PointList[i].X);
            // A zero-width segment keeps a slope of 0 rather than dividing by zero, so GetVal
            // returns that segment's left Y.
            if (slp != 0)
                slp = (Single)(PointList[i + 1].Y - PointList[i].Y) / slp;
            return slp;
        }
    }
}
