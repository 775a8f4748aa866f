/*
 * Holds degree/radian conversion constants and a set of double and float fields, and offers two
 * helpers that normalise a radian angle: To2PI wraps it into [0, 2π) and ToPI builds on that to
 * give (−π, π].
 */
using System;


namespace LorroZa
{
    class NavToMark
    {
        private const double DEG_TO_RAD = (Math.PI / 180.0);
        private const double RAD_TO_DEG = (180.0 / Math.PI);

        private double myRngAtoB;
        private double myBrngAtoB;
        private double myGWSpointA;
        private double myGWDpointA;

        private double myCurRate;
        private double myCurDir;
        private float  myTgtTwa;
        private float  myTgtBs;

        private double MyTWS;
        private double MyTWD;

        private double MyCseOnPort;
        private double MyCseOnStbd;
        private double MyTrackOnPort;
        private double MyTrackOnStbd;
        private double MySogOnPort;
        private double MySogOnStbd;

        public NavToMark()
        {
        }

        public void Calcule()
        {
        }

        private double To2PI(double dValue)
        {
            const double M_2PI = 2.0 * Math.PI;

            // C# % keeps the dividend's sign, so a negative input leaves a negative remainder;
            // e.g. −π/2 stays −π/2 here and becomes 3π/2 below.
            double dR = (dValue % M_2PI);

            if (0.0 > dR) dR += M_2PI;

            return dR;
        }

        private double ToPI(double dValue)
        {
            double dR = To2PI(dValue);
            
            // Shifts the upper half down, e.g. 3π/2 becomes −π/2; exactly π is kept.
            if (Math.PI < dR) dR -= 2.0 * Math.PI;

            return dR;
        }
    }
}
