/*
 * Keeps a moving window over another point list, holding only the points whose X falls in [XMin,
 * XMax], along with a running Y sum, an average and optional automatic max and min. InitMainList
 * must be called first: it attaches the source list and creates the parallel helper lists. Calcule
 * then picks one of three modes: a raw copy of the points, absolute values, or angles in degrees.
 * Each call grows or trims the two ends of the current window in place, and rebuilds it only when
 * the new range does not overlap the old one. In the absolute and angle modes, a parallel list
 * keeps the source points so the window's position can still be found in the source. Angle mode
 * also keeps each point's cosine and sine so it can take a vector mean.
 */
using System;
using System.Collections.Generic;

using ZedGraph;

namespace LorroZa
	{
	public class VelnonorPPList : PointPairList
		{
		const double DEG_TO_RAD = Math.PI / 180;
		const double RAD_TO_DEG = 180 / Math.PI;

		/// <summary>
		/// Source the window is drawn from. It is set only by InitMainList, and every Calcule path
		/// reads its Count first, so Calcule needs InitMainList to have run.
		/// </summary>
		VelnonorPPList myMainList;
		/// <summary>
		/// In the absolute and angle modes this holds the untransformed source points,
		/// index-aligned with this list. This list holds new transformed copies, so positions in
		/// the source are found through these originals.
		/// </summary>
		VelnonorPPList myAuxList = null;
		/// <summary>
		/// Cosine of each windowed angle, aligned with this list, so the sum can be reduced exactly
		/// when a point leaves.
		/// </summary>
		List<double> myRealList = null;
		List<double> myImagList = null;

		/// <summary>
		/// Running sum of the displayed Y in the raw and absolute modes. In angle mode it is the
		/// sum of cosines, and myYSum2 is the sum of sines.
		/// </summary>
		double myYSum = 0;
		double myYSum2 = 0;
		double myYAvg = 0;
		double myXMax = 0;
		double myXMin = 0;
		double myYMax = 0;
		double myYMin = 0;
		/// <summary>
		/// Angle-mode offset used when IsYAvgAuto is set: 180 minus the mean angle, which places
		/// the mean at 180 on display.
		/// </summary>
		double myYOff = 0;
		/// <summary>
		/// When set, the matching extreme is tracked from the window's data; when cleared, the
		/// value written through YMax or YMin is left alone.
		/// </summary>
		bool myIsYMaxAuto = true;
		bool myIsYMinAuto = true;
		bool myIsYAvgAuto = false;
		bool myIsYAbsAuto = false;
		bool myIsYAngAuto = false;

		string myName  = "";
		VelnonorVar myVar = null;

		bool myLocal = false;

		/// <summary>
		/// The source and helper lists stay null until InitMainList, so this constructor alone
		/// leaves the object unready for Calcule.
		/// </summary>
		public VelnonorPPList(string strName) : base()
			{
			myMainList = null;
			myAuxList = null;
			myRealList = null;
			myImagList = null;

			myYSum = 0;
			myYSum2 = 0;
			myYAvg = 0;
			myXMax = 0;
			myXMin = 0;
			myYMax = 0;
			myYMin = 0;
			myYOff = 0;
			myIsYMaxAuto = true;
			myIsYMinAuto = true;
			myIsYAvgAuto = false;
			myIsYAbsAuto = false;
			myIsYAngAuto = false;


			myName  = strName;
			myVar = null;
			}


		/// <summary>
		/// Wraps degrees into [0, 360). C# % keeps the sign of the dividend, so -90 gives -90, and
		/// the correction makes it 270; 725 gives 5.
		/// </summary>
		private double To360 (double dValue)
			{
			double dRes = dValue % 360;
			if (dRes < 0) dRes += 360;
			return dRes;
			}


		/// <summary>
		/// Raw mode: adds the source's own point objects, so IndexOf on the source finds this
		/// list's ends directly. The source is assumed sorted by ascending X.
		/// </summary>
		private void CalculeReg()
			{
			int iMainCount = myMainList.Count;
			int iCount = Count;
			int iMainIdx = iMainCount - 1;
			int iIdx = iCount - 1;
			bool bDoMax = false;


			// With fewer than two source points nothing changes, and YAvg keeps its earlier value.
			if (iMainCount > 1)	//	existe info na main
				{
				// The new range lies wholly left or right of the current window, so the window is
				// rebuilt instead of trimmed.
				if (iCount > 0 && (myXMin > this[iIdx].X || myXMax < this[0].X))	//	const mudou
					{
					Clear();
					iCount = 0;
					iIdx = -1;
					}


				// Seeds one point: the binary search finds the last index whose X is at or below
				// XMin. For X = 0,1,2,3,4 and XMin 2.5, the bounds go 0..4, then 2..4, then 2..3,
				// giving i = 2.
				if (iCount == 0)	//	vai representar do início da main
					{
					int i;

					if (myXMin <= myMainList[0].X)
						i = 0;
					else if (myXMin >= myMainList[iMainIdx].X)	//	tem maior que a osição
						i = iMainIdx;
					else
						{
						int lower, upper, middle;

						// initialize the range for searching
						lower = 0;
						upper = iMainIdx;

						// simple binary search
						while (upper - lower > 1)
							{
							middle = (upper + lower) >> 1;   // quick divide by two

							if (myMainList[middle].X > myXMin)
								upper = middle;
							else
								lower = middle;
							}
						//	i mais próximo da esquerda (do lower)

						i = lower;
						}

					Add(myMainList[i]);	//	adiciona ponto

					iCount = 1;
					iIdx = 0;
					myYSum = myMainList[i].Y;
					myYAvg = myMainList[i].Y;

					if (myIsYMaxAuto)
						myYMax = myMainList[i].Y;
					if (myIsYMinAuto)
						myYMin = myMainList[i].Y;
					}

				// The post-increment tests the old index against the last source index before
				// stepping, so each point read lies past the current right end and inside the
				// source.
				if (this[iIdx].X < myXMax)	//	vai representar mais coisas
					{
					int iIdxIni = myMainList.IndexOf(this[iIdx]);
					while (iIdxIni++ < iMainIdx && myMainList[iIdxIni].X <= myXMax)
						{
						Add(myMainList[iIdxIni]);

						iCount++;
						iIdx++;
						myYSum += myMainList[iIdxIni].Y;
						if (myIsYMaxAuto && myYMax < myMainList[iIdxIni].Y)
							myYMax = myMainList[iIdxIni].Y;
						if (myIsYMinAuto && myYMin > myMainList[iIdxIni].Y)
							myYMin = myMainList[iIdxIni].Y;
						}
					}
				else	//	const tem que diminuir potencial final
					{
					// Trims the right end but always keeps one point (iIdx > 0). A running max or
					// min cannot be undone, so removing a value equal to one of them flags a full
					// rescan.
					while (iIdx > 0 && this[iIdx].X > myXMax)
						{
						myYSum -= this[iIdx].Y;
						if (myIsYMaxAuto && myYMax <= this[iIdx].Y)
							bDoMax = true;
						if (myIsYMinAuto && myYMin >= this[iIdx].Y)
							bDoMax = true;

						RemoveAt(iIdx);
						iCount--;
						iIdx--;
						}
					}

				// The post-decrement tests the old index against 0 before stepping, so the walk
				// stops at the source's first point.
				if (this[0].X > myXMin)	//	vai representar mais coisas
					{
					int iIdxIni = myMainList.IndexOf(this[0]);
					while (iIdxIni-- > 0 && myMainList[iIdxIni].X >= myXMin)
						{
						Insert(0, myMainList[iIdxIni]);

						iCount++;
						iIdx++;
						myYSum += myMainList[iIdxIni].Y;
						if (myIsYMaxAuto && myYMax < myMainList[iIdxIni].Y)
							myYMax = myMainList[iIdxIni].Y;
						if (myIsYMinAuto && myYMin > myMainList[iIdxIni].Y)
							myYMin = myMainList[iIdxIni].Y;
						}
					}
				else	//	const tem que diminuir potencial inicial
					{
					// Trims the left end with the same one-point floor. The seed may sit just left
					// of XMin and can survive here when it is the only point.
					while (iIdx > 0 && this[0].X < myXMin)
						{
						myYSum -= this[0].Y;
						if (myIsYMaxAuto && myYMax <= this[0].Y)
							bDoMax = true;
						if (myIsYMinAuto && myYMin >= this[0].Y)
							bDoMax = true;

						RemoveAt(0);
						iCount--;
						iIdx--;
						}
					}

				// Rescans the remaining points for whichever extremes are automatic. A flag from
				// either the max or the min check triggers both.
				if (bDoMax)	//	vai reacalcular potenciais para mostrar
					{
					if (myIsYMaxAuto)
						myYMax = this[0].Y;
					if (myIsYMinAuto)
						myYMin = this[0].Y;
					for (int i=1 ; i<iCount ; i++)
						{
						if (myIsYMaxAuto && myYMax < this[i].Y)
							myYMax = this[i].Y;
						if (myIsYMinAuto && myYMin > this[i].Y)
							myYMin = this[i].Y;
						}
					}

				// iCount is at least 1 here, because every trim loop keeps one point.
				myYAvg = myYSum / iCount;
				}
			}


		/// <summary>
		/// Absolute mode: follows the same steps as raw mode, but this list gets new points with
		/// |Y| while myAuxList gets the signed originals for IndexOf.
		/// </summary>
		private void CalculeAbs()
			{
			int iMainCount = myMainList.Count;
			int iCount = Count;
			int iMainIdx = iMainCount - 1;
			int iIdx = iCount - 1;
			bool bDoMax = false;
			PointPair ppp = null;


			if (iMainCount > 1)	//	existe info na main
				{
				if (iCount > 0 && (myXMin > this[iIdx].X || myXMax < this[0].X))	//	const mudou
					{
					// Both lists are cleared together so their indices stay aligned.
					myAuxList.Clear();
					Clear();
					iCount = 0;
					iIdx = -1;
					}


				if (iCount == 0)	//	vai representar do início da main
					{
					int i;

					if (myXMin <= myMainList[0].X)
						i = 0;
					else if (myXMin >= myMainList[iMainIdx].X)	//	tem maior que a osição
						i = iMainIdx;
					else
						{
						int lower, upper, middle;

						// initialize the range for searching
						lower = 0;
						upper = iMainIdx;

						// simple binary search
						while (upper - lower > 1)
							{
							middle = (upper + lower) >> 1;   // quick divide by two

							if (myMainList[middle].X > myXMin)
								upper = middle;
							else
								lower = middle;
							}
						//	i mais próximo da esquerda (do lower)

						i = lower;
						}

					ppp = new PointPair (myMainList[i].X, Math.Abs(myMainList[i].Y));

					myAuxList.Add(myMainList[i]);	//	adiciona ponto
					Add (ppp);	//	adiciona ponto

					iCount = 1;
					iIdx = 0;
					myYSum = ppp.Y;
					myYAvg = ppp.Y;

					if (myIsYMaxAuto)
						myYMax = ppp.Y;
					if (myIsYMinAuto)
						myYMin = ppp.Y;
					}

				if (this[iIdx].X < myXMax)	//	vai representar mais coisas
					{
					// The lookup uses the aux original because the |Y| copy in this list is a
					// different object with a possibly different Y.
					int iIdxIni = myMainList.IndexOf(myAuxList[iIdx]);
					while (iIdxIni++ < iMainIdx && myMainList[iIdxIni].X <= myXMax)
						{
						ppp = new PointPair (myMainList[iIdxIni].X, Math.Abs(myMainList[iIdxIni].Y));
						myAuxList.Add(myMainList[iIdxIni]);
						Add (ppp);

						iCount++;
						iIdx++;
						myYSum += ppp.Y;
						if (myIsYMaxAuto && myYMax < ppp.Y)
							myYMax = ppp.Y;
						if (myIsYMinAuto && myYMin > ppp.Y)
							myYMin = ppp.Y;
						}
					}
				else	//	const tem que diminuir potencial final
					{
					while (iIdx > 0 && this[iIdx].X > myXMax)
						{
						myYSum -= this[iIdx].Y;
						if (myIsYMaxAuto && myYMax <= this[iIdx].Y)
							bDoMax = true;
						if (myIsYMinAuto && myYMin >= this[iIdx].Y)
							bDoMax = true;

						// Every removal touches both lists at the same index to keep them aligned.
						myAuxList.RemoveAt(iIdx);
						RemoveAt(iIdx);
						iCount--;
						iIdx--;
						}
					}

				if (this[0].X > myXMin)	//	vai representar mais coisas
					{
					int iIdxIni = myMainList.IndexOf(myAuxList[0]);
					while (iIdxIni-- > 0 && myMainList[iIdxIni].X >= myXMin)
						{
						ppp = new PointPair (myMainList[iIdxIni].X, Math.Abs(myMainList[iIdxIni].Y));
						myAuxList.Insert(0, myMainList[iIdxIni]);
						Insert(0, ppp);

						iCount++;
						iIdx++;
						myYSum += ppp.Y;
						if (myIsYMaxAuto && myYMax < ppp.Y)
							myYMax = ppp.Y;
						if (myIsYMinAuto && myYMin > ppp.Y)
							myYMin = ppp.Y;
						}
					}
				else	//	const tem que diminuir potencial inicial
					{
					while (iIdx > 0 && this[0].X < myXMin)
						{
						myYSum -= this[0].Y;
						if (myIsYMaxAuto && myYMax <= this[0].Y)
							bDoMax = true;
						if (myIsYMinAuto && myYMin >= this[0].Y)
							bDoMax = true;

						myAuxList.RemoveAt(0);
						RemoveAt(0);
						iCount--;
						iIdx--;
						}
					}

				if (bDoMax)	//	vai reacalcular potenciais para mostrar
					{
					if (myIsYMaxAuto)
						myYMax = this[0].Y;
					if (myIsYMinAuto)
						myYMin = this[0].Y;
					for (int i=1 ; i<iCount ; i++)
						{
						if (myIsYMaxAuto && myYMax < this[i].Y)
							myYMax = this[i].Y;
						if (myIsYMinAuto && myYMin > this[i].Y)
							myYMin = this[i].Y;
						}
					}

				myYAvg = myYSum / iCount;
				}
			}


		/// <summary>
		/// Angle mode: Y is taken as degrees. The displayed value is wrapped into [0, 360), and the
		/// mean comes from averaging unit vectors, so wrap-around does not skew it.
		/// </summary>
		private void CalculeAng()
			{
			int iMainCount = myMainList.Count;
			int iCount = Count;
			int iMainIdx = iMainCount - 1;
			int iIdx = iCount - 1;
			bool bDoMax = false;
			PointPair ppp = null;


			if (iMainCount > 1)	//	existe info na main
				{
				if (iCount > 0 && (myXMin > this[iIdx].X || myXMax < this[0].X))	//	const mudou
					{
					myRealList.Clear();
					myImagList.Clear();
					myAuxList.Clear();
					Clear();
					iCount = 0;
					iIdx = -1;
					}


				if (iCount == 0)	//	vai representar do início da main
					{
					int i;

					if (myXMin <= myMainList[0].X)
						i = 0;
					else if (myXMin >= myMainList[iMainIdx].X)	//	tem maior que a osição
						i = iMainIdx;
					else
						{
						int lower, upper, middle;

						// initialize the range for searching
						lower = 0;
						upper = iMainIdx;

						// simple binary search
						while (upper - lower > 1)
							{
							middle = (upper + lower) >> 1;   // quick divide by two

							if (myMainList[middle].X > myXMin)
								upper = middle;
							else
								lower = middle;
							}
						//	i mais próximo da esquerda (do lower)

						i = lower;
						}

					ppp = new PointPair (myMainList[i].X, To360 (myMainList[i].Y));

					// Cosine and sine are taken from the raw angle. Since To360 only removes whole
					// turns, the vector matches the displayed value.
					myRealList.Add(Math.Cos(myMainList[i].Y * DEG_TO_RAD));
					myImagList.Add(Math.Sin(myMainList[i].Y * DEG_TO_RAD));

					myAuxList.Add(myMainList[i]);
					Add (ppp);	//	adiciona ponto

					iCount = 1;
					iIdx = 0;
					myYSum = myRealList[0];
					myYSum2 = myImagList[0];
					myYAvg = ppp.Y;

					// When centering on the mean is enabled, the extremes are rescanned after the
					// offset is applied, so incremental tracking is skipped.
					if (! myIsYAvgAuto)
						{
						if (myIsYMaxAuto)
							myYMax = ppp.Y;
						if (myIsYMinAuto)
							myYMin = ppp.Y;
						}
					}

				if (this[iIdx].X < myXMax)	//	vai representar mais coisas
					{
					int iIdxIni = myMainList.IndexOf(myAuxList[iIdx]);
					while (iIdxIni++ < iMainIdx && myMainList[iIdxIni].X <= myXMax)
						{
						ppp = new PointPair (myMainList[iIdxIni].X, To360 (myMainList[iIdxIni].Y));
						myRealList.Add(Math.Cos(myMainList[iIdxIni].Y * DEG_TO_RAD));
						myImagList.Add(Math.Sin(myMainList[iIdxIni].Y * DEG_TO_RAD));
						myAuxList.Add(myMainList[iIdxIni]);
						Add (ppp);

						iCount++;
						iIdx++;
						myYSum += myRealList[iIdx];
						myYSum2 += myImagList[iIdx];
						if (! myIsYAvgAuto)
							{
							if (myIsYMaxAuto && myYMax < ppp.Y)
								myYMax = ppp.Y;
							if (myIsYMinAuto && myYMin > ppp.Y)
								myYMin = ppp.Y;
							}
						}
					}
				else	//	const tem que diminuir potencial final
					{
					// All four lists lose the same index so they stay aligned.
					while (iIdx > 0 && this[iIdx].X > myXMax)
						{
						myYSum -= myRealList[iIdx];
						myYSum2 -= myImagList[iIdx];
						if (! myIsYAvgAuto)
							{
							if (myIsYMaxAuto && myYMax <= this[iIdx].Y)
								bDoMax = true;
							if (myIsYMinAuto && myYMin >= this[iIdx].Y)
								bDoMax = true;
							}
						myRealList.RemoveAt(iIdx);
						myImagList.RemoveAt(iIdx);
						myAuxList.RemoveAt(iIdx);
						RemoveAt(iIdx);
						iCount--;
						iIdx--;
						}
					}

				if (this[0].X > myXMin)	//	vai representar mais coisas
					{
					int iIdxIni = myMainList.IndexOf(myAuxList[0]);
					while (iIdxIni-- > 0 && myMainList[iIdxIni].X >= myXMin)
						{
						ppp = new PointPair (myMainList[iIdxIni].X, To360 (myMainList[iIdxIni].Y));
						myRealList.Insert(0, Math.Cos(myMainList[iIdxIni].Y * DEG_TO_RAD));
						myImagList.Insert(0, Math.Sin(myMainList[iIdxIni].Y * DEG_TO_RAD));
						myAuxList.Insert(0, myMainList[iIdxIni]);
						Insert(0, ppp);

						iCount++;
						iIdx++;
						myYSum += myRealList[0];
						myYSum2 += myImagList[0];
						if (! myIsYAvgAuto)
							{
							if (myIsYMaxAuto && myYMax < ppp.Y)
								myYMax = ppp.Y;
							if (myIsYMinAuto && myYMin > ppp.Y)
								myYMin = ppp.Y;
							}
						}
					}
				else	//	const tem que diminuir potencial inicial
					{
					while (iIdx > 0 && this[0].X < myXMin)
						{
						myYSum -= myRealList[0];
						myYSum2 -= myImagList[0];
						if (! myIsYAvgAuto)
							{
							if (myIsYMaxAuto && myYMax <= this[0].Y)
								bDoMax = true;
							if (myIsYMinAuto && myYMin >= this[0].Y)
								bDoMax = true;
							}
						myRealList.RemoveAt(0);
						myImagList.RemoveAt(0);
						myAuxList.RemoveAt(0);
						RemoveAt(0);
						iCount--;
						iIdx--;
						}
					}

				// Circular mean. For 350 and 10 degrees the sines cancel and the cosines are both
				// about 0.985, so Atan2 gives 0 where an arithmetic mean would give 180.
				myYAvg = To360(RAD_TO_DEG * Math.Atan2(myYSum2 / iCount, myYSum / iCount));
				if (myIsYAvgAuto)
					{
					// With a mean of 10 the offset is 170, so 10 shows as 180 and 350 shows as
					// To360(520) = 160. Every point is rewritten from the aux originals, so
					// offsets do not pile up across calls.
					myYOff = 180 - myYAvg;
					bDoMax = true;
					for (int i=0 ; i<Count ; i++)
						this[i].Y = To360(myAuxList[i].Y + myYOff);
					}

				if (bDoMax)	//	vai reacalcular potenciais para mostrar
					{
					if (myIsYMaxAuto)
						myYMax = this[0].Y;
					if (myIsYMinAuto)
						myYMin = this[0].Y;
					for (int i=1 ; i<iCount ; i++)
						{
						if (myIsYMaxAuto && myYMax < this[i].Y)
							myYMax = this[i].Y;
						if (myIsYMinAuto && myYMin > this[i].Y)
							myYMin = this[i].Y;
						}
					}
				}
			}


		/// <summary>
		/// Creates the helper lists on first use and empties them along with this list, so the next
		/// Calcule seeds a fresh window from the new source. It also resets YOff.
		/// </summary>
		public void InitMainList(VelnonorPPList fpplMainList)
			{
			if (myAuxList == null)
				myAuxList = new VelnonorPPList ("Aux");
			if (myRealList == null)
				myRealList = new List<double>();
			if (myImagList == null)
				myImagList = new List<double>();
			myAuxList.Clear();
			myRealList.Clear();
			myImagList.Clear();
			myYOff = 0;

			Clear();
			myMainList = fpplMainList;
			}


		/// <summary>
		/// Swaps inverted bounds first, since every mode assumes XMin &lt;= XMax.
		/// </summary>
		public void Calcule()
			{
			if (myXMin > myXMax)	//	invertido
				{
				double d = myXMax;
				myXMax = myXMin;
				myXMin = d;
				}

			// Angle mode takes precedence when both the angle and absolute flags are set.
			if (myIsYAngAuto)
				CalculeAng();
			else if (myIsYAbsAuto)
				CalculeAbs();
			else
				CalculeReg();
			}


		// properties
		public string ListName
			{
			get { return myName; }
			}


		public VelnonorVar ListVar
			{
			get { return myVar; }
			set { myVar = value; }
			}


		public bool ListLocal
			{
			get { return myLocal; }
			set { myLocal = value; }
			}


		public double XMax
			{
			get { return myXMax; }
			set { myXMax = value; }
			}


		public double XMin
			{
			get { return myXMin; }
			set { myXMin = value; }
			}


		public double YMax
			{
			get { return myYMax; }
			set { myYMax = value; }
			}


		public double YMin
			{
			get { return myYMin; }
			set { myYMin = value; }
			}


		/// <summary>
		/// Value of the window's last point. Angle mode wraps the original without YOff, absolute
		/// mode gives the signed original, and raw mode gives the displayed Y. It is 0 when the
		/// window is empty.
		/// </summary>
		public double YVal
			{
			get
				{
				double dValue = 0;
				int iCount = Count;
				if (iCount > 0)
					if (myIsYAngAuto)
						dValue = To360(myAuxList[iCount - 1].Y);	//	guarda em ang o original
					else if (myIsYAbsAuto)
						dValue = myAuxList[iCount - 1].Y;	//	guarda em abs o original
					else
						dValue = this[iCount - 1].Y;
				return dValue;
				}
			}


		/// <summary>
		/// In angle mode this is the wrapped mean in degrees, before any offset.
		/// </summary>
		public double YAvg
			{
			get { return myYAvg; }
			}


		public double YOff
			{
			get { return myYOff; }
			}


		public bool IsYMaxAuto
			{
			get { return myIsYMaxAuto; }
			set { myIsYMaxAuto = value; }
			}


		public bool IsYMinAuto
			{
			get { return myIsYMinAuto; }
			set { myIsYMinAuto = value; }
			}


		public bool IsYAvgAuto
			{
			get { return myIsYAvgAuto; }
			set { myIsYAvgAuto = value; }
			}


		public bool IsYAbsAuto
			{
			get { return myIsYAbsAuto; }
			set { myIsYAbsAuto = value; }
			}


		public bool IsYAngAuto
			{
			get { return myIsYAngAuto; }
			set { myIsYAngAuto = value; }
			}
		}
	}
