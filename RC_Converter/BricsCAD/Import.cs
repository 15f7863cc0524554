/*
 * Imports a drawing file chosen by the user into the active BricsCAD document. Run shows an
 * open-file dialog and passes the chosen path to LoadDrawing, which loads the file through the
 * native lcad.dll handle API. LoadDrawing first copies the layers in one committed transaction,
 * then walks the entities of the drawing's road-plan block in a second transaction. Each supported
 * entity type goes to an Import* method that reads its values with PropGet* calls and builds the
 * matching Teigha entity in model space. The native drawing is deleted before the view is zoomed
 * to extents.
 */
using System;
using System.Windows.Forms;

using Bricscad.ApplicationServices;
using Bricscad.Windows;
using Bricscad.EditorInput;

using Teigha.Runtime;
using Teigha.Geometry;
using Teigha.DatabaseServices;
using Teigha.Colors;
using System.Reflection;

namespace RC_Converter
{
    /// <summary>
    /// Holds no fields; every call works only on the handles and database objects it is given.
    /// </summary>
    public class Import
    {
        public void Run()
        {
            // The Documents folder is both the dialog's starting location and the value of
            // MYDOCUMENTS, which is set only for this process.
            string strDwgPath = Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            Environment.SetEnvironmentVariable("MYDOCUMENTS", strDwgPath);
            // DefaultIsFolder makes the dialog treat strDwgPath as the folder to open in, not as a
            // default file name.
            var dlg = new Bricscad.Windows.OpenFileDialog("Odaberite datoteku za uvoz", strDwgPath, "lcd; lcd; *", "Uvoz projekta",
                Bricscad.Windows.OpenFileDialog.OpenFileDialogFlags.DefaultIsFolder);
            // Cancelling or closing the dialog ends the command with nothing imported.
            if (dlg.ShowDialog() != DialogResult.OK) { return; }

            LoadDrawing(dlg.Filename);
        }

        /// <summary>
        /// Owns the native drawing handle: hDrw is created here and deleted both on the
        /// load-failure path and in the finally block, so hRpd and every hEnt taken from it are
        /// used only before that point.
        /// </summary>
        private void LoadDrawing(string FileName)
        {
            IntPtr hDrw = Lcad.CreateDrawing();
            // A failed load shows a message and frees the handle right away, because the
            // try/finally that would delete it starts only after this check.
            if (!Lcad.DrwLoad(hDrw, FileName, IntPtr.Zero))
            {
                MessageBox.Show("Datoteka nije učitana!", "RoadCAD");
                Lcad.DeleteDrawing(hDrw);
                return;
            }

            try
            {
                // Layers are created and committed first, in their own transaction, so the layer
                // names assigned to entities below already exist in the layer table.
                ImportLayers(hDrw);

                // Entities are read from the block reached through the drawing's LCP_DRW_RPD
                // handle property, not from the drawing-level object list used for layers.
                IntPtr hRpd = Lcad.PropGetHandle(hDrw, Lcad.LCP_DRW_RPD);
                Lcad.PropGetInt(hRpd, Lcad.LCP_RPD_ORIENTATION);

                Database acCurDb = Bricscad.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;
                // The transaction is disposed, and the native drawing deleted, on every way out.
                using (var acTrans = acCurDb.TransactionManager.StartTransaction())
                {
                    var acBlkTbl = acTrans.GetObject(acCurDb.BlockTableId, OpenMode.ForRead) as BlockTable;
                    // Model space is opened for write once and shared by every Import* call in the
                    // loop.
                    var acBlkTblRec = acTrans.GetObject(acBlkTbl[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

                    IntPtr hEnt = Lcad.BlockGetFirstEnt(hRpd);
                    // The walk ends when BlockGetNextEnt returns IntPtr.Zero; an empty block
                    // imports nothing but still reaches the commit.
                    while (hEnt != IntPtr.Zero)
                    {
                        int type = Lcad.PropGetInt(hEnt, Lcad.LCP_OBJ_TYPE);

                        // An exception from one entity is swallowed, for example when the Layer
                        // setter is given a name missing from the layer table, and the walk goes
                        // on to the next entity.
                        try
                        {
                            // Only these nine type codes are handled; any other type falls through
                            // and the entity is skipped.
                            if (type == Lcad.LC_OT_TEXT)
                                ImportText(acCurDb, acBlkTblRec, acTrans, hEnt);
                            else if (type == Lcad.LC_OT_POINT)
                                ImportPoint(acCurDb, acBlkTblRec, acTrans, hEnt);
                            else if (type == Lcad.LC_OT_LINE)
                                ImportLine(acCurDb, acBlkTblRec, acTrans, hEnt);
                            else if (type == Lcad.LC_OT_PLINE)
                                ImportPline(acCurDb, acBlkTblRec, acTrans, hEnt);
                            else if (type == Lcad.LC_OT_CIRCLE)
                                ImportCircle(acCurDb, acBlkTblRec, acTrans, hEnt);
                            else if (type == Lcad.LC_OT_ARC)
                                ImportArc(acCurDb, acBlkTblRec, acTrans, hEnt);
                            else if (type == Lcad.LC_OT_RECTANGLE)
                                ImportRectangle(acCurDb, acBlkTblRec, acTrans, hEnt);
                            else if (type == Lcad.LC_OT_RPLAN)
                                ImportRplan(acCurDb, acBlkTblRec, acTrans, hEnt);
                            else if (type == Lcad.LC_OT_FACE)
                                ImportFace(acCurDb, acBlkTblRec, acTrans, hEnt);
                        }
                        catch { }

                        // The next handle is fetched outside the try, so a failing entity never
                        // stops the walk.
                        hEnt = Lcad.BlockGetNextEnt(hRpd, hEnt);
                    }

                    // All imported entities are kept only through this single commit; if it is not
                    // reached, the using disposes the transaction and none of them are kept.
                    acTrans.Commit();
                }
            }
            finally
            {
                // Runs whether the import succeeds or throws, after the entity transaction has
                // already ended.
                Lcad.DeleteDrawing(hDrw);
            }

            // ZoomExtents is invoked late-bound through reflection on the application's COM object
            // once the native drawing is gone.
            var acadApplication = Bricscad.ApplicationServices.Application.AcadApplication;
            acadApplication.GetType().InvokeMember("ZoomExtents",
                BindingFlags.InvokeMethod, null, acadApplication, null);
        }

        /// <summary>
        /// Copies each native layer into the active database's layer table, keyed by name. A name
        /// that is already present is left as it is, including its colour, so importing the same
        /// file twice adds no duplicates.
        /// </summary>
        private void ImportLayers(IntPtr hDrw)
        {
            Database acCurDb = Bricscad.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;
            using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
            {
                var acLyrTbl = acTrans.GetObject(acCurDb.LayerTableId, OpenMode.ForRead) as LayerTable;

                // Layers are walked as drawing objects of type LC_OT_LAYER until the iterator
                // returns IntPtr.Zero.
                for (IntPtr hDef = Lcad.DrwGetFirstObject(hDrw, Lcad.LC_OT_LAYER); hDef != IntPtr.Zero; hDef = Lcad.DrwGetNextObject(hDrw, hDef))
                {
                    string name = Lcad.PropGetStr(hDef, Lcad.LCP_LYR_NAME);
                    int color = Lcad.PropGetInt(hDef, Lcad.LCP_LYR_COLOR);

                    if (!acLyrTbl.Has(name))
                    {
                        using (LayerTableRecord acLyrTblRec = new LayerTableRecord())
                        {
                            // The native colour number is taken as an AutoCAD Color Index.
                            acLyrTblRec.Color = Color.FromColorIndex(ColorMethod.ByAci, (short)color);

                            acLyrTblRec.Name = name;

                            // Reopening the table ForWrite in the same transaction upgrades it to
                            // write mode, which Add needs.
                            acTrans.GetObject(acCurDb.LayerTableId, OpenMode.ForWrite);
                            acLyrTbl.Add(acLyrTblRec);
                            // Registering the new record with the transaction lets the commit
                            // below keep it.
                            acTrans.AddNewlyCreatedDBObject(acLyrTblRec, true);
                        }
                    }
                }
                // Committed before LoadDrawing starts its entity transaction, so the layers are
                // visible there.
                acTrans.Commit();
            }
        }

        /// <summary>
        /// Builds a multiline text from a native text entity; the text's Z is always 0, unlike
        /// points, circles and arcs.
        /// </summary>
        private void ImportText(Database acCurDb, BlockTableRecord acBlkTblRec, Transaction acTrans,IntPtr hEnt)
        {
            string Text = Lcad.PropGetStr(hEnt, Lcad.LCP_TXT_TEXT);
            double Height = Lcad.PropGetFloat(hEnt, Lcad.LCP_TXT_HEIGHT);
            double X = Lcad.PropGetFloat(hEnt, Lcad.LCP_TXT_X);
            double Y = Lcad.PropGetFloat(hEnt, Lcad.LCP_TXT_Y);
            int Colour = Lcad.PropGetInt(hEnt, Lcad.LCP_OBJ_COLOR);
            int Alignement = Lcad.PropGetInt(hEnt, Lcad.LCP_TXT_ALIGNMENT);
            double Rotation = Lcad.PropGetFloat(hEnt, Lcad.LCP_TXT_RANGLE);
            string Layer = Lcad.PropGetStr(hEnt, Lcad.LCP_OBJ_LAYER);


            using (MText acDBText = new MText())
            {
                acDBText.Location = new Point3d(X , Y, 0);
                acDBText.Contents = Text;

                acDBText.ColorIndex = Colour;

                // A NaN or non-positive height is skipped, leaving the MText default rather than a
                // zero-height text.
                if (!Double.IsNaN(Height) && Height > 0)
                    acDBText.TextHeight = Height;

                acDBText.Attachment = GetAttachmentPoint(Alignement);

                // The rotation is copied as read; only NaN is filtered out.
                if (!Double.IsNaN(Rotation)) 
                    acDBText.Rotation = Rotation;

                acDBText.Layer = Layer;

                // The text takes the database's current text style.
                acDBText.TextStyleId = acCurDb.Textstyle;

                acBlkTblRec.AppendEntity(acDBText);
                acTrans.AddNewlyCreatedDBObject(acDBText, true);
            }
        }
        /// <summary>
        /// Maps a native alignment code to an MText attachment point by comparing it with each
        /// constant in turn. Codes without a match, such as 9 or 10, reach the MiddleCenter
        /// fallback at the end.
        /// </summary>
        private AttachmentPoint GetAttachmentPoint(int Alignement) 
        {
            if (Alignement == Lcad.LC_TXT_TOP_LEFT) 
                return AttachmentPoint.TopLeft;
            else if (Alignement == Lcad.LC_TXT_TOP_CENTER) 
                return AttachmentPoint.TopCenter;
            else if (Alignement == Lcad.LC_TXT_TOP_RIGHT) 
                return AttachmentPoint.TopRight;
            else if (Alignement == Lcad.LC_TXT_MIDDLE_LEFT) 
                return AttachmentPoint.MiddleLeft;
            else if (Alignement == Lcad.LC_TXT_MIDDLE_CENTER) 
                return AttachmentPoint.MiddleCenter;
            else if (Alignement == Lcad.LC_TXT_MIDDLE_RIGHT) 
                return AttachmentPoint.MiddleRight;
            else if (Alignement == Lcad.LC_TXT_BOTTOM_LEFT) 
                return AttachmentPoint.BottomLeft;
            else if (Alignement == Lcad.LC_TXT_BOTTOM_CENTER) 
                return AttachmentPoint.BottomCenter;
            else if (Alignement == Lcad.LC_TXT_BOTTOM_RIGHT) 
                return AttachmentPoint.BottomRight;
            // MText takes only the nine points above, so the baseline codes map to the bottom ones.
            else if (Alignement == Lcad.LC_TXT_BASELINE_LEFT) 
                return AttachmentPoint.BottomLeft;
            else if (Alignement == Lcad.LC_TXT_BASELINE_RIGHT) 
                return AttachmentPoint.BottomRight;

            return AttachmentPoint.MiddleCenter;
        }

        /// <summary>
        /// The point's Z comes from the shared LCP_OBJ_Z property, because the point's own property
        /// ids cover only X and Y.
        /// </summary>
        private void ImportPoint(Database acCurDb, BlockTableRecord acBlkTblRec, Transaction acTrans,IntPtr hEnt)
        {
            double X = Lcad.PropGetFloat(hEnt, Lcad.LCP_PT_X);
            double Y = Lcad.PropGetFloat(hEnt, Lcad.LCP_PT_Y);
            double Z = Lcad.PropGetFloat(hEnt, Lcad.LCP_OBJ_Z);

            using (DBPoint acPoint = new DBPoint(new Point3d(X, Y, Z)))
            {
                acPoint.ColorIndex = Lcad.PropGetInt(hEnt, Lcad.LCP_OBJ_COLOR);
                acPoint.Layer = Lcad.PropGetStr(hEnt, Lcad.LCP_OBJ_LAYER);

                acBlkTblRec.AppendEntity(acPoint);
                acTrans.AddNewlyCreatedDBObject(acPoint, true);
            }
        }
        /// <summary>
        /// Each endpoint carries its own Z, so a line keeps its full 3D geometry.
        /// </summary>
        private void ImportLine(Database acCurDb, BlockTableRecord acBlkTblRec, Transaction acTrans,IntPtr hEnt)
        {
            double X1 = Lcad.PropGetFloat(hEnt, Lcad.LCP_LN_X1);
            double Y1 = Lcad.PropGetFloat(hEnt, Lcad.LCP_LN_Y1);
            double Z1 = Lcad.PropGetFloat(hEnt, Lcad.LCP_LN_Z1);
            double X2 = Lcad.PropGetFloat(hEnt, Lcad.LCP_LN_X2);
            double Y2 = Lcad.PropGetFloat(hEnt, Lcad.LCP_LN_Y2);
            double Z2 = Lcad.PropGetFloat(hEnt, Lcad.LCP_LN_Z2);

            using (Line acLine = new Line(new Point3d(X1, Y1, Z1), new Point3d(X2,Y2,Z2)))
            {
                acLine.ColorIndex = Lcad.PropGetInt(hEnt, Lcad.LCP_OBJ_COLOR);
                acLine.Layer = Lcad.PropGetStr(hEnt, Lcad.LCP_OBJ_LAYER);

                acBlkTblRec.AppendEntity(acLine);
                acTrans.AddNewlyCreatedDBObject(acLine, true);
            }
        }
        
        /// <summary>
        /// The polyline is appended to model space and registered with the transaction before any
        /// vertex, because Polyline3d.AppendVertex needs a database-resident polyline. Colour and
        /// layer are set last, after the entity is already in model space.
        /// </summary>
        private void ImportPline(Database acCurDb, BlockTableRecord acBlkTblRec, Transaction acTrans, IntPtr hEnt)
        {
            Point3dCollection points = GetPoints(hEnt);
            Polyline3d poly = new Polyline3d();
            acBlkTblRec.AppendEntity(poly);
            acTrans.AddNewlyCreatedDBObject(poly, true);
            // Vertices keep the native order; an empty vertex list leaves an empty polyline in
            // model space.
            foreach (Point3d pnt in points)
            {
                Teigha.DatabaseServices.PolylineVertex3d pvert =
                   new Teigha.DatabaseServices.PolylineVertex3d(pnt);
                poly.AppendVertex(pvert);
                acTrans.AddNewlyCreatedDBObject(pvert, true);
            }
            poly.ColorIndex = Lcad.PropGetInt(hEnt, Lcad.LCP_OBJ_COLOR);
            poly.Layer = Lcad.PropGetStr(hEnt, Lcad.LCP_OBJ_LAYER);
        }
        /// <summary>
        /// Collects the native polyline's vertices in order until PlineGetNextVer returns
        /// IntPtr.Zero; a polyline without vertices gives an empty collection.
        /// </summary>
        private Point3dCollection GetPoints(IntPtr hEnt)
        {
            Point3dCollection points = new Point3dCollection();
            for (IntPtr hVer = Lcad.PlineGetFirstVer(hEnt); hVer!= IntPtr.Zero; hVer = Lcad.PlineGetNextVer(hEnt, hVer))
            {
                double X = Lcad.PropGetFloat(hVer, Lcad.LCP_PV_X);
                double Y = Lcad.PropGetFloat(hVer, Lcad.LCP_PV_Y);
                double Z = Lcad.PropGetFloat(hVer, Lcad.LCP_PV_Z);
                points.Add(new Point3d(X, Y, Z));
            }
            return points;
        }


        /// <summary>
        /// The circle lies in a plane normal to +Z at height LCP_OBJ_Z; the radius is passed on
        /// unchecked.
        /// </summary>
        private void ImportCircle(Database acCurDb, BlockTableRecord acBlkTblRec, Transaction acTrans, IntPtr hEnt)
        {
            double X = Lcad.PropGetFloat(hEnt, Lcad.LCP_CIR_X);
            double Y = Lcad.PropGetFloat(hEnt, Lcad.LCP_CIR_Y);
            double Z = Lcad.PropGetFloat(hEnt, Lcad.LCP_OBJ_Z);
            double R = Lcad.PropGetFloat(hEnt, Lcad.LCP_CIR_R);

            using (Circle acCirc = new Circle(new Point3d(X, Y, Z),new Vector3d(0,0,1), R))
            {

                acCirc.ColorIndex = Lcad.PropGetInt(hEnt, Lcad.LCP_OBJ_COLOR);
                acCirc.Layer = Lcad.PropGetStr(hEnt, Lcad.LCP_OBJ_LAYER);

                acBlkTblRec.AppendEntity(acCirc);
                acTrans.AddNewlyCreatedDBObject(acCirc, true);
            }
        }
        /// <summary>
        /// The native start and end angles go straight into the Arc constructor, which runs the arc
        /// counter-clockwise from start to end in the XY plane at height LCP_OBJ_Z.
        /// </summary>
        private void ImportArc(Database acCurDb, BlockTableRecord acBlkTblRec, Transaction acTrans, IntPtr hEnt)
        {
            double X = Lcad.PropGetFloat(hEnt, Lcad.LCP_ARC_X);
            double Y = Lcad.PropGetFloat(hEnt, Lcad.LCP_ARC_Y);
            double Z = Lcad.PropGetFloat(hEnt, Lcad.LCP_OBJ_Z);
            double R = Lcad.PropGetFloat(hEnt, Lcad.LCP_ARC_R);
            double EndAngle = Lcad.PropGetFloat(hEnt, Lcad.LCP_ARC_END_ANGLE);
            double StartAngle = Lcad.PropGetFloat(hEnt, Lcad.LCP_ARC_START_ANGLE);

            using (Arc acArc = new Arc(new Point3d(X, Y, Z), R, StartAngle, EndAngle))
            {
                acArc.ColorIndex = Lcad.PropGetInt(hEnt, Lcad.LCP_OBJ_COLOR);
               
                acArc.Layer = Lcad.PropGetStr(hEnt, Lcad.LCP_OBJ_LAYER);

                acBlkTblRec.AppendEntity(acArc);
                acTrans.AddNewlyCreatedDBObject(acArc, true);
            }
        }
        /// <summary>
        /// Rebuilds a centre-and-size rectangle as five lightweight-polyline vertices, the last
        /// repeating the first, so the outline closes without the Closed flag. Each vertex is
        /// inserted at index 0, which stores them in reverse: for centre (10, 5), width 4 and
        /// height 2, the corners (8,4), (12,4), (12,6), (8,6), (8,4) end up stored as (8,4), (8,6),
        /// (12,6), (12,4), (8,4).
        /// </summary>
        private void ImportRectangle(Database acCurDb, BlockTableRecord acBlkTblRec, Transaction acTrans, IntPtr hEnt)
        {
            double CenterX = Lcad.PropGetFloat(hEnt, Lcad.LCP_REC_CENTER_X);
            double CenterY = Lcad.PropGetFloat(hEnt, Lcad.LCP_REC_CENTER_Y);
            double Width = Lcad.PropGetFloat(hEnt, Lcad.LCP_REC_WIDTH);
            double Height = Lcad.PropGetFloat(hEnt, Lcad.LCP_REC_HEIGHT);

            using (Polyline acPoly = new Polyline())
            {               
                acPoly.AddVertexAt(0, new Point2d((CenterX - Width/2), (CenterY - Height/2)), 0, 0, 0);
                acPoly.AddVertexAt(0, new Point2d((CenterX + Width/2), (CenterY - Height/2)), 0, 0, 0);
                acPoly.AddVertexAt(0, new Point2d((CenterX + Width/2), (CenterY + Height/2)), 0, 0, 0);
                acPoly.AddVertexAt(0, new Point2d((CenterX - Width/2), (CenterY + Height/2)), 0, 0, 0);
                acPoly.AddVertexAt(0, new Point2d((CenterX - Width/2), (CenterY - Height/2)), 0, 0, 0);

                acPoly.ColorIndex = Lcad.PropGetInt(hEnt, Lcad.LCP_OBJ_COLOR);
                acPoly.Layer = Lcad.PropGetStr(hEnt, Lcad.LCP_OBJ_LAYER);

                acBlkTblRec.AppendEntity(acPoly);
                acTrans.AddNewlyCreatedDBObject(acPoly, true);
            }
        }
        /// <summary>
        /// Converts a road plan into a lightweight polyline through RC_Rplan.GetRplan with 40
        /// divisions per curve, which adds 39 interpolated points between each curve's start and
        /// end. Inserting at index 0 stores the points in reverse list order; a zero handle yields
        /// an empty list and a polyline without vertices.
        /// </summary>
        private void ImportRplan(Database acCurDb, BlockTableRecord acBlkTblRec, Transaction acTrans, IntPtr hEnt)
        {
            var rplan = new RC_Rplan();
            var listaTocaka = rplan.GetRplan(hEnt, 40);

            using (Polyline acPoly = new Polyline())
            {
                foreach (var item in listaTocaka)
                   acPoly.AddVertexAt(0, new Point2d(item.x, item.y), 0, 0, 0);

                acPoly.ColorIndex = Lcad.PropGetInt(hEnt, Lcad.LCP_OBJ_COLOR);
                acPoly.Layer = Lcad.PropGetStr(hEnt, Lcad.LCP_OBJ_LAYER);

                acBlkTblRec.AppendEntity(acPoly);
                acTrans.AddNewlyCreatedDBObject(acPoly, true);
            }
        }

        /// <summary>
        /// Builds a 3D face from three native corners; the four true flags make every edge visible.
        /// </summary>
        private void ImportFace(Database acCurDb, BlockTableRecord acBlkTblRec, Transaction acTrans, IntPtr hEnt)
        {
            double X1 = Lcad.PropGetFloat(hEnt, Lcad.LCP_FACE_X1);
            double Y1 = Lcad.PropGetFloat(hEnt, Lcad.LCP_FACE_Y1);
            double Z1 = Lcad.PropGetFloat(hEnt, Lcad.LCP_FACE_Z1);
            double X2 = Lcad.PropGetFloat(hEnt, Lcad.LCP_FACE_X2);
            double Y2 = Lcad.PropGetFloat(hEnt, Lcad.LCP_FACE_Y2);
            double Z2 = Lcad.PropGetFloat(hEnt, Lcad.LCP_FACE_Z2);
            double X3 = Lcad.PropGetFloat(hEnt, Lcad.LCP_FACE_X3);
            double Y3 = Lcad.PropGetFloat(hEnt, Lcad.LCP_FACE_Y3);
            double Z3 = Lcad.PropGetFloat(hEnt, Lcad.LCP_FACE_Z3);

            using (Face acFace = new Face(new Point3d(X1, Y1, Z1), new Point3d(X2, Y2,Z2), new Point3d(X3,Y3,Z3), true, true, true, true))
            {
                acFace.ColorIndex = Lcad.PropGetInt(hEnt, Lcad.LCP_OBJ_COLOR);
                acFace.Layer = Lcad.PropGetStr(hEnt, Lcad.LCP_OBJ_LAYER);

                acBlkTblRec.AppendEntity(acFace);
                acTrans.AddNewlyCreatedDBObject(acFace, true);
            }
        }

    }
}
