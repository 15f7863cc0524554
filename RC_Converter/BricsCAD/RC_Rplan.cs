using System;
using System.Collections.Generic;

namespace RC_Converter
{
	/// <summary>
	/// 2D točka
	/// </summary>
	public struct Point2D
	{
		public double x, y;

		public Point2D(double x, double y)
		{
			this.x = x;
			this.y = y;
		}
	}
	/// <summary>
	/// Samples a road plan into a list of 2D points, ordered by distance along the road.
	/// </summary>
	public class RC_Rplan
    {

		/// <summary>
		/// Vraća sve točke odabrane ceste u 2D
		/// </summary>
		/// <param name="hRoad"> Handle ceste</param>
		/// <param name="n"> Broj podjela kod interpolacije</param>
		public List<Point2D> GetRplan(IntPtr hRoad, int n)
        {
			// A zero handle gives an empty list, which the caller turns into an empty polyline.
			if (hRoad != new IntPtr(0))
			{
				double X, Y, Z;
				int flag;


				// The first point is always at distance 0.
				Lcad.RPlanGetPoint(hRoad, 0, out X, out Y, out Z, out flag);
				List<Point2D> Lista = new List<Point2D>();
				Lista.Add(new Point2D(X, Y));

				

				int cnt = Lcad.PropGetInt(hRoad, Lcad.LCP_RPD_VERTICES_COUNT);
				{
					// The first and last vertices are skipped. Their points come from distance 0
					// and from LCP_RPD_LENGTH.
					for (int i = 1; i < cnt - 1; i++)
					{

						IntPtr hVer = Lcad.RPlanGetVer(hRoad, i);

						double radius = Lcad.PropGetFloat(hVer, Lcad.LCP_RPV_ARC);
						double curveLength = Lcad.PropGetFloat(hVer, Lcad.LCP_RPV_LENGTH);
						double curveStart = Lcad.PropGetFloat(hVer, Lcad.LCP_RPV_DIST1);
						Lcad.PropGetFloat(hVer, Lcad.LCP_RPV_DIST2);

						if (radius > 0)
						{
							
							double dist1 = Lcad.PropGetFloat(hVer, Lcad.LCP_RPV_DIST1);
							Lcad.RPlanGetPoint(hRoad, dist1, out X, out Y, out Z, out flag);

							Lista.Add(new Point2D(X, Y));



							// The interpolated points land between the two added points, along the
							// curve from its start station over its length.
							Interpolate(Lista,hRoad, curveStart, curveLength,n);
							
							
							double dist2 = Lcad.PropGetFloat(hVer, Lcad.LCP_RPV_DIST2);
							Lcad.RPlanGetPoint(hRoad, dist2, out X, out Y, out Z, out flag);
							Lista.Add(new Point2D(X, Y));

						}
						
							
						else
						{
							X = Lcad.PropGetFloat(hVer, Lcad.LCP_RPV_POINT_X);
							Y = Lcad.PropGetFloat(hVer, Lcad.LCP_RPV_POINT_Y);
							Lista.Add(new Point2D(X, Y));
						}

					}





					
				}

				// The last point is sampled at the full road length.
				double roadLength = Lcad.PropGetFloat(hRoad, Lcad.LCP_RPD_LENGTH);
				Lcad.RPlanGetPoint(hRoad, roadLength, out X, out Y, out Z, out flag);
				Lista.Add(new Point2D(X, Y));
				return Lista;
			}
			else
				return new List<Point2D>();
		}
        /// <summary>
        /// Adds n-1 points evenly spaced after dist, excluding both ends. For example, dist 100, L
        /// 40 and n 40 give distances 101 to 139. With n = 0 the loop does not run.
        /// </summary>
        private void Interpolate(List<Point2D> Lista, IntPtr hEnt, double dist, double L, int n)
        {
			double distance = L/n;
			for (int i = 1; i < n; i++)
            {
				double X, Y, Z;
				int flag;
				Lcad.RPlanGetPoint(hEnt, dist + i*distance, out X,out Y,out Z, out flag);
				Lista.Add(new Point2D(X, Y));
			}
        }

    }
}
