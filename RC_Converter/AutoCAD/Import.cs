/*
 * Imports a drawing file chosen in a file dialog into the active AutoCAD document's model space.
 * Run asks for the file and passes its path to LoadDrawing. LoadDrawing loads the file through the
 * Lcad native calls and copies its layers in one committed transaction. It then walks the entities
 * of the active project block in a second transaction and sends each to an Import method by its
 * object ID. Each Import method reads the entity's properties from its native handle, builds the
 * matching AutoCAD entity with the same color index and layer, and appends it to the model space
 * record passed in.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Windows;
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.Colors;
using cdf = Autodesk.AutoCAD.DatabaseServices;

namespace RC_Converter
{
    public class Import
    {


        /// <summary>
        /// When the dialog is cancelled, nothing is loaded. The dialog opens in the user's
        /// documents folder, and that path is also stored in the process-level MYDOCUMENTS
        /// environment variable.
        /// </summary>
        public void Run()
        {
            string mydocs = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            Environment.SetEnvironmentVariable("MYDOCUMENTS", mydocs);

            OpenFileDialog FileDialog = new OpenFileDialog("Odaberite datoteku za uvoz", mydocs, @"lcd; lcd; *", "Uvoz projekta", OpenFileDialog.OpenFileDialogFlags.DefaultIsFolder);
            if (FileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                LoadDrawing(FileDialog.Filename);
            }

        }
        /// <summary>
        /// On a failed load the user is told, the native drawing is freed and the AutoCAD database
        /// is left untouched. Otherwise layers and entities are imported, the native drawing is
        /// freed, and the view is zoomed.
        /// </summary>
        private void LoadDrawing(string FileName)
        {



            IntPtr hDrw;
            IntPtr hEnt;
            IntPtr hPrj;

            hDrw = Lcad.CreateDrawing();
            if (Lcad.DrwLoad(hDrw, FileName, IntPtr.Zero) == false)
            {
                System.Windows.Forms.MessageBox.Show("Datoteka nije učitana!", "RoadCAD");
                Lcad.DeleteDrawing(hDrw);

                return;
            }

            try
            {
                // Layers are committed in their own transaction first, so the entities created
                // below can be given these layer names.
                ImportLayers(hDrw);

                // Only entities of the block whose handle is read from the drawing's active
                // project property are walked below.
                hPrj = Lcad.PropGetHandle(hDrw, Lcad.EPropID.LC3IDPROP_PRJ_ACT);

                int PrjLayer = Lcad.PropGetInt(hPrj, Lcad.EPropID.LCPROP_ENT_LAYER);

                // Entities go into whichever document is active when the import runs, the same
                // database ImportLayers writes to.
                cdf.Database acCurDb = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;


                // One transaction holds all entities; it is disposed on every way out.
                using (cdf.Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
                {
                    cdf.BlockTable acBlkTbl = acTrans.GetObject(acCurDb.BlockTableId, cdf.OpenMode.ForRead) as cdf.BlockTable;
                    // Model space is opened for write because every Import method appends to this
                    // record.
                    cdf.BlockTableRecord acBlkTblRec = acTrans.GetObject(acBlkTbl[cdf.BlockTableRecord.ModelSpace], cdf.OpenMode.ForWrite) as cdf.BlockTableRecord;


                    hEnt = Lcad.BlockGetFirstEnt(hPrj);
                    // A zero handle ends the walk; BlockGetNextEnt is given the block and the
                    // current entity to step to the next one.
                    while (hEnt != new IntPtr(0))
                    {
                        // The object ID selects the importer; an ID with no case below falls
                        // through the switch and produces no AutoCAD entity.
                        int OID = Lcad.PropGetInt(hEnt, Lcad.EPropID.LCPROP_ENT_OID);

               
                        // An exception from one entity is swallowed, so the remaining entities are
                        // still imported. Whatever that importer had already added stays in the
                        // transaction.
                        try
                        {
                            switch (OID)
                            {
                                case Lcad.EObjectID.LCOBJ_TEXT:
                                    ImportText(acCurDb, acBlkTblRec, acTrans, hEnt);
                                    break;
                                case Lcad.EObjectID.LCOBJ_POINT:
                                    ImportPoint(acCurDb, acBlkTblRec, acTrans, hEnt);
                                    break;
                        
                                case Lcad.EObjectID.LCOBJ_LINE:
                                    ImportLine(acCurDb, acBlkTblRec, acTrans, hEnt);
                                    break;
                       
                                case Lcad.EObjectID.LCOBJ_POLYLINE:
                                    ImportPline(acCurDb, acBlkTblRec, acTrans, hEnt);
                                    break;
                       
                                case Lcad.EObjectID.LCOBJ_CIRCLE:
                                    ImportCircle(acCurDb, acBlkTblRec, acTrans, hEnt);
                                    break;
                        
                                case Lcad.EObjectID.LCOBJ_ARC:
                                    ImportArc(acCurDb, acBlkTblRec, acTrans, hEnt);
                                    break;
                        
                                case Lcad.EObjectID.LCOBJ_RECTANGLE:
                                    ImportRectangle(acCurDb, acBlkTblRec, acTrans, hEnt);
                                    break;
                                case Lcad.EObjectID.LCOBJ_RPLAN:
                                    ImportRplan(acCurDb, acBlkTblRec, acTrans, hEnt);
                                    break;
                                case Lcad.EObjectID.LCOBJ_FACE:
                                    ImportFace(acCurDb, acBlkTblRec, acTrans, hEnt);
                                    break;

                            }
                        }
                        catch
                        {
                   
                        }

                        hEnt=Lcad.BlockGetNextEnt(hPrj, hEnt);
                    }
                    // If the transaction were disposed without reaching this commit, every entity
                    // added in it would be discarded.
                    acTrans.Commit();
                }
            }
            finally
            {
                // The native drawing is freed on every way out, a failure included.
                Lcad.DeleteDrawing(hDrw);
            }
            // Reached only when the load succeeded and no exception left the try block.
            // ZoomExtents is invoked by name through reflection on the COM application object,
            // with no arguments.
            object obj = Application.AcadApplication;
            obj.GetType().InvokeMember(
                  "ZoomExtents",
                  System.Reflection.BindingFlags.InvokeMethod,
                  null,
                  obj,
                  null
                );
        }
        /// <summary>
        /// Copies each native layer into the active database's layer table, keyed by name. A name
        /// already present is skipped, so an existing layer keeps its own color. The loop fetches
        /// the next layer handle at the end of each pass and stops on a zero handle.
        /// </summary>
        private void ImportLayers(IntPtr hDrw)
        {
            cdf.Database acCurDb = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
            using (cdf.Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
            {
                cdf.LayerTable lt = acTrans.GetObject(acCurDb.LayerTableId, cdf.OpenMode.ForRead) as cdf.LayerTable;
                
                for (IntPtr hEnt = Lcad.DrwGetFirstObject(hDrw, Lcad.EDrawingObjectType.LCDRWOT_LAYER); hEnt != new IntPtr(0);)
                {
                    string LayerName = Lcad.PropGetStr(hEnt, Lcad.EPropID.LCPROP_LAY_NAME);
                    int LayerColor = Lcad.PropGetInt(hEnt, Lcad.EPropID.LCPROP_LAY_COLOR);
                    if (!lt.Has(LayerName))
                    {
                        using (cdf.LayerTableRecord ltr = new cdf.LayerTableRecord())
                        {
                            // The native color integer is narrowed to short and used directly as
                            // an AutoCAD Color Index.
                            ltr.Color = Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByAci, (short)LayerColor);
                            ltr.Name = LayerName;
                            // The table was opened for read; getting it again for write in the
                            // same transaction upgrades it so lt.Add below can modify it.
                            acTrans.GetObject(acCurDb.LayerTableId, cdf.OpenMode.ForWrite);
                            lt.Add(ltr);
                            // The new record is registered with the transaction right after Add so
                            // it is committed with it; the using block disposes only the managed
                            // wrapper.
                            acTrans.AddNewlyCreatedDBObject(ltr, true);
                        }
                    }
                    hEnt = Lcad.DrwGetNextObject(hDrw, hEnt);
                }
                // Committing here makes the new layers visible to the entity transaction that
                // LoadDrawing starts next.
                acTrans.Commit();
            }
        }
        /// <summary>
        /// Turns a native text entity into MText placed at (X, Y, 0) in the database's current text
        /// style.
        /// </summary>
        private void ImportText(cdf.Database acCurDb, cdf.BlockTableRecord acBlkTblRec, cdf.Transaction acTrans, IntPtr hEnt)
        {
            string Text = Lcad.PropGetStr(hEnt, Lcad.EPropID.LC3IDPROP_TXT_TEXT);
            double Height = Lcad.PropGetFloat(hEnt, Lcad.EPropID.LC3IDPROP_TXT_HEIGHT);
            double X = Lcad.PropGetFloat(hEnt, Lcad.EPropID.LC3IDPROP_TXT_X);
            double Y = Lcad.PropGetFloat(hEnt, Lcad.EPropID.LC3IDPROP_TXT_Y);
            int Color = Lcad.PropGetInt(hEnt, Lcad.EPropID.LCPROP_ENT_COLOR);
            int Alignment = Lcad.PropGetInt(hEnt, Lcad.EPropID.LC3IDPROP_TXT_ALIGN);
            double Rotation = Lcad.PropGetFloat(hEnt, Lcad.EPropID.LC3IDPROP_TXT_ANGLE0);
            string Layer = Lcad.PropGetStr(hEnt, Lcad.EPropID.LCPROP_ENT_LAYER);

            using (MText acMText = new MText())
            {

                acMText.Location = new Point3d(X, Y, 0);
                acMText.Contents = Text;
                acMText.ColorIndex = Color;
                // A height of 2.5 is applied, while 0, a negative value or NaN leaves the MText
                // default height in place.
                if (!double.IsNaN(Height) && Height > 0)
                    acMText.TextHeight = Height;
                acMText.Attachment = GetAttachmentPoint(Alignment);
                // The value is assigned without unit conversion, and MText reads Rotation in
                // radians.
                if (!double.IsNaN(Rotation))
                    acMText.Rotation = Rotation;
                acMText.Layer = Layer;
                

                // Imported text takes whichever text style is current in the database at import
                // time.
                acMText.TextStyleId = acCurDb.Textstyle;

                acBlkTblRec.AppendEntity(acMText);
                acTrans.AddNewlyCreatedDBObject(acMText, true);

            }
        }
        /// <summary>
        /// Maps the native alignment value to one of MText's nine attachment points. Any value
        /// without a case falls back to MiddleCenter.
        /// </summary>
        private AttachmentPoint GetAttachmentPoint(int Alignement)
        {
            switch (Alignement)
            {
                case Lcad.EAlignMask.TA_LEFTTOP:
                    return AttachmentPoint.TopLeft;

                case Lcad.EAlignMask.TA_CENTERTOP:
                    return AttachmentPoint.TopCenter;
               
                case Lcad.EAlignMask.TA_RIGHTTOP:
                    return AttachmentPoint.TopRight;
               
                case Lcad.EAlignMask.TA_LEFTHALF:
                    return AttachmentPoint.MiddleLeft;
               
                case Lcad.EAlignMask.TA_CENTERHALF:
                    return AttachmentPoint.MiddleCenter;
               
                case Lcad.EAlignMask.TA_RIGHTHALF:
                    return AttachmentPoint.MiddleRight;
               
                case Lcad.EAlignMask.TA_LEFTBOTTOM:
                    return AttachmentPoint.BottomLeft;
                
                case Lcad.EAlignMask.TA_CENTERBOTTOM:
                    return AttachmentPoint.BottomCenter;
               
                case Lcad.EAlignMask.TA_RIGHTBOTTOM:
                    return AttachmentPoint.BottomRight;
                
                // Base-line alignments have no MText equivalent, which takes only the nine points
                // above, and map to the bottom ones.
                case Lcad.EAlignMask.TA_LEFTBASE:
                    return AttachmentPoint.BottomLeft;
                
                case Lcad.EAlignMask.TA_CENTERBASE:
                    return AttachmentPoint.BottomCenter;

            }
            return AttachmentPoint.MiddleCenter;


        }
        /// <summary>
        /// Creates a DBPoint at the native point's 3D position with its color and layer.
        /// </summary>
        private void ImportPoint(cdf.Database acCurDb, cdf.BlockTableRecord acBlkTblRec, cdf.Transaction acTrans, IntPtr hEnt)
        {
                double X = Lcad.PropGetFloat(hEnt, Lcad.EPropID.LC3IDPROP_PNT_X);
                double Y = Lcad.PropGetFloat(hEnt, Lcad.EPropID.LC3IDPROP_PNT_Y);
                double Z = Lcad.PropGetFloat(hEnt, Lcad.EPropID.LC3IDPROP_PNT_Z);
            using (DBPoint acPoint = new DBPoint(new Point3d(X, Y, Z)))
            {
                
       
                acPoint.ColorIndex = Lcad.PropGetInt(hEnt, Lcad.EPropID.LCPROP_ENT_COLOR);
                acPoint.Layer = Lcad.PropGetStr(hEnt, Lcad.EPropID.LCPROP_ENT_LAYER);

                acBlkTblRec.AppendEntity(acPoint);
                acTrans.AddNewlyCreatedDBObject(acPoint, true);
            }

        }
        
        /// <summary>
        /// Creates a Line between the two 3D end points read from the native entity.
        /// </summary>
        private void ImportLine(cdf.Database acCurDb, cdf.BlockTableRecord acBlkTblRec, cdf.Transaction acTrans, IntPtr hEnt)
        {
            double x1 = Lcad.PropGetFloat(hEnt, Lcad.EPropID.LC3IDPROP_LINE_X1);
            double y1 = Lcad.PropGetFloat(hEnt, Lcad.EPropID.LC3IDPROP_LINE_Y1);
            double z1 = Lcad.PropGetFloat(hEnt, Lcad.EPropID.LC3IDPROP_LINE_Z1);

            double x2 = Lcad.PropGetFloat(hEnt, Lcad.EPropID.LC3IDPROP_LINE_X2);
            double y2 = Lcad.PropGetFloat(hEnt, Lcad.EPropID.LC3IDPROP_LINE_Y2);
            double z2 = Lcad.PropGetFloat(hEnt, Lcad.EPropID.LC3IDPROP_LINE_Z2);

            using (Autodesk.AutoCAD.DatabaseServices.Line acLine =new Autodesk.AutoCAD.DatabaseServices.Line(new Point3d(x1,y1,z1),new Point3d(x2,y2,z2)))
            {


                

                acLine.ColorIndex = Lcad.PropGetInt(hEnt, Lcad.EPropID.LCPROP_ENT_COLOR);
                acLine.Layer = Lcad.PropGetStr(hEnt, Lcad.EPropID.LCPROP_ENT_LAYER);

                acBlkTblRec.AppendEntity(acLine);
                acTrans.AddNewlyCreatedDBObject(acLine, true);

            }

        }
        /// <summary>
        /// Builds a 3D polyline through the native vertices in their native order. The polyline is
        /// appended and registered with the transaction before any vertex is added, because
        /// AppendVertex needs a polyline already in the database; each vertex is then registered
        /// too. With no vertices an empty polyline is still appended.
        /// </summary>
        private void ImportPline(cdf.Database acCurDb, cdf.BlockTableRecord acBlkTblRec, cdf.Transaction acTrans, IntPtr hEnt)
        {
            Point3dCollection Points = GetPoints(hEnt);
            Polyline3d Pl = new Polyline3d();
            acBlkTblRec.AppendEntity(Pl);
            acTrans.AddNewlyCreatedDBObject(Pl, true);



            foreach (Point3d pnt in Points)
               {
                PolylineVertex3d Vertex = new PolylineVertex3d(pnt);
                    Pl.AppendVertex(Vertex);
                    acTrans.AddNewlyCreatedDBObject(Vertex, true);
               }
           
           
            

                // Color and layer can be set after the vertices because the polyline is already
                // open for write in the transaction.
                Pl.ColorIndex = Lcad.PropGetInt(hEnt, Lcad.EPropID.LCPROP_ENT_COLOR);
                Pl.Layer = Lcad.PropGetStr(hEnt, Lcad.EPropID.LCPROP_ENT_LAYER);

                
            
        }
        /// <summary>
        /// Walks from PlineGetFirstVer until a zero handle, passing the polyline and the current
        /// vertex at each step. An entity with no vertices gives an empty collection.
        /// </summary>
        private Point3dCollection GetPoints(IntPtr hEnt)
        {
            Point3dCollection Points = new Point3dCollection();
            for (IntPtr hVertex = Lcad.PlineGetFirstVer(hEnt); hVertex!=new IntPtr(0);)
            {
                double x=Lcad.PropGetFloat(hVertex, Lcad.EPropID.LC3IDPROP_VRTX_X);
                double y = Lcad.PropGetFloat(hVertex, Lcad.EPropID.LC3IDPROP_VRTX_Y);
                double z = Lcad.PropGetFloat(hVertex, Lcad.EPropID.LC3IDPROP_VRTX_Z);
                Points.Add(new Point3d(x,y,z));

                hVertex = Lcad.PlineGetNextVer(hEnt, hVertex);

            }
            return Points;
        }
        /// <summary>
        /// The normal (0, 0, 1) keeps the circle in a plane parallel to XY at height z.
        /// </summary>
        private void ImportCircle(cdf.Database acCurDb, cdf.BlockTableRecord acBlkTblRec, cdf.Transaction acTrans, IntPtr hEnt)
        {
            double x = Lcad.PropGetFloat(hEnt, Lcad.EPropID.LC3IDPROP_CIRCLE_X);
            double y = Lcad.PropGetFloat(hEnt, Lcad.EPropID.LC3IDPROP_CIRCLE_Y);
            double z = Lcad.PropGetFloat(hEnt, Lcad.EPropID.LC3IDPROP_CIRCLE_Z);
            double r = Lcad.PropGetFloat(hEnt, Lcad.EPropID.LC3IDPROP_CIRCLE_RADIUS);
            using (Circle acCircle = new Circle(new Point3d(x, y, z), new Vector3d(0, 0, 1), r))
            {
                acCircle.ColorIndex = Lcad.PropGetInt(hEnt, Lcad.EPropID.LCPROP_ENT_COLOR);
                acCircle.Layer = Lcad.PropGetStr(hEnt, Lcad.EPropID.LCPROP_ENT_LAYER);

                acBlkTblRec.AppendEntity(acCircle);
                acTrans.AddNewlyCreatedDBObject(acCircle, true);

            }
        }
        /// <summary>
        /// Builds an Arc around (x, y, z) from its radius, start angle and sweep. For example, a
        /// start of 0.5 with a sweep of 1.0 gives an end angle of 1.5.
        /// </summary>
        private void ImportArc(cdf.Database acCurDb, cdf.BlockTableRecord acBlkTblRec, cdf.Transaction acTrans, IntPtr hEnt)
        {
            double x = Lcad.PropGetFloat(hEnt, Lcad.EPropID.LC3IDPROP_ARC_X);
            double y = Lcad.PropGetFloat(hEnt, Lcad.EPropID.LC3IDPROP_ARC_Y);
            double z = Lcad.PropGetFloat(hEnt, Lcad.EPropID.LC3IDPROP_ARC_Z);
            double sa_rad = Lcad.PropGetFloat(hEnt, Lcad.EPropID.LC3IDPROP_ARC_STARTANGLE);
            // The file holds the sweep; the Arc takes the end angle, start plus sweep, in radians.
            double ea_rad = sa_rad + Lcad.PropGetFloat(hEnt, Lcad.EPropID.LC3IDPROP_ARC_SWEEPANGLE);
            double r = Lcad.PropGetFloat(hEnt, Lcad.EPropID.LC3IDPROP_ARC_RADIUS);
            using (Arc acArc = new Arc(new Point3d(x, y, z), r, sa_rad, ea_rad))
               {
                acArc.ColorIndex = Lcad.PropGetInt(hEnt, Lcad.EPropID.LCPROP_ENT_COLOR);
                acArc.Layer = Lcad.PropGetStr(hEnt, Lcad.EPropID.LCPROP_ENT_LAYER);

                acBlkTblRec.AppendEntity(acArc);
                acTrans.AddNewlyCreatedDBObject(acArc, true);

            }
        }
        /// <summary>
        /// Builds an outline of five vertices around the centre (x, y), with the last vertex
        /// repeating the first. For example, x = 10, y = 5, w = 4, h = 2 gives (8, 4), (12, 4),
        /// (12, 6), (8, 6) and (8, 4) again.
        /// </summary>
        private void ImportRectangle(cdf.Database acCurDb, cdf.BlockTableRecord acBlkTblRec, cdf.Transaction acTrans, IntPtr hEnt)
        {
            double x = Lcad.PropGetFloat(hEnt, Lcad.EPropID.LC3IDPROP_REC_X);
            double y = Lcad.PropGetFloat(hEnt, Lcad.EPropID.LC3IDPROP_REC_Y);
            double w = Lcad.PropGetFloat(hEnt, Lcad.EPropID.LC3IDPROP_REC_WIDTH);
            double h = Lcad.PropGetFloat(hEnt, Lcad.EPropID.LC3IDPROP_REC_HEIGHT);


            using (Polyline acPl = new Polyline())
            {
                // Each vertex is inserted at index 0, pushing the earlier ones back, so the
                // finished polyline holds the corners in reverse order of these calls. The outline
                // is unchanged because the first and last corners coincide.
                acPl.AddVertexAt(0, new Point2d(x - w / 2, y - h / 2), 0, 0, 0);
                acPl.AddVertexAt(0, new Point2d(x + w / 2, y - h / 2), 0, 0, 0);
                acPl.AddVertexAt(0, new Point2d(x + w / 2, y + h / 2), 0, 0, 0);
                acPl.AddVertexAt(0, new Point2d(x - w / 2, y + h / 2), 0, 0, 0);
                acPl.AddVertexAt(0, new Point2d(x - w / 2, y - h / 2), 0, 0, 0);

                acPl.ColorIndex = Lcad.PropGetInt(hEnt, Lcad.EPropID.LCPROP_ENT_COLOR);
                acPl.Layer = Lcad.PropGetStr(hEnt, Lcad.EPropID.LCPROP_ENT_LAYER);
                acBlkTblRec.AppendEntity(acPl);
                acTrans.AddNewlyCreatedDBObject(acPl, true);


            }
        }
        /// <summary>
        /// Draws the road plan as a lightweight polyline of the 2D points from GetRplan, with 40
        /// steps for each arc section. Each point is inserted at index 0, so the polyline runs from
        /// the last sampled point back to the first. A zero handle gives an empty polyline.
        /// </summary>
        private void ImportRplan(cdf.Database acCurDb, cdf.BlockTableRecord acBlkTblRec, cdf.Transaction acTrans, IntPtr hEnt)
        {
            RC_Rplan Rp = new RC_Rplan();
            List<Point2D> Points = Rp.GetRplan(hEnt,40);

            using (Polyline acPl = new Polyline())
            {
                foreach(Point2D pnt in Points)
                acPl.AddVertexAt(0, new Point2d(pnt.x, pnt.y), 0, 0, 0);
               
                acPl.ColorIndex = Lcad.PropGetInt(hEnt, Lcad.EPropID.LCPROP_ENT_COLOR);
                acPl.Layer = Lcad.PropGetStr(hEnt, Lcad.EPropID.LCPROP_ENT_LAYER);
                acBlkTblRec.AppendEntity(acPl);
                acTrans.AddNewlyCreatedDBObject(acPl, true);


            }
        }
        /// <summary>
        /// Builds a Face from the three native corners; the four true flags mark every edge
        /// visible.
        /// </summary>
        private void ImportFace(cdf.Database acCurDb, cdf.BlockTableRecord acBlkTblRec, cdf.Transaction acTrans, IntPtr hEnt)
        {
            double x1 = Lcad.PropGetFloat(hEnt, Lcad.EPropID.LC3IDPROP_FACE_X1);
            double y1 = Lcad.PropGetFloat(hEnt, Lcad.EPropID.LC3IDPROP_FACE_Y1);
            double z1 = Lcad.PropGetFloat(hEnt, Lcad.EPropID.LC3IDPROP_FACE_Z1);
            double x2 = Lcad.PropGetFloat(hEnt, Lcad.EPropID.LC3IDPROP_FACE_X2);
            double y2 = Lcad.PropGetFloat(hEnt, Lcad.EPropID.LC3IDPROP_FACE_Y2);
            double z2 = Lcad.PropGetFloat(hEnt, Lcad.EPropID.LC3IDPROP_FACE_Z2);
            double x3 = Lcad.PropGetFloat(hEnt, Lcad.EPropID.LC3IDPROP_FACE_X3);
            double y3 = Lcad.PropGetFloat(hEnt, Lcad.EPropID.LC3IDPROP_FACE_Y3);
            double z3 = Lcad.PropGetFloat(hEnt, Lcad.EPropID.LC3IDPROP_FACE_Z3);

            using (Face acFace = new Face(new Point3d(x1,y1,z1),new Point3d(x2,y2,z2),new Point3d(x3,y3,z3), true, true, true, true))
            {
                acFace.ColorIndex = Lcad.PropGetInt(hEnt, Lcad.EPropID.LCPROP_ENT_COLOR);
                acFace.Layer = Lcad.PropGetStr(hEnt, Lcad.EPropID.LCPROP_ENT_LAYER);
                acBlkTblRec.AppendEntity(acFace);
                acTrans.AddNewlyCreatedDBObject(acFace, true);


            }
        }
        
    }
}
