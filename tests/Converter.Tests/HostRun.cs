using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;

/// <summary>
/// Runs a converter plug-in in its CAD host stand-in as a user would: command names and file answers
/// on standard input; answers the plug-in's message box with Enter on its OK button through xdotool.
/// </summary>
class HostRun
{
	public static readonly string Sample = Path.Combine(Root(), "examples", "drawings", "sample.lcd");

	public string Output;
	public bool MessageShown;

	/// <summary>The entities and layers printed after each command, one list a command.</summary>
	public List<List<string>> Drawings
	{
		get
		{
			return Output.Split(new[] { "Command: " }, StringSplitOptions.None).Skip(1)
				.Select(part => part.Split('\n').Select(l => l.TrimEnd('\r')).Where(l => l.Contains(" colour=")).ToList())
				.Where(list => list.Count > 0).ToList();
		}
	}

	public static HostRun Start(string host, params string[] input)
	{
		string dir = Path.Combine(Root(), "RC_Converter", host, "bin", Configuration(), "net48");
		ProcessStartInfo start = new ProcessStartInfo("mono", host + ".Host.exe RC_Converter.dll");
		start.WorkingDirectory = dir;
		start.UseShellExecute = false;
		start.RedirectStandardInput = true;
		start.RedirectStandardOutput = true;
		HostRun run = new HostRun();
		using (Process process = Process.Start(start))
		{
			foreach (string line in input) process.StandardInput.WriteLine(line);
			process.StandardInput.Close();
			var output = process.StandardOutput.ReadToEndAsync();
			DateTime deadline = DateTime.Now.AddSeconds(60), since = DateTime.Now;
			string seen = "";
			while (!process.WaitForExit(200) && DateTime.Now < deadline)
			{
				string window = Xdotool("search --onlyvisible --name ^OK$").Trim();
				if (window != seen) { seen = window; since = DateTime.Now; }
				// The wizard tests, which may run beside these, answer their own boxes at once;
				// the plug-in's message box stays open until it is answered.
				if (window == "" || DateTime.Now - since < TimeSpan.FromSeconds(1)) continue;
				run.MessageShown = true;
				Xdotool("key --window " + window.Split('\n')[0] + " Return");
			}
			if (!process.HasExited) process.Kill();
			run.Output = output.Result;
		}
		return run;
	}

	public static string NewFile(string content)
	{
		string file = Path.Combine(Path.GetTempPath(), "conv-" + Guid.NewGuid().ToString("N") + ".lcd");
		if (content != null) File.WriteAllText(file, "LITECAD-STANDIN 1\nLAYER\nS 4002 L\nI 4102 2\n" + content);
		return file;
	}

	private static string Xdotool(string args)
	{
		ProcessStartInfo start = new ProcessStartInfo("xdotool", args);
		start.UseShellExecute = false;
		start.RedirectStandardOutput = true;
		using (Process process = Process.Start(start))
		{
			string output = process.StandardOutput.ReadToEnd();
			process.WaitForExit();
			return output;
		}
	}

	private static string Root()
	{
		string dir = AppDomain.CurrentDomain.BaseDirectory;
		while (!File.Exists(Path.Combine(dir, "All.slnx"))) dir = Path.GetDirectoryName(dir.TrimEnd('/'));
		return dir;
	}

	private static string Configuration()
	{
		return new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory).Parent.Name;
	}
}
