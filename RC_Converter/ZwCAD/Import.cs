/*
 * Copies the contents of an Lcad drawing file, picked in a file dialog, into model space of the
 * active ZwCAD document. Run hands the chosen path to LoadDrawing. LoadDrawing loads a native
 * drawing handle, copies its layers in their own committed transaction, then walks the active
 * project block's entities in a second transaction and dispatches each one by object type. Every
 * importer reads properties through Lcad getters, builds the matching ZwCAD entity with the source
 * color index and layer name, and appends it to model space. Road plans become polylines through
 * RC_Rplan. The native drawing is deleted once the import ends or fails.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Reflection;

using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.Colors;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.Windows;

using Application = ZwSoft.ZwCAD.ApplicationServices.Application;
using OpenFileDialog = ZwSoft.ZwCAD.Windows.OpenFileDialog;

namespace RC_Converter
{
    /// <summary>
    /// Holds no fields, so each Run call stands alone; Run is the only public entry and every other
    /// method is reached from LoadDrawing.
    /// </summary>
    public class Import
    {
        public void Run()
        {
            // The user's Documents folder is both set as MYDOCUMENTS for the rest of the process
            // and used as the dialog's starting place.
            string path = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            Environment.SetEnvironmentVariable("MYDOCUMENTS", path);

            // The Documents path is passed as the default name, and the DefaultIsFolder flag makes
            // the dialog treat it as a folder to open in rather than as a file name.
            OpenFileDialog ofd = new OpenFileDialog("Odaberite datoteku za uvoz",
                path, "lcd; lcd; *", "Uvoz projekta", OpenFileDialog.OpenFileDialogFlags.DefaultIsFolder);
            // Cancelling or closing the dialog ends the command with nothing changed.
            if (ofd.ShowDialog() != DialogResult.OK) return;

            LoadDrawing(ofd.Filename);
        }

        private void LoadDrawing(string FileName)
        {
            // The handle from CreateDrawing is owned here: DeleteDrawing releases it both on a
            // failed load just below and in the finally block after the import.
            IntPtr hDrw = Lcad.CreateDrawing();
            // DrwLoad reports failure by returning false; the user gets a message box and no layer
            // or entity is touched.
            if (!Lcad.DrwLoad(hDrw, FileName, IntPtr.Zero))
            {
                MessageBox.Show("Datoteka nije učitana!", "RoadCAD");
                Lcad.DeleteDrawing(hDrw);
                return;
            }

            try
            {
                // Layers are created and committed before the entity transaction starts, so the
                // layer names that entities set below are already in the layer table.
                this.ImportLayers(hDrw);

                // Entities are taken only from the block returned for the active project property;
                // no other block of the drawing is walked.
                IntPtr hBlk = Lcad.PropGetHandle(hDrw, Lcad.EPropID.LC3IDPROP_PRJ_ACT);
                int NUM_ENT = Lcad.PropGetInt(hBlk, 4821);

                // Entities go into whichever document is active in ZwCAD, not into a new one.
                Document acDoc = Application.DocumentManager.MdiActiveDocument;
                Database acCurDb = acDoc.Database;

                // The transaction is disposed, and the Lcad drawing deleted, on every way out.
                using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
                {
                    BlockTable acBlkTbl = acTrans.GetObject(acCurDb.BlockTableId, OpenMode.ForRead) as BlockTable;
                    // Model space is opened for write once and passed to every importer, and each
                    // importer appends to it under this same transaction.
                    BlockTableRecord acBlkTblRec = acTrans.GetObject(acBlkTbl[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

                    // Entities are visited as a chain: first from the block, then the next after
                    // the current one, until a zero handle ends it; an empty block gives no
                    // iterations.
                    IntPtr hEnt = Lcad.BlockGetFirstEnt(hBlk);
                    while (hEnt != IntPtr.Zero)
                    {
                        // The object type id picks the importer; a type with no branch below is
                        // skipped without notice.
                        int type = Lcad.PropGetInt(hEnt, Lcad.EPropID.LCPROP_ENT_OID);
                        // An exception from one importer is swallowed so the remaining entities
                        // are still imported; the entity that threw is left out unless its
                        // importer had already appended it.
                        try
                        {
                            if (type == Lcad.EObjectID.LCOBJ_TEXT) this.ImportText(acCurDb, acBlkTblRec, acTrans, hEnt);
                            else if (type == Lcad.EObjectID.LCOBJ_POINT) this.ImportPoint(acCurDb, acBlkTblRec, acTrans, hEnt);
                            else if (type == Lcad.EObjectID.LCOBJ_LINE) this.ImportLine(acCurDb, acBlkTblRec, acTrans, hEnt);
                            else if (type == Lcad.EObjectID.LCOBJ_POLYLINE)  this.ImportPline(acCurDb, acBlkTblRec, acTrans, hEnt);
                            else if (type == Lcad.EObjectID.LCOBJ_CIRCLE)  this.ImportCircle(acCurDb, acBlkTblRec, acTrans, hEnt);
                            else if (type == Lcad.EObjectID.LCOBJ_ARC) this.ImportArc(acCurDb, acBlkTblRec, acTrans, hEnt);
                            else if (type == Lcad.EObjectID.LCOBJ_RECTANGLE) this.ImportRectangle(acCurDb, acBlkTblRec, acTrans, hEnt);
                            else if (type == Lcad.EObjectID.LCOBJ_RPLAN) this.ImportRplan(acCurDb, acBlkTblRec, acTrans, hEnt);
                            else if (type == Lcad.EObjectID.LCOBJ_FACE) this.ImportFace(acCurDb, acBlkTblRec, acTrans, hEnt);
                        }
                        catch { }
                        // The next handle is fetched after the import attempt, so a failing entity
                        // does not break the walk.
                        hEnt = Lcad.BlockGetNextEnt(hBlk, hEnt);
                    }
                    // All entities are committed together. If an exception escapes before this
                    // line, the entity additions are rolled back, while the layers stay because
                    // their transaction was already committed.
                    acTrans.Commit();
                }
            }
            finally
            {
                Lcad.DeleteDrawing(hDrw);
            }
            // ZoomExtents is called late-bound through reflection on the application's COM object.
            // It runs only when no exception escaped above, so the view fits the newly committed
            // entities.
            object obj = Application.ZcadApplication;
            obj.GetType().InvokeMember(
                        "ZoomExtents",
                        BindingFlags.InvokeMethod,
                        null,
                        obj,
                        null);
        }

        /// <summary>
        /// Adds each layer of the Lcad drawing that the active document lacks, using its color as
        /// an ACI index. A layer whose name already exists is left as it is, color included. Runs
        /// and commits its own transaction.
        /// </summary>
        private void ImportLayers(IntPtr hDrw)
        {
            Document acDoc = Application.DocumentManager.MdiActiveDocument;
            Database acCurDb = acDoc.Database;

            using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
            {
                // Otvaranje tabele slojeva za čitanje
                LayerTable acLyrTbl;
                acLyrTbl = acTrans.GetObject(acCurDb.LayerTableId, OpenMode.ForRead) as LayerTable;
                // Layers are walked the same way as entities: the first object of the layer type,
                // then the next object, until a zero handle.
                IntPtr hLay = Lcad.DrwGetFirstObject(hDrw, Lcad.EDrawingObjectType.LCDRWOT_LAYER);
                while (hLay != IntPtr.Zero)
                {
                    string Name = Lcad.PropGetStr(hLay, Lcad.EPropID.LCPROP_LAY_NAME);
                    int Color = Lcad.PropGetInt(hLay, Lcad.EPropID.LCPROP_LAY_COLOR);

                    if (!acLyrTbl.Has(Name))
                    {
                        using (LayerTableRecord acLyrTblRec = new LayerTableRecord())
                        {
                            // The Lcad color integer is narrowed to short and used directly as an
                            // AutoCAD Color Index, with no mapping.
                            acLyrTblRec.Color = ZwSoft.ZwCAD.Colors.Color.FromColorIndex(ColorMethod.ByAci, (short)Color);
                            acLyrTblRec.Name = Name;
                            // The layer table was opened for read, so this GetObject with ForWrite
                            // upgrades its open mode before Add is called on it.
                            acTrans.GetObject(acCurDb.LayerTableId, OpenMode.ForWrite);
                            acLyrTbl.Add(acLyrTblRec);
                            // Registering the new record with the transaction is what makes the
                            // commit below keep it.
                            acTrans.AddNewlyCreatedDBObject(acLyrTblRec, true);
                        }
                    }
                    hLay = Lcad.DrwGetNextObject(hDrw, hLay);
                }
                acTrans.Commit();
            }
        }

        /// <summary>
        /// Turns a text entity into MText at its insertion point, at Z 0. It gets an attachment
        /// point derived from the source alignment, the database's current text style, and height
        /// and rotation only when the source gives a usable value.
        /// </summary>
        private void ImportText(Database acCurDb, BlockTableRecord acBlkTblRec, Transaction acTrans, IntPtr hEnt)
        {
            string Text = Lcad.PropGetStr(hEnt, Lcad.EPropID.LC3IDPROP_TXT_TEXT);
            double TextSize = Lcad.PropGetFloat(hEnt, Lcad.EPropID.LC3IDPROP_TXT_HEIGHT);
            double Xins = Lcad.PropGetFloat(hEnt, Lcad.EPropID.LC3IDPROP_TXT_X);
            double Yins = Lcad.PropGetFloat(hEnt, Lcad.EPropID.LC3IDPROP_TXT_Y);
            int color = Lcad.PropGetInt(hEnt, Lcad.EPropID.LCPROP_ENT_COLOR);

            int alignment = Lcad.PropGetInt(hEnt, Lcad.EPropID.LC3IDPROP_TXT_ALIGN);
            double Rotation = Lcad.PropGetFloat(hEnt, Lcad.EPropID.LC3IDPROP_TXT_ANGLE0);
            string LayName = Lcad.PropGetStr(hEnt, Lcad.EPropID.LCPROP_ENT_LAYER);

            using (MText acText = new MText())
            {
                acText.Location = new Point3d(Xins, Yins, 0);
                acText.Contents = Text;
                acText.ColorIndex = color;
                // A NaN or non-positive height leaves the MText at the height it was created with.
                if (!double.IsNaN(TextSize) && TextSize > 0)
                    acText.TextHeight = TextSize;
                acText.Attachment = this.GetAttachmentPoint(alignment);
                // Rotation is used unchanged, with no unit conversion; only NaN is filtered out.
                if (!double.IsNaN(Rotation))
                    acText.Rotation = Rotation;
                acText.Layer = LayName;
                // The style is the database's current text style, not any style stored with the
                // source text.
                acText.TextStyleId = acCurDb.Textstyle;
                acBlkTblRec.AppendEntity(acText);
                acTrans.AddNewlyCreatedDBObject(acText, true);
            }
        }

        /// <summary>
        /// Maps the Lcad alignment code to one of MText's attachment points; any code not listed
        /// falls back to MiddleCenter.
        /// </summary>
        private AttachmentPoint GetAttachmentPoint(int Alignement)
        {
            switch (Alignement)
            {
                case Lcad.EAlignMask.TA_LEFTTOP: return AttachmentPoint.TopLeft;
                case Lcad.EAlignMask.TA_CENTERTOP: return AttachmentPoint.TopCenter;
                case Lcad.EAlignMask.TA_RIGHTTOP: return AttachmentPoint.TopRight;
                case Lcad.EAlignMask.TA_LEFTHALF: return AttachmentPoint.MiddleLeft;
                case Lcad.EAlignMask.TA_CENTERHALF: return AttachmentPoint.MiddleCenter;
                case Lcad.EAlignMask.TA_RIGHTHALF: return AttachmentPoint.MiddleRight;
                case Lcad.EAlignMask.TA_LEFTBOTTOM: return AttachmentPoint.BottomLeft;
                case Lcad.EAlignMask.TA_CENTERBOTTOM: return AttachmentPoint.BottomCenter;
                case Lcad.EAlignMask.TA_RIGHTBOTTOM: return AttachmentPoint.BottomRight;
                // MText takes only the nine points above, so the baseline codes 11 (left) and 12
                // (centre) map to the bottom ones.
                case Lcad.EAlignMask.TA_LEFTBASE: return AttachmentPoint.BottomLeft;
                case Lcad.EAlignMask.TA_CENTERBASE: return AttachmentPoint.BottomCenter;
                default: return AttachmentPoint.MiddleCenter;
            }
        }

        /// <summary>
        /// Creates a point entity that keeps the source Z coordinate.
        /// </summary>
        private void ImportPoint(Database acCurDb, BlockTableRecord acBlkTblRec, Transaction acTrans, IntPtr hEnt)
        {
            double x = Lcad.PropGetFloat(hEnt, Lcad.EPropID.LC3IDPROP_PNT_X);
            double y = Lcad.PropGetFloat(hEnt, Lcad.EPropID.LC3IDPROP_PNT_Y);
            double zval = Lcad.PropGetFloat(hEnt, Lcad.EPropID.LC3IDPROP_PNT_Z);
            using (DBPoint acPoint = new DBPoint(new Point3d(x, y, zval)))
            {
                acPoint.ColorIndex = Lcad.PropGetInt(hEnt, Lcad.EPropID.LCPROP_ENT_COLOR);
                acPoint.Layer = Lcad.PropGetStr(hEnt, Lcad.EPropID.LCPROP_ENT_LAYER);
                acBlkTblRec.AppendEntity(acPoint);
                acTrans.AddNewlyCreatedDBObject(acPoint, true);
            }
        }

        /// <summary>
        /// Creates a line between two full 3D endpoints, so sloped lines keep both elevations.
        /// </summary>
        private void ImportLine(Database acCurDb, BlockTableRecord acBlkTblRec, Transaction acTrans, IntPtr hEnt)
        {
            double xs = Lcad.PropGetFloat(hEnt, Lcad.EPropID.LC3IDPROP_LINE_X1);
            double ys = Lcad.PropGetFloat(hEnt, Lcad.EPropID.LC3IDPROP_LINE_Y1);
            double zs = Lcad.PropGetFloat(hEnt, Lcad.EPropID.LC3IDPROP_LINE_Z1);
            double xe = Lcad.PropGetFloat(hEnt, Lcad.EPropID.LC3IDPROP_LINE_X2);
            double ye = Lcad.PropGetFloat(hEnt, Lcad.EPropID.LC3IDPROP_LINE_Y2);
            double ze = Lcad.PropGetFloat(hEnt, Lcad.EPropID.LC3IDPROP_LINE_Z2);

            using (Line acLine = new Line(new Point3d(xs, ys, zs), new Point3d(xe, ye, ze)))
            {
                acLine.ColorIndex = Lcad.PropGetInt(hEnt, Lcad.EPropID.LCPROP_ENT_COLOR);
                acLine.Layer = Lcad.PropGetStr(hEnt, Lcad.EPropID.LCPROP_ENT_LAYER);
                acBlkTblRec.AppendEntity(acLine);
                acTrans.AddNewlyCreatedDBObject(acLine, true);
            }
        }

        /// <summary>
        /// Builds a 3D polyline from the source vertices in their original order. The polyline is
        /// appended to model space and registered with the transaction before any vertex, so each
        /// vertex is appended to a polyline already in the database and then registered too. Color
        /// and layer are set after the vertices. A source polyline with no vertices still yields an
        /// empty Polyline3d.
        /// </summary>
        private void ImportPline(Database acCurDb, BlockTableRecord acBlkTblRec, Transaction acTrans, IntPtr hEnt)
        {
            Point3dCollection vertexCollection = this.GetPoints(hEnt);
            Polyline3d polyline3d = new Polyline3d();
            acBlkTblRec.AppendEntity(polyline3d);
            acTrans.AddNewlyCreatedDBObject(polyline3d, true);

            foreach (Point3d vertex in vertexCollection)
            {
                PolylineVertex3d polylineVertex3d = new PolylineVertex3d(vertex);
                polyline3d.AppendVertex(polylineVertex3d);
                acTrans.AddNewlyCreatedDBObject(polylineVertex3d, true);
            }

            polyline3d.ColorIndex = Lcad.PropGetInt(hEnt, Lcad.EPropID.LCPROP_ENT_COLOR);
            polyline3d.Layer = Lcad.PropGetStr(hEnt, Lcad.EPropID.LCPROP_ENT_LAYER);
        }

        /// <summary>
        /// Collects vertex coordinates by walking the polyline's vertex handles, first then next,
        /// until a zero handle; an entity with no vertices gives an empty collection.
        /// </summary>
        private Point3dCollection GetPoints(IntPtr hEnt)
        {
            Point3dCollection collection = new Point3dCollection();
            IntPtr hVer = Lcad.PlineGetFirstVer(hEnt);
            while (hVer != IntPtr.Zero)
            {
                double xa = Lcad.PropGetFloat(hVer, Lcad.EPropID.LC3IDPROP_VRTX_X);
                double ya = Lcad.PropGetFloat(hVer, Lcad.EPropID.LC3IDPROP_VRTX_Y);
                double za = Lcad.PropGetFloat(hVer, Lcad.EPropID.LC3IDPROP_VRTX_Z);
                collection.Add(new Point3d(xa, ya, za));
                hVer = Lcad.PlineGetNextVer(hEnt, hVer);
            }
            return collection;
        }

        /// <summary>
        /// The normal is fixed to the Z axis, so the circle lies in a plane parallel to XY at the
        /// source Z.
        /// </summary>
        private void ImportCircle(Database acCurDb, BlockTableRecord acBlkTblRec, Transaction acTrans, IntPtr hEnt)
        {
            double xc = Lcad.PropGetFloat(hEnt, Lcad.EPropID.LC3IDPROP_CIRCLE_X);
            double yc = Lcad.PropGetFloat(hEnt, Lcad.EPropID.LC3IDPROP_CIRCLE_Y);
            double zval = Lcad.PropGetFloat(hEnt, Lcad.EPropID.LC3IDPROP_CIRCLE_Z);
            double R = Lcad.PropGetFloat(hEnt, Lcad.EPropID.LC3IDPROP_CIRCLE_RADIUS);

            using (Circle acCirc = new Circle(new Point3d(xc, yc, zval), Vector3d.ZAxis, R))
            {
                acCirc.ColorIndex = Lcad.PropGetInt(hEnt, Lcad.EPropID.LCPROP_ENT_COLOR);
                acCirc.Layer = Lcad.PropGetStr(hEnt, Lcad.EPropID.LCPROP_ENT_LAYER);
                acBlkTblRec.AppendEntity(acCirc);
                acTrans.AddNewlyCreatedDBObject(acCirc, true);
            }
        }

        /// <summary>
        /// Start and end angles go to the Arc constructor unchanged, with no unit conversion; the
        /// end angle is read by a numeric property id rather than a named one.
        /// </summary>
        private void ImportArc(Database acCurDb, BlockTableRecord acBlkTblRec, Transaction acTrans, IntPtr hEnt)
        {
            double xc = Lcad.PropGetFloat(hEnt, Lcad.EPropID.LC3IDPROP_ARC_X);
            double yc = Lcad.PropGetFloat(hEnt, Lcad.EPropID.LC3IDPROP_ARC_Y);
            double zval = Lcad.PropGetFloat(hEnt, Lcad.EPropID.LC3IDPROP_ARC_Z);
            double start = Lcad.PropGetFloat(hEnt, Lcad.EPropID.LC3IDPROP_ARC_STARTANGLE);
            double end = Lcad.PropGetFloat(hEnt, 5237);
            double R = Lcad.PropGetFloat(hEnt, Lcad.EPropID.LC3IDPROP_ARC_RADIUS);

            using (Arc acArc = new Arc(new Point3d(xc, yc, zval), R, start, end))
            {
                acArc.ColorIndex = Lcad.PropGetInt(hEnt, Lcad.EPropID.LCPROP_ENT_COLOR);
                acArc.Layer = Lcad.PropGetStr(hEnt, Lcad.EPropID.LCPROP_ENT_LAYER);
                acBlkTblRec.AppendEntity(acArc);
                acTrans.AddNewlyCreatedDBObject(acArc, true);
            }
        }

        /// <summary>
        /// Draws an axis-aligned rectangle centered on the source point as a lightweight polyline
        /// at elevation 0; no Z is read. The shape is closed by repeating the first corner, not by
        /// the Closed flag.
        /// </summary>
        private void ImportRectangle(Database acCurDb, BlockTableRecord acBlkTblRec, Transaction acTrans, IntPtr hEnt)
        {
            double Xc = Lcad.PropGetFloat(hEnt, Lcad.EPropID.LC3IDPROP_REC_X);
            double Yc = Lcad.PropGetFloat(hEnt, Lcad.EPropID.LC3IDPROP_REC_Y);
            double a = Lcad.PropGetFloat(hEnt, Lcad.EPropID.LC3IDPROP_REC_WIDTH);
            double b = Lcad.PropGetFloat(hEnt, Lcad.EPropID.LC3IDPROP_REC_HEIGHT);
            using (Polyline acPline = new Polyline())
            {
                // Each corner is inserted at index 0, so the stored order is the reverse of the
                // calls. For center (10, 5), width 4 and height 2, the calls give (8,4), (12,4),
                // (12,6), (8,6), (8,4), and the polyline runs (8,4), (8,6), (12,6), (12,4), (8,4).
                acPline.AddVertexAt(0, new Point2d(Xc - a / 2, Yc - b / 2), 0, 0, 0);
                acPline.AddVertexAt(0, new Point2d(Xc + a / 2, Yc - b / 2), 0, 0, 0);
                acPline.AddVertexAt(0, new Point2d(Xc + a / 2, Yc + b / 2), 0, 0, 0);
                acPline.AddVertexAt(0, new Point2d(Xc - a / 2, Yc + b / 2), 0, 0, 0);
                acPline.AddVertexAt(0, new Point2d(Xc - a / 2, Yc - b / 2), 0, 0, 0);
                acPline.ColorIndex = Lcad.PropGetInt(hEnt, Lcad.EPropID.LCPROP_ENT_COLOR);
                acPline.Layer = Lcad.PropGetStr(hEnt, Lcad.EPropID.LCPROP_ENT_LAYER);
                acBlkTblRec.AppendEntity(acPline);
                acTrans.AddNewlyCreatedDBObject(acPline, true);
            }
        }

        /// <summary>
        /// Turns a road plan into a lightweight polyline at elevation 0, with each curve split by
        /// RC_Rplan into 40 steps; only X and Y of each sampled station are kept.
        /// </summary>
        private void ImportRplan(Database acCurDb, BlockTableRecord acBlkTblRec, Transaction acTrans, IntPtr hEnt)
        {
            RC_Rplan R = new RC_Rplan();
            List<Point2D> Lista = R.GetRplan(hEnt, 40);
            using (Polyline acPline = new Polyline())
            {
                foreach (Point2D P in Lista)
                    acPline.AddVertexAt(0, new Point2d(P.x, P.y), 0, 0, 0);

                acPline.ColorIndex = Lcad.PropGetInt(hEnt, Lcad.EPropID.LCPROP_ENT_COLOR);
                acPline.Layer = Lcad.PropGetStr(hEnt, Lcad.EPropID.LCPROP_ENT_LAYER);
                acBlkTblRec.AppendEntity(acPline);
                acTrans.AddNewlyCreatedDBObject(acPline, true);
            }
        }

        /// <summary>
        /// Creates a triangular face from three source vertices, with all four edge-visibility
        /// flags set to true.
        /// </summary>
        private void ImportFace(Database acCurDb, BlockTableRecord acBlkTblRec, Transaction acTrans, IntPtr hEnt)
        {
            double V1_X = Lcad.PropGetFloat(hEnt, Lcad.EPropID.LC3IDPROP_FACE_X1);
            double V1_Y = Lcad.PropGetFloat(hEnt, Lcad.EPropID.LC3IDPROP_FACE_Y1);
            double V1_Z = Lcad.PropGetFloat(hEnt, Lcad.EPropID.LC3IDPROP_FACE_Z1);

            double V2_X = Lcad.PropGetFloat(hEnt, Lcad.EPropID.LC3IDPROP_FACE_X2);
            double V2_Y = Lcad.PropGetFloat(hEnt, Lcad.EPropID.LC3IDPROP_FACE_Y2);
            double V2_Z = Lcad.PropGetFloat(hEnt, Lcad.EPropID.LC3IDPROP_FACE_Z2);

            double V3_X = Lcad.PropGetFloat(hEnt, Lcad.EPropID.LC3IDPROP_FACE_X3);
            double V3_Y = Lcad.PropGetFloat(hEnt, Lcad.EPropID.LC3IDPROP_FACE_Y3);
            double V3_Z = Lcad.PropGetFloat(hEnt, Lcad.EPropID.LC3IDPROP_FACE_Z3);

            using (Face acFace = new Face(new Point3d(V1_X, V1_Y, V1_Z), new Point3d(V2_X, V2_Y, V2_Z), new Point3d(V3_X, V3_Y, V3_Z), true, true, true, true))
            {
                acFace.ColorIndex = Lcad.PropGetInt(hEnt, Lcad.EPropID.LCPROP_ENT_COLOR);
                acFace.Layer = Lcad.PropGetStr(hEnt, Lcad.EPropID.LCPROP_ENT_LAYER);
                acBlkTblRec.AppendEntity(acFace);
                acTrans.AddNewlyCreatedDBObject(acFace, true);
            }
        }


    }
}
