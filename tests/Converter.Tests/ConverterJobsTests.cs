using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// Host runs answer message boxes found on the screen, so one runs at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// RC_Import and RC_Export of each build, run in its host stand-in.
/// </summary>
public class ConverterJobsTests
{
	/// <summary>What importing examples/drawings/sample.lcd gives, but the road plan's line.</summary>
	private static void AssertSample(List<string> drawing)
	{
		Assert.Equal(new[] {
			"Layer 0 colour=7",
			"Layer Osovina colour=1",
			"Layer Tekst colour=3",
			"MText layer=Tekst colour=3 at (10,20,0) height 2.5 rotation 0.5 TopCenter text \"Naziv ceste\"",
			"DBPoint layer=Osovina colour=1 at (1,2,3)",
			"Line layer=Osovina colour=2 from (0,0,1) to (10,5,2)",
			"Polyline3d layer=Osovina colour=4 vertices (0,0,1) (5,5,2) (10,0,3)",
			"Circle layer=Osovina colour=5 centre (50,50,4) radius 7.5",
			"Arc layer=Osovina colour=6 centre (20,30,2) radius 5 start 0.5 end 2",
			"Polyline layer=Tekst colour=1 elevation 0 vertices (8,4) (8,6) (12,6) (12,4) (8,4)" }, drawing.Take(10));
		Assert.StartsWith("Polyline layer=Osovina colour=1 elevation 0 vertices (100,100) (100,10) (100,9.5) ", drawing[10]);
		Assert.EndsWith(" (90.5,0) (90,0) (0,0)", drawing[10]);
		Assert.Equal("Face layer=Tekst colour=7 corners (0,0,0) (1,0,1) (0,1,2)", drawing[11]);
		Assert.Equal(12, drawing.Count);
	}

	/// <summary>A drawing as it reads back from a file: every polyline comes back as a 3D one.</summary>
	private static List<string> AsReadBack(List<string> drawing)
	{
		return drawing.Select(line => Regex.Replace(Regex.Replace(line, @"^Polyline (.*) elevation 0 vertices", "Polyline3d $1 vertices"),
			@"(?<=^Polyline3d .*)\((-?[\d.]+),(-?[\d.]+)\)", "($1,$2,0)")).ToList();
	}

	[Theory]
	[InlineData("AutoCAD")]
	[InlineData("BricsCAD")]
	[InlineData("ZwCAD")]
	public void ImportAddsTheLayersAndEveryKind(string host)
	{
		HostRun run = HostRun.Start(host, "RC_Import", HostRun.Sample);
		Assert.Contains("Zoom extents", run.Output);
		AssertSample(run.Drawings.Single());
	}

	[Theory]
	[InlineData("AutoCAD", "AutoCAD")]
	[InlineData("ZwCAD", "BricsCAD")]
	public void ExportedDrawingImportsAsTheSameEntities(string exporter, string importer)
	{
		string file = HostRun.NewFile(null);
		HostRun export = HostRun.Start(exporter, "RC_Import", HostRun.Sample, "RC_Export", file, "RC_Export", "/no-such-folder/x.lcd");
		List<string> exported = export.Drawings.Last();
		Assert.Contains("Select objects: 9 found", export.Output);
		// The second export cannot be saved, and says so.
		Assert.True(export.MessageShown);

		HostRun import = HostRun.Start(importer, "RC_Import", file);
		Assert.Equal(AsReadBack(exported), import.Drawings.Single());
		File.Delete(file);
	}

	[Theory]
	[InlineData("AutoCAD")]
	[InlineData("BricsCAD")]
	[InlineData("ZwCAD")]
	public void ImportOfAMissingFileShowsTheMessageAndAddsNothing(string host)
	{
		HostRun run = HostRun.Start(host, "RC_Import", HostRun.NewFile(null));
		Assert.True(run.MessageShown);
		Assert.Equal(new[] { "Layer 0 colour=7" }, run.Drawings.Single());
		Assert.DoesNotContain("Zoom extents", run.Output);
	}
}
