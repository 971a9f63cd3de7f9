// Stand-in for the Outlook type library: declarations of the members WdkFileInfo calls, enough to
// build. No Outlook can be started here (no COM), so nothing implements them.
using System;

namespace Microsoft.Office.Interop.Outlook
{
    public enum OlDefaultFolders
    {
        /// <summary>
        /// olFolderInbox has the value 0 in this stub, unlike the Outlook library, where it is 6.
        /// </summary>
        olFolderInbox
    }

    public enum OlSaveAsType
    {
        olMSG
    }

    public enum OlAttachmentType
    {
        olEmbeddeditem
    }

    public enum OlItemType
    {
        olMailItem
    }

    public interface Application
    {
        Application Application { get; }
        Inspectors Inspectors { get; }
        NameSpace GetNamespace(String Type);
        Explorer ActiveExplorer();
        Inspector ActiveInspector();
        Object CreateItem(OlItemType ItemType);
    }

    public interface NameSpace
    {
        MAPIFolder GetDefaultFolder(OlDefaultFolders FolderType);
    }

    public interface MAPIFolder
    {
        Items Items { get; }
    }

    public interface Items
    {
    }

    public interface Explorer
    {
        Selection Selection { get; }
        MailItem ActiveInlineResponse { get; }
        Object ActiveInlineResponseWordEditor { get; }
    }

    public interface Selection
    {
        int Count { get; }
        Object this[int Index] { get; }
    }

    public interface Inspectors
    {
    }

    public interface Inspector
    {
        MailItem CurrentItem { get; }
        Object WordEditor { get; }
        bool IsWordMail();
    }

    public interface MailItem
    {
        String Subject { get; set; }
        String Body { get; }
        Inspector GetInspector { get; }
        Attachments Attachments { get; }
        void Display(Object Modal);
        void SaveAs(String Path, Object Type);
    }

    public interface Attachments
    {
        int Count { get; }
        Attachment this[int Index] { get; }
        Attachment Add(Object Source, Object Type, Object Position, Object DisplayName);
    }

    public interface Attachment
    {
        String DisplayName { get; }
        void Delete();
    }
}
