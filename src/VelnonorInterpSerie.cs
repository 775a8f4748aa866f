/*
 * Base for series filled by native interpolation, always built as a type 0 line. It stores the
 * interpolation mode and the derivative settings that subclasses pass to the native calls, and it
 * supplies MemCpy for copying the native result into managed memory.
 */
using System;

namespace LorroZa
{
    class VelnonorInterpSerie : VelnonorChartSerie
    {
        private int myInterpType = 0;
        private bool myDerivates = false;
        private float myD1 = 0;
        private float myD2 = 0;

        public VelnonorInterpSerie(string strName, VelnonorItem fiParent ) : base( strName, fiParent, 0 )
        {
        }

        /// <summary>
        /// Copies size bytes one at a time from Src to Dst. The caller must supply pointers that
        /// each cover size bytes, and a size of 0 copies nothing.
        /// </summary>
        unsafe public void MemCpy ( void *Dst, void *Src, UInt32 size )
        {
            byte   *bSrc = (byte*)Src;
            byte   *bDst = (byte*)Dst;

            for ( UInt32 i = 0; i<size ; i++ )
                *bDst++ = *bSrc++;
        }

        //
        // Añado los puntos de una serie
        //
        virtual public int AddPoints( string strSerie, int xFactor )
        {
            // Each subclass overrides the overload that fits its input; an overload that is not
            // overridden returns 0 points.
            return 0;
        }

        //
        // Sobrecarga
        //
        virtual public int AddPoints( string strSerie, int iCol, int xFactor )
        {
            return 0;
        }

        //
        // Obtengo el valor interpolado para un X.
        //
        virtual public float GetVal(float xVal)
        {
            return 0;
        }

        /// <summary>
        /// Subclasses read 0 as linear, 1 as spline and 2 as polar, and they treat any other value
        /// as linear.
        /// </summary>
        public int Interpolation
        {
            get { return myInterpType; }
            set { myInterpType = value;}
        }

        //
        // Derivates
        //
        public bool Derivates
        {
            get { return myDerivates; }
            set { myDerivates = value; }
        }

        //
        // D1
        //
        public float D1
        {
            get { return myD1; }
            set { myD1 = value; }
        }

        //
        // D2
        //
        public float D2
        {
            get { return myD2; }
            set { myD2 = value; }
        }
    }
}
