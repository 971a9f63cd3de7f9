// Stand-in for the Word type library: declarations of the members WdkFileInfo calls, enough to
// build. No Word can be started here (no COM), so nothing implements them.
using System;

namespace Microsoft.Office.Interop.Word
{
    public enum WdReplace
    {
        wdReplaceAll
    }

    public interface Document
    {
        Range Content { get; }
        Range Range(Object Start, Object End);
    }

    public interface Range
    {
        int Start { get; }
        int End { get; }
        Find Find { get; }
    }

    public interface Replacement
    {
        String Text { get; set; }
        void ClearFormatting();
    }

    public interface Find
    {
        String Text { get; set; }
        Replacement Replacement { get; }
        void ClearFormatting();
        // Option11 takes the WdReplace; the caller passes Missing for all the others.
        bool Execute(ref Object Option1, ref Object Option2, ref Object Option3, ref Object Option4, ref Object Option5,
            ref Object Option6, ref Object Option7, ref Object Option8, ref Object Option9, ref Object Option10,
            ref Object Option11, ref Object Option12, ref Object Option13, ref Object Option14, ref Object Option15);
    }
}
