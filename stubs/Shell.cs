// Stand-in for the shell type libraries SHDocVw and Shell32: Explorer's open windows, one for each
// window line with a folder in the stand-in desktop file that WDK_DESKTOP names (see README).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace SHDocVw
{
    public class ShellWindows : IEnumerable
    {
        public IEnumerator GetEnumerator()
        {
            // handle, pid, left, top, right, bottom, then the folder and its selected names
            return File.ReadAllLines(Environment.GetEnvironmentVariable("WDK_DESKTOP"))
                .Select(line => line.Split('\t'))
                .Where(fields => fields.Length > 6)
                .Select(fields => new InternetExplorer(fields))
                .GetEnumerator();
        }
    }

    public class InternetExplorer
    {
        private readonly String[] fields;

        public InternetExplorer(String[] fields)
        {
            this.fields = fields;
        }

        public long HWND
        {
            get { return long.Parse(fields[0]); }
        }

        public String FullName
        {
            get { return Process.GetProcessById(int.Parse(fields[1])).MainModule.FileName; }
        }

        public String LocationURL
        {
            get { return new Uri(fields[6]).AbsoluteUri; }
        }

        public Object Document
        {
            get { return new Shell32.ShellFolderView(fields[6], fields.Skip(7)); }
        }
    }
}

namespace Shell32
{
    public interface IShellFolderViewDual2
    {
        FolderItems SelectedItems();
    }

    public class ShellFolderView : IShellFolderViewDual2
    {
        private readonly String folder;
        private readonly IEnumerable<String> names;

        public ShellFolderView(String folder, IEnumerable<String> names)
        {
            this.folder = folder;
            this.names = names;
        }

        public FolderItems SelectedItems()
        {
            FolderItems items = new FolderItems();
            items.AddRange(names.Select(name => new FolderItem { Path = System.IO.Path.Combine(folder, name) }));
            return items;
        }
    }

    public class FolderItems : List<FolderItem>
    {
    }

    public class FolderItem
    {
        public String Path { get; set; }
    }
}
