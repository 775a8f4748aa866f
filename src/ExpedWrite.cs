/*
 * Pushes values from the shared VelnonorVars table into an Expedition on each tick of the timer
 * inherited from VelnonorExchanger. The constructor reads the XML attributes once: which output
 * slots hold latitude and longitude, whether those values already arrive in degrees, whether GPS
 * slots are suppressed, and which slots carry times in seconds. OnTimer first checks the MOB
 * variable found by ReloadMOBIndex. It then walks the slots mapped in VarsIndex and converts each
 * value before handing it to Expedition.SetValue.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Windows.Forms;

namespace LorroZa
{
    class ExpedWrite : VelnonorExchanger
    {
        /// <summary>
        /// Holds the same object as the parent item, kept typed so that SetMOB, SetValue and List
        /// can be reached.
        /// </summary>
        private Expedition myExpedition;
        private int myLatIndex;
        private int myLonIndex;
        private int myMOBIndex;
        /// <summary>
        /// When false, values in the latitude and longitude slots go through FromPosToDeg before
        /// they are sent.
        /// </summary>
        private bool myLatLonIsDegree;
        private bool myDisableGps;

        private List<int> myTimeVarIndices;
        /// <summary>
        /// Output slots that are skipped while myDisableGps is set.
        /// </summary>
        private List<int> myGpsVarIndices;

        public ExpedWrite(XmlNode pNode, Expedition fiParent)
        : base(pNode, fiParent)
        {
            myExpedition = fiParent;
            try
            {
                // A missing or non-numeric attribute makes the conversion throw, and the catch
                // falls back to the default.
                myLatIndex = Convert.ToInt16(GetAttribute("_ExpLatIndex"));
            }
            catch
            {
                myLatIndex = 48; // default value for this attribute
            }
            try
            {
                myLonIndex = Convert.ToInt16(GetAttribute("_ExpLonIndex"));
            }
            catch
            {
                myLonIndex = 49; // default value for this attribute
            }
            try
            {
                myLatLonIsDegree = GetAttribute("_LatLonIsDegree") == "1";
            }
            catch
            {
                myLatLonIsDegree = false;
            }
            try
            {
                myDisableGps = GetAttribute("_DisableGps") == "1";
            }
            catch
            {
                myDisableGps = false;
            }

            // Entries that don't parse as integers are skipped. Each value is an output slot
            // number, not a VelnonorVars index.
            string[] strList = GetAttribute("_TimeVars").Split(',');
            myTimeVarIndices = new List<int>();
            for (int i = 0; i < strList.Length; i++)
            {
                int intTime = -1;
                if (int.TryParse(strList[i], out intTime))
                    myTimeVarIndices.Add(intTime);
            }

            // Slots 39 through 51, then 107, 142 and 146, which makes sixteen entries in all.
            myGpsVarIndices = new List<int>();
            for (int i = 0; i < 13; i++)
                myGpsVarIndices.Add(39 + i);
            myGpsVarIndices.Add(107);
            myGpsVarIndices.Add(142);
            myGpsVarIndices.Add(146);
        }

        /// <summary>
        /// Turns a degrees-and-minutes number (degrees times 100 plus minutes) into decimal
        /// degrees. For example, 4530.5 gives 45.305, so degrees are 45 and minutes 30.5, and the
        /// result is 45 + 30.5/60 = 45.5083. A negative input keeps its sign because the int cast
        /// truncates toward zero.
        /// </summary>
        private double FromPosToDeg(double dIn)
        {
            double dPos = dIn / 100;
            int Degrees = (int)dPos;
            double Primo = (dPos - Degrees) * 100;
            Primo /= 60;
            return Degrees + Primo;
        }

        /// <summary>
        /// Resets the MOB lookup to -1 and then searches VelnonorVars for the variable named in
        /// _MOBVar. An empty name leaves it at -1, so OnTimer skips the MOB step.
        /// </summary>
        public void ReloadMOBIndex()
        {
            myMOBIndex = -1;

            string str = GetAttribute("_MOBVar");
            if (str != "")
                myMOBIndex = FMng.VelnonorVars.IndexOf(str);
        }

        public override void OnTimer(object sender, EventArgs e)
        {
            // The two VelnonorVars right after the MOB variable must hold latitude and then longitude.
            // A value above zero sends them.
            if (myMOBIndex > -1)
            {
                int intVal = FMng.VelnonorVars[myMOBIndex].ToInt();
                if (intVal > 0)
                {
                    double dblLat = FMng.VelnonorVars[myMOBIndex + 1].ToDouble();
                    double dblLon = FMng.VelnonorVars[myMOBIndex + 2].ToDouble();
                    myExpedition.SetMOB(dblLat, dblLon);
                }
            }

            // Slot i runs up to the shorter of VarsIndex and the Expedition's list. A VarsIndex
            // entry of -1 means the slot has no source variable.
            for (int i = 0; i < VarsIndex.Count && i < myExpedition.List.Count; i++)
            {
                if (VarsIndex[i] > -1)
                {
                    // Any exception raised for one slot is swallowed, so the loop moves on to the
                    // next slot.
                    try
                    {
                        bool skip = false;
                        if (myDisableGps)
                        {
                            for (int j = 0; j < myGpsVarIndices.Count; j++)
                                if (myGpsVarIndices[j] == i)
                                { skip = true; break; }
                        }
                        if (skip)
                            continue;

                        double dblValue = FMng.VelnonorVars[VarsIndex[i]].ToDouble();
                        // The latitude/longitude conversion runs before the time division, so a
                        // slot listed in both gets both.
                        if (!myLatLonIsDegree)
                        {
                            if (i == this.myLatIndex || i == this.myLonIndex)
                                dblValue = FromPosToDeg(dblValue); //converte estrapolando latitudine e longitudine da posizione a gradi
                        }

                        // Example: a value of 3600 seconds becomes 3600 / 86400 = 0.0417 days.
                        for (int j = 0; j < myTimeVarIndices.Count; j++)
                        {
                            if (myTimeVarIndices[j] == i)
                            {
                                dblValue /= 24 * 60 * 60; //converte il tempo da secondi a giorni
                                break;
                            }
                        }

                        // The slot number itself serves as the Expedition channel, narrowed to
                        // short.
                        myExpedition.SetValue((short)i, dblValue);
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Can be changed at run time, and OnTimer reads it on every tick.
        /// </summary>
        public bool DisableGps
        {
            get
            {
                return myDisableGps;
            }
            set
            {
                myDisableGps = value;
            }
        }

    }
}
