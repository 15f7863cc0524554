/*
 * Declares P/Invoke entry points into the native Litecad64.dll and groups the integer ids the
 * calls take into nested constant classes. Callers create or load a drawing handle, walk its
 * objects and a block's entities through paired first and next calls, read and write properties by
 * id, and add points, lines, polylines with their vertices, circles, arcs, text and faces. With
 * ExactSpelling and CharSet.Unicode, each call binds to its exact entry point name and passes
 * strings as UTF-16.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// The LiteCAD engine's C# declarations that the AutoCAD and ZwCAD builds call, bound to the engine
/// stand-in in this folder (served as libLitecad64.so for "Litecad64.dll"). Ids and kinds: shared/litecad.md.
/// </summary>
public static partial class Lcad {
    [DllImport("Litecad64.dll", EntryPoint = "lcInitialize", ExactSpelling = true, CharSet = CharSet.Unicode)]
    public static extern bool Initialize();
    [DllImport("Litecad64.dll", EntryPoint = "lcUninitialize", ExactSpelling = true, CharSet = CharSet.Unicode)]
    public static extern bool Uninitialize(bool bSaveConfig);

    [DllImport("Litecad64.dll", EntryPoint = "lcCreateDrawing", ExactSpelling = true, CharSet = CharSet.Unicode)]
    public static extern IntPtr CreateDrawing();
    [DllImport("Litecad64.dll", EntryPoint = "lcDeleteDrawing", ExactSpelling = true, CharSet = CharSet.Unicode)]
    public static extern bool DeleteDrawing(IntPtr hDrw);
    [DllImport("Litecad64.dll", EntryPoint = "lcDrwLoad", ExactSpelling = true, CharSet = CharSet.Unicode)]
    public static extern bool DrwLoad(IntPtr hDrw, string szFileName, IntPtr hWnd);
    [DllImport("Litecad64.dll", EntryPoint = "lcDrwSave", ExactSpelling = true, CharSet = CharSet.Unicode)]
    public static extern bool DrwSave(IntPtr hDrw, string szFileName, bool bBackup, IntPtr hWnd);
    [DllImport("Litecad64.dll", EntryPoint = "lcDrwAddLayer", ExactSpelling = true, CharSet = CharSet.Unicode)]
    public static extern IntPtr DrwAddLayer(IntPtr hDrw, string szName, string szColor, IntPtr hLtype, int lineWeight);
    [DllImport("Litecad64.dll", EntryPoint = "lcDrwGetFirstObject", ExactSpelling = true, CharSet = CharSet.Unicode)]
    public static extern IntPtr DrwGetFirstObject(IntPtr hDrw, int objType);
    [DllImport("Litecad64.dll", EntryPoint = "lcDrwGetNextObject", ExactSpelling = true, CharSet = CharSet.Unicode)]
    public static extern IntPtr DrwGetNextObject(IntPtr hDrw, IntPtr hObject);

    [DllImport("Litecad64.dll", EntryPoint = "lcPropGetHandle", ExactSpelling = true, CharSet = CharSet.Unicode)]
    public static extern IntPtr PropGetHandle(IntPtr hObject, int idProp);
    [DllImport("Litecad64.dll", EntryPoint = "lcPropGetInt", ExactSpelling = true, CharSet = CharSet.Unicode)]
    public static extern int PropGetInt(IntPtr hObject, int idProp);
    [DllImport("Litecad64.dll", EntryPoint = "lcPropGetFloat", ExactSpelling = true, CharSet = CharSet.Unicode)]
    public static extern double PropGetFloat(IntPtr hObject, int idProp);
    [DllImport("Litecad64.dll", EntryPoint = "lcPropPutHandle", ExactSpelling = true, CharSet = CharSet.Unicode)]
    public static extern bool PropPutHandle(IntPtr hObject, int idProp, IntPtr hValue);
    [DllImport("Litecad64.dll", EntryPoint = "lcPropPutInt", ExactSpelling = true, CharSet = CharSet.Unicode)]
    public static extern bool PropPutInt(IntPtr hObject, int idProp, int value);
    [DllImport("Litecad64.dll", EntryPoint = "lcPropPutFloat", ExactSpelling = true, CharSet = CharSet.Unicode)]
    public static extern bool PropPutFloat(IntPtr hObject, int idProp, double value);
    [DllImport("Litecad64.dll", EntryPoint = "lcPropPutStr", ExactSpelling = true, CharSet = CharSet.Unicode)]
    public static extern bool PropPutStr(IntPtr hObject, int idProp, string value);

    [DllImport("Litecad64.dll", EntryPoint = "lcBlockGetFirstEnt", ExactSpelling = true, CharSet = CharSet.Unicode)]
    public static extern IntPtr BlockGetFirstEnt(IntPtr hBlock);
    [DllImport("Litecad64.dll", EntryPoint = "lcBlockGetNextEnt", ExactSpelling = true, CharSet = CharSet.Unicode)]
    public static extern IntPtr BlockGetNextEnt(IntPtr hBlock, IntPtr hEnt);
    [DllImport("Litecad64.dll", EntryPoint = "lcBlockAddPoint", ExactSpelling = true, CharSet = CharSet.Unicode)]
    public static extern IntPtr BlockAddPoint(IntPtr hBlock, double x, double y);
    [DllImport("Litecad64.dll", EntryPoint = "lcBlockAddLine", ExactSpelling = true, CharSet = CharSet.Unicode)]
    public static extern IntPtr BlockAddLine(IntPtr hBlock, double x1, double y1, double x2, double y2);
    [DllImport("Litecad64.dll", EntryPoint = "lcBlockAddPolyline", ExactSpelling = true, CharSet = CharSet.Unicode)]
    public static extern IntPtr BlockAddPolyline(IntPtr hBlock, int fitType, bool bClosed, bool bFilled);
    [DllImport("Litecad64.dll", EntryPoint = "lcPlineAddVer", ExactSpelling = true, CharSet = CharSet.Unicode)]
    public static extern IntPtr PlineAddVer(IntPtr hPline, IntPtr hVerAfter, double x, double y);
    [DllImport("Litecad64.dll", EntryPoint = "lcPlineEnd", ExactSpelling = true, CharSet = CharSet.Unicode)]
    public static extern bool PlineEnd(IntPtr hPline);
    [DllImport("Litecad64.dll", EntryPoint = "lcPlineGetFirstVer", ExactSpelling = true, CharSet = CharSet.Unicode)]
    public static extern IntPtr PlineGetFirstVer(IntPtr hPline);
    [DllImport("Litecad64.dll", EntryPoint = "lcPlineGetNextVer", ExactSpelling = true, CharSet = CharSet.Unicode)]
    public static extern IntPtr PlineGetNextVer(IntPtr hPline, IntPtr hVer);
    [DllImport("Litecad64.dll", EntryPoint = "lcBlockAddCircle", ExactSpelling = true, CharSet = CharSet.Unicode)]
    public static extern IntPtr BlockAddCircle(IntPtr hBlock, double x, double y, double radius, bool bFilled);
    [DllImport("Litecad64.dll", EntryPoint = "lcBlockAddArc", ExactSpelling = true, CharSet = CharSet.Unicode)]
    public static extern IntPtr BlockAddArc(IntPtr hBlock, double x, double y, double radius, double startAngle, double sweepAngle);
    [DllImport("Litecad64.dll", EntryPoint = "lcBlockAddMText", ExactSpelling = true, CharSet = CharSet.Unicode)]
    public static extern IntPtr BlockAddMText(IntPtr hBlock, string text, double x, double y, double width, int align, double angle, double height, double widthFactor);
    [DllImport("Litecad64.dll", EntryPoint = "lcBlockAddFace", ExactSpelling = true, CharSet = CharSet.Unicode)]
    public static extern IntPtr BlockAddFace(IntPtr hBlock, int flags, double x1, double y1, double z1, double x2, double y2, double z2, double x3, double y3, double z3);

    [DllImport("Litecad64.dll", EntryPoint = "lcRPlanGetPoint", ExactSpelling = true, CharSet = CharSet.Unicode)]
    public static extern void RPlanGetPoint(IntPtr hRoad, double dist, out double x, out double y, out double z, out int flag);
    [DllImport("Litecad64.dll", EntryPoint = "lcRPlanGetVer", ExactSpelling = true, CharSet = CharSet.Unicode)]
    public static extern IntPtr RPlanGetVer(IntPtr hRoad, int iVer);

    public static class EDrawingObjectType {
        public const int LCDRWOT_LAYER = 1;
    }

    public static class EObjectID {
        public const int LCOBJ_LINE = 101;
        public const int LCOBJ_POLYLINE = 102;
        public const int LCOBJ_CIRCLE = 103;
        public const int LCOBJ_ARC = 104;
        public const int LCOBJ_POINT = 107;
        public const int LCOBJ_TEXT = 110;
        public const int LCOBJ_RECTANGLE = 118;
        public const int LCOBJ_FACE = 126;
        public const int LCOBJ_RPLAN = 141;
    }

    public static class EAlignMask {
        public const int TA_LEFTBOTTOM = 0;
        public const int TA_CENTERBOTTOM = 1;
        public const int TA_RIGHTBOTTOM = 2;
        public const int TA_LEFTHALF = 3;
        public const int TA_CENTERHALF = 4;
        public const int TA_RIGHTHALF = 5;
        public const int TA_LEFTTOP = 6;
        public const int TA_CENTERTOP = 7;
        public const int TA_RIGHTTOP = 8;
        public const int TA_LEFTBASE = 11;
        public const int TA_CENTERBASE = 12;
    }

    public static class EPropID {
        public const int LC3IDPROP_PRJ_ACT = 3151;
        public const int LCPROP_LAY_NAME = 4002;
        public const int LCPROP_LAY_COLOR = 4102;
        public const int LCPROP_ENT_COLOR = 5004;
        public const int LCPROP_ENT_LAYER = 5020;
        public const int LCPROP_ENT_OID = 5030;
        public const int LC3IDPROP_PNT_X = 5102;
        public const int LC3IDPROP_PNT_Y = 5103;
        public const int LC3IDPROP_PNT_Z = 5051;
        public const int LC3IDPROP_LINE_X1 = 5131;
        public const int LC3IDPROP_LINE_Y1 = 5132;
        public const int LC3IDPROP_LINE_Z1 = 5133;
        public const int LC3IDPROP_LINE_X2 = 5134;
        public const int LC3IDPROP_LINE_Y2 = 5135;
        public const int LC3IDPROP_LINE_Z2 = 5136;
        public const int LC3IDPROP_CIRCLE_X = 5201;
        public const int LC3IDPROP_CIRCLE_Y = 5202;
        public const int LC3IDPROP_CIRCLE_Z = 5051;
        public const int LC3IDPROP_CIRCLE_RADIUS = 5204;
        public const int LC3IDPROP_ARC_X = 5231;
        public const int LC3IDPROP_ARC_Y = 5232;
        public const int LC3IDPROP_ARC_Z = 5051;
        public const int LC3IDPROP_ARC_RADIUS = 5234;
        public const int LC3IDPROP_ARC_STARTANGLE = 5235;
        public const int LC3IDPROP_ARC_SWEEPANGLE = 5236;
        public const int LC3IDPROP_REC_X = 5371;
        public const int LC3IDPROP_REC_Y = 5372;
        public const int LC3IDPROP_REC_WIDTH = 5374;
        public const int LC3IDPROP_REC_HEIGHT = 5375;
        public const int LC3IDPROP_TXT_TEXT = 5402;
        public const int LC3IDPROP_TXT_ALIGN = 5405;
        public const int LC3IDPROP_TXT_HEIGHT = 5406;
        public const int LC3IDPROP_TXT_X = 5407;
        public const int LC3IDPROP_TXT_Y = 5408;
        public const int LC3IDPROP_TXT_ANGLE0 = 5413;
        public const int LC3IDPROP_FACE_X1 = 6281;
        public const int LC3IDPROP_FACE_Y1 = 6282;
        public const int LC3IDPROP_FACE_Z1 = 6283;
        public const int LC3IDPROP_FACE_X2 = 6284;
        public const int LC3IDPROP_FACE_Y2 = 6285;
        public const int LC3IDPROP_FACE_Z2 = 6286;
        public const int LC3IDPROP_FACE_X3 = 6287;
        public const int LC3IDPROP_FACE_Y3 = 6288;
        public const int LC3IDPROP_FACE_Z3 = 6289;
        public const int LC3IDPROP_PL_LENGTH = 6301;
        public const int LC3IDPROP_PL_NPOINTS = 6311;
        public const int LC3IDPROP_VRTX_X = 10001;
        public const int LC3IDPROP_VRTX_Y = 10002;
        public const int LC3IDPROP_VRTX_Z = 10003;
        public const int LC3IDPROP_RPV_POINT_X = 10041;
        public const int LC3IDPROP_RPV_POINT_Y = 10042;
        public const int LC3IDPROP_RPV_ARC = 10045;
        public const int LC3IDPROP_RPV_LENGTH = 10054;
        public const int LC3IDPROP_RPV_DIST1 = 10059;
        public const int LC3IDPROP_RPV_DIST2 = 10060;
    }
}
