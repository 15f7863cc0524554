/*
 * Samples a road plan into 2D points that run from its start at distance 0, through its inner
 * vertices, to its end at the plan's full length. Arc sections are filled in by Interpolate.
 */
using System;
using System.Collections.Generic;

namespace RC_Converter
{
    public class RC_Rplan
    {

        /// <summary>
        /// A zero handle gives an empty list. The loop skips the first and last vertices, which
        /// come from distance 0 and the plan length, so fewer than three vertices yields just those
        /// two points.
        /// </summary>
        public List<Point2D> GetRplan(IntPtr hRoad, int n)
        {
            if (hRoad != new IntPtr(0))
            {               
                double X, Y, zPoint;
                int zInd;
                Lcad.RPlanGetPoint(hRoad, 0, out X, out Y, out zPoint, out zInd);
                List<Point2D> Lista = new List<Point2D>();
                Lista.Add(new Point2D(X, Y));
                int RPVerCnt = Lcad.PropGetInt(hRoad, Lcad.EPropID.LC3IDPROP_PL_NPOINTS);
                for (int i = 1; i < RPVerCnt-1; i++)
                {
                    IntPtr hVertex = Lcad.RPlanGetVer(hRoad, i);
                    double Arc = Lcad.PropGetFloat(hVertex, Lcad.EPropID.LC3IDPROP_RPV_ARC);
                    double L = Lcad.PropGetFloat(hVertex, Lcad.EPropID.LC3IDPROP_RPV_LENGTH);
                    double Dist1 = Lcad.PropGetFloat(hVertex, Lcad.EPropID.LC3IDPROP_RPV_DIST1);
                    double Dist2 = Lcad.PropGetFloat(hVertex, Lcad.EPropID.LC3IDPROP_RPV_DIST2);
                    // An arc vertex adds a point at DIST1, n - 1 evenly spaced points after it and
                    // a point at DIST2; with n = 40 that is 41 points.
                    if (Arc > 0)
                    {
                        double dM = Lcad.PropGetFloat(hVertex, Lcad.EPropID.LC3IDPROP_RPV_DIST1);
                        Lcad.RPlanGetPoint(hRoad, dM, out X, out Y, out zPoint, out zInd);
                        Lista.Add(new Point2D(X, Y));
                        Interpolate(Lista, hRoad, Dist1, L, n);
                        double dK = Lcad.PropGetFloat(hVertex, Lcad.EPropID.LC3IDPROP_RPV_DIST2);
                        Lcad.RPlanGetPoint(hRoad, dK, out X, out Y, out zPoint, out zInd);
                        Lista.Add(new Point2D(X, Y));
                    }
                    else
                    {
                        X = Lcad.PropGetFloat(hVertex, Lcad.EPropID.LC3IDPROP_RPV_POINT_X);
                        Y = Lcad.PropGetFloat(hVertex, Lcad.EPropID.LC3IDPROP_RPV_POINT_Y);
                        Lista.Add(new Point2D(X, Y));
                    }
                }
                double endDist = Lcad.PropGetFloat(hRoad, Lcad.EPropID.LC3IDPROP_PL_LENGTH);
                Lcad.RPlanGetPoint(hRoad, endDist, out X, out Y, out zPoint, out zInd);
                Lista.Add(new Point2D(X, Y));
                return Lista;
            }
            else
                return new List<Point2D>();
        }

        /// <summary>
        /// Adds n - 1 points strictly inside dist to dist + L at steps of L / n; L = 80 and n = 40
        /// give dist + 2 through dist + 78.
        /// </summary>
        private void Interpolate(List<Point2D> Lista, IntPtr hEnt, double dist, double L, int n)
        {
            double delta = L / n;
            for (int i = 1; i < n; i++)
            {
                double X, Y, zPoint;
                int zInd;
                Lcad.RPlanGetPoint(hEnt, dist + i * delta, out X, out Y, out zPoint, out zInd);
                Lista.Add(new Point2D(X, Y));
            }
        }
    }
}
