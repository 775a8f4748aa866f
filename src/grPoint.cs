/*
 * Draws a point shape: a filled, outlined circle at the item's position, with an optional text
 * label. Radius and label can each be a fixed value or come from a variable found by name.
 * CalculeBase gives the base radius and the bounds used for auto centering, CalculePic turns the
 * radius into pixels with a minimum size, and Paint draws the label upright despite the view
 * rotation.
 */
using System.Drawing;


namespace LorroZa
{
	class grPoint : grItem
	{
    /// <summary>
    /// Radius in pixels, never below myGrMinRad.
    /// </summary>
    float myGrRad;
    float myGrMinRad;

    /// <summary>
    /// Radius in base units, already multiplied by GRScale.
    /// </summary>
    float  myRad;
    string myRadStr;
    VelnonorVar myRadVar;

    string myVal;
		string myValStr;
		VelnonorVar myValVar;

		public grPoint(ccGraph newParent, VelnonorItem BaseItem) : base(newParent, BaseItem)
		{
      myGrRad = 5;
      myGrMinRad = 5;
      myRad   = 1;
      myRadStr = "";
      myRadVar = null;
      myVal = "";
	  myValStr = "";
	  myValVar = null;
	}
	#region Variables - Propiedades
	public override void RefreshVariables()
	{
		base.RefreshVariables();

      myRadVar = GRParent.StringToVariable(myRadStr, Local);
	  myValVar = GRParent.StringToVariable(myValStr, Local);
	}

		public override void LoadProperties()
		{
			base.LoadProperties();

          myRadStr = GRProperties.GetAttribute("Radius");
          myRadVar = GRParent.StringToVariable(myRadStr, Local);
          // The attribute may be a number or a variable name; a name gives 0 here until
          // CalculeBase reads the variable.
          myRad = GRParent.StringToSingle(myRadStr) * GRScale;
		  myValStr = GRProperties.GetAttribute("Value");
		  myValVar = GRParent.StringToVariable(myValStr, Local);
		  myVal = myValStr;

          // The minimum pixel radius grows with the shape's scale.
          myGrMinRad = 5 * GRScale;
        }

		public override void SaveProperties()
		{
          GRProperties.SetAttribute("Radius", myRadStr);
		  GRProperties.SetAttribute("Value", myValStr);

            base.SaveProperties();
		}

		public override void CalculeBase()
      {
            base.CalculeBase();

          // When a variable is found, it overrides the fixed radius and label on each frame.
          if (myRadVar != null ) myRad = myRadVar.ToFloat() * GRScale;
		  if (myValVar != null ) myVal = myValVar.Value;

          // Bounds are a square around the centre, used by ApplyCenterZoom.
          MaxX = X1 + myRad;
          MinX = X1 - myRad;
          MaxY = Y1 + myRad;
          MinY = Y1 - myRad;                
		}

		public override void CalculePic(Graphics gr)
		{
			base.CalculePic (gr);

          myGrRad = GRParent.BaseToPic(myRad);
          // Keeps zoomed-out points visible. With a minimum of 5, a radius that maps to 0.3 px is
          // drawn as 5 px.
          if (myGrRad < myGrMinRad) myGrRad = myGrMinRad;
		}

		public override void Paint(Graphics gr)
		{
			base.Paint(gr);

			if (myVal != "")
			{
				// Rotates by -Ang0 about the point so the label reads upright under the view
				// rotation, then undoes it. This works on the parent's Graphics, which UpdateGraph
				// passes in as gr.
				GRParent.RotateAt(-GRParent.Ang0, GRX1, GRY1);
				using (SolidBrush brText = new SolidBrush(GRColor))
					gr.DrawString(myVal,
						GRParent.Font,
						brText,
						GRX1 + myGrRad,
						GRY1 - myGrRad);
				GRParent.InvertRotateAt(-GRParent.Ang0, GRX1, GRY1);
			}

			// The circle is drawn with the view rotation only; its bounding box is centred on the
			// point, 2 * radius wide.
			gr.FillEllipse(GRBrush,
				GRX1 - myGrRad,
				GRY1 - myGrRad,
				2 * myGrRad,
				2 * myGrRad);

			gr.DrawEllipse(GRPen,
				GRX1 - myGrRad,
				GRY1 - myGrRad,
				2 * myGrRad,
				2 * myGrRad);
		}

		public string Value
		{
			get
			{
				return myVal;
			}

			set
			{
				myVal = value;
			}
		}

		#endregion
	}
}
