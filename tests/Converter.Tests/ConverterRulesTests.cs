/*
 * Checks, through full host runs, how the converter maps text alignment codes, keeps leading
 * blanks, writes an arc's sweep on export, and turns road plans and rectangles into polylines.
 * Each test writes a source file with HostRun.NewFile and runs the import command. Export tests
 * then run a second command into an empty file and read it back; the other tests read the printed
 * drawing.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// The rules the converters' jobs rest on: text alignment codes and leading blanks, arcs across angle zero, road plans
/// and rectangles.
/// </summary>
public class ConverterRulesTests
{
	private static string Texts(params int[] alignments)
	{
		// Each code becomes one text entity whose string keeps two leading blanks and whose field
		// 5405 holds the code, so the entity order matches the argument order.
		return string.Concat(alignments.Select(a => "ENT 110\nS 5020 L\nS 5402   t" + a + "\nI 5405 " + a + "\nF 5406 1\n"));
	}

	private static string[] Attachments(HostRun run)
	{
		// Takes the attachment word printed before " text " on each MText line of the first
		// command's drawing.
		return run.Drawings.First().Where(l => l.StartsWith("MText")).Select(l => Regex.Match(l, @" (\w+) text ").Groups[1].Value).ToArray();
	}

	[Fact]
	public void AutoCADImportMapsAlignmentCodesAndExportMapsThemBack()
	{
		string file = HostRun.NewFile(Texts(0, 1, 2, 3, 4, 5, 6, 7, 8, 11, 12, 9));
		string exported = HostRun.NewFile(null);
		HostRun run = HostRun.Start("AutoCAD", "RC_Import", file, "RC_Export", exported);
		// Codes 0 to 8 run bottom to top and left to right. Codes 11 and 12 fold into BottomLeft
		// and BottomCenter, and 9 into MiddleCenter, so export writes those back as 0, 1 and 4.
		Assert.Equal(new[] { "BottomLeft", "BottomCenter", "BottomRight", "MiddleLeft", "MiddleCenter", "MiddleRight",
			"TopLeft", "TopCenter", "TopRight", "BottomLeft", "BottomCenter", "MiddleCenter" }, Attachments(run));
		Assert.EndsWith("text \"  t0\"", run.Drawings.First().First(l => l.StartsWith("MText")));
		Assert.Equal(new[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 0, 1, 4 },
			File.ReadAllLines(exported).Where(l => l.StartsWith("I 5405 ")).Select(l => int.Parse(l.Substring(7))));
	}

	[Theory]
	[InlineData("BricsCAD", "BottomLeft", "BottomRight")]
	[InlineData("ZwCAD", "BottomLeft", "BottomCenter")]
	public void BaseLineCodesMapByBuild(string host, string code11, string code12)
	{
		// Only codes 11 and 12 differ by host; 10 lands on MiddleCenter in both.
		HostRun run = HostRun.Start(host, "RC_Import", HostRun.NewFile(Texts(11, 12, 10)));
		Assert.Equal(new[] { code11, code12, "MiddleCenter" }, Attachments(run));
	}

	[Theory]
	[InlineData("AutoCAD")]
	[InlineData("ZwCAD")]
	public void ExportWritesTheCounterClockwiseSweepOfAnArcAcrossAngleZero(string host)
	{
		string exported = HostRun.NewFile(null);
		HostRun.Start(host, "RC_Import", HostRun.NewFile("ENT 104\nS 5020 L\nF 5234 2\nF 5235 5.5\nF 5236 1.5\n"), "RC_Export", exported);
		string sweep = File.ReadAllLines(exported).Single(l => l.StartsWith("F 5236 "));
		// The exported sweep is parsed with the invariant culture and must equal the imported 1.5
		// to nine decimal places.
		Assert.Equal(1.5, double.Parse(sweep.Substring(7), CultureInfo.InvariantCulture), 9);
	}

	[Fact]
	public void AutoCADImportSamplesRoadPlansAndDrawsRectangles()
	{
		string curve = "ENT 141\nS 5020 L\nVER\nF 10041 0\nF 10042 0\nVER\nF 10041 100\nF 10042 0\nF 10045 50\nF 10054 20\nF 10059 90\nF 10060 110\nVER\nF 10041 100\nF 10042 100\n";
		string straight = "ENT 141\nS 5020 L\nVER\nF 10041 0\nF 10042 0\nVER\nF 10041 50\nF 10042 50\nVER\nF 10041 100\nF 10042 0\n";
		string rectangle = "ENT 118\nS 5020 L\nF 5371 -1\nF 5372 2\nF 5374 6\nF 5375 3\n";
		HostRun run = HostRun.Start("AutoCAD", "RC_Import", HostRun.NewFile(curve + straight + rectangle));
		// The first two printed lines are skipped; the curved road, the straight road and the
		// rectangle follow in file order.
		string[] lines = run.Drawings.Single().Skip(2).ToArray();

		string[] road = Regex.Matches(lines[0], @"\([^)]*\)").Cast<Match>().Select(m => m.Value).ToArray();
		// End, the curve's end at station 110, 39 points along it, its start at station 90, start.
		Assert.Equal(43, road.Length);
		// Points run from the plan's end back to its start. The samples at both ends of the curve
		// lie 0.5 apart, and stepping 0.5 over the 20 stations from 90 to 110 leaves 39 inner
		// points.
		Assert.Equal(new[] { "(100,100)", "(100,10)", "(100,9.5)" }, road.Take(3));
		Assert.Contains("(100,0)", road);
		Assert.Equal(new[] { "(90.5,0)", "(90,0)", "(0,0)" }, road.Skip(40));
		// A plan without curve fields keeps its vertices as given, only reversed.
		Assert.EndsWith("vertices (100,0) (50,50) (0,0)", lines[1]);
		// The corners are (-1, 2) offset by half of 6 and half of 3: x is -4 or 2 and y is 0.5 or
		// 3.5, and the first corner is repeated to close the outline.
		Assert.EndsWith("vertices (-4,0.5) (-4,3.5) (2,3.5) (2,0.5) (-4,0.5)", lines[2]);
	}
}
