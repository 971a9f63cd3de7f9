using System;
using System.Diagnostics;
using System.IO;
using Xunit;

public class FileJobsTests : IDisposable
{
    private readonly TestDesktop desktop = new TestDesktop();

    [Fact]
    public void fileInfoListsTheItemsSelectedInEveryExplorerWindow()
    {
        int explorer = desktop.start("explorer");
        desktop.windows(
            new Object[] { 1, explorer, 0, 0, 10, 10, desktop.path("A"), "my file.txt" },
            new Object[] { 2, Process.GetCurrentProcess().Id, 0, 0, 10, 10, desktop.path("C"), "not Explorer's" },
            new Object[] { 3, explorer, 0, 0, 10, 10 },
            new Object[] { 4, explorer, 0, 0, 10, 10, desktop.path("B"), "one", "two.doc" });
        // The expected paths are form-encoded, so every separator becomes %2f and a space becomes
        // +, as in my+file.txt.
        String dir = desktop.Dir.Replace("/", "%2f");

        // Window 2 belongs to this test process rather than Explorer, and window 3 shows no
        // folder, so neither adds an entry.
        Assert.Equal(TestDesktop.lines("[",
            "{", "\"name\" : \"my+file.txt\",", "\"path\" : \"" + dir + "%2fA%2fmy+file.txt\"", "},",
            "{", "\"name\" : \"one\",", "\"path\" : \"" + dir + "%2fB%2fone\"", "},",
            "{", "\"name\" : \"two.doc\",", "\"path\" : \"" + dir + "%2fB%2ftwo.doc\"", "}",
            "]"), desktop.call("fileInfo"));
    }

    [Fact]
    public void mailInfoWithoutOutlookReportsTheException()
    {
        // With no Outlook to reach, the call returns the exception text instead of throwing.
        Assert.StartsWith("Exception :", desktop.call("mailInfo"));
    }

    [Fact]
    public void createTempDropDirEmptiesTheLastDropFolder()
    {
        String first = desktop.call("createTempDropDir", "EXPLORER", "6699");
        Assert.Equal(desktop.path("temp", ".wdkDropTemp", "EXPLORER_6699"), first);
        desktop.file("temp", ".wdkDropTemp", "EXPLORER_6699", "dropped.txt");
        desktop.file("temp", ".wdkDropTemp", "left.txt");

        // A new drop folder first removes everything under .wdkDropTemp, loose files included.
        Assert.Equal(desktop.path("temp", ".wdkDropTemp", "DESKTOP_7"), desktop.call("createTempDropDir", "DESKTOP", "7"));
        Assert.Equal(new[] { desktop.path("temp", ".wdkDropTemp", "DESKTOP_7") }, Directory.GetFileSystemEntries(desktop.path("temp", ".wdkDropTemp")));
        Assert.Contains("createTempDropDir()", File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logs", "WdkFileInfo.log")));
    }

    [Fact]
    public void handleDropMovesIntoAnExplorerFolder()
    {
        desktop.file("target", "a.txt");
        desktop.file("source", "1_a.txt");
        desktop.file("source", "2_b_c.txt");

        // The prefix up to the first underscore is dropped, so 2_b_c.txt lands as b_c.txt, and a
        // clash with a.txt gives a(1).txt.
        Assert.Equal("DONE", desktop.call("handleDrop", "EXPLORER", desktop.path("target"), desktop.path("source")));
        Assert.Equal(desktop.path("source", "1_a.txt"), File.ReadAllText(desktop.path("target", "a(1).txt")));
        Assert.Equal(desktop.path("source", "2_b_c.txt"), File.ReadAllText(desktop.path("target", "b_c.txt")));
        Assert.Equal(3, Directory.GetFiles(desktop.path("target")).Length);
        // Each file is moved, not copied, so the source ends up empty.
        Assert.Empty(Directory.GetFileSystemEntries(desktop.path("source")));
    }

    [Fact]
    public void handleDropCopiesToTheDesktop()
    {
        desktop.file("Desktop", "a.txt");
        desktop.file("Desktop", "a(1).txt");
        desktop.file("source", "1_a.txt");
        desktop.file("source", "sub", "kept.txt");

        Assert.Equal("DONE", desktop.call("handleDrop", "DESKTOP", desktop.path("Desktop"), desktop.path("source")));
        // The counter rises until a name is free: a.txt and a(1).txt exist, so the next is
        // a(2).txt.
        Assert.Equal(desktop.path("source", "1_a.txt"), File.ReadAllText(desktop.path("Desktop", "a(2).txt")));
        Assert.Equal(3, Directory.GetFiles(desktop.path("Desktop")).Length);
        // The subfolder goes as well.
        Assert.Empty(Directory.GetFileSystemEntries(desktop.path("source")));
    }

    public void Dispose()
    {
        desktop.Dispose();
    }
}
