/*
 * Loads and draws a tree of map tiles of coastlines, lakes, rivers and political borders. On first
 * paint, each tile reads tab-separated longitude/latitude pairs from its .dat file and sorts the
 * polylines into closed shapes and open lines. For coast and lake tiles it then builds fill
 * polygons by walking the tile border between the ends of open lines. The public Paint checks
 * visibility through ccGraph, also trying a ±360° shift. When a deeper level is asked for, it
 * reads an XML index once to create child tiles and companion layers, then recurses; otherwise it
 * projects every point to pixels and draws it. A tile's bounds and background must be set before
 * its first paint, because Load builds the fills from them.
 */
namespace LorroZa
{
	using System;
	using System.IO;
	using System.Drawing;
	using System.Collections.Generic;
	using System.Xml;

	// +---------------+
	// | VelnonorCoast Cls |
	// +---------------+

	class VelnonorCoast
	{
		/// <summary>
		/// Water leaves the tile unfilled except for polygons built from coast lines. Land makes
		/// CreateCoastFill start with a polygon covering the whole tile. Only Init sets Land, from
		/// a Background attribute of "L".
		/// </summary>
		enum Background { Land, Water };

		/// <summary>
		/// Chooses the brush and pen in the constructor. Only Coast and Lake tiles get fill
		/// polygons from CreateFill.
		/// </summary>
		public enum Type { Coast, Lake, River, Political };

		/// <summary>
		/// Radius in metres that GlobalToBase uses for every projection.
		/// </summary>
		public const double EARTH_R		= 6366707.019493707;
		/// <summary>
		/// Equals twice EARTH_R.
		/// </summary>
		public const double EARTH_D		= 12733414.038987415;
		/// <summary>
		/// Equals π/180. Points are stored in radians after Load, while the tile bounds stay in
		/// degrees.
		/// </summary>
		public const double DEG_TO_RAD	= 0.017453292519943295;

		/// <summary>
		/// Supplies the number format, the view centre (X0, Y0 in degrees), base-to-pixel
		/// conversion, the visibility test and the font. It is passed on to every child and
		/// companion tile.
		/// </summary>
		ccGraph			myGraph;
		/// <summary>
		/// Depth in the tile tree; children get myLevel + 1. GlobalToBase uses it to pick the
		/// projection, and Paint compares it with the requested level.
		/// </summary>
		int				myLevel;
		/// <summary>
		/// Directory part of the constructor path, ending in a backslash when the path had one.
		/// </summary>
		string			myPathName;
		string			myFileName;
		string			myName;
		/// <summary>
		/// View centre in radians. Paint and PaintRotate refresh it from myGraph, and GlobalToBase
		/// reads it.
		/// </summary>
		double			myGrX0Rad;
		double			myGrY0Rad;
		/// <summary>
		/// Tile bounds in degrees (east, west, north, south). They default to the whole globe and
		/// Init overwrites them for children.
		/// </summary>
		double			myMaxX;
		double			myMinX;
		double			myMaxY;
		double			myMinY;
		/// <summary>
		/// Init and Load set these true at their start, so a failed read is not retried on later
		/// paints.
		/// </summary>
		bool			myIsInit;
		bool			myIsLoad;
		/// <summary>
		/// Both are reset by each public Paint. myCoastCount counts drawing tiles in the subtree;
		/// myLineCount counts the polylines of this tile's own layers.
		/// </summary>
		int				myCoastCount;
		int				myLineCount;
		Type			myType;
		Background		myBackground;
		/// <summary>
		/// Open polylines in radians. Each X/Y pair has matching length, and myGRCoast holds a
		/// PointF buffer of the same length at the same index, rewritten on every paint.
		/// </summary>
		List<double[]>	myCoastX;
		List<double[]>	myCoastY;
		List<PointF[]>	myGRCoast;
		/// <summary>
		/// Fill polygons built by CreateCoastFill, in the same X/Y/buffer layout.
		/// </summary>
		List<double[]>	myFillX;
		List<double[]>	myFillY;
		List<PointF[]>	myGRFill;
		/// <summary>
		/// Polylines whose first and last points are equal, in the same layout. They are both
		/// filled and outlined.
		/// </summary>
		List<double[]>	myCloseX;
		List<double[]>	myCloseY;
		List<PointF[]>	myGRClose;
		/// <summary>
		/// Child tiles from the XML index. When this list is non-empty, a deeper paint delegates to
		/// them instead of drawing this tile.
		/// </summary>
		List<VelnonorCoast>	myCoast;
		/// <summary>
		/// Optional companion layers, loaded from files that share the child's base path with the
		/// suffixes _shore, _IL, _LI, _river and _pol. They copy the tile's bounds but keep the
		/// default Water background.
		/// </summary>
		VelnonorCoast		myLS;
		VelnonorCoast		myIL;
		VelnonorCoast		myLI;
		VelnonorCoast		myRivers;
		VelnonorCoast		myPol;
		Brush			myFillBrush;
		Pen				myLinePen;

		// + ----------- +
		// | Constructor |
		// + ----------- +

		public VelnonorCoast( int newLevel, string strName, ccGraph newGraph, Type newType )
		{
			myGraph			= newGraph;

			myLevel			= newLevel;
			// Splits the path at the last backslash; with none, LastIndexOf gives -1 and the path
			// is empty. For "dir\abc.dat" this gives path "dir\", file "abc.dat" and name "abc".
			// The name drops the last four characters, so the file name must be at least four
			// characters long.
			myPathName		= strName.Substring( 0, strName.LastIndexOf( '\\' ) + 1 );
			myFileName		= strName.Substring( myPathName.Length );
			myName			= myFileName.Substring( 0, myFileName.Length - 4 );
			
			myGrX0Rad		= 0.0;
			myGrY0Rad		= 0.0;

			// Whole-globe defaults. Init overwrites them on children before their first Load,
			// which matters because CreateCoastFill reads them.
			myMaxX			=  180.0; 
			myMinX			= -180.0; 
			myMaxY			=  90.0; 
			myMinY			= -90.0; 
			
			myCoastX		= new List<double[]>(); 
			myCoastY		= new List<double[]>(); 
			myGRCoast		= new List<PointF[]>();

			myFillX			= new List<double[]>(); 
			myFillY			= new List<double[]>(); 
			myGRFill		= new List<PointF[]>();

			myCloseX		= new List<double[]>(); 
			myCloseY		= new List<double[]>(); 
			myGRClose		= new List<PointF[]>();

			myCoast			= new List<VelnonorCoast>();

			myIsInit		= false;
			myIsLoad		= false;

			myLS			= null;
			myIL			= null;
			myLI			= null;
			myRivers		= null;
			myPol			= null;

			myBackground	= Background.Water;
			myType			= newType;
			// Political lines get a new dashed black pen; the other types use the shared system
			// brushes and pens.
			if ( myType == Type.Coast )
			{
				myFillBrush	= Brushes.BurlyWood;
				myLinePen	= Pens.Brown;
			}
			else if ( myType == Type.Lake || myType == Type.River )
			{
				myFillBrush	= Brushes.LightCyan;
				myLinePen	= Pens.Brown;
			}
			else
			{
				myFillBrush	= Brushes.BurlyWood;
				myLinePen	= new Pen( Color.Black );
				myLinePen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
			}
		}

		// +------+
		// | Load | Dati Quota
		// +------+

		void Load()
		{
			List<double> lstX = new List<double>();
			List<double> lstY = new List<double>();

			try
			{
				// Set before reading, so a missing or bad file is tried only once. Anything read
				// before an exception is kept, and CreateFill still runs.
				myIsLoad = true;

				string[] arrDat = File.ReadAllLines( myPathName + myFileName );

				string[] arrDec;

				int count = 0;

				for ( int i = 0; i < arrDat.Length; i++ )
				{
					// A line of just ">" ends the current polyline. Polylines with fewer than two
					// points are dropped.
					if ( arrDat[i] == ">" )
					{
						if ( lstX.Count > 1 ) 
						{
							count = lstX.Count -1; 
							// If the first and last points are exactly equal, the polyline goes to
							// the closed lists. Otherwise it is an open line that CreateCoastFill
							// may stitch to the tile border.
							if ( lstX[0] == lstX[count] && lstY[0] == lstY[count] )
							{
								myCloseX.Add( lstX.ToArray() ); 
								myCloseY.Add( lstY.ToArray() );
								myGRClose.Add( new PointF[lstX.Count] );
							}
							else 
							{
								myCoastX.Add( lstX.ToArray() ); 
								myCoastY.Add( lstY.ToArray() );
								myGRCoast.Add( new PointF[lstX.Count] );
							}
						}
						lstX.Clear(); 
						lstY.Clear();
					}
					else
					{
						// Expects "longitude<tab>latitude" in degrees, parsed with myGraph's
						// format; lines with any other field count are skipped. For example,
						// "12.5\t41.9" becomes about (0.2182, 0.7313) radians.
						arrDec = arrDat[i].Split( '\t' );
						if ( arrDec.Length == 2 )
						{
							
							lstX.Add( Convert.ToDouble( arrDec[0], myGraph.FMng.Format ) * DEG_TO_RAD );
							lstY.Add( Convert.ToDouble( arrDec[1], myGraph.FMng.Format ) * DEG_TO_RAD );
						}
					}
				}
				// Flushes the last polyline when the file does not end with ">".
				if ( lstX.Count > 1 ) 
				{
					count = lstX.Count -1; 
					if ( lstX[0] == lstX[count] && lstY[0] == lstY[count] )
					{
						myCloseX.Add( lstX.ToArray() ); 
						myCloseY.Add( lstY.ToArray() );
						myGRClose.Add( new PointF[lstX.Count] );
					}
					else 
					{
						myCoastX.Add( lstX.ToArray() ); 
						myCoastY.Add( lstY.ToArray() );
						myGRCoast.Add( new PointF[lstX.Count] );
					}
				}
				lstX.Clear(); 
				lstY.Clear();
			}
			catch
			{}			

			// Runs once, after all polylines are read, because border stitching pairs open lines
			// with each other.
			CreateFill();
		}

		// +------+
		// | Init | Gecoasti Interni
		// +------+

		void Init()
		{
			string strPath;
			VelnonorCoast newCoast;
			VelnonorItem xmlItems;

			// Set first so a missing or unreadable index is not retried. The tile then has no
			// children, and Paint draws it itself.
			myIsInit = true;
			try
			{
				XmlDocument xmlDoc = new XmlDocument();
				// The index sits in a subfolder named after this tile and carries the same name
				// with an .xml extension.
				xmlDoc.Load( myPathName + "\\" + myName + "\\" + myName + ".xml" );
				// Each item of the wrapper built on the document's first node describes one child
				// tile.
				xmlItems = new VelnonorItem( xmlDoc.FirstChild, null );
				for ( int i = 0; i < xmlItems.Count; i++ )
				{
					strPath = xmlItems[i].GetAttribute( "File" );
					// Items without a File attribute are skipped.
					if ( strPath.Length > 0 )
					{
						// A failure inside one item skips only the rest of that item. A child
						// already added stays in myCoast even if one of its companions fails.
						try
						{
							// Below level 0, child file names are prefixed with this tile's name
							// and an underscore.
							if ( myLevel > 0 ) strPath = myName + "_" + strPath;
							strPath = myPathName + "\\" + myName + "\\" + strPath;

							// Coasti
							newCoast = new VelnonorCoast( myLevel + 1, strPath + ".dat", myGraph, Type.Coast );
							// Bounds in degrees. A bad value throws before the Add below, so that
							// child is left out.
							newCoast.myMaxX = Convert.ToDouble( xmlItems[i].GetAttribute( "East" ), myGraph.FMng.Format );
							newCoast.myMinX = Convert.ToDouble( xmlItems[i].GetAttribute( "West" ), myGraph.FMng.Format );
							newCoast.myMaxY = Convert.ToDouble( xmlItems[i].GetAttribute( "North" ), myGraph.FMng.Format );
							newCoast.myMinY = Convert.ToDouble( xmlItems[i].GetAttribute( "South" ), myGraph.FMng.Format );
							if ( xmlItems[i].GetAttribute( "Background" ) == "L" ) newCoast.myBackground = Background.Land;
							myCoast.Add( newCoast ); 

							// Laghi
							if ( File.Exists( strPath + "_shore.dat" ) )
							{
								// A companion layer is created only if its file exists. It copies
								// the child's bounds, so its fills and visibility use the same
								// box.
								newCoast.myLS = new VelnonorCoast( myLevel + 1, strPath + "_shore.dat", myGraph, VelnonorCoast.Type.Lake );
								newCoast.myLS.myMaxX = newCoast.myMaxX;
								newCoast.myLS.myMinX = newCoast.myMinX;
								newCoast.myLS.myMaxY = newCoast.myMaxY;
								newCoast.myLS.myMinY = newCoast.myMinY;
							}

							// Isole nei Laghi
							if ( File.Exists( strPath + "_IL.dat" ) )
							{
								newCoast.myIL = new VelnonorCoast( myLevel + 1, strPath + "_IL.dat", myGraph, VelnonorCoast.Type.Coast );
								newCoast.myIL.myMaxX = newCoast.myMaxX;
								newCoast.myIL.myMinX = newCoast.myMinX;
								newCoast.myIL.myMaxY = newCoast.myMaxY;
								newCoast.myIL.myMinY = newCoast.myMinY;
							}

							// Laghi delle Isole
							if ( File.Exists( strPath + "_LI.dat" ) )
							{
								newCoast.myLI = new VelnonorCoast( myLevel + 1, strPath + "_LI.dat", myGraph, VelnonorCoast.Type.Lake );
								newCoast.myLI.myMaxX = newCoast.myMaxX;
								newCoast.myLI.myMinX = newCoast.myMinX;
								newCoast.myLI.myMaxY = newCoast.myMaxY;
								newCoast.myLI.myMinY = newCoast.myMinY;
							}

							// Fiumi
							if ( File.Exists( strPath + "_river.dat" ) )
							{
								newCoast.myRivers = new VelnonorCoast( myLevel + 1, strPath + "_river.dat", myGraph, VelnonorCoast.Type.River );
								newCoast.myRivers.myMaxX = newCoast.myMaxX;
								newCoast.myRivers.myMinX = newCoast.myMinX;
								newCoast.myRivers.myMaxY = newCoast.myMaxY;
								newCoast.myRivers.myMinY = newCoast.myMinY;
							}

							// LimitiPolitici
							if ( File.Exists( strPath + "_pol.dat" ) )
							{
								newCoast.myPol = new VelnonorCoast( myLevel + 1, strPath + "_pol.dat", myGraph, VelnonorCoast.Type.Political );
								newCoast.myPol.myMaxX = newCoast.myMaxX;
								newCoast.myPol.myMinX = newCoast.myMinX;
								newCoast.myPol.myMaxY = newCoast.myMaxY;
								newCoast.myPol.myMinY = newCoast.myMinY;
							}
						}
						catch 
						{}
					}
				}
			}
			catch
			{}
		}

		void CreateFill()
		{
			// Rivers and political lines get no fill polygons, though Paint still fills their
			// closed shapes.
			if ( myType == Type.Coast || myType == Type.Lake ) 
			{
				CreateCoastFill();
			}
			else
			{}
		}

		void CreateCoastFill()
		{
			// An exception anywhere ends the method; fills already added are kept.
			try
			{
				// arrOpen[i] marks open lines still waiting to be stitched. A line is cleared once
				// it seeds a polygon or is joined into one.
				bool[] arrOpen = new bool[myCoastX.Count];
				List<double> lstFillRadX = new List<double>();
				List<double> lstFillRadY = new List<double>();

				int countI;
				int countJ;
				int closeI; 

				double maxX = myMaxX * DEG_TO_RAD;
				double minX = myMinX * DEG_TO_RAD;
				double maxY	= myMaxY * DEG_TO_RAD;
				double minY	= myMinY * DEG_TO_RAD;

				double arcX;
				double arcY;
				double staX;
				double stoX;
				double staY;
				double stoY;

				// Each border edge is split into five steps, giving up to four extra points per
				// edge so the edge can bend under the projection. For example, with West -10° and
				// East 10°, stepX = 20° / 5 = 4° ≈ 0.0698 rad.
				double stepX = (maxX - minX) / 5;
				double stepY = (maxY - minY) / 5;

				// A Land tile starts with a 20-point outline of the whole box. It runs from the
				// north-east corner down the east edge, west along the south edge, up the west
				// edge and east along the north edge, five points per edge. FillPolygon closes the
				// outline, so the first point is not repeated.
				if ( myBackground == Background.Land )
				{	
					lstFillRadX.Add( maxX );
					lstFillRadX.Add( maxX );
					lstFillRadX.Add( maxX );
					lstFillRadX.Add( maxX );
					lstFillRadX.Add( maxX );
					lstFillRadX.Add( maxX );
					lstFillRadX.Add( minX + 4 * stepX );
					lstFillRadX.Add( minX + 3 * stepX );
					lstFillRadX.Add( minX + 2 * stepX );
					lstFillRadX.Add( minX + 1 * stepX );
					lstFillRadX.Add( minX );
					lstFillRadX.Add( minX );
					lstFillRadX.Add( minX );
					lstFillRadX.Add( minX );
					lstFillRadX.Add( minX );
					lstFillRadX.Add( minX );
					lstFillRadX.Add( minX + 1 * stepX );
					lstFillRadX.Add( minX + 2 * stepX );
					lstFillRadX.Add( minX + 3 * stepX );
					lstFillRadX.Add( minX + 4 * stepX );

					lstFillRadY.Add( maxY );
					lstFillRadY.Add( minY + 4 * stepY );
					lstFillRadY.Add( minY + 3 * stepY );
					lstFillRadY.Add( minY + 2 * stepY );
					lstFillRadY.Add( minY + 1 * stepY );
					lstFillRadY.Add( minY );
					lstFillRadY.Add( minY );
					lstFillRadY.Add( minY );
					lstFillRadY.Add( minY );
					lstFillRadY.Add( minY );
					lstFillRadY.Add( minY );
					lstFillRadY.Add( minY + 1 * stepY );
					lstFillRadY.Add( minY + 2 * stepY );
					lstFillRadY.Add( minY + 3 * stepY );
					lstFillRadY.Add( minY + 4 * stepY );
					lstFillRadY.Add( maxY );
					lstFillRadY.Add( maxY );
					lstFillRadY.Add( maxY );
					lstFillRadY.Add( maxY );
					lstFillRadY.Add( maxY );

					myFillX.Add( lstFillRadX.ToArray() );
					myFillY.Add( lstFillRadY.ToArray() );
					myGRFill.Add( new PointF[lstFillRadX.Count] );
				}

				// A line qualifies only if both ends lie on or beyond the border and it has at
				// least two points. For example, with minX -10° and maxY 10°, a line from (-12°,
				// 5°) to (3°, 12°) qualifies.
				for ( int i = 0; i < myCoastX.Count; i ++ )
				{
					countI = myCoastX[i].Length -1;
					staX = myCoastX[i][0];
					staY = myCoastY[i][0];
					stoX = myCoastX[i][countI];
					stoY = myCoastY[i][countI];

					arrOpen[i] = (staX >= maxX || staX <= minX || staY >= maxY || staY <= minY ) && 
								 (stoX >= maxX || stoX <= minX || stoY >= maxY || stoY <= minY ) &&
								 countI > 0;
					if ( arrOpen[i] ) //file utile
					{
						//Controllo se sono tutti punti esterni
						bool tutti = true;
						// Drops a line that lies wholly beyond the border side its start point is
						// on. That side is chosen in the order east, west, north, south.
						for ( int k = 0; k < myCoastX[i].Length; k ++ )
						{
							if		( staX >= maxX ) tutti &= myCoastX[i][k] >= maxX;
							else if ( staX <= minX ) tutti &= myCoastX[i][k] <= minX;
							else if ( staY >= maxY ) tutti &= myCoastY[i][k] >= maxY;
							else					 tutti &= myCoastY[i][k] <= minY;
						}
						arrOpen[i] = !tutti;
					}
				}


				// Each remaining open line seeds one polygon. Lines before i have already been
				// cleared, so the searches from k = i cover every line still open.
				for ( int i = 0; i < myCoastX.Count; i ++ )
				{
					if ( arrOpen[i] )
					{
						arrOpen[i] = false;
						lstFillRadX.Clear();
						lstFillRadY.Clear();
		
						// The working polygon grows only at its front (index 0). Its end stays at
						// the seed's last point, and the loop runs until the front meets it.
						lstFillRadX.AddRange( myCoastX[i] );
						lstFillRadY.AddRange( myCoastY[i] );

						// Each pass moves the front counter-clockwise around the box: down the
						// west edge, east along the south, up the east and west along the north.
						// The four tests run in sequence, so after reaching a corner the next edge
						// is handled in the same pass.
						while ( lstFillRadX[0] != lstFillRadX[lstFillRadX.Count - 1] || 
								lstFillRadY[0] != lstFillRadY[lstFillRadY.Count - 1] )
						{
							// Front on the west edge: looks for the open line whose end is on the
							// west edge below the front and nearest to it, that is, with the
							// highest latitude.
							if ( lstFillRadX[0] <= minX )
							{
								closeI		= -1;
								
								for ( int k = i; k < myCoastX.Count; k++ )
								{
									if( arrOpen[k] )
									{
										countJ = myCoastX[k].Length - 1;
										if ( myCoastX[k][countJ] <= minX && myCoastY[k][countJ] < lstFillRadY[0]) 
										{ 
											if      ( closeI < 0 ) closeI = k; 
											else if ( myCoastY[k][countJ] > myCoastY[closeI][myCoastY[closeI].Length - 1] ) closeI = k;
										}
									}
								}

								// If the polygon's own end is on the west edge below the front and
								// nearer than any candidate, the polygon closes on itself.
								if ( lstFillRadX[lstFillRadX.Count - 1] <= minX && lstFillRadY[lstFillRadY.Count - 1] < lstFillRadY[0] )
								{
									if ( closeI < 0 || lstFillRadY[lstFillRadY.Count - 1] > myCoastY[closeI][myCoastY[closeI].Length - 1] )
									{
										// Adds the west-edge division points lying strictly
										// between end and front. They are inserted at index 0 in
										// falling latitude, so the lowest becomes the new front.
										// With maxY 10° and stepY 4°, k = 1..4 gives 6°, 2°, -2°
										// and -6°.
										for ( int k = 1; k < 5; k ++ )
										{
											arcY = maxY - k * stepY;
											if ( arcY < lstFillRadY[0] && arcY > lstFillRadY[lstFillRadY.Count - 1] ) 
											{
												lstFillRadX.Insert( 0, minX );
												lstFillRadY.Insert( 0, arcY );
											}
										}
										// Repeating the first point at the end stops the while
										// loop; the polygon is then stored with its own buffer.
										lstFillRadX.Add( lstFillRadX[0] );
										lstFillRadY.Add( lstFillRadY[0] );
										myFillX.Add( lstFillRadX.ToArray() );
										myFillY.Add( lstFillRadY.ToArray() );
										myGRFill.Add( new PointF[lstFillRadX.Count] );
									}
									else
									{
										// Otherwise walks down to the candidate's end and prepends
										// the whole candidate, so its start becomes the new front,
										// then clears it.
										for ( int k = 1; k < 5; k ++ )
										{
											arcY = maxY - k * stepY;
											if ( arcY < lstFillRadY[0] && arcY > myCoastY[closeI][myCoastY[closeI].Length - 1] ) 
											{
												lstFillRadX.Insert( 0, minX );
												lstFillRadY.Insert( 0, arcY );
											}
										}
										lstFillRadX.InsertRange( 0, myCoastX[closeI] );
										lstFillRadY.InsertRange( 0, myCoastY[closeI] );
										arrOpen[closeI] = false;
									}
								}
								else if ( closeI >= 0 )
								{
									// The polygon's own end is not on this edge below the front,
									// so the nearest candidate is joined.
									for ( int k = 1; k < 5; k ++ )
									{
										arcY = maxY - k * stepY;
										if ( arcY < lstFillRadY[0] && arcY > myCoastY[closeI][myCoastY[closeI].Length - 1] ) 
										{
											lstFillRadX.Insert( 0, minX );
											lstFillRadY.Insert( 0, arcY );
										}
									}
									lstFillRadX.InsertRange( 0, myCoastX[closeI] );
									lstFillRadY.InsertRange( 0, myCoastY[closeI] );
									arrOpen[closeI] = false;
								}
								else
								{
									// With no end below the front, walks to the south-west corner,
									// where the south-edge step continues.
									for ( int k = 1; k < 5; k ++ )
									{
										arcY = maxY - k * stepY;
										if ( arcY < lstFillRadY[0] && arcY > minY ) 
										{
											lstFillRadX.Insert( 0, minX );
											lstFillRadY.Insert( 0, arcY );
										}
									}
									lstFillRadX.Insert( 0, minX );
									lstFillRadY.Insert( 0, minY );
								}
							}

							// Front on the south edge: same scheme moving east, choosing the end
							// with the smallest longitude east of the front.
							if ( lstFillRadY[0] <= minY )
							{
								closeI = -1;
								
								for ( int k = i; k < myCoastY.Count; k++ )
								{
									if( arrOpen[k] )
									{
										countJ = myCoastY[k].Length - 1;
										if ( myCoastY[k][countJ] <= minY && myCoastX[k][countJ] > lstFillRadX[0]) 
										{ 
											if      ( closeI < 0 ) closeI = k; 
											else if ( myCoastX[k][countJ] < myCoastX[closeI][myCoastX[closeI].Length - 1] ) closeI = k;
										}
									}
								}

								if ( lstFillRadY[lstFillRadY.Count - 1] <= minY && lstFillRadX[lstFillRadY.Count - 1] > lstFillRadX[0] )
								{
									if ( closeI < 0 || lstFillRadX[lstFillRadX.Count - 1] < myCoastX[closeI][myCoastX[closeI].Length - 1])
									{
										// Division points at minX + k·stepX are inserted in rising
										// longitude, so the easternmost becomes the new front.
										for ( int k = 1; k < 5; k ++ )
										{
											arcX = minX + k * stepX;
											if ( arcX < lstFillRadX[lstFillRadX.Count - 1] && arcX > lstFillRadX[0] ) 
											{
												lstFillRadX.Insert( 0, arcX );
												lstFillRadY.Insert( 0, minY );
											}
										}
										lstFillRadX.Add( lstFillRadX[0] );
										lstFillRadY.Add( lstFillRadY[0] );
										myFillX.Add( lstFillRadX.ToArray() );
										myFillY.Add( lstFillRadY.ToArray() );
										myGRFill.Add( new PointF[lstFillRadX.Count] );
									}
									else
									{
										for ( int k = 1; k < 5; k ++ )
										{
											arcX = minX + k * stepX;
											if ( arcX < myCoastX[closeI][myCoastX[closeI].Length - 1] && arcX > lstFillRadX[0] ) 
											{
												lstFillRadX.Insert( 0, arcX );
												lstFillRadY.Insert( 0, minY );
											}
										}
										lstFillRadX.InsertRange( 0, myCoastX[closeI] );
										lstFillRadY.InsertRange( 0, myCoastY[closeI] );
										arrOpen[closeI] = false;
									}
								}
								else if ( closeI >= 0 )
								{
									for ( int k = 1; k < 5; k ++ )
									{
										arcX = minX + k * stepX;
										if ( arcX < myCoastX[closeI][myCoastX[closeI].Length - 1] && arcX > lstFillRadX[0] ) 
										{
											lstFillRadX.Insert( 0, arcX );
											lstFillRadY.Insert( 0, minY );
										}
									}
									lstFillRadX.InsertRange( 0, myCoastX[closeI] );
									lstFillRadY.InsertRange( 0, myCoastY[closeI] );
									arrOpen[closeI] = false;
								}
								else
								{
									// With no end east of the front, walks to the south-east
									// corner.
									for ( int k = 1; k < 5; k ++ )
									{
										arcX = minX + k * stepX;
										if ( arcX < maxX && arcX > lstFillRadX[0] ) 
										{
											lstFillRadX.Insert( 0, arcX );
											lstFillRadY.Insert( 0, minY );
										}
									}
									lstFillRadX.Insert( 0, maxX );
									lstFillRadY.Insert( 0, minY );
								}
							}

							// Front on the east edge: walks north, choosing the end with the
							// lowest latitude above the front.
							if ( lstFillRadX[0] >= maxX )
							{
								closeI = -1;

								for ( int k = i; k < myCoastX.Count; k++ )
								{
									if( arrOpen[k] )
									{
										countJ = myCoastX[k].Length - 1;
										if ( myCoastX[k][countJ] >= maxX && myCoastY[k][countJ] >  lstFillRadY[0]) 
										{ 
											if      ( closeI < 0 ) closeI = k; 
											else if ( myCoastY[k][countJ] < myCoastY[closeI][myCoastY[closeI].Length - 1] ) closeI = k;
										}
									}
								}

								if ( lstFillRadX[lstFillRadX.Count - 1] >= maxX && lstFillRadY[lstFillRadY.Count - 1] > lstFillRadY[0] )
								{
									if ( closeI < 0 || lstFillRadY[lstFillRadY.Count - 1] < myCoastY[closeI][myCoastY[closeI].Length - 1])
									{
										for ( int k = 1; k < 5; k ++ )
										{
											arcY = minY + k * stepY;
											if ( arcY < lstFillRadY[lstFillRadY.Count - 1] && arcY > lstFillRadY[0] ) 
											{
												lstFillRadX.Insert( 0, maxX );
												lstFillRadY.Insert( 0, arcY );
											}
										}
										lstFillRadX.Add( lstFillRadX[0] );
										lstFillRadY.Add( lstFillRadY[0] );
										myFillX.Add( lstFillRadX.ToArray() );
										myFillY.Add( lstFillRadY.ToArray() );
										myGRFill.Add( new PointF[lstFillRadX.Count] );
									}
									else
									{
										for ( int k = 1; k < 5; k ++ )
										{
											arcY = minY + k * stepY;
											if ( arcY < myCoastY[closeI][myCoastY[closeI].Length - 1] && arcY > lstFillRadY[0] ) 
											{
												lstFillRadX.Insert( 0, maxX );
												lstFillRadY.Insert( 0, arcY );
											}
										}
										lstFillRadX.InsertRange( 0, myCoastX[closeI] );
										lstFillRadY.InsertRange( 0, myCoastY[closeI] );
										arrOpen[closeI] = false;
									}
								}
								else if ( closeI >= 0 )
								{
									for ( int k = 1; k < 5; k ++ )
									{
										arcY = minY + k * stepY;
										if ( arcY < myCoastY[closeI][myCoastY[closeI].Length - 1] && arcY > lstFillRadY[0] ) 
										{
											lstFillRadX.Insert( 0, maxX );
											lstFillRadY.Insert( 0, arcY );
										}
									}
									lstFillRadX.InsertRange( 0, myCoastX[closeI] );
									lstFillRadY.InsertRange( 0, myCoastY[closeI] );
									arrOpen[closeI] = false;
								}
								else
								{
									// With no end above the front, walks to the north-east corner.
									for ( int k = 1; k < 5; k ++ )
									{
										arcY = minY + k * stepY;
										if ( arcY < maxY && arcY > lstFillRadY[0] ) 
										{
											lstFillRadX.Insert( 0, maxX );
											lstFillRadY.Insert( 0, arcY );
										}
									}
									lstFillRadX.Insert( 0, maxX );
									lstFillRadY.Insert( 0, maxY );
								}
							}
							
							// Front on the north edge: walks west, choosing the end with the
							// largest longitude west of the front. With none, it walks to the
							// north-west corner, and the next pass continues down the west edge.
							if ( lstFillRadY[0] >= maxY )
							{
								closeI = -1;

								for ( int k = i; k < myCoastY.Count; k++ )
								{
									if( arrOpen[k] )
									{
										countJ = myCoastY[k].Length - 1;
										if ( myCoastY[k][countJ] >= maxY && myCoastX[k][countJ] < lstFillRadX[0]) 
										{ 
											if      ( closeI < 0 ) closeI = k; 
											else if ( myCoastX[k][countJ] > myCoastX[closeI][myCoastX[closeI].Length - 1] ) closeI = k;
										}
									}
								}

								if ( lstFillRadY[lstFillRadY.Count - 1] >= maxY && lstFillRadX[lstFillRadY.Count - 1] < lstFillRadX[0] )
								{
									if ( closeI < 0 || lstFillRadX[lstFillRadX.Count - 1] > myCoastX[closeI][myCoastX[closeI].Length - 1] )
									{
										for ( int k = 1; k < 5; k ++ )
										{
											arcX = maxX - k * stepX;
											if ( arcX < lstFillRadX[0] && arcX > lstFillRadX[lstFillRadX.Count - 1]) 
											{
												lstFillRadX.Insert( 0, arcX );
												lstFillRadY.Insert( 0, maxY );
											}
										}
										lstFillRadX.Add( lstFillRadX[0] );
										lstFillRadY.Add( lstFillRadY[0] );
										myFillX.Add( lstFillRadX.ToArray() );
										myFillY.Add( lstFillRadY.ToArray() );
										myGRFill.Add( new PointF[lstFillRadX.Count] );
									}
									else
									{
										for ( int k = 1; k < 5; k ++ )
										{
											arcX = maxX - k * stepX;
											if ( arcX < lstFillRadX[0] && arcX > myCoastX[closeI][myCoastX[closeI].Length - 1] ) 
											{
												lstFillRadX.Insert( 0, arcX );
												lstFillRadY.Insert( 0, maxY );
											}
										}
										lstFillRadX.InsertRange( 0, myCoastX[closeI] );
										lstFillRadY.InsertRange( 0, myCoastY[closeI] );
										arrOpen[closeI] = false;
									}
								}
								else if ( closeI >= 0 )
								{
									for ( int k = 1; k < 5; k ++ )
									{
										arcX = maxX - k * stepX;
										if ( arcX < lstFillRadX[0] && arcX > myCoastX[closeI][myCoastX[closeI].Length - 1] ) 
										{
											lstFillRadX.Insert( 0, arcX );
											lstFillRadY.Insert( 0, maxY );
										}
									}
									lstFillRadX.InsertRange( 0, myCoastX[closeI] );
									lstFillRadY.InsertRange( 0, myCoastY[closeI] );
									arrOpen[closeI] = false;
								}
								else
								{
									for ( int k = 1; k < 5; k ++ )
									{
										arcX = maxX - k * stepX;
										if ( arcX < lstFillRadX[0] && arcX > minX ) 
										{
											lstFillRadX.Insert( 0, arcX );
											lstFillRadY.Insert( 0, maxY );
										}
									}
									lstFillRadX.Insert( 0, minX );
									lstFillRadY.Insert( 0, maxY );
								}
							}
						}
					}
				}
			}
			catch
			{}
		}

		// +--------------+
		// | GlobalToBase | Coordinate in radianti a "Delta" in metri
		// +--------------+

		void GlobalToBase( double dGX, double dGY, ref double dBX, ref double dBY, bool bDebug )
		{
			// Debug frames use a plain offset in longitude and latitude scaled by EARTH_R, with no
			// cos(latitude) factor.
			if ( bDebug )
			{
				dBY = ( dGY - myGrY0Rad ) * EARTH_R;
				dBX = ( dGX - myGrX0Rad ) * EARTH_R;
			}
			else if ( myLevel > 4 )
			{
				// Above level 4, uses an equirectangular offset with the longitude difference
				// scaled by the point's cos(latitude).
				dBY = ( dGY - myGrY0Rad ) * EARTH_R;
				dBX = ( dGX - myGrX0Rad ) * EARTH_R * Math.Cos( dGY );
			}
			else
			{
				// At levels up to 4, uses an orthographic projection centred on the view centre. A
				// point at the centre maps to (0, 0), since delta = 0 and the two terms of dBY
				// cancel.
				double delta = dGX - myGrX0Rad;
				dBX = EARTH_R * Math.Cos( dGY ) * Math.Sin( delta );
				dBY = EARTH_R * ( Math.Cos( myGrY0Rad ) * Math.Sin( dGY ) - Math.Sin( myGrY0Rad ) * Math.Cos( dGY ) * Math.Cos( delta ) );
				if ( myLevel == 1 )
				{
					// At level 1, a point on the far hemisphere (cosine of its angular distance
					// from the centre below zero) is moved along its direction onto the rim at
					// radius EARTH_R, instead of landing inside the disk.
					if ( 0 > Math.Sin( myGrY0Rad ) * Math.Sin( dGY ) + Math.Cos( myGrY0Rad ) * Math.Cos( dGY ) * Math.Cos( delta ) )
					{
						double angolo = Math.Atan2( dBY, dBX );
						dBX = EARTH_R * Math.Cos( angolo );
						dBY = EARTH_R * Math.Sin( angolo );
					}
				}
			}
		}

		/// <summary>
		/// Projects all of this tile's own polylines to pixels and draws them, returning the number
		/// of open plus closed polylines. The PointF buffers are overwritten in place, so their
		/// lengths must stay equal to those of the coordinate arrays.
		/// </summary>
		int Paint( Graphics gr, bool bDebug )
		{
			// Reads the current view centre, which GlobalToBase uses for every point below.
			myGrX0Rad = myGraph.X0 * VelnonorCoast.DEG_TO_RAD;
			myGrY0Rad = myGraph.Y0 * VelnonorCoast.DEG_TO_RAD;
			double baseX = 0;
			double baseY = 0;

			// Riempimento
			for ( int i = 0; i < myGRFill.Count; i ++ )
			{
				for ( int j = 0; j < myGRFill[i].Length; j ++ )
				{
					GlobalToBase( myFillX[i][j], myFillY[i][j], ref baseX, ref baseY, bDebug );
					myGRFill[i][j].X = myGraph.BaseToPicX( baseX );
					myGRFill[i][j].Y = myGraph.BaseToPicY( baseY );
				}
				// Fills are drawn first so outlines and lines land on top. A drawing error on one
				// polygon skips only that polygon.
				try
				{
					gr.FillPolygon( myFillBrush, myGRFill[i] );
				}
				catch{}
			}
			for ( int i = 0; i < myGRClose.Count; i ++ )
			{
				for ( int j = 0; j < myGRClose[i].Length; j ++ )
				{
					GlobalToBase( myCloseX[i][j], myCloseY[i][j], ref baseX, ref baseY, bDebug );
					myGRClose[i][j].X = myGraph.BaseToPicX( baseX );
					myGRClose[i][j].Y = myGraph.BaseToPicY( baseY );
				}
				try
				{
					gr.FillPolygon( myFillBrush, myGRClose[i] );
					// The last point of a closed shape repeats the first, so DrawLines closes its
					// outline.
					gr.DrawLines( myLinePen, myGRClose[i] );
				}
				catch{}
			}
			for ( int i = 0; i < myGRCoast.Count; i ++ )
			{
				for ( int j = 0; j < myGRCoast[i].Length; j ++ )
				{
					GlobalToBase( myCoastX[i][j], myCoastY[i][j], ref baseX, ref baseY, bDebug );
					myGRCoast[i][j].X = myGraph.BaseToPicX( baseX );
					myGRCoast[i][j].Y = myGraph.BaseToPicY( baseY );
				}
				try
				{
					gr.DrawLines( myLinePen, myGRCoast[i] );
				}
				catch{}
			}

		
			return myGRCoast.Count + myGRClose.Count;
		}

		/// <summary>
		/// Same as Paint but adds dOff (±2π from IsVisibleRotate) to every longitude, for tiles
		/// visible only across the ±180° seam. Here closed outlines use DrawPolygon.
		/// </summary>
		int PaintRotate( Graphics gr, double dOff, bool bDebug )
		{
			myGrX0Rad = myGraph.X0 * VelnonorCoast.DEG_TO_RAD;
			myGrY0Rad = myGraph.Y0 * VelnonorCoast.DEG_TO_RAD;
			double baseX = 0;
			double baseY = 0;

			// Riempimento
			for ( int i = 0; i < myGRFill.Count; i ++ )
			{
				for ( int j = 0; j < myGRFill[i].Length; j ++ )
				{
					GlobalToBase( myFillX[i][j] + dOff, myFillY[i][j], ref baseX, ref baseY, bDebug );
					myGRFill[i][j].X = myGraph.BaseToPicX( baseX );
					myGRFill[i][j].Y = myGraph.BaseToPicY( baseY );
				}
				try
				{
					gr.FillPolygon( myFillBrush, myGRFill[i] );
				}
				catch{}
			}
			for ( int i = 0; i < myGRClose.Count; i ++ )
			{
				for ( int j = 0; j < myGRClose[i].Length; j ++ )
				{
					GlobalToBase( myCloseX[i][j] + dOff, myCloseY[i][j], ref baseX, ref baseY, bDebug );
					myGRClose[i][j].X = myGraph.BaseToPicX( baseX );
					myGRClose[i][j].Y = myGraph.BaseToPicY( baseY );
				}
				try
				{
					gr.FillPolygon( myFillBrush, myGRClose[i] );
					gr.DrawPolygon( myLinePen, myGRClose[i] );
				}
				catch{}
			}
			for ( int i = 0; i < myGRCoast.Count; i ++ )
			{
				for ( int j = 0; j < myGRCoast[i].Length; j ++ )
				{
					GlobalToBase( myCoastX[i][j] + dOff, myCoastY[i][j], ref baseX, ref baseY, bDebug );
					myGRCoast[i][j].X = myGraph.BaseToPicX( baseX );
					myGRCoast[i][j].Y = myGraph.BaseToPicY( baseY );
				}
				try
				{
					gr.DrawLines( myLinePen, myGRCoast[i] );
				}
				catch{}
			}
		
			return myGRCoast.Count + myGRClose.Count;
		}

		/// <summary>
		/// Outlines the tile box in green with the debug projection and writes the file name and
		/// count at the north-west corner.
		/// </summary>
		void PaintDebug( Graphics gr, int count )
		{
			PointF[] pnts = new PointF[4];

			double maxX = myMaxX * VelnonorCoast.DEG_TO_RAD;
			double minX = myMinX * VelnonorCoast.DEG_TO_RAD;
			double maxY = myMaxY * VelnonorCoast.DEG_TO_RAD;
			double minY = myMinY * VelnonorCoast.DEG_TO_RAD;					
			
			double baseX = 0;
			double baseY = 0;

			GlobalToBase( maxX, maxY, ref baseX, ref baseY, true );
			pnts[0].X = myGraph.BaseToPicX( baseX );
			pnts[0].Y = myGraph.BaseToPicY( baseY );
			GlobalToBase( maxX, minY, ref baseX, ref baseY, true );
			pnts[1].X = myGraph.BaseToPicX( baseX );
			pnts[1].Y = myGraph.BaseToPicY( baseY );
			GlobalToBase( minX, minY, ref baseX, ref baseY, true );
			pnts[2].X = myGraph.BaseToPicX( baseX );
			pnts[2].Y = myGraph.BaseToPicY( baseY );
			GlobalToBase( minX, maxY, ref baseX, ref baseY, true );
			pnts[3].X = myGraph.BaseToPicX( baseX );
			pnts[3].Y = myGraph.BaseToPicY( baseY );

			gr.DrawPolygon( Pens.Green, pnts );
			gr.DrawString( myFileName + "\n" + count.ToString(), myGraph.Font, Brushes.Green, pnts[3] );
		}

		/// <summary>
		/// Same for a shifted tile, using ten points: midpoints on the east and west edges and
		/// third points on the south and north edges. The label goes at the south-edge third point
		/// nearest the east.
		/// </summary>
		void PaintRotateDebug( Graphics gr, int count, double dOff )
		{
			PointF[] pnts = new PointF[10];

			double maxX = myMaxX * VelnonorCoast.DEG_TO_RAD;
			double minX = myMinX * VelnonorCoast.DEG_TO_RAD;
			double maxY = myMaxY * VelnonorCoast.DEG_TO_RAD;
			double minY = myMinY * VelnonorCoast.DEG_TO_RAD;										
			double mX = ( maxX - minX ) / 3;
			double mY = ( maxY - minY ) / 2;

			double baseX = 0;
			double baseY = 0;

			GlobalToBase( maxX + dOff, maxY, ref baseX, ref baseY, true );
			pnts[0].X = myGraph.BaseToPicX( baseX );
			pnts[0].Y = myGraph.BaseToPicY( baseY );

			GlobalToBase( maxX + dOff, minY + mY, ref baseX, ref baseY, true );
			pnts[1].X = myGraph.BaseToPicX( baseX );
			pnts[1].Y = myGraph.BaseToPicY( baseY );

			GlobalToBase( maxX + dOff, minY, ref baseX, ref baseY, true );
			pnts[2].X = myGraph.BaseToPicX( baseX );
			pnts[2].Y = myGraph.BaseToPicY( baseY );
			GlobalToBase( maxX - mX + dOff, minY, ref baseX, ref baseY, true );
			pnts[3].X = myGraph.BaseToPicX( baseX );
			pnts[3].Y = myGraph.BaseToPicY( baseY );
			GlobalToBase( minX + mX + dOff, minY, ref baseX, ref baseY, true );
			pnts[4].X = myGraph.BaseToPicX( baseX );
			pnts[4].Y = myGraph.BaseToPicY( baseY );
			GlobalToBase( minX + dOff, minY, ref baseX, ref baseY, true );
			pnts[5].X = myGraph.BaseToPicX( baseX );
			pnts[5].Y = myGraph.BaseToPicY( baseY );
			GlobalToBase( minX + dOff, minY + mY, ref baseX, ref baseY, true );
			pnts[6].X = myGraph.BaseToPicX( baseX );
			pnts[6].Y = myGraph.BaseToPicY( baseY );

			GlobalToBase( minX + dOff, maxY, ref baseX, ref baseY, true );
			pnts[7].X = myGraph.BaseToPicX( baseX );
			pnts[7].Y = myGraph.BaseToPicY( baseY );
			GlobalToBase( minX + mX + dOff, maxY, ref baseX, ref baseY, true );
			pnts[8].X = myGraph.BaseToPicX( baseX );
			pnts[8].Y = myGraph.BaseToPicY( baseY );
			GlobalToBase( maxX - mX + dOff, maxY, ref baseX, ref baseY, true );
			pnts[9].X = myGraph.BaseToPicX( baseX );
			pnts[9].Y = myGraph.BaseToPicY( baseY );

			gr.DrawPolygon( Pens.Green, pnts );
			gr.DrawString( myFileName + "\n" + count.ToString(), myGraph.Font, Brushes.Green, pnts[3] );
		}

		bool IsVisible()
		{
			// Passes the bounds in degrees; the test itself is ccGraph's.
			return myGraph.IsVisibleArea( myMinX, myMinY, myMaxX, myMaxY );
		}

		bool IsVisibleRotate( ref double dOffset )
		{
			// Tries the box shifted one turn east, then one turn west, and returns the offset in
			// radians for PaintRotate. A tile spanning 170°..180° shifted by -360° spans
			// -190°..-180°.
			if ( myGraph.IsVisibleArea( myMinX + 360, myMinY, myMaxX + 360, myMaxY ) )
			{
				dOffset = 360 * DEG_TO_RAD; 
				return true;
			}
			else if ( myGraph.IsVisibleArea( myMinX - 360, myMinY, myMaxX - 360, myMaxY ) )
			{
				dOffset = -360 * DEG_TO_RAD;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Per-tile entry point. Returns how many tiles in this subtree drew themselves, each
		/// counting one.
		/// </summary>
		public int Paint( int iLevel, Graphics gr, bool bDebug )
		{
			myCoastCount = 0;
			myLineCount = 0;
			
			// Loads this tile and its companions on the first call, even if the tile turns out
			// invisible or delegates to children. Bounds and background must already be set.
			if ( !myIsLoad ) Load();
			if ( myLS != null && !myLS.myIsLoad ) myLS.Load();
			if ( myIL != null && !myIL.myIsLoad ) myIL.Load();
			if ( myLI != null && !myLI.myIsLoad ) myLI.Load();
			if ( myRivers != null && !myRivers.myIsLoad ) myRivers.Load();
			if ( myPol != null && !myPol.myIsLoad ) myPol.Load();

			if ( IsVisible() )
			{
				// When a deeper level is requested, opens the XML index once and recurses into the
				// children, which check their own visibility.
				if ( iLevel > myLevel )
				{
					if ( !myIsInit ) Init();
					if ( myCoast.Count > 0 )
					{
						for ( int i = 0; i < myCoast.Count; i ++ )
						{
							myCoastCount += myCoast[i].Paint( iLevel, gr, bDebug );
						}
					}
					else
					{
						// With no children (index missing or empty), draws this tile as the finest
						// data available.
						Paint( gr, bDebug );
						if ( myLS != null ) myLS.Paint( gr, bDebug );
						if ( myIL != null ) myIL.Paint( gr, bDebug );
						if ( myLI != null ) myLI.Paint( gr, bDebug );
						if ( myRivers != null ) myRivers.Paint( gr, bDebug );
						if ( myPol != null ) myPol.Paint( gr, bDebug );
						myCoastCount ++;
					}
				}
				else
				{
					// At or below the requested level, draws the tile's own layers and sums their
					// polyline counts for the debug label.
					myLineCount += Paint( gr, bDebug );
					if ( myLS != null ) myLineCount += myLS.Paint( gr, bDebug );
					if ( myIL != null ) myLineCount += myIL.Paint( gr, bDebug );
					if ( myLI != null ) myLineCount += myLI.Paint( gr, bDebug );
					if ( myRivers != null ) myLineCount += myRivers.Paint( gr, bDebug );
					if ( myPol != null ) myLineCount += myPol.Paint( gr, bDebug );
					// The debug frame is drawn only when at least one polyline was counted.
					if ( bDebug && myLineCount > 0 ) PaintDebug( gr, myLineCount );
					myCoastCount ++;
				}
			}
			else
			{
				double 	offset	= 0;

				// Only tiles above level 0 try the shifted view. Children reached from here are
				// painted unshifted and find their own offset.
				if ( myLevel > 0 && IsVisibleRotate( ref offset ) )
				{
					if ( iLevel > myLevel )
					{
						if ( !myIsInit ) Init();
						if ( myCoast.Count > 0 )
						{
							for ( int i = 0; i < myCoast.Count; i ++ )
							{
								myCoastCount += myCoast[i].Paint( iLevel, gr, bDebug );
							}
						}
						else
						{
							PaintRotate( gr, offset, bDebug );
							if ( myLS != null ) myLS.PaintRotate( gr, offset, bDebug );
							if ( myIL != null ) myIL.PaintRotate( gr, offset, bDebug );
							if ( myLI != null ) myLI.PaintRotate( gr, offset, bDebug );
							if ( myRivers != null ) myRivers.PaintRotate( gr, offset, bDebug );
							if ( myPol != null ) myPol.PaintRotate( gr, offset, bDebug );
							myCoastCount ++;
						}
					}
					else
					{
						myLineCount += PaintRotate( gr, offset, bDebug );
						if ( myLS != null ) myLineCount += myLS.PaintRotate( gr, offset, bDebug );
						if ( myIL != null ) myLineCount += myIL.PaintRotate( gr, offset, bDebug );
						if ( myLI != null ) myLineCount += myLI.PaintRotate( gr, offset, bDebug );
						if ( myRivers != null ) myLineCount += myRivers.PaintRotate( gr, offset, bDebug );
						if ( myPol != null ) myLineCount += myPol.PaintRotate( gr, offset, bDebug );
						if ( bDebug && myLineCount > 0 ) PaintRotateDebug( gr, myLineCount, offset );
						myCoastCount ++;
					}
				}
			}
			return myCoastCount;
		}
	}
}
