/*
 * Holds a local numeric variable and its text form, with the number of decimals and a display
 * width kept in the item's Format and Width attributes. Both constructors run InitParams, which
 * sets up a culture-independent number format and reloads the decimals and width from the
 * attributes.
 */
using System;
using System.Xml;
using System.Globalization;

namespace LorroZa
{
  public class VelnonorLocalVar : VelnonorItem
  {
    /// <summary>
    /// Uses '.' for decimals and ',' for grouping regardless of the machine culture, so SValue
    /// reads and writes the same text everywhere.
    /// </summary>
    private NumberFormatInfo myFormat;
    private string myStringFormat = "{0:0.00}";
    private double myDval;
    private int myWidth = 60;

    public VelnonorLocalVar(string strFrmType, string strName, VelnonorItem fiParent) : base(strFrmType, strName, fiParent)
    {
      InitParams();
    }
    public VelnonorLocalVar(XmlNode pNode, VelnonorItem fiParent) : base(pNode, fiParent)
    {
      InitParams();
    }


    /// <summary>
    /// Stores the raw code in the attribute and maps "0" to "6" to that many decimals; any other
    /// code gives two decimals. E.g. "3" shows 2.5 as 2.500.
    /// </summary>
    public void SetFormat(string sFormat)
    {
      SetAttribute("Format", sFormat);
      switch(sFormat)
      {
        case "0":
          myStringFormat = "{0:0}";
        break;
        case "1":
          myStringFormat = "{0:0.0}";
        break;
        case "2":
          myStringFormat = "{0:0.00}";
        break;
        case "3":
          myStringFormat = "{0:0.000}";
        break;
        case "4":
          myStringFormat = "{0:0.0000}";
        break;
        case "5":
          myStringFormat = "{0:0.00000}";
        break;
        case "6":
          myStringFormat = "{0:0.000000}";
        break;
        default:
          myStringFormat = "{0:0.00}";
        break;
      }
    }


    private void InitParams()
    {
      myDval = 0;
      myFormat = new NumberFormatInfo();
      myFormat.NumberDecimalSeparator = ".";
      myFormat.NumberGroupSeparator = ",";
      SetFormat(GetAttribute("Format"));
      try
      {
        // A width that cannot be parsed or does not fit an Int16 leaves the current width, which
        // is 60 by default.
        myWidth = Convert.ToInt16(GetAttribute("Width"));
      }
      catch
      {
      }
    }

    public string SValue
    {
      get
      {
        return String.Format(myFormat, myStringFormat, myDval);
      }
      set
      {
        try
        {
          // Text that does not parse as a number with '.' decimals sets the value to 0.
          myDval = Convert.ToDouble(value, myFormat);
        }
        catch
        {
          myDval = 0;
        }
      }
    }
    public double Value
    {
      get
      {
        return myDval;
      }
      set
      {
        myDval = value;
      }
    }
    public int Width
    {
      get
      {
        return myWidth;
      }
      set
      {
        myWidth = value;
        // Written back with the same format so that InitParams can reload it.
        SetAttribute("Width", value.ToString(myFormat));
      }
    }

    public string StringFormat
    {
      get
      {
        return myStringFormat;
      }
    }

    public NumberFormatInfo Format
    {
      get
      {
        return myFormat;
      }
    }
  }
}
