/*
 * Declares the native lcad.dll interface that the importer uses: integer type codes, property ids,
 * and StdCall P/Invoke functions that work on opaque IntPtr handles. A drawing handle comes from
 * CreateDrawing, is filled by DrwLoad and is released with DeleteDrawing. Layers, block entities
 * and polyline vertices are walked with GetFirst/GetNext pairs, and each value is read by passing
 * an LCP_ id to the getter of its type.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Delegate  za evente
/// </summary>
/// <param name="hEvent">Handle eventa</param>
public delegate void F_LCEVENT(IntPtr hEvent);

/// <summary>
/// Holds only constants and extern declarations, with no managed state.
/// </summary>
public class Lcad
{
    //-----------------------------------------------
    // Lcad.Obj : Types
    //-----------------------------------------------
    public const int LC_OT_LAYER = 1;
    /// <summary>
    /// Compared with each entity's LCP_OBJ_TYPE value in Import.LoadDrawing; entities of any other
    /// type are skipped.
    /// </summary>
    public const int LC_OT_LINE = 101;
    public const int LC_OT_PLINE = 102;
    public const int LC_OT_CIRCLE = 103;
    public const int LC_OT_ARC = 104;
    public const int LC_OT_POINT = 107;
    public const int LC_OT_TEXT = 110;
    public const int LC_OT_RECTANGLE = 118;
    public const int LC_OT_FACE = 126;
    public const int LC_OT_RPLAN = 141;

    // Text alignment
    public const int LC_TXT_BOTTOM_LEFT = 0;
    /// <summary>
    /// Read through LCP_TXT_ALIGNMENT; 9 and 10 have no constant here and map to MiddleCenter in
    /// Import.GetAttachmentPoint.
    /// </summary>
    public const int LC_TXT_BOTTOM_CENTER = 1;
    public const int LC_TXT_BOTTOM_RIGHT = 2;
    public const int LC_TXT_MIDDLE_LEFT = 3;
    public const int LC_TXT_MIDDLE_CENTER = 4;
    public const int LC_TXT_MIDDLE_RIGHT = 5;
    public const int LC_TXT_TOP_LEFT = 6;
    public const int LC_TXT_TOP_CENTER = 7;
    public const int LC_TXT_TOP_RIGHT = 8;
    public const int LC_TXT_BASELINE_LEFT = 11;
    public const int LC_TXT_BASELINE_RIGHT = 12;

    public const int LCP_LYR_NAME = 4002;
    public const int LCP_LYR_COLOR = 4102;

    /// <summary>
    /// Shared by every entity type; LCP_OBJ_Z gives the height for points, circles and arcs.
    /// </summary>
    public const int LCP_OBJ_COLOR = 5004;
    public const int LCP_OBJ_LAYER = 5020;
    public const int LCP_OBJ_TYPE = 5030;
    public const int LCP_OBJ_Z = 5051;
   
    public const int LCP_TXT_TEXT = 5402;
    public const int LCP_TXT_ALIGNMENT = 5405;
    public const int LCP_TXT_HEIGHT = 5406;
    public const int LCP_TXT_X = 5407;
    public const int LCP_TXT_Y = 5408;
    public const int LCP_TXT_RANGLE = 5413; // Text rotate angle

    public const int LCP_PT_X = 5102;
    public const int LCP_PT_Y = 5103;

    public const int LCP_LN_X1 = 5131;
    public const int LCP_LN_Y1 = 5132;
    public const int LCP_LN_Z1 = 5133;
    public const int LCP_LN_X2 = 5134;
    public const int LCP_LN_Y2 = 5135;
    public const int LCP_LN_Z2 = 5136;

    /// <summary>
    /// Read from vertex handles returned by PlineGetFirstVer/PlineGetNextVer, not from the polyline
    /// handle itself.
    /// </summary>
    public const int LCP_PV_X = 10001;
    public const int LCP_PV_Y = 10002;
    public const int LCP_PV_Z = 10003;
    /// <summary>
    /// Read from handles returned by RPlanGetVer. RC_Rplan.GetRplan treats a positive LCP_RPV_ARC
    /// value as a curved vertex.
    /// </summary>
    public const int LCP_RPV_POINT_X = 10041;
    public const int LCP_RPV_POINT_Y = 10042;
    public const int LCP_RPV_ARC = 10045;
    /// <summary>
    /// Distances along the road that GetRplan passes to RPlanGetPoint: the curve length and the
    /// curve's first and second stations.
    /// </summary>
    public const int LCP_RPV_LENGTH = 10054;
    public const int LCP_RPV_DIST1 = 10059;
    public const int LCP_RPV_DIST2 = 10060;

    /// <summary>
    /// The rectangle is stored as a centre plus full width and height; Import halves the size to
    /// reach the corners.
    /// </summary>
    public const int LCP_REC_CENTER_X = 5371; // Rectangle center
    public const int LCP_REC_CENTER_Y = 5372; // Rectangle center
    public const int LCP_REC_WIDTH = 5374;
    public const int LCP_REC_HEIGHT = 5375;

    public const int LCP_CIR_X = 5201;
    public const int LCP_CIR_Y = 5202;
    public const int LCP_CIR_R = 5204;

    public const int LCP_ARC_X = 5231;
    public const int LCP_ARC_Y = 5232;
    public const int LCP_ARC_R = 5234;
    public const int LCP_ARC_START_ANGLE = 5235;
    public const int LCP_ARC_END_ANGLE = 5237;

    public const int LCP_FACE_X1 = 6281;
    public const int LCP_FACE_Y1 = 6282;
    public const int LCP_FACE_Z1 = 6283;
    public const int LCP_FACE_X2 = 6284;
    public const int LCP_FACE_Y2 = 6285;
    public const int LCP_FACE_Z2 = 6286;
    public const int LCP_FACE_X3 = 6287;
    public const int LCP_FACE_Y3 = 6288;
    public const int LCP_FACE_Z3 = 6289;

    /// <summary>
    /// Drawing property whose handle is the block that LoadDrawing walks for entities.
    /// </summary>
    public const int LCP_DRW_RPD = 3151;

    public const int LCP_RPD_ORIENTATION = 4821;
    /// <summary>
    /// Read on the road-plan handle: the vertex count bounds the RPlanGetVer indices, and the
    /// length is the distance of the last point.
    /// </summary>
    public const int LCP_RPD_VERTICES_COUNT = 6311;
    public const int LCP_RPD_LENGTH = 6301;



    //-----------------------------------------------
    // Functions
    //-----------------------------------------------

    // Lcad.Drw : Drawing
    [DllImport("lcad.dll", CallingConvention = CallingConvention.StdCall)]
    public static extern IntPtr CreateDrawing();

    /// <summary>
    /// The bool result is marshalled from a 4-byte Win32 BOOL, the default for bool returns.
    /// </summary>
    [DllImport("lcad.dll", CallingConvention = CallingConvention.StdCall)]
    public static extern bool DeleteDrawing(IntPtr hDrw);

    /// <summary>
    /// With no CharSet given, the file name is marshalled as an ANSI string. A false result leaves
    /// the handle allocated, so the caller still has to delete it.
    /// </summary>
    [DllImport("lcad.dll", CallingConvention = CallingConvention.StdCall)]
    public static extern bool DrwLoad(IntPtr hDrw, string pFileName, IntPtr hOptions);

    /// <summary>
    /// Callers stop when this, or DrwGetNextObject continuing from hObj, returns IntPtr.Zero.
    /// </summary>
    [DllImport("lcad.dll", CallingConvention = CallingConvention.StdCall)]
    public static extern IntPtr DrwGetFirstObject(IntPtr hDrw, int Type);

    [DllImport("lcad.dll", CallingConvention = CallingConvention.StdCall)]
    public static extern IntPtr DrwGetNextObject(IntPtr hDrw, IntPtr hObj);

    // Lcad.Obj : Objects
    [DllImport("lcad.dll", CallingConvention = CallingConvention.StdCall)]
    public static extern IntPtr PropGetHandle(IntPtr hObj, int iPropId);

    /// <summary>
    /// Each getter takes an object handle and one LCP_ id, and the caller has to use the getter
    /// that matches the property's type.
    /// </summary>
    [DllImport("lcad.dll", CallingConvention = CallingConvention.StdCall)]
    public static extern int PropGetInt(IntPtr hObj, int iPropId);

    [DllImport("lcad.dll", CallingConvention = CallingConvention.StdCall)]
    public static extern double PropGetFloat(IntPtr hObj, int iPropId);

    [DllImport("lcad.dll", CallingConvention = CallingConvention.StdCall)]
    public static extern string PropGetStr(IntPtr hObj, int iPropId);

    // Lcad.Obj : Polylines
    [DllImport("lcad.dll", CallingConvention = CallingConvention.StdCall)]
    public static extern IntPtr PlineGetFirstVer(IntPtr hPline);

    /// <summary>
    /// Vertex handles from this pair are read with the LCP_PV_ ids.
    /// </summary>
    [DllImport("lcad.dll", CallingConvention = CallingConvention.StdCall)]
    public static extern IntPtr PlineGetNextVer(IntPtr hPline, IntPtr hVer);

    // Lcad.Rpd : Road
    [DllImport("lcad.dll", CallingConvention =CallingConvention.StdCall)]
    public static extern void RPlanGetPoint(IntPtr hRoad, double Dist, out double PosX, out double PosY, out double PosZ,out int flag);

    /// <summary>
    /// GetRplan asks only for indices 1 to count − 2 and takes the end points from distance
    /// lookups.
    /// </summary>
    [DllImport("lcad.dll", CallingConvention = CallingConvention.StdCall)]
    public static extern IntPtr RPlanGetVer(IntPtr hRoad, int VerNo);

    // Lcad.Obj : Blocks
    [DllImport("lcad.dll", CallingConvention = CallingConvention.StdCall)]
    public static extern IntPtr BlockGetFirstEnt(IntPtr Obj);

    /// <summary>
    /// Used with BlockGetFirstEnt to walk a block's entities; IntPtr.Zero marks the end.
    /// </summary>
    [DllImport("lcad.dll", CallingConvention = CallingConvention.StdCall)]
    public static extern IntPtr BlockGetNextEnt(IntPtr Obj, IntPtr Ent);
}
