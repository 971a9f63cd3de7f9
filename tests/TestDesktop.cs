using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

// One test at a time: a copy of sleep is started right after it is written, and a process
// forked meanwhile by another test would keep it open for writing, so it could not start.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A folder of a test's own, its HOME, with TEMP and the stand-in desktop file in it, and the
/// processes that own the desktop's windows. The example is run in it as the native caller.
/// </summary>
public class TestDesktop : IDisposable
{
    public readonly String Dir = Path.Combine(Path.GetTempPath(), "wdk-" + Guid.NewGuid().ToString("N"));

    private readonly List<Process> processes = new List<Process>();

    public TestDesktop()
    {
        Directory.CreateDirectory(path("Desktop"));
        Directory.CreateDirectory(path("temp"));
    }

    public String path(params String[] names)
    {
        return Path.Combine(Dir, Path.Combine(names));
    }

    public String file(params String[] names)
    {
        String name = path(names);
        Directory.CreateDirectory(Path.GetDirectoryName(name));
        File.WriteAllText(name, name);
        return name;
    }

    /// <summary>Starts a copy of sleep under the given name and returns its process id.</summary>
    public int start(String name)
    {
        File.Copy("/bin/sleep", path(name));
        Process process = Process.Start(path(name), "60");
        processes.Add(process);
        return process.Id;
    }

    /// <summary>Writes the desktop file: a window a line, its fields given in order.</summary>
    public void windows(params Object[][] windows)
    {
        File.WriteAllLines(path("desktop.txt"), windows.Select(fields => String.Join("\t", fields)));
    }

    /// <summary>Runs the example with this desktop, TEMP and HOME and returns what it prints.</summary>
    public String call(params String[] args)
    {
        ProcessStartInfo info = new ProcessStartInfo("mono", "Example.exe " + String.Join(" ", args.Select(arg => "\"" + arg + "\"")));
        info.UseShellExecute = false;
        info.RedirectStandardOutput = true;
        info.WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory;
        info.EnvironmentVariables["WDK_DESKTOP"] = path("desktop.txt");
        info.EnvironmentVariables["TEMP"] = path("temp");
        info.EnvironmentVariables["HOME"] = Dir;
        using (Process process = Process.Start(info))
        {
            if (!process.WaitForExit(30000))
            {
                process.Kill();
            }
            return process.StandardOutput.ReadToEnd().TrimEnd();
        }
    }

    public static String lines(params String[] lines)
    {
        return String.Join(Environment.NewLine, lines);
    }

    public void Dispose()
    {
        foreach (Process process in processes)
        {
            process.Kill();
        }
        Directory.Delete(Dir, true);
    }
}
