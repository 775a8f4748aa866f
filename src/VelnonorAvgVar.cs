/*
 * Computes the average, maximum or minimum of a plotted variable over a time window, and hands the
 * range calculation to a VelnonorPPList. LoadProperties must run first: it reads the item's
 * attributes, picks the window mode and the statistic, and builds the list bound to the named main
 * list. Until then Calcule returns 0. In Moving mode the window ends at the manager's current plot
 * time and reaches SecondsWidth seconds back. In Flexi mode two variables give the start and end
 * as seconds after today's midnight, and the last result is reused while both stay unchanged.
 */
using System;

namespace LorroZa
{
  internal class VelnonorAvgVar : VelnonorItem
  {
    /// <summary>
    /// Created by LoadProperties; while it is null, Calcule returns 0 without changing any other
    /// state.
    /// </summary>
    private VelnonorPPList myPPvar;
    private AvgType myAvgType;
    private AvgValue myAvgValue;
    private VelnonorVar myStartTimeVar;
    private VelnonorVar myEndTimeVar;
    /// <summary>
    /// Start and end seconds used by the last Flexi calculation; together with myValue they form
    /// the cache checked at the top of Calcule.
    /// </summary>
    private double myPrevStartTime;
    private double myPrevEndTime;
    private int mySecondsWidth;
    private double myValue;

    public VelnonorAvgVar(VelnonorItem newItem)
      : base(newItem)
    {
      myPPvar = null;
      myAvgType = AvgType.Moving;
      myAvgValue = AvgValue.Avg;
      myStartTimeVar = null;
      myEndTimeVar = null;
      myPrevStartTime = 0;
      myPrevEndTime = 0;
      mySecondsWidth = 0;
      myValue = 0;
    }
    public void LoadProperties()
    {
      switch (GetAttribute("AvgType"))
      {
        case "Flexi":
          myAvgType = AvgType.Flexi;
          break;
        default:
          myAvgType = AvgType.Moving;
          break;
      }
      switch (GetAttribute("AvgValue"))
      {
        case "Max":
          myAvgValue = AvgValue.Max;
          break;
        case "Min":
          myAvgValue = AvgValue.Min;
          break;
        default:
          myAvgValue = AvgValue.Avg;
          break;
      }

      {
        try
        {
          // A width that cannot be parsed falls back to 1 second.
          mySecondsWidth = Convert.ToInt32(GetAttribute("SecondsWidth"));
        }
        catch
        {
          mySecondsWidth = 1;
        }

        if (myAvgType == AvgType.Flexi)
        {
          // The time variables are looked up only in Flexi mode, so in Moving mode they stay null
          // and are never read.
          myStartTimeVar = FMng.GetVariable(GetAttribute("StartTimeVar"), GetAttribute("StartTimeVar_IsLocal") == "1");
          myEndTimeVar = FMng.GetVariable(GetAttribute("EndTimeVar"), GetAttribute("EndTimeVar_IsLocal") == "1");
        }
        myPPvar = new VelnonorPPList("PPvar");
        myPPvar.InitMainList(FMng.GetMainList(GetAttribute("VarName"), GetAttribute("VarLocal") == "1"));
        myPPvar.IsYAngAuto = GetAttribute("IsAngle") == "1";
      }
    }

    public double Calcule()
    {
      if (myPPvar == null)
        return 0;

      if (myAvgType == AvgType.Flexi)
      {
        if (myStartTimeVar == null || myEndTimeVar == null)
          return 0;

        // If both bounds are within 1e-6 of the previous call, the window has not moved and the
        // stored result is returned. The previous values start at 0, so a first call with both
        // variables at 0 returns the initial 0.
        if ((Math.Abs(myPrevStartTime - myStartTimeVar.ToDouble()) < 0.000001) &&
              Math.Abs(myPrevEndTime - myEndTimeVar.ToDouble()) < 0.000001)
          return myValue;

        DateTime d = DateTime.Today;
        myPrevStartTime = myStartTimeVar.ToDouble();
        // Seconds are counted from today's midnight, e.g. 3600 gives 01:00:00 today; building the
        // XDate from whole components drops any fraction of a second.
        DateTime dts = d.AddSeconds(myPrevStartTime);
        ZedGraph.XDate lowerBoundXDate = new ZedGraph.XDate(dts.Year, dts.Month, dts.Day, dts.Hour, dts.Minute, dts.Second);
        myPPvar.XMin = lowerBoundXDate.XLDate;

        myPrevEndTime = myEndTimeVar.ToDouble();
        DateTime dte = d.AddSeconds(myPrevEndTime);
        ZedGraph.XDate upperBoundXDate = new ZedGraph.XDate(dte.Year, dte.Month, dte.Day, dte.Hour, dte.Minute, dte.Second);
        myPPvar.XMax = upperBoundXDate.XLDate;
      }
      else
      {
        ZedGraph.XDate upperBoundXDate = FMng.TimePlotTime;
        ZedGraph.XDate lowerBoundXDate = upperBoundXDate;
        // With a width of 10, the window runs from 10 s before the plot time up to the plot time.
        lowerBoundXDate.AddSeconds(-mySecondsWidth);

        myPPvar.XMax = FMng.TimePlotTime.XLDate;
        myPPvar.XMin = lowerBoundXDate.XLDate;
      }


      // The bounds must be set before this call, since the list computes its Y statistics over the
      // XMin to XMax range.
      myPPvar.Calcule();

      // Picks which of the list's results becomes the cached value returned by later unchanged
      // Flexi calls.
      switch (myAvgValue)
      {
        case AvgValue.Avg:
          myValue = myPPvar.YAvg;
          break;
        case AvgValue.Max:
          myValue = myPPvar.YMax;
          break;
        case AvgValue.Min:
          myValue = myPPvar.YMin;
          break;
      }

      return myValue;
    }
    public enum AvgType
    {
      Moving = 0,
      Flexi = 1
    }

    public enum AvgValue
    {
      Avg = 0,
      Max = 1,
      Min = 2
    }
  }
}
