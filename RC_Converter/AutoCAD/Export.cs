/*
 * Exports the AutoCAD entities the user selects into a new Lcad drawing and saves it to a file
 * picked in a save dialog. Run gets the target path, then Select opens a transaction, prompts for
 * a selection, initialises Lcad and creates a drawing. It copies the layer table and passes each
 * selected object to the Export method for its type; objects of any other type are skipped. Each
 * Export method adds one or two entities to the block handle taken from the new drawing and copies
 * Z, colour index and layer onto them. After the loop the block handle is stored on the drawing
 * and the drawing is saved; the finally block then releases the drawing and Lcad, and Run turns
 * any exception into a message box.
 */
using System;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Windows;


namespace RC_Converter
{
    class Export
    {
        /// <summary>
        /// Sets MYDOCUMENTS in this process's environment to the user's Documents folder and opens
        /// the save dialog there; cancelling returns before any selection prompt or Lcad call.
        /// </summary>
        public void Run()
        {
            #region Korisnicki_Folder_Env
            // Dohvatanje korisnickog foldera
            string mydocs = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

            // Postavljanje MYDOCUMENTS env var na novu vrijednost
            Environment.SetEnvironmentVariable("MYDOCUMENTS", mydocs);
            #endregion
            #region Izvoz fajla
            // Otvaranje dijaloga za snimanje
            var dlg = new SaveFileDialog(
                "Odaberite fajl koji snimate",
                mydocs,
                "lcd; lcd; *",
                "Izvoz projekta",
                SaveFileDialog.SaveFileDialogFlags.DefaultIsFolder
                );
            if (dlg.ShowDialog() != System.Windows.Forms.DialogResult.OK) return;
            #endregion

            // Pokretanje metode
            try
            {
                // A failure during export, a failed save included, is reported to the user.
                Select(dlg.Filename);
            }
            catch
            {
                // The bare catch also takes the IOException thrown when DrwSave fails, so the user
                // sees one message for any failure, with no detail about its cause.
                System.Windows.Forms.MessageBox.Show("Datoteka nije snimljena!", "RoadCAD");
            }
        }

        #region Selektovanje transakcija
        /// <summary>
        /// Ovdje se izvrsava transakcija ...
        /// </summary>

        private void Select(string FileName)
        {
            // Works on the active document only; its database supplies both the layer table and
            // the selected entities.
            Document acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database acCurDb = acDoc.Database;

            // One transaction covers the selection prompt and every read of layers, entities and
            // 3D vertices; objects are opened for read only.
            using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
            {
                // If the user cancels or selects nothing, Status is not OK and the method returns
                // without initialising Lcad or writing a file, and Run shows no message.
                PromptSelectionResult acSSPrompt = acDoc.Editor.GetSelection();
                if (acSSPrompt.Status == PromptStatus.OK)
                {
                    SelectionSet acSSet = acSSPrompt.Value;

                    // Initialize has to come before CreateDrawing, and it is balanced by
                    // Uninitialize in the finally block.
                    Lcad.Initialize();

                    // Dohvatanje handle
                    IntPtr hDrw = Lcad.CreateDrawing();
                    try
                    {
                        // Dohvatanje handle da kasnije unatrag povezemo
                        IntPtr hBlock = Lcad.DrwGetFirstObject(hDrw, 10);

                        // Layers are added before any entity, so the layer names set on entities
                        // later already exist in the drawing; every layer in the table is copied,
                        // not only those in use.
                        ExportLayer(acTrans, acCurDb, hDrw);

                        foreach (SelectedObject acSSObj in acSSet)
                        {
                            if (acSSObj != null)
                            {
                                DBPoint acPoint;
                                // Each object is opened once per type tried, up to eight times;
                                // with as, a type that does not match gives null and its export is
                                // skipped.
                                acPoint = acTrans.GetObject(acSSObj.ObjectId,
                                                              OpenMode.ForRead)
                                                              as DBPoint;

                                if (acPoint != null) ExportPoint(hBlock, acPoint);

                                Polyline acPolyline;
                                acPolyline = acTrans.GetObject(acSSObj.ObjectId,
                                                    OpenMode.ForRead) as Polyline;

                                if (acPolyline != null) ExportPolyline2d(hBlock, acPolyline);

                                Polyline3d acPolyline3D = acTrans.GetObject(acSSObj.ObjectId,
                                                    OpenMode.ForRead) as Polyline3d;

                                // The transaction is passed on because the vertices of a 3D
                                // polyline are separate objects that must be opened one by one.
                                if (acPolyline3D != null) ExportPolyline3d(hBlock, acPolyline3D, acTrans);

                                Circle acCircle;
                                acCircle = acTrans.GetObject(acSSObj.ObjectId,
                                                    OpenMode.ForRead) as Circle;

                                if (acCircle != null) ExportCircle(hBlock, acCircle);

                                Arc acArc;
                                acArc = acTrans.GetObject(acSSObj.ObjectId,
                                                    OpenMode.ForRead) as Arc;

                                if (acArc != null) ExportArc(hBlock, acArc);

                                MText acMText;
                                acMText = acTrans.GetObject(acSSObj.ObjectId,
                                                    OpenMode.ForRead) as MText;
                                if (acMText != null) ExportMText(hBlock, acMText);

                                Line acLine;
                                acLine = acTrans.GetObject(acSSObj.ObjectId,
                                                    OpenMode.ForRead) as Line;
                                if (acLine != null) ExportLine(hBlock, acLine);

                                Autodesk.AutoCAD.DatabaseServices.Face acFace;
                                acFace = acTrans.GetObject(acSSObj.ObjectId,
                                                    OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.Face;
                                if (acFace != null) ExportFace(hBlock, acFace);
                            }
                        }
                        // Commit comes after the whole loop, so an exception in any export leaves
                        // the transaction uncommitted when the using block disposes it.
                        acTrans.Commit();
                    

                        // The block handle is written back onto the drawing under property id 3060
                        // only after every entity has been added to it.
                        Lcad.PropPutHandle(hDrw, 3060, hBlock);

                        // Save, delete and uninitialise must run in this order, since the drawing
                        // handle is invalid after deletion. A failed save is thrown to Run.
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
        /// Adds one Lcad layer per layer table record, with its name and with Color.ToString() as
        /// the colour text; the last two arguments are always IntPtr.Zero and 0.
        /// </summary>
        void ExportLayer(Transaction acTrans, Database acCurDb, IntPtr hDrw)
        {
            LayerTable acLyrTbl;
            acLyrTbl = acTrans.GetObject(acCurDb.LayerTableId,
                                                    OpenMode.ForRead) as LayerTable;
            foreach (ObjectId acObjId in acLyrTbl)
            {
                LayerTableRecord acLyrTblRec;
                acLyrTblRec = acTrans.GetObject(acObjId,
                                                    OpenMode.ForRead) as LayerTableRecord;

                Lcad.DrwAddLayer(hDrw, acLyrTblRec.Name, acLyrTblRec.Color.ToString(), IntPtr.Zero, 0);
            }
        }

        /// <summary>
        /// The point is created from X and Y only, so Z has to be set afterwards as its own
        /// property.
        /// </summary>
        void ExportPoint(IntPtr hBlock, DBPoint Tacka)
        {
            IntPtr hPoint = Lcad.BlockAddPoint(hBlock, Tacka.Position.X, Tacka.Position.Y);
            Lcad.PropPutFloat(hPoint, Lcad.EPropID.LC3IDPROP_PNT_Z, Tacka.Position.Z);
            // ColorIndex is AutoCAD's ACI value copied unchanged, so ByLayer (256) and ByBlock (0)
            // are passed on as those numbers.
            Lcad.PropPutInt(hPoint, Lcad.EPropID.LCPROP_ENT_COLOR, Tacka.ColorIndex);
            Lcad.PropPutStr(hPoint, Lcad.EPropID.LCPROP_ENT_LAYER, Tacka.Layer);
        }

        /// <summary>
        /// Start and end Z are set as two separate properties, which keeps the end heights of a
        /// sloped line.
        /// </summary>
        void ExportLine(IntPtr hBlock, Autodesk.AutoCAD.DatabaseServices.Line Linija)
        {
            IntPtr hLine = Lcad.BlockAddLine(hBlock,
                Linija.StartPoint.X, Linija.StartPoint.Y,
                Linija.EndPoint.X, Linija.EndPoint.Y);

            Lcad.PropPutFloat(hLine, Lcad.EPropID.LC3IDPROP_LINE_Z1, Linija.StartPoint.Z);
            Lcad.PropPutFloat(hLine, Lcad.EPropID.LC3IDPROP_LINE_Z2, Linija.EndPoint.Z);
            Lcad.PropPutInt(hLine, Lcad.EPropID.LCPROP_ENT_COLOR, Linija.ColorIndex);
            Lcad.PropPutStr(hLine, Lcad.EPropID.LCPROP_ENT_LAYER, Linija.Layer);

        }

        void ExportPolyline2d(IntPtr hBlock, Polyline Pline)
        {
            // NumberOfVertices for a closed polyline does not add a repeated first vertex, so the
            // closed flag is passed on for the closing segment.
            int nVertices = Pline.NumberOfVertices;
            IntPtr hPlinegon = Lcad.BlockAddPolyline(hBlock, 0, Pline.Closed, false);

            /*
             _polyline.Elevation - kota jedne tacke, kota je vrednost svake tacke
             */
            for (int idx = 0; idx < nVertices; idx++)
            {
                // The loop reads the vertex count once and visits indices 0 to nVertices-1, so a
                // polyline with two vertices adds exactly two.
                Point2d vertPoint = Pline.GetPoint2dAt(idx);
                IntPtr hPlineVertex = Lcad.PlineAddVer(hPlinegon, IntPtr.Zero,
                    vertPoint.X, vertPoint.Y);
                // The bulge of the segment that starts at this vertex goes under property id
                // 10021; the last vertex of an open polyline gets its bulge too.
                Lcad.PropPutFloat(hPlineVertex, 10021, Pline.GetBulgeAt(idx));
                // Tacka 3D
                Lcad.PropPutFloat(hPlineVertex, Lcad.EPropID.LC3IDPROP_VRTX_Z, Pline.Elevation);
            }
            // PlineEnd follows the last vertex and comes before the colour, elevation and layer
            // are set on the polyline.
            Lcad.PlineEnd(hPlinegon);
            Lcad.PropPutInt(hPlinegon, Lcad.EPropID.LCPROP_ENT_COLOR, Pline.ColorIndex);
            // The elevation is also stored on the polyline itself under id 5051, the same id that
            // ExportMText uses for the text's Z.
            Lcad.PropPutFloat(hPlinegon, 5051, Pline.Elevation);
            Lcad.PropPutStr(hPlinegon, Lcad.EPropID.LCPROP_ENT_LAYER, Pline.Layer);
        }

        /// <summary>
        /// The polyline is always created open (Closed argument false), with a Z taken from each
        /// vertex's own position and no bulges.
        /// </summary>
        void ExportPolyline3d(IntPtr hBlock, Polyline3d Pline, Transaction acTrans)
        {
            IntPtr hPlinegon = Lcad.BlockAddPolyline(hBlock, 0, false, false);
            foreach (ObjectId _Vertex in Pline)
            {
                // The direct cast throws if a vertex is not a PolylineVertex3d, and that exception
                // reaches the message box in Run.
                PolylineVertex3d _Vertex3d = (PolylineVertex3d)acTrans.GetObject(_Vertex, OpenMode.ForRead);
                IntPtr hPlineVertex = Lcad.PlineAddVer(hPlinegon, IntPtr.Zero,
                    _Vertex3d.Position.X, _Vertex3d.Position.Y);
                // Tacka 3D
                Lcad.PropPutFloat(hPlineVertex, Lcad.EPropID.LC3IDPROP_VRTX_Z, _Vertex3d.Position.Z);
            }
            Lcad.PlineEnd(hPlinegon);
            Lcad.PropPutInt(hPlinegon, Lcad.EPropID.LCPROP_ENT_COLOR, Pline.ColorIndex);
            Lcad.PropPutStr(hPlinegon, Lcad.EPropID.LCPROP_ENT_LAYER, Pline.Layer);
        }

        void ExportCircle(IntPtr hBlock, Circle Krug)
        {
            // centarX, centarY, radius
            IntPtr hCircle = Lcad.BlockAddCircle(hBlock,
                Krug.Center.X, Krug.Center.Y, Krug.Radius, false);
            // Tacka 3D
            Lcad.PropPutFloat(hCircle, Lcad.EPropID.LC3IDPROP_CIRCLE_Z, Krug.Center.Z);
            // Colour and layer are set after the circle's Z, in the same order as for the other
            // entity types.
            Lcad.PropPutInt(hCircle, Lcad.EPropID.LCPROP_ENT_COLOR, Krug.ColorIndex);
            Lcad.PropPutStr(hCircle, Lcad.EPropID.LCPROP_ENT_LAYER, Krug.Layer);
        }

        /// <summary>
        /// The end angle is turned into a sweep, for example a start of 0.5 and an end of 2.0
        /// radians gives a sweep of 1.5. An arc that crosses angle zero (start 5.5, end 0.7168) still
        /// gives the positive, counter-clockwise sweep of 1.5.
        /// </summary>
        void ExportArc(IntPtr hBlock, Autodesk.AutoCAD.DatabaseServices.Arc Luk)
        {
            // centarX, centarY, radius, uglovi pocetka i zavrsetka
            IntPtr hArc = Lcad.BlockAddArc(hBlock,
                Luk.Center.X, Luk.Center.Y, Luk.Radius,
                Luk.StartAngle, Luk.TotalAngle);
            // Only the centre's Z is kept, so the arc is placed at that height.
            Lcad.PropPutFloat(hArc, Lcad.EPropID.LC3IDPROP_ARC_Z, Luk.Center.Z);
            Lcad.PropPutInt(hArc, Lcad.EPropID.LCPROP_ENT_COLOR, Luk.ColorIndex);
            Lcad.PropPutStr(hArc, Lcad.EPropID.LCPROP_ENT_LAYER, Luk.Layer);
        }

        void ExportMText(IntPtr hBlock, MText Tekst)
        {

            #region Nivo podesavanja centra
            // AutoCAD's attachment point is mapped to an Lcad alignment mask before the text is
            // created.
            int aligment = SetAttachmentPoint(Tekst.Attachment);
            #endregion

            // Contents is passed as it is, so any inline MText format codes stay in the string.
            IntPtr hMText = Lcad.BlockAddMText(hBlock, Tekst.Contents,
                Tekst.Location.X, Tekst.Location.Y, Tekst.Width, aligment, Tekst.Rotation,
                Tekst.TextHeight, 1.0);

            // The text's Z is stored under property id 5051, as ExportPolyline2d does for its
            // elevation.
            Lcad.PropPutFloat(hMText, 5051, Tekst.Location.Z);
            Lcad.PropPutInt(hMText, Lcad.EPropID.LCPROP_ENT_COLOR, Tekst.ColorIndex);
            Lcad.PropPutStr(hMText, Lcad.EPropID.LCPROP_ENT_LAYER, Tekst.Layer);
        }

        /// <summary>
        /// The nine top, middle and bottom attachment points map one to one; MiddleMid and
        /// MiddleFit map to the base-line masks, and any other value falls back to TA_LEFTBOTTOM.
        /// </summary>
        int SetAttachmentPoint(AttachmentPoint AttachmentPoint)
        {
            switch (AttachmentPoint)
            {
                case AttachmentPoint.TopLeft:
                    {
                        return Lcad.EAlignMask.TA_LEFTTOP;
                    }
                case AttachmentPoint.TopCenter:
                    {

                        return Lcad.EAlignMask.TA_CENTERTOP;
                    }
                case AttachmentPoint.TopRight:
                    {
                        return Lcad.EAlignMask.TA_RIGHTTOP;
                    }
                case AttachmentPoint.MiddleLeft:
                    {
                        return Lcad.EAlignMask.TA_LEFTHALF;
                    }
                case AttachmentPoint.MiddleCenter:
                    {
                        return Lcad.EAlignMask.TA_CENTERHALF;
                    }
                case AttachmentPoint.MiddleRight:
                    {
                        return Lcad.EAlignMask.TA_RIGHTHALF;
                    }
                case AttachmentPoint.BottomLeft:
                    {
                        return Lcad.EAlignMask.TA_LEFTBOTTOM;
                    }
                case AttachmentPoint.BottomCenter:
                    {
                        return Lcad.EAlignMask.TA_CENTERBOTTOM;
                    }
                case AttachmentPoint.BottomRight:
                    {
                        return Lcad.EAlignMask.TA_RIGHTBOTTOM;
                    }
                case AttachmentPoint.MiddleMid:
                    {
                        return Lcad.EAlignMask.TA_LEFTBASE;
                    }
                case AttachmentPoint.MiddleFit:
                    {
                        return Lcad.EAlignMask.TA_CENTERBASE;
                    }
                default:
                    {
                        return Lcad.EAlignMask.TA_LEFTBOTTOM;
                    }
            }

        }

        /// <summary>
        /// A LiteCAD face has three corners, so a quadrilateral face is exported as two: the first
        /// three corners, then the first, third and fourth.
        /// </summary>
        void ExportFace(IntPtr hBlock, Autodesk.AutoCAD.DatabaseServices.Face face)
        {
            // All four corners are read, since an AutoCAD face always has four vertices, even when
            // it is a triangle.
            Point3d Ver1 = face.GetVertexAt(0);
            Point3d Ver2 = face.GetVertexAt(1);
            Point3d Ver3 = face.GetVertexAt(2);
            Point3d Ver4 = face.GetVertexAt(3);

            IntPtr hFace = Lcad.BlockAddFace(hBlock,0,Ver1.X,Ver1.Y,Ver1.Z,
                Ver2.X, Ver2.Y, Ver2.Z, Ver3.X, Ver3.Y, Ver3.Z);

            Lcad.PropPutInt(hFace, Lcad.EPropID.LCPROP_ENT_COLOR, face.ColorIndex);
            Lcad.PropPutStr(hFace, Lcad.EPropID.LCPROP_ENT_LAYER, face.Layer);

            // A triangular face repeats its third corner as the fourth.
            if (!Ver4.IsEqualTo(Ver3))
            {
                // hFace is reused for the second triangle because the first one's colour and layer
                // are already set.
                hFace = Lcad.BlockAddFace(hBlock, 0, Ver1.X, Ver1.Y, Ver1.Z,
                    Ver3.X, Ver3.Y, Ver3.Z, Ver4.X, Ver4.Y, Ver4.Z);
                Lcad.PropPutInt(hFace, Lcad.EPropID.LCPROP_ENT_COLOR, face.ColorIndex);
                Lcad.PropPutStr(hFace, Lcad.EPropID.LCPROP_ENT_LAYER, face.Layer);
            }
        }

        #endregion
    }
}
