/*
 * Copies the entities the user selects in the active ZwCAD drawing into a new Lcad library
 * drawing, then saves that drawing to a file the user names. Run asks for the path and reports any
 * failure. Select opens a read transaction, prompts for the selection, creates the library drawing
 * and takes its first block object. Every Export method then adds its entity to that one block.
 * Layers go in before any entity, and each entity gets its color index and layer name through the
 * property ids declared below. Points, lines, circles, arcs, MText, 2D and 3D polylines and faces
 * are written, other entity types are skipped, and the library is set up only after a selection
 * succeeds and released however Select ends.
 */
using System;
using ZwSoft.ZwCAD.Runtime;
using ZwSoft.ZwCAD.Windows;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.EditorInput;
using System.Windows;
using Legacy = System.Windows.Forms;

namespace RC_Converter
{
    class Export
    {
        /// <summary>
        /// Numeric property keys passed to the library's PropPut calls. Color and layer use the
        /// same two ids for every entity kind, while height goes through a different id depending
        /// on whether it belongs to the whole entity, a line end or a vertex.
        /// </summary>
        private const int idBlock = 10;
        private const int idEntityBlockLink = 3060;
        private const int idObjectColor = 5004;
        private const int idEntityLayer = 5020;
        private const int idElevation = 5051;
        private const int idLineStartZ = 5133;
        private const int idLineEndZ = 5136;
        private const int idVertexZ = 10003;
        private const int idVertexBulge = 10021;

        /// <summary>
        /// Returns with nothing done if the dialog is not confirmed. Otherwise the chosen name goes
        /// to Select, which itself writes nothing and shows no message if the selection prompt is
        /// cancelled.
        /// </summary>
        public void Run()
        {
            string mydocs = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            // Sets MYDOCUMENTS for this process only, to the same folder the dialog opens in.
            Environment.SetEnvironmentVariable("MYDOCUMENTS", mydocs);

            ZwSoft.ZwCAD.Windows.SaveFileDialog fd = new ZwSoft.ZwCAD.Windows.SaveFileDialog(
                "Odaberite fajl koji snimate", mydocs, "lcd; lcd; *", "Izvoz projekta",
                ZwSoft.ZwCAD.Windows.SaveFileDialog.SaveFileDialogFlags.DefaultIsFolder);

            if (fd.ShowDialog() == Legacy.DialogResult.OK)
            {
                // A failure during selection or writing, a failed save included, is reported to
                // the user.
                try
                {
                    Select(fd.Filename);
                }
                catch
                {
                    Legacy.MessageBox.Show("Datoteka nije snimljena!", "RoadCAD");
                }
            }
        }

        /// <summary>
        /// All reading of ZwCAD objects runs inside one transaction. If the selection prompt is not
        /// OK, the transaction is disposed without commit, the library is never initialized and no
        /// file is written.
        /// </summary>
        private void Select(string FileName)
        {
            ZwSoft.ZwCAD.ApplicationServices.Document acDoc = Application.DocumentManager.MdiActiveDocument;
            ZwSoft.ZwCAD.DatabaseServices.Database acCurDb = acDoc.Database;
            using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
            {
                PromptSelectionResult acSSPrompt = acDoc.Editor.GetSelection();
                if (acSSPrompt.Status == PromptStatus.OK)
                {
                    SelectionSet acSSet = acSSPrompt.Value;

                    //-------------------------------------------- RadPro Init
                    Lcad.Initialize();
                    IntPtr hDrw = Lcad.CreateDrawing();
                    try
                    {
                        // The one block that receives every exported entity; after the loop it is
                        // linked to the drawing through idEntityBlockLink, before the save.
                        IntPtr hBlock1 = Lcad.DrwGetFirstObject(hDrw, idBlock);
                        //ExportLayer
                        ExportLayer(acTrans, acCurDb, hDrw);

                        // The type tests below are separate checks, not a chain, so an entity that
                        // matches none of them, such as a block reference, is skipped without
                        // notice.
                        foreach (SelectedObject item in acSSet)
                        {
                            if (item != null)
                            {

                                DBPoint point = acTrans.GetObject(item.ObjectId, OpenMode.ForRead) as DBPoint;
                                if (point != null)
                                {
                                    ExportPoint(hBlock1, point);
                                }

                                Polyline polyline = acTrans.GetObject(item.ObjectId, OpenMode.ForRead) as Polyline;
                                if (polyline != null)
                                {
                                    ExportPolyline2d(hBlock1, polyline);
                                }

                                Polyline3d pline3d = acTrans.GetObject(item.ObjectId, OpenMode.ForRead) as Polyline3d;
                                if (pline3d != null)
                                {
                                    // The 3D polyline needs the transaction because its vertices
                                    // are separate objects that must be opened by id.
                                    ExportPolyline3d(hBlock1, pline3d, acTrans);
                                }

                                Circle circle = acTrans.GetObject(item.ObjectId, OpenMode.ForRead) as Circle;
                                if (circle != null)
                                {
                                    ExportCircle(hBlock1, circle);
                                }

                                Arc arc = acTrans.GetObject(item.ObjectId, OpenMode.ForRead) as Arc;
                                if (arc != null)
                                {
                                    ExportArc(hBlock1, arc);
                                }

                                MText mtext = acTrans.GetObject(item.ObjectId, OpenMode.ForRead) as MText;
                                if (mtext != null)
                                {
                                    ExportMText(hBlock1, mtext);
                                }

                                Line line = acTrans.GetObject(item.ObjectId, OpenMode.ForRead) as Line;
                                if (line != null)
                                {
                                    ExportLine(hBlock1, line);
                                }

                                Face face = acTrans.GetObject(item.ObjectId, OpenMode.ForRead) as Face;
                                if (face != null)
                                {
                                    ExportFace(hBlock1, face);
                                }
                            }
                        }

                        // Nothing was opened for write, so the commit changes nothing in the ZwCAD
                        // drawing; it only ends the transaction before the file is written.
                        acTrans.Commit();

                        //-------------------------------------------- RadPro Exit
                        Lcad.PropPutHandle(hDrw, idEntityBlockLink, hBlock1);
                        // The save must come before the drawing is deleted and the library is
                        // uninitialized, since both release the handle being written. A failed save is
                        // thrown to Run.
                        if (!Lcad.DrwSave(hDrw, FileName, false, IntPtr.Zero)) throw new System.IO.IOException(FileName);
                    }
                    finally
                    {
                        // Run on every way out, a failure included.
                        Lcad.DeleteDrawing(hDrw);
                        Lcad.Uninitialize(false);
                    }
                }
            }
        }

        /// <summary>
        /// Copies every layer in the layer table, including layers no selected entity uses. Because
        /// this runs before any entity is added, each layer name that an entity carries already
        /// exists in the target drawing.
        /// </summary>
        private void ExportLayer(ZwSoft.ZwCAD.DatabaseServices.Transaction acTrans, ZwSoft.ZwCAD.DatabaseServices.Database acCurDb, IntPtr hDrw)
        {
            LayerTable layerTable = acTrans.GetObject(acCurDb.LayerTableId, OpenMode.ForRead) as LayerTable;
            foreach (ObjectId layerID in layerTable)
            {
                LayerTableRecord layerTableRecord = acTrans.GetObject(layerID, OpenMode.ForRead) as LayerTableRecord;
                // The color is sent as the text from Color.ToString(), not as an index, and the
                // last two arguments are left empty.
                Lcad.DrwAddLayer(hDrw, layerTableRecord.Name, layerTableRecord.Color.ToString(), IntPtr.Zero, 0);
            }
        }

        /// <summary>
        /// The library point takes only X and Y, so Z is stored as elevation; a point at (3,4,5)
        /// becomes a point at (3,4) with elevation 5.
        /// </summary>
        private void ExportPoint(IntPtr hBlock, DBPoint Tacka)
        {
            IntPtr tackica = Lcad.BlockAddPoint(hBlock, Tacka.Position.X, Tacka.Position.Y);
            Lcad.PropPutFloat(tackica, idElevation, Tacka.Position.Z);
            Lcad.PropPutInt(tackica, idObjectColor, Tacka.ColorIndex);
            Lcad.PropPutStr(tackica, idEntityLayer, Tacka.Layer);
        }

        /// <summary>
        /// Each end's Z is set as its own property, so a sloping line keeps its rise; a line from
        /// (0,0,100) to (10,0,102) gets start Z 100 and end Z 102.
        /// </summary>
        private void ExportLine(IntPtr hBlock, Line Linija)
        {
            IntPtr Segment = Lcad.BlockAddLine(hBlock, Linija.StartPoint.X, Linija.StartPoint.Y, Linija.EndPoint.X, Linija.EndPoint.Y);
            Lcad.PropPutFloat(Segment, idLineStartZ,Linija.StartPoint.Z);
            Lcad.PropPutFloat(Segment, idLineEndZ,Linija.EndPoint.Z);
            Lcad.PropPutInt(Segment, idObjectColor, Linija.ColorIndex);
            Lcad.PropPutStr(Segment, idEntityLayer, Linija.Layer);
        }

        /// <summary>
        /// Vertices must be added between BlockAddPolyline and PlineEnd, and color, elevation and
        /// layer are set only after PlineEnd. A polyline with no vertices still yields an empty,
        /// ended polyline.
        /// </summary>
        private void ExportPolyline2d(IntPtr hBlock, Polyline Pline)
        {
            Int32 vertexcount = Pline.NumberOfVertices;
            IntPtr lwpline = Lcad.BlockAddPolyline(hBlock, 0, Pline.Closed, false);
            // Each vertex carries the bulge of the segment that starts at it, the last one that of
            // the closing segment of a closed polyline. All vertices share the single elevation of
            // the 2D polyline.
            for (int i = 0; i < vertexcount; i++)
            {
                Point2d vertPoint = Pline.GetPoint2dAt(i);
                IntPtr hPlineVertex = Lcad.PlineAddVer(lwpline, IntPtr.Zero, vertPoint.X, vertPoint.Y);
                // A bulge of 0 makes a straight segment, and a bulge of 1 makes a half circle
                // turning counter-clockwise. So a closed polyline through (0,0) and (2,0) with
                // both bulges 1 is a full circle of radius 1.
                Lcad.PropPutFloat(hPlineVertex, idVertexBulge, Pline.GetBulgeAt(i));
                Lcad.PropPutFloat(hPlineVertex, idVertexZ, Pline.Elevation);
            }
            Lcad.PlineEnd(lwpline);
            Lcad.PropPutInt(lwpline, idObjectColor, Pline.ColorIndex);
            Lcad.PropPutFloat(lwpline,idElevation, Pline.Elevation);
            Lcad.PropPutStr(lwpline, idEntityLayer, Pline.Layer);
        }

        /// <summary>
        /// Each vertex keeps its own Z because a 3D polyline need not be flat. No bulge is written,
        /// since its segments are straight, and the polyline gets no elevation property of its own.
        /// </summary>
        private void ExportPolyline3d(IntPtr hBlock, Polyline3d Pline, ZwSoft.ZwCAD.DatabaseServices.Transaction acTrans)
        {
            IntPtr polyline3d = Lcad.BlockAddPolyline(hBlock, 0, false, false);

            foreach (ObjectId acObjId in Pline)
            {
                PolylineVertex3d vertex = (PolylineVertex3d)acTrans.GetObject(acObjId, OpenMode.ForRead);
                IntPtr _vertex = Lcad.PlineAddVer(polyline3d, IntPtr.Zero, vertex.Position.X, vertex.Position.Y);
                Lcad.PropPutFloat(_vertex, idVertexZ, vertex.Position.Z);
            }
            Lcad.PlineEnd(polyline3d);
            Lcad.PropPutInt(polyline3d, idObjectColor, Pline.ColorIndex);
            Lcad.PropPutStr(polyline3d, idEntityLayer, Pline.Layer);
        }

        /// <summary>
        /// The circle lies at the height of its center; center (5,5,20) with radius 3 gives a
        /// circle at (5,5), radius 3, elevation 20.
        /// </summary>
        private void ExportCircle(IntPtr hBlock, Circle Krug)
        {
            IntPtr circle = Lcad.BlockAddCircle(hBlock, Krug.Center.X, Krug.Center.Y, Krug.Radius, false);
            Lcad.PropPutFloat(circle, idElevation, Krug.Center.Z);
            Lcad.PropPutInt(circle, idObjectColor, Krug.ColorIndex);
            Lcad.PropPutStr(circle, idEntityLayer, Krug.Layer);
        }

        private void ExportArc(IntPtr hBlock, Arc Luk)
        {
            // The library takes a start angle and a sweep, while the arc gives start and end. For
            // example, start 0.5 rad and end 2.0 rad give a sweep of 1.5. TotalAngle is that
            // counter-clockwise sweep also for an arc that passes angle 0.
            IntPtr arc = Lcad.BlockAddArc(hBlock, Luk.Center.X, Luk.Center.Y, Luk.Radius, Luk.StartAngle, Luk.TotalAngle);
            Lcad.PropPutFloat(arc,idElevation,Luk.Center.Z);
            Lcad.PropPutInt(arc,idObjectColor, Luk.ColorIndex);
            Lcad.PropPutStr(arc, idEntityLayer, Luk.Layer);
        }

        /// <summary>
        /// Contents, position, width, alignment, rotation and height go in one call, with the
        /// attachment point translated by SetAttachmentPoint. The Z of the location becomes
        /// elevation, as for the other entities.
        /// </summary>
        private void ExportMText(IntPtr hBlock, MText Tekst)
        {
            IntPtr text = Lcad.BlockAddMText(hBlock, Tekst.Contents, Tekst.Location.X, Tekst.Location.Y, Tekst.Width, SetAttachmentPoint(Tekst.Attachment), Tekst.Rotation, Tekst.TextHeight, 1);
            Lcad.PropPutFloat(text, idElevation, Tekst.Location.Z);
            Lcad.PropPutInt(text, idObjectColor, Tekst.ColorIndex);
            Lcad.PropPutStr(text, idEntityLayer, Tekst.Layer);
        }

        /// <summary>
        /// Each of the nine row-and-column attachment points maps to the mask with the same row and
        /// column, for example TopRight to TA_RIGHTTOP. MiddleMid and MiddleFit map to base-line
        /// values, and any other value falls back to TA_LEFTBOTTOM.
        /// </summary>
        int SetAttachmentPoint(AttachmentPoint AttachmentPoint)
        {
            switch (AttachmentPoint)
            {
                case AttachmentPoint.TopLeft:
                    return Lcad.EAlignMask.TA_LEFTTOP;

                case AttachmentPoint.TopCenter:
                    return Lcad.EAlignMask.TA_CENTERTOP;

                case AttachmentPoint.TopRight:
                    return Lcad.EAlignMask.TA_RIGHTTOP;

                case AttachmentPoint.MiddleLeft:
                    return Lcad.EAlignMask.TA_LEFTHALF;

                case AttachmentPoint.MiddleCenter:
                    return Lcad.EAlignMask.TA_CENTERHALF;

                case AttachmentPoint.MiddleRight:
                    return Lcad.EAlignMask.TA_RIGHTHALF;

                case AttachmentPoint.BottomLeft:
                    return Lcad.EAlignMask.TA_LEFTBOTTOM;

                case AttachmentPoint.BottomCenter:
                    return Lcad.EAlignMask.TA_CENTERBOTTOM;

                case AttachmentPoint.BottomRight:
                    return Lcad.EAlignMask.TA_RIGHTBOTTOM;

                case AttachmentPoint.MiddleMid:
                    return Lcad.EAlignMask.TA_LEFTBASE;
                case AttachmentPoint.MiddleFit:
                    return Lcad.EAlignMask.TA_CENTERBASE;
                default:
                    return Lcad.EAlignMask.TA_LEFTBOTTOM;


            }
        }

        private void ExportFace(IntPtr hBlock, Face face)
        {
            // A library face has three corners, so a four-sided face goes out as two: the first
            // three corners, then the first, third and fourth. A triangle repeats its third corner.
            Point3d point1 = face.GetVertexAt(0);
            Point3d point2 = face.GetVertexAt(1);
            Point3d point3 = face.GetVertexAt(2);
            Point3d point4 = face.GetVertexAt(3);
            // For corners (0,0),(1,0),(1,1),(0,1) the two triangles are (0,0),(1,0),(1,1) and
            // (0,0),(1,1),(0,1), and both get the face's color and layer.
            IntPtr _face = Lcad.BlockAddFace(hBlock, 0, point1.X, point1.Y, point1.Z, point2.X, point2.Y, point2.Z, point3.X, point3.Y, point3.Z);
            Lcad.PropPutInt(_face, idObjectColor, face.ColorIndex);
            Lcad.PropPutStr(_face, idEntityLayer, face.Layer);
            // IsEqualTo compares within the default geometric tolerance, so a fourth corner that
            // differs from the third only by rounding also counts as a triangle.
            if (!point4.IsEqualTo(point3))
            {
                _face = Lcad.BlockAddFace(hBlock, 0, point1.X, point1.Y, point1.Z, point3.X, point3.Y, point3.Z, point4.X, point4.Y, point4.Z);
                Lcad.PropPutInt(_face, idObjectColor, face.ColorIndex);
                Lcad.PropPutStr(_face, idEntityLayer, face.Layer);
            }
        }
        /// <summary>
        /// Opens its own transaction on the active document and reopens the given entity as a
        /// PolyFaceMesh. It collects the positions of the mesh's vertex objects in order and writes
        /// a single face from the first three, so it needs at least three vertices in pts.
        /// </summary>
        private void ExportMesh(IntPtr hBlock, Face mesh) //eksperimentalni
        {
            Database acCurDb = Application.DocumentManager.MdiActiveDocument.Editor.Document.Database;
            using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
            {
                BlockTable bt = (BlockTable)acTrans.GetObject(acCurDb.BlockTableId, OpenMode.ForRead);
                BlockTableRecord msp = (BlockTableRecord)acTrans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);

                PolyFaceMesh faceMesh = (PolyFaceMesh)acTrans.GetObject(mesh.ObjectId, OpenMode.ForRead);
                Point3dCollection pts = new Point3dCollection();
                foreach (ObjectId id in faceMesh)
                {
                    DBObject obj = acTrans.GetObject(id, OpenMode.ForRead);
                    if (obj is PolyFaceMeshVertex)
                    {
                        PolyFaceMeshVertex vert = (PolyFaceMeshVertex)obj;
                        pts.Add(vert.Position);
                    }
                }

                double point1_x = pts[0].X; double point1_y = pts[0].Y; double point1_z = pts[0].Z;
                double point2_x = pts[1].X; double point2_y = pts[1].Y; double point2_z = pts[1].Z;
                double point3_x = pts[2].X; double point3_y = pts[2].Y; double point3_z = pts[2].Z;
                IntPtr _face = Lcad.BlockAddFace(hBlock, 0, point1_x, point1_y, point1_z, point2_x, point2_y, point2_z, point3_x, point3_y, point3_z);
                Lcad.PropPutInt(_face, idObjectColor, mesh.ColorIndex);
                Lcad.PropPutStr(_face, idEntityLayer, mesh.Layer);

                acTrans.Commit();
            }
        }
    }
}
