// Stand-in for the CAD host programs (AutoCAD, BricsCAD, ZwCAD) and their .NET API, which can't be had
// here. One source, compiled once per host with AUTOCAD, BRICSCAD or ZWCAD defined: it holds only the
// types and members the converter plug-ins use, in each host's namespaces. Each build is an executable
// host: started with a plug-in assembly's path it loads it, reads command names from standard input,
// runs the [CommandMethod] of that name, and then prints the drawing's layers and model-space entities.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
#if AUTOCAD
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Runtime;
#elif BRICSCAD
using Bricscad.ApplicationServices;
using Bricscad.EditorInput;
using Bricscad.Interop;
using Teigha.Colors;
using Teigha.DatabaseServices;
using Teigha.Geometry;
using Teigha.Runtime;
#else
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.Colors;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.Interop;
using ZwSoft.ZwCAD.Runtime;
#endif

#if AUTOCAD
namespace Autodesk.AutoCAD.Runtime
#elif BRICSCAD
namespace Teigha.Runtime
#else
namespace ZwSoft.ZwCAD.Runtime
#endif
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class CommandMethodAttribute : Attribute
    {
        public CommandMethodAttribute(string globalName) { GlobalName = globalName; }
        public string GlobalName { get; private set; }
    }
}

#if AUTOCAD
namespace Autodesk.AutoCAD.Geometry
#elif BRICSCAD
namespace Teigha.Geometry
#else
namespace ZwSoft.ZwCAD.Geometry
#endif
{
    public struct Point2d
    {
        public Point2d(double x, double y) : this() { X = x; Y = y; }
        public double X { get; private set; }
        public double Y { get; private set; }
        public override string ToString() { return "(" + Host.Num(X) + "," + Host.Num(Y) + ")"; }
    }

    public struct Point3d
    {
        public Point3d(double x, double y, double z) : this() { X = x; Y = y; Z = z; }
        public double X { get; private set; }
        public double Y { get; private set; }
        public double Z { get; private set; }
        public bool IsEqualTo(Point3d point) { return Equals(point); }
        public override string ToString() { return "(" + Host.Num(X) + "," + Host.Num(Y) + "," + Host.Num(Z) + ")"; }
    }

    public struct Vector3d
    {
        public Vector3d(double x, double y, double z) { }
        public static Vector3d ZAxis { get { return new Vector3d(0, 0, 1); } }
    }

    public class Point3dCollection : IEnumerable<Point3d>
    {
        private readonly List<Point3d> points = new List<Point3d>();
        public int Add(Point3d point) { points.Add(point); return points.Count - 1; }
        public Point3d this[int index] { get { return points[index]; } }
        public IEnumerator<Point3d> GetEnumerator() { return points.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}

#if AUTOCAD
namespace Autodesk.AutoCAD.Colors
#elif BRICSCAD
namespace Teigha.Colors
#else
namespace ZwSoft.ZwCAD.Colors
#endif
{
    public enum ColorMethod { ByAci = 195 }

    public sealed class Color
    {
        private readonly short index;
        private Color(short index) { this.index = index; }
        public static Color FromColorIndex(ColorMethod method, short index) { return new Color(index); }
        /// <summary>The ACI number as text, as the layer export hands it on.</summary>
        public override string ToString() { return index.ToString(CultureInfo.InvariantCulture); }
    }
}

#if AUTOCAD
namespace Autodesk.AutoCAD.DatabaseServices
#elif BRICSCAD
namespace Teigha.DatabaseServices
#else
namespace ZwSoft.ZwCAD.DatabaseServices
#endif
{
    public enum OpenMode { ForRead = 0, ForWrite = 1 }

    public enum AttachmentPoint
    {
        TopLeft = 1, TopCenter = 2, TopRight = 3, MiddleLeft = 4, MiddleCenter = 5, MiddleRight = 6,
        BottomLeft = 7, BottomCenter = 8, BottomRight = 9, MiddleFit = 19, MiddleMid = 23
    }

    public struct ObjectId
    {
        internal ObjectId(long handle) : this() { Handle = handle; }
        internal long Handle { get; private set; }
        public bool IsNull { get { return Handle == 0; } }
    }

    public class DBObject : IDisposable
    {
        public ObjectId ObjectId { get; internal set; }
        public void Dispose() { }
    }

    public abstract class Entity : DBObject
    {
        private string layer = "0";
        public int ColorIndex { get; set; } = 256;

        /// <summary>The layer must be in the active drawing's layer table, as the hosts require.</summary>
        public string Layer
        {
            get { return layer; }
            set
            {
                if (!Database.Active.Layers.Has(value)) throw new InvalidOperationException("eKeyNotFound: layer " + value);
                layer = value;
            }
        }

        internal abstract string Describe();
        public override string ToString() { return GetType().Name + " layer=" + layer + " colour=" + ColorIndex + " " + Describe(); }
    }

    public class DBPoint : Entity
    {
        public DBPoint(Point3d position) { Position = position; }
        public Point3d Position { get; set; }
        internal override string Describe() { return "at " + Position; }
    }

    public class Line : Entity
    {
        public Line(Point3d start, Point3d end) { StartPoint = start; EndPoint = end; }
        public Point3d StartPoint { get; set; }
        public Point3d EndPoint { get; set; }
        internal override string Describe() { return "from " + StartPoint + " to " + EndPoint; }
    }

    public class Circle : Entity
    {
        public Circle(Point3d center, Vector3d normal, double radius) { Center = center; Radius = radius; }
        public Point3d Center { get; set; }
        public double Radius { get; set; }
        internal override string Describe() { return "centre " + Center + " radius " + Host.Num(Radius); }
    }

    /// <summary>An arc is its own kind, not a Circle. It runs counter-clockwise from StartAngle to EndAngle,
    /// both kept in [0, 2π) as the hosts keep them.</summary>
    public class Arc : Entity
    {
        private double start, end;
        public Arc(Point3d center, double radius, double startAngle, double endAngle)
        {
            Center = center; Radius = radius; StartAngle = startAngle; EndAngle = endAngle;
        }
        public Point3d Center { get; set; }
        public double Radius { get; set; }
        public double StartAngle { get { return start; } set { start = Turn(value); } }
        public double EndAngle { get { return end; } set { end = Turn(value); } }
        public double TotalAngle { get { return Turn(end - start); } }
        private static double Turn(double angle) { return angle - 2 * Math.PI * Math.Floor(angle / (2 * Math.PI)); }
        internal override string Describe()
        {
            return "centre " + Center + " radius " + Host.Num(Radius) + " start " + Host.Num(StartAngle) + " end " + Host.Num(EndAngle);
        }
    }

    public class MText : Entity
    {
        public Point3d Location { get; set; }
        public string Contents { get; set; } = "";
        public double TextHeight { get; set; } = 2.5;
        private AttachmentPoint attachment = AttachmentPoint.TopLeft;
        /// <summary>Multiline text takes only the nine top, middle and bottom points, as the hosts require.</summary>
        public AttachmentPoint Attachment
        {
            get { return attachment; }
            set
            {
                if (value < AttachmentPoint.TopLeft || value > AttachmentPoint.BottomRight) throw new ArgumentException("eInvalidInput: attachment " + value);
                attachment = value;
            }
        }
        public double Rotation { get; set; }
        public double Width { get; set; }
        public ObjectId TextStyleId { get; set; }
        internal override string Describe()
        {
            return "at " + Location + " height " + Host.Num(TextHeight) + " rotation " + Host.Num(Rotation) + " " + Attachment + " text \"" + Contents + "\"";
        }
    }

    public class Polyline : Entity
    {
        private readonly List<Point2d> points = new List<Point2d>();
        private readonly List<double> bulges = new List<double>();
        public double Elevation { get; set; }
        public bool Closed { get; set; }
        public int NumberOfVertices { get { return points.Count; } }
        public void AddVertexAt(int index, Point2d point, double bulge, double startWidth, double endWidth)
        {
            points.Insert(index, point);
            bulges.Insert(index, bulge);
        }
        public Point2d GetPoint2dAt(int index) { return points[index]; }
        public double GetBulgeAt(int index) { return bulges[index]; }
        internal override string Describe()
        {
            return "elevation " + Host.Num(Elevation) + " vertices " + string.Join(" ", points.Select((p, i) => p + (bulges[i] != 0 ? "b" + Host.Num(bulges[i]) : "")));
        }
    }

    /// <summary>A 3D polyline is not a Polyline; enumerating it gives its vertices' ObjectIds.</summary>
    public class Polyline3d : Entity, IEnumerable
    {
        private readonly List<ObjectId> vertices = new List<ObjectId>();
        public ObjectId AppendVertex(PolylineVertex3d vertex)
        {
            if (ObjectId.IsNull) throw new InvalidOperationException("eNoDatabase: append the polyline first");
            vertices.Add(Database.Active.Register(vertex));
            return vertex.ObjectId;
        }
        public IEnumerator GetEnumerator() { return vertices.GetEnumerator(); }
        internal override string Describe()
        {
            return "vertices " + string.Join(" ", vertices.Select(id => ((PolylineVertex3d)Database.Active.Get(id)).Position));
        }
    }

    public class PolylineVertex3d : Entity
    {
        public PolylineVertex3d(Point3d position) { Position = position; }
        public Point3d Position { get; set; }
        internal override string Describe() { return "at " + Position; }
    }

    public class Face : Entity
    {
        private readonly Point3d[] corners;
        public Face(Point3d p0, Point3d p1, Point3d p2, bool e0, bool e1, bool e2, bool e3) { corners = new[] { p0, p1, p2, p2 }; }
        public Point3d GetVertexAt(short index) { return corners[index]; }
        internal override string Describe() { return "corners " + corners[0] + " " + corners[1] + " " + corners[2]; }
    }

    public class PolyFaceMesh : Entity, IEnumerable
    {
        private readonly List<ObjectId> vertices = new List<ObjectId>();
        public IEnumerator GetEnumerator() { return vertices.GetEnumerator(); }
        internal override string Describe() { return vertices.Count + " vertices"; }
    }

    public class PolyFaceMeshVertex : Entity
    {
        public Point3d Position { get; set; }
        internal override string Describe() { return "at " + Position; }
    }

    public class LayerTableRecord : DBObject
    {
        public string Name { get; set; }
        public Color Color { get; set; } = Color.FromColorIndex(ColorMethod.ByAci, 7);
    }

    public class LayerTable : DBObject, IEnumerable
    {
        internal readonly List<LayerTableRecord> Records = new List<LayerTableRecord>();
        public bool Has(string name) { return Records.Any(r => string.Equals(r.Name, name, StringComparison.OrdinalIgnoreCase)); }
        public ObjectId Add(LayerTableRecord record)
        {
            if (Has(record.Name)) throw new InvalidOperationException("eDuplicateRecordName: " + record.Name);
            Records.Add(record);
            return Database.Active.Register(record);
        }
        public IEnumerator GetEnumerator() { return Records.Select(r => r.ObjectId).ToList().GetEnumerator(); }
    }

    public class BlockTableRecord : DBObject
    {
        public const string ModelSpace = "*Model_Space";
        internal readonly List<ObjectId> Entities = new List<ObjectId>();
        public ObjectId AppendEntity(Entity entity)
        {
            Entities.Add(Database.Active.Register(entity));
            return entity.ObjectId;
        }
    }

    public class BlockTable : DBObject
    {
        internal BlockTableRecord Model = new BlockTableRecord();
        public ObjectId this[string name]
        {
            get
            {
                if (name != BlockTableRecord.ModelSpace) throw new InvalidOperationException("eKeyNotFound: " + name);
                return Model.ObjectId;
            }
        }
    }

    /// <summary>A drawing: its objects by ObjectId, a layer table holding layer 0, and model space.</summary>
    public class Database
    {
        internal static Database Active;
        private readonly Dictionary<long, DBObject> objects = new Dictionary<long, DBObject>();
        private long nextHandle = 1;
        internal Transaction Open;
        internal LayerTable Layers = new LayerTable();
        internal BlockTable Blocks = new BlockTable();

        public Database()
        {
            Active = this;
            Register(Layers);
            Register(Blocks);
            Register(Blocks.Model);
            Layers.Add(new LayerTableRecord { Name = "0" });
            Textstyle = Register(new DBObject());
        }

        public ObjectId LayerTableId { get { return Layers.ObjectId; } }
        public ObjectId BlockTableId { get { return Blocks.ObjectId; } }
        public ObjectId Textstyle { get; private set; }
        public TransactionManager TransactionManager { get { return new TransactionManager(this); } }

        internal ObjectId Register(DBObject obj)
        {
            if (obj.ObjectId.IsNull)
            {
                obj.ObjectId = new ObjectId(nextHandle++);
                objects[obj.ObjectId.Handle] = obj;
                if (Open != null) Open.Added.Add(obj.ObjectId);
            }
            return obj.ObjectId;
        }

        internal DBObject Get(ObjectId id)
        {
            DBObject obj;
            if (!objects.TryGetValue(id.Handle, out obj)) throw new InvalidOperationException("eInvalidObjectId");
            return obj;
        }

        internal void Remove(ObjectId id)
        {
            objects.Remove(id.Handle);
            Blocks.Model.Entities.Remove(id);
            Layers.Records.RemoveAll(r => r.ObjectId.Equals(id));
        }
    }

    public class TransactionManager
    {
        private readonly Database db;
        internal TransactionManager(Database db) { this.db = db; }
        public Transaction StartTransaction() { return db.Open = new Transaction(db); }
    }

    /// <summary>Hands out objects by ObjectId; what was added is kept once committed, dropped otherwise.</summary>
    public class Transaction : IDisposable
    {
        private readonly Database db;
        private bool committed;
        internal readonly List<ObjectId> Added = new List<ObjectId>();
        internal Transaction(Database db) { this.db = db; }
        public DBObject GetObject(ObjectId id, OpenMode mode) { return db.Get(id); }
        public void AddNewlyCreatedDBObject(DBObject obj, bool add) { db.Register(obj); }
        public void Commit() { committed = true; if (db.Open == this) db.Open = null; }
        public void Dispose()
        {
            if (!committed) foreach (ObjectId id in Added) db.Remove(id);
            committed = true;
            if (db.Open == this) db.Open = null;
        }
    }
}

#if AUTOCAD
namespace Autodesk.AutoCAD.EditorInput
#elif BRICSCAD
namespace Bricscad.EditorInput
#else
namespace ZwSoft.ZwCAD.EditorInput
#endif
{
    public enum PromptStatus { OK = 5100, Cancel = -5002 }

    public class SelectedObject
    {
        internal SelectedObject(ObjectId id) { ObjectId = id; }
        public ObjectId ObjectId { get; private set; }
    }

    public class SelectionSet : IEnumerable
    {
        private readonly List<SelectedObject> items;
        internal SelectionSet(IEnumerable<ObjectId> ids) { items = ids.Select(id => new SelectedObject(id)).ToList(); }
        public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
    }

    public class PromptSelectionResult
    {
        internal PromptSelectionResult(PromptStatus status, SelectionSet value) { Status = status; Value = value; }
        public PromptStatus Status { get; private set; }
        public SelectionSet Value { get; private set; }
    }

    public class Editor
    {
        internal Editor(Document document) { Document = document; }
        public Document Document { get; private set; }

        /// <summary>Selects everything in model space.</summary>
        public PromptSelectionResult GetSelection()
        {
            List<ObjectId> ids = Document.Database.Blocks.Model.Entities.ToList();
            Console.WriteLine("Select objects: " + ids.Count + " found");
            return new PromptSelectionResult(ids.Count > 0 ? PromptStatus.OK : PromptStatus.Cancel, new SelectionSet(ids));
        }
    }
}

#if AUTOCAD
namespace Autodesk.AutoCAD.Windows
#elif BRICSCAD
namespace Bricscad.Windows
#else
namespace ZwSoft.ZwCAD.Windows
#endif
{
    /// <summary>Asks for the path on the console; an empty answer cancels.</summary>
    public class OpenFileDialog
    {
        public enum OpenFileDialogFlags { DefaultIsFolder = 8 }
        private readonly string title;
        public OpenFileDialog(string title, string defaultName, string extension, string dialogName, OpenFileDialogFlags flags) { this.title = title; }
        public string Filename { get; private set; }
        public System.Windows.Forms.DialogResult ShowDialog() { Filename = Host.AskPath(title); return Host.Answered(Filename); }
    }

    /// <summary>Asks for the path on the console; an empty answer cancels.</summary>
    public class SaveFileDialog
    {
        public enum SaveFileDialogFlags { DefaultIsFolder = 4 }
        private readonly string title;
        public SaveFileDialog(string title, string defaultName, string extension, string dialogName, SaveFileDialogFlags flags) { this.title = title; }
        public string Filename { get; private set; }
        public System.Windows.Forms.DialogResult ShowDialog() { Filename = Host.AskPath(title); return Host.Answered(Filename); }
    }
}

#if AUTOCAD
namespace Autodesk.AutoCAD.Interop
#elif BRICSCAD
namespace Bricscad.Interop
#else
namespace ZwSoft.ZwCAD.Interop
#endif
{
    /// <summary>The host's automation object, reached late-bound by the plug-ins.</summary>
    public class HostApplication
    {
        public void ZoomExtents() { Console.WriteLine("Zoom extents"); }
    }
}

#if AUTOCAD
namespace Autodesk.AutoCAD.ApplicationServices.Core
{
    public static class Application
    {
        public static DocumentCollection DocumentManager { get { return Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager; } }
    }
}
#endif

#if AUTOCAD
namespace Autodesk.AutoCAD.ApplicationServices
#elif BRICSCAD
namespace Bricscad.ApplicationServices
#else
namespace ZwSoft.ZwCAD.ApplicationServices
#endif
{
    public class Document
    {
        internal Document() { Database = new Database(); Editor = new Editor(this); }
        public Database Database { get; private set; }
        public Editor Editor { get; private set; }
    }

    public class DocumentCollection
    {
        public Document MdiActiveDocument { get; internal set; }
    }

    public static class Application
    {
        private static readonly DocumentCollection documents = new DocumentCollection();
        private static readonly HostApplication automation = new HostApplication();
        public static DocumentCollection DocumentManager { get { return documents; } }
#if ZWCAD
        public static object ZcadApplication { get { return automation; } }
#else
        public static object AcadApplication { get { return automation; } }
#endif
    }

    /// <summary>The host program: loads the plug-in and runs the commands typed on standard input.</summary>
    public static class Host
    {
        [STAThread]
        public static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: " + AppDomain.CurrentDomain.FriendlyName + " <plug-in assembly>");
                return 2;
            }
            Assembly plugin = Assembly.LoadFrom(Path.GetFullPath(args[0]));
            Dictionary<string, MethodInfo> commands = new Dictionary<string, MethodInfo>(StringComparer.OrdinalIgnoreCase);
            foreach (Type type in plugin.GetTypes())
                foreach (MethodInfo method in type.GetMethods())
                    foreach (CommandMethodAttribute command in method.GetCustomAttributes(typeof(CommandMethodAttribute), false))
                        commands[command.GlobalName] = method;
            Application.DocumentManager.MdiActiveDocument = new Document();
            Console.WriteLine("Loaded " + plugin.GetName().Name + "; commands: " + string.Join(", ", commands.Keys));

            string line;
            while ((line = Ask("Command")) != null)
            {
                line = line.Trim();
                if (line == "") continue;
                if (line.Equals("QUIT", StringComparison.OrdinalIgnoreCase)) break;
                MethodInfo method;
                if (!commands.TryGetValue(line, out method))
                {
                    Console.WriteLine("Unknown command \"" + line + "\".");
                    continue;
                }
                try
                {
                    method.Invoke(method.IsStatic ? null : Activator.CreateInstance(method.DeclaringType), null);
                }
                catch (TargetInvocationException e)
                {
                    Console.WriteLine("Command failed: " + e.InnerException.Message);
                }
                PrintDrawing(Application.DocumentManager.MdiActiveDocument.Database);
            }
            return 0;
        }

        private static void PrintDrawing(Database db)
        {
            foreach (LayerTableRecord layer in db.Layers.Records)
                Console.WriteLine("Layer " + layer.Name + " colour=" + layer.Color);
            foreach (ObjectId id in db.Blocks.Model.Entities)
                Console.WriteLine(db.Get(id));
        }

        private static string Ask(string prompt)
        {
            Console.Write(prompt + ": ");
            Console.Out.Flush();
            string answer = Console.ReadLine();
            // Answers typed at a console are echoed by it; piped ones are written here.
            if (answer == null || Console.IsInputRedirected) Console.WriteLine(answer);
            return answer;
        }

        internal static string AskPath(string title) { return Ask(title) ?? ""; }

        internal static System.Windows.Forms.DialogResult Answered(string path)
        {
            return path.Trim() == "" ? System.Windows.Forms.DialogResult.Cancel : System.Windows.Forms.DialogResult.OK;
        }

        internal static string Num(double value) { return Math.Round(value, 6).ToString("0.######", CultureInfo.InvariantCulture); }
    }
}
