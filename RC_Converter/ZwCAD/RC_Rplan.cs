/*
 * Samples a road plan into a list of 2D points for drawing as a polyline. GetRplan starts with the
 * point at station 0. For each inner vertex it adds either that vertex's stored coordinates or,
 * where the vertex has an arc, the point before the curve, evenly spaced points along it from
 * Interpolate, and the point after it. It ends with the point at the full road length. Heights
 * returned by the station lookups are discarded.
 */
using System;
using System.Collections.Generic;

namespace RC_Converter
{
    public class RC_Rplan
    {
        public List<Point2D> GetRplan(IntPtr hRoad, int n)
        {
            // A zero handle returns an empty list without any lookup.
            if (hRoad != new IntPtr(0))
            {
                double xout, yout, zout;
                int kout;
                // probna obrada prve tačke
                Lcad.RPlanGetPoint(hRoad, 0, out xout, out yout, out zout, out kout);
                List<Point2D> Lista = new List<Point2D>();
                Lista.Add(new Point2D(xout, yout));
                // stvarna obrada
                int NUM_VER = Lcad.PropGetInt(hRoad, Lcad.EPropID.LC3IDPROP_PL_NPOINTS);
                {
                    // The first and last vertices are skipped because the start and end points
                    // come from station 0 and the road length.
                    for (int i = 1; i < NUM_VER - 1; i++)
                    {
                        // With two or fewer vertices this loop never runs, so the list holds just
                        // the start and end points.
                        IntPtr hVert = Lcad.RPlanGetVer(hRoad, i);
                        double Radc = Lcad.PropGetFloat(hVert, Lcad.EPropID.LC3IDPROP_RPV_ARC);
                        double PR = Lcad.PropGetFloat(hVert, Lcad.EPropID.LC3IDPROP_RPV_LENGTH);
                        double DIP = Lcad.PropGetFloat(hVert, Lcad.EPropID.LC3IDPROP_RPV_DIST1);

                        // A positive arc value marks a curved corner; zero or negative takes the
                        // branch that uses the vertex's own coordinates.
                        if (Radc > 0)
                        {
                            // tačka pre kurve
                            double D1 = Lcad.PropGetFloat(hVert, Lcad.EPropID.LC3IDPROP_RPV_DIST1);
                            Lcad.RPlanGetPoint(hRoad, D1, out xout, out yout, out zout, out kout);
                            Lista.Add(new Point2D(xout, yout));
                            // crtanje kružnog luka
                            Interpolate(Lista, hRoad, DIP, PR, n);
                            // tačka posle kurve
                            double D2 = Lcad.PropGetFloat(hVert, Lcad.EPropID.LC3IDPROP_RPV_DIST2);
                            Lcad.RPlanGetPoint(hRoad, D2, out xout, out yout, out zout, out kout);
                            Lista.Add(new Point2D(xout, yout));
                        }
                        else
                        {
                            // For a corner without an arc, the vertex's stored X and Y are used
                            // directly instead of a station lookup.
                            xout = Lcad.PropGetFloat(hVert, Lcad.EPropID.LC3IDPROP_RPV_POINT_X);
                            yout = Lcad.PropGetFloat(hVert, Lcad.EPropID.LC3IDPROP_RPV_POINT_Y);
                            Lista.Add(new Point2D(xout, yout));
                        }
                    }
                    // poslednja obrada poslednje tačke
                    double END_OFFSET = Lcad.PropGetFloat(hRoad, Lcad.EPropID.LC3IDPROP_PL_LENGTH);
                    Lcad.RPlanGetPoint(hRoad, END_OFFSET, out xout, out yout, out zout, out kout);
                    Lista.Add(new Point2D(xout, yout));
                }
                return Lista;
            }
            else
                return new List<Point2D>();
        }

        /// <summary>
        /// Adds n - 1 evenly spaced points strictly after station dist, stepping L / n; the
        /// stations dist and dist + L themselves are not sampled here. With n = 40, dist = 100 and
        /// L = 80, the step is 2 and stations 102 to 178 are added. An n of 1 or less adds nothing.
        /// </summary>
        private void Interpolate(List<Point2D> Lista, IntPtr hEnt, double dist, double L, int n)
        {
            double mdist = L / n;
            for (int i = 1; i < n; i++)
            {
                double xout, yout, zout;
                int kout;
                Lcad.RPlanGetPoint(hEnt, dist + i * mdist, out xout, out yout, out zout, out kout);
                Lista.Add(new Point2D(xout, yout));
            }

        }
    }
}
