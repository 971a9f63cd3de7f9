using System;
using System.IO;
using Xunit;

/// <summary>
/// getTargetPath waits for the stand-in desktop's button release, then finds the window under the
/// pointer, which every window here covers.
/// </summary>
public class TargetPathTests : IDisposable
{
    /// <summary>
    /// The marker looked for is marker.tmp, the part of the last segment after its underscore.
    /// </summary>
    private const String URL = "http://host/page_marker.tmp";

    private readonly TestDesktop desktop = new TestDesktop();

    private String target(String type, String handle, String path)
    {
        return TestDesktop.lines("{", "\"type\" : \"" + type + "\",", "\"handle\" : \"" + handle + "\",", "\"path\" : \"" + path + "\"", "}");
    }

    [Fact]
    public void explorerFolderOrSubfolderHoldingTheMarker()
    {
        // The window covers 0 to 10000 on both axes, so the pointer is always inside it.
        desktop.windows(new Object[] { 11, desktop.start("explorer"), 0, 0, 10000, 10000, desktop.path("A") });
        String marker = desktop.file("A", "marker.tmp");

        // The handle is the folder that holds the marker, and the marker is deleted once found.
        Assert.Equal(target("explorer", desktop.path("A"), desktop.path("temp", ".wdkDropTemp", "explorer_11")), desktop.call("getTargetPath", URL));
        Assert.False(File.Exists(marker));

        marker = desktop.file("A", "sub", "marker.tmp");
        // The drop folder still comes from the window id, even when the marker sits in a
        // subfolder.
        Assert.Equal(target("explorer", desktop.path("A", "sub"), desktop.path("temp", ".wdkDropTemp", "explorer_11")), desktop.call("getTargetPath", URL));
        Assert.False(File.Exists(marker));
    }

    [Fact]
    public void desktopOrAFolderOnItHoldingTheMarker()
    {
        // An Explorer window with no folder is taken as the desktop, so the drop folder is
        // DESKTOP_1.
        desktop.windows(new Object[] { 1, desktop.start("explorer"), 0, 0, 10000, 10000 });
        String marker = desktop.file("Desktop", "marker.tmp");

        Assert.Equal(target("DESKTOP", desktop.path("Desktop"), desktop.path("temp", ".wdkDropTemp", "DESKTOP_1")), desktop.call("getTargetPath", URL));
        Assert.False(File.Exists(marker));

        marker = desktop.file("Desktop", "folder", "marker.tmp");
        Assert.Equal(target("DESKTOP", desktop.path("Desktop", "folder"), desktop.path("temp", ".wdkDropTemp", "DESKTOP_1")), desktop.call("getTargetPath", URL));
        Assert.False(File.Exists(marker));
    }

    [Fact]
    public void markerNowhereIsNoValidDrop()
    {
        int explorer = desktop.start("explorer");
        desktop.windows(new Object[] { 11, explorer, 0, 0, 10000, 10000, desktop.path("A") });
        desktop.file("A", "other.tmp");
        desktop.file("temp", "chrome_drag1", "dragged.txt");
        desktop.file("temp", "kept", "kept.txt");

        // With no marker, all three fields read NOTAVALIDWDKDROP, and chrome_drag folders in temp
        // are removed while other entries stay.
        Assert.Equal(target("NOTAVALIDWDKDROP", "NOTAVALIDWDKDROP", "NOTAVALIDWDKDROP"), desktop.call("getTargetPath", URL));
        Assert.False(Directory.Exists(desktop.path("temp", "chrome_drag1")));
        Assert.True(File.Exists(desktop.path("temp", "kept", "kept.txt")));

        desktop.windows(new Object[] { 11, explorer, 0, 0, 10000, 10000, desktop.path("gone") });
        // A window folder that does not exist gives no valid drop either.
        Assert.Equal(target("NOTAVALIDWDKDROP", "NOTAVALIDWDKDROP", "NOTAVALIDWDKDROP"), desktop.call("getTargetPath", URL));
    }

    [Fact]
    public void wordUnderThePointer()
    {
        desktop.windows(new Object[] { 4242, desktop.start("WINWORD"), 0, 0, 10000, 10000 });

        // A window that is not Explorer gives its process name as the type and its window id as
        // the handle.
        Assert.Equal(target("WINWORD", "4242", desktop.path("temp", ".wdkDropTemp", "WINWORD_4242")), desktop.call("getTargetPath", URL));
    }

    public void Dispose()
    {
        desktop.Dispose();
    }
}
