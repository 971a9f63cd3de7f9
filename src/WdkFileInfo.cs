using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Runtime.InteropServices;
using System.Web;
using Microsoft.Office.Interop.Outlook;
using System.Windows.Forms;
using System.Drawing;
using System.Security.Permissions;
using System.Reflection;
using System.Diagnostics;
using RENRILIO.Webtop;
using Microsoft.Win32;
using NLog;

public class WdkFileInfo
{
    internal static HookInput.Mouse.MouseInput mouseInputHook;
    
    [DllImport("user32.dll")]
    private static extern IntPtr GetForegroundWindow();

    [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Auto)]
    private static extern Int32 GetWindowThreadProcessId(IntPtr handle, out UInt32 processId);


    [DllImport("user32.dll")]
    private static extern bool SetCursorPos(int x, int y);

    [DllImport("user32.dll")]
    public static extern IntPtr WindowFromPoint(Point pt);

    [DllImport("Shell32.dll")]
    private static extern int SHChangeNotify(int eventId, int flags, IntPtr item1, IntPtr item2);

    [DllImport("user32.dll")]
    private static extern bool SetForegroundWindow(IntPtr hWnd);
   
    /// <summary>
    /// Returns a JSON array of the items selected in every open Explorer window, with name and path
    /// URL-encoded and backslashes in the path turned into slashes.
    /// </summary>
    public static String fileInfo()
    {
        String displayName = null;
        String fileName = "";
        int i = 0;  
        StringBuilder str;
        
        str = new StringBuilder();  
        str.Append("[");
        str.Append(Environment.NewLine);
        
        SHDocVw.ShellWindows shellWindows = new SHDocVw.ShellWindows();

        foreach (SHDocVw.InternetExplorer window in shellWindows)
        {
            displayName = Path.GetFileNameWithoutExtension(window.FullName).ToLower();

            if (displayName.ToLowerInvariant() == "explorer")
            {
                Shell32.IShellFolderViewDual2 winDoc = (Shell32.IShellFolderViewDual2)window.Document;
                Shell32.FolderItems selectedItems = winDoc.SelectedItems();

                foreach (Shell32.FolderItem item in selectedItems)
                {
                    // A comma goes before every entry except the first; i counts across all
                    // windows, so entries from several windows join into one array.
                    if (i > 0)
                    {
                        str.Append(",");
                        str.Append(Environment.NewLine);
                    }

                    fileName = Path.GetFileName(item.Path);
                    File.GetLastWriteTimeUtc(item.Path);
                    
                    str.Append("{");
                    str.Append(Environment.NewLine);

                    str.Append("\"name\" : \"" + HttpUtility.UrlEncode(fileName) + "\",");
                    str.Append(Environment.NewLine);
                    str.Append("\"path\" : \"" + HttpUtility.UrlEncode(item.Path.Replace('\\', '/')) + "\"");
                    str.Append(Environment.NewLine);
                    str.Append("}");
                    i++;
                }

            }
        }
        
        str.Append(Environment.NewLine);
        str.Append("]");

        DnDLogger.getLogger().info("fileInfo() : Returning the details to Native" + str.ToString());
        

        return str.ToString();
    }

    /// <summary>
    /// Saves each mail selected in Outlook as .msg under %TEMP%\.wdkTemp\&lt;n&gt;, with n the
    /// 1-based selection index, and returns their names and paths as JSON, or "Exception :..." when
    /// a step fails.
    /// </summary>
    public static String mailInfo()
    {
        StringBuilder str = new StringBuilder();  

        try
        {
             Microsoft.Office.Interop.Outlook.Application outlookApp = (Microsoft.Office.Interop.Outlook.Application)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new System.Guid("0006F03A-0000-0000-C000-000000000046")));

             Microsoft.Office.Interop.Outlook.NameSpace ns = outlookApp.GetNamespace("MAPI");
             Microsoft.Office.Interop.Outlook.MAPIFolder inbox = ns.GetDefaultFolder(OlDefaultFolders.olFolderInbox);
             Microsoft.Office.Interop.Outlook.Items mailItems = inbox.Items;

            Microsoft.Office.Interop.Outlook.MailItem selectedMail;

            String TempPath = System.Environment.GetEnvironmentVariable("TEMP") + @"\.wdkTemp";

            // Empties the folder left by the previous call so only this selection's files remain.
            if (Directory.Exists(TempPath))
            {
                DirectoryInfo temp = new DirectoryInfo(TempPath);
                // Delete Files  
                foreach (FileInfo file in temp.GetFiles())
                {
                    file.Delete();
                }
                // Delete Folders  
                foreach (DirectoryInfo subDirectory in temp.GetDirectories())
                {
                    subDirectory.Delete(true);
                }
            }

            if (!Directory.Exists(TempPath))
            {
                DirectoryInfo di = Directory.CreateDirectory(TempPath);
                di.Attributes = FileAttributes.Hidden | FileAttributes.Directory;
            }

            str.Append("[");
            str.Append(Environment.NewLine);

            for (int i = 1; i <= outlookApp.ActiveExplorer().Selection.Count; i++)
            {
                if (i > 1)
                {
                    str.Append(",");
                    str.Append(Environment.NewLine);
                }

                // Every selected item is cast to MailItem; a meeting or other item throws and the
                // call returns the exception.
                selectedMail = (Microsoft.Office.Interop.Outlook.MailItem)outlookApp.ActiveExplorer().Selection[i];

                String fileNameToSave = "";
                if (selectedMail.Subject != null)
                {
                      fileNameToSave = selectedMail.Subject;
                }
                else
                {
                      fileNameToSave = "Untitled";
                }

                // Characters illegal in Windows file names are replaced by "_", so "Re: a/b"
                // becomes "Re_ a_b".
                fileNameToSave = System.Text.RegularExpressions.Regex.Replace(fileNameToSave, "[\\\\/:*?<>|\"]+", "_");

                // A folder per index keeps mails with the same subject from overwriting each
                // other.
                if (!Directory.Exists(TempPath + "\\" + i))
                {
                    Directory.CreateDirectory(TempPath + "\\" + i);
                }

                DnDLogger.getLogger().info("mailInfo() : saving the msg file in the temp path :" + TempPath + "\\" + i + "\\" + fileNameToSave + ".msg");

                selectedMail.SaveAs(TempPath + "\\" + i + "\\" + fileNameToSave + ".msg", OlSaveAsType.olMSG);
                
                str.Append("{");
                str.Append(Environment.NewLine);

                str.Append("\"name\" : \"" + HttpUtility.UrlEncode(fileNameToSave + ".msg") + "\",");
                str.Append(Environment.NewLine);
                str.Append("\"path\" : \"" + HttpUtility.UrlEncode((TempPath + "\\" +i+ "\\" + fileNameToSave + ".msg").Replace('\\', '/')) + "\"");
                str.Append(Environment.NewLine);
                str.Append("}");

            }

            str.Append(Environment.NewLine);
            str.Append("]");

        }
        catch (System.Exception e)
        {
            return "Exception :" + e;
        }

        DnDLogger.getLogger().info("mailInfo() : Returning the details to Native" + str.ToString());

        return str.ToString();

    }

    
    public static String getTargetPath(String URL)
    {
        //Activating the Mouse hook. Needed to find the Drop target 
        GetHandle ghObj;
        ghObj = new GetHandle();
        mouseInputHook = new HookInput.Mouse.MouseInput(ghObj);
        mouseInputHook.setHook(true);


        // Blocks here pumping messages until the hook callback calls ExitThread on left or right
        // button up, so the code below runs only after the drop.
        System.Windows.Forms.Application.Run(new ApplicationContext());

        

        DnDLogger.getLogger().info("getTargetPath() :" + URL);

        // The URL ends in "_<temp file name>"; everything after the last underscore is the marker
        // file's name. With no underscore, LastIndexOf returns -1, the first Substring yields the
        // whole string and the second throws.
        String TempFileName = URL.Substring(URL.LastIndexOf('_') + 1);
        URL = URL.Substring(0, URL.LastIndexOf('_'));

        DnDLogger.getLogger().info("TempFile name :" + TempFileName);
        DnDLogger.getLogger().info("URL :" + URL);
        DnDLogger.getLogger().info("Drop action identified.Hook de-activated");
        
        String DesktopPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
        
        int retryCount = 0;
        IntPtr ptr = new IntPtr();
        // GetProcessById throws for an id that no longer exists, so the null check below never
        // sees a null from this call.
        uint processID = 0;

        System.Diagnostics.Process proc = new System.Diagnostics.Process();
        
        
        Point pt;
        pt = Cursor.Position;
        
        // Reads the cursor position after the button release; WindowFromPoint then gives the
        // window under the drop point, whose owning process decides the target type.
        SetCursorPos(pt.X, Cursor.Position.Y);
        ptr = WindowFromPoint(new Point(Cursor.Position.X,Cursor.Position.Y));
        processID = 0;
        GetWindowThreadProcessId(ptr, out processID);
        proc = Process.GetProcessById((int)processID);
        
        if (proc != null)
        {
            Variables.ProcessType = proc.ProcessName;
            DnDLogger.getLogger().info("Process is not null :" + proc.ProcessName);

            // Word and Excel take this branch too: they get a drop directory and handle, but the
            // mail clean-up below runs only for Outlook.
            if (proc.ProcessName.ToUpper().Equals("OUTLOOK") || proc.ProcessName.ToUpper().Equals("WINWORD") || proc.ProcessName.ToUpper().Equals("EXCEL"))
            {
                Variables.ProcessType = proc.ProcessName;

                Variables.DropTargetPath = createTempDropDir(Variables.ProcessType, ptr);
                Variables.WindowHandle = ptr.ToString();

                if (proc.ProcessName.ToUpper() == "OUTLOOK")
                {
                    
                        DnDLogger.getLogger().info("Drop target is Outlook");

                        SetForegroundWindow(ptr);

                        Microsoft.Office.Interop.Outlook.Application oApp = (Microsoft.Office.Interop.Outlook.Application)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new System.Guid("0006F03A-0000-0000-C000-000000000046")));

                        Microsoft.Office.Interop.Outlook.Explorer explorer = null;
                        explorer = oApp.ActiveExplorer();
        
                        Microsoft.Office.Interop.Outlook.MailItem mailItem = null;
                        Microsoft.Office.Interop.Outlook.Explorer selectedObject = null;
                        try
                        {
                              mailItem = explorer.ActiveInlineResponse;

                              if (mailItem != null)
                              {

                                  if (mailItem.Subject != null)
                                  {
                                      DnDLogger.getLogger().info("InlineMail Subject line has the URL. Removing it");
                                      // The dragged link lands in the mail as text, so it is
                                      // stripped from the subject and, for Word-based editors,
                                      // from the body.
                                      mailItem.Subject = mailItem.Subject.Replace(URL, " ");
                                  }

                                  if (mailItem.Body != null)
                                  {

                                      Microsoft.Office.Interop.Outlook.Inspector inspector = mailItem.GetInspector;

                                      DnDLogger.getLogger().info("InlineMail Body has the URL. Removing it");
                                      Object missing = System.Reflection.Missing.Value;

                                      if (inspector.IsWordMail())
                                      {
                                          Microsoft.Office.Interop.Word.Document document = explorer.ActiveInlineResponseWordEditor as Microsoft.Office.Interop.Word.Document;
                                          Microsoft.Office.Interop.Word.Range rng = document.Range(
                                          document.Content.Start,
                                          document.Content.End);
                                          Microsoft.Office.Interop.Word.Find fnd = rng.Find;
                                          fnd.ClearFormatting();
                                          fnd.Text = URL;
                                          fnd.Replacement.ClearFormatting();
                                          fnd.Replacement.Text = "";
                                          object replaceLoc = Microsoft.Office.Interop.Word.WdReplace.wdReplaceAll;

                                          fnd.Execute(ref missing, ref missing,
                                                      ref missing, ref missing, ref missing,
                                                      ref missing, ref missing, ref missing,
                                                      ref missing, ref missing, ref replaceLoc,
                                                      ref missing, ref missing, ref missing,
                                                      ref missing);

                                      }



                                  }


                                  int attachmentCount = mailItem.Attachments.Count;
                                  // Walks attachments from the last down to 1 because Outlook
                                  // collections are 1-based and deleting shifts later indexes; a
                                  // forward loop would skip the item after each delete.
                                  for (int j = attachmentCount; j >= 1; j--)
                                  {
                                      Attachment attachment = mailItem.Attachments[j];

                                      // The drop also attached the marker file itself; only
                                      // attachments whose display name equals it are removed.
                                      if (attachment.DisplayName == TempFileName)
                                      {
                                          attachment.Delete();
                                      }
                                  }


                              }
                              else
                              {

                                  Microsoft.Office.Interop.Outlook.Inspectors inspectors = oApp.Inspectors;
                                  Microsoft.Office.Interop.Outlook.Inspector inspector = oApp.ActiveInspector();
                                  

                                  if (inspector != null)
                                  {

                                      mailItem = inspector.CurrentItem;

                                      if (mailItem != null)
                                      {

                                          if (mailItem.Subject != null)
                                          {
                                              DnDLogger.getLogger().info("Subject line has the URL. Removing it");
                                              mailItem.Subject = mailItem.Subject.Replace(URL, " ");
                                          }

                                          if (mailItem.Body != null)
                                          {


                                              DnDLogger.getLogger().info("Mail Body has the URL. Removing it");
                                              Object missing = System.Reflection.Missing.Value;

                                              Microsoft.Office.Interop.Outlook.Inspector mailInspector = mailItem.GetInspector;

                                              if (mailInspector.IsWordMail())
                                              {
                                                  // Display is called before WordEditor is read, so
                                                  // the inspector has a Word document to search.
                                                  mailItem.Display(Type.Missing);
                                                  Microsoft.Office.Interop.Word.Document document = inspector.WordEditor as Microsoft.Office.Interop.Word.Document;
                                                  Microsoft.Office.Interop.Word.Range rng = document.Range(
                                                  document.Content.Start,
                                                  document.Content.End);
                                                  Microsoft.Office.Interop.Word.Find fnd = rng.Find;
                                                  fnd.ClearFormatting();
                                                  fnd.Text = URL;
                                                  fnd.Replacement.ClearFormatting();
                                                  fnd.Replacement.Text = "";
                                                  object replaceLoc = Microsoft.Office.Interop.Word.WdReplace.wdReplaceAll;

                                                  fnd.Execute(ref missing, ref missing,
                                                              ref missing, ref missing, ref missing,
                                                              ref missing, ref missing, ref missing,
                                                              ref missing, ref missing, ref replaceLoc,
                                                              ref missing, ref missing, ref missing,
                                                              ref missing);

                                              }


                                          }

                                          int attachmentCount = mailItem.Attachments.Count;
                                          for (int j = attachmentCount; j >= 1; j--)
                                          {
                                              Attachment attachment = mailItem.Attachments[j];

                                              if (attachment.DisplayName == TempFileName)
                                              {
                                                  attachment.Delete();
                                              }
                                          }

                                      }

                                      

                                  }
                              }

        
                      }
                      catch (System.Exception e)
                      {
                          DnDLogger.getLogger().error("Exception while getting the outlook mail explorer :" + e, e);
                      }

                      // selectedObject is never assigned, so only mailItem is ever released here.
                      if (mailItem != null) Marshal.ReleaseComObject(mailItem);
                      if (selectedObject != null) Marshal.ReleaseComObject(selectedObject);
                      
                }
            }
            else
            {
                DnDLogger.getLogger().info("Drop target is Not Outlook");



                // Up to five tries, 100 ms apart, to get a foreground window that does not belong
                // to chrome, since the browser may still hold focus just after the drop. If all
                // five return chrome, proc stays chrome and the drop is rejected below.
                while (retryCount < 5)
                {
                    retryCount++;

                    ptr = GetForegroundWindow();

                    processID = 0;
                    GetWindowThreadProcessId(ptr, out processID);
                    proc = Process.GetProcessById((int)processID);

                    System.Threading.Thread.Sleep(100);

                    if (proc.ProcessName != "chrome")
                    {
                        break;
                    }
                }

                DnDLogger.getLogger().info("foreground handle ID : " + ptr);
                DnDLogger.getLogger().info("proc name :" + proc.ProcessName);

                if (proc.ProcessName.ToUpper().Equals("EXPLORER"))
                {
                    DnDLogger.getLogger().info("Drop target is an Explorer");
                    

                    try
                    {


                        String path = null;
                        bool TempFileFound = false;

                        SHDocVw.ShellWindows windows = new SHDocVw.ShellWindows();

                        foreach (SHDocVw.InternetExplorer window in windows)
                        {
                            // Matches the foreground window handle against the open shell windows
                            // to get that folder's path.
                            if (window.HWND == (long)ptr)
                            {
                                path = new Uri(window.LocationURL).LocalPath;
                            }


                        }

                        if (path != null && path != "")
                        {
                            // The marker file proves where the drop went: it is deleted and its
                            // folder, or a direct subfolder of it, becomes the target. Only one
                            // level of subfolders is searched.
                            if (File.Exists(path + "\\" + TempFileName))
                            {
                                File.Delete(path + "\\" + TempFileName);
                                DnDLogger.getLogger().info("File Exists in Explorer : (break) " + path + "\\" + TempFileName);
                                TempFileFound = true;
                            }
                            else
                            {
                                String[] folderpath = Directory.GetDirectories(path);

                                foreach (String spath in folderpath)
                                {
                                    if (File.Exists(spath + "\\" + TempFileName))
                                    {
                                        File.Delete(spath + "\\" + TempFileName);
                                        path = spath;
                                        TempFileFound = true;
                                        break;
                                    }


                                }
                            }

                        }
                        else
                        {

                            // With no window match, every open Explorer window is searched for the
                            // marker file, and the first window that has it wins.
                            DnDLogger.getLogger().info("Finding Drop location");

                            SHDocVw.ShellWindows explorerwindows = new SHDocVw.ShellWindows();

                            foreach (SHDocVw.InternetExplorer window in explorerwindows)
                            {

                                string displayName = Path.GetFileNameWithoutExtension(window.FullName).ToLower();

                                DnDLogger.getLogger().info("Window name : " + displayName);

                                if (displayName.ToLowerInvariant() == "explorer")
                                {

                                    if (window.LocationURL != null && window.LocationURL != "")
                                    {
                                        path = new Uri(window.LocationURL).LocalPath;

                                        DnDLogger.getLogger().info("LocationURL not null" + path);

                                        if (File.Exists(path + "\\" + TempFileName))
                                        {
                                            File.Delete(path + "\\" + TempFileName);
                                            DnDLogger.getLogger().info("File Exists in path : (break) " + path + "\\" + TempFileName);

                                            TempFileFound = true;
                                            break;

                                        }
                                        else
                                        {
                                            String[] folderpath = Directory.GetDirectories(path);

                                            foreach (String spath in folderpath)
                                            {
                                                if (File.Exists(spath + "\\" + TempFileName))
                                                {
                                                    File.Delete(spath + "\\" + TempFileName);
                                                    path = spath;
                                                    TempFileFound = true;

                                                    break;
                                                }


                                            }
                                        }
                                    }
                                    else
                                    {
                                        DnDLogger.getLogger().info("window.LocationURL is null");
                                    }
                                }

                                if (TempFileFound)
                                {
                                    break;
                                }

                            }
                        }


                        if (TempFileFound)
                        {
                            DnDLogger.getLogger().info("Drop target path :" + path);

                            Variables.ProcessType = proc.ProcessName;

                            Variables.DropTargetPath = createTempDropDir(Variables.ProcessType, ptr);
                            // For Explorer and Desktop drops, "handle" carries the folder path,
                            // not a window handle; handleDrop reads it as the destination path.
                            Variables.WindowHandle = path;
                        }
                        else
                        {

                            DnDLogger.getLogger().info("Drop target path is Desktop");

                            if (File.Exists(DesktopPath + "\\" + TempFileName))
                            {
                                File.Delete(DesktopPath + "\\" + TempFileName);

                                // These values are SHCNE_ASSOCCHANGED with SHCNF_FLUSH; the shell
                                // redraws so the deleted marker vanishes from the desktop.
                                SHChangeNotify(0x8000000, 0x1000, IntPtr.Zero, IntPtr.Zero);


                                Variables.ProcessType = "DESKTOP";

                                Variables.DropTargetPath = createTempDropDir(Variables.ProcessType, ptr);
                                Variables.WindowHandle = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                            }
                            else
                            {
                                bool TempFiledesk = false;

                                String[] folderpath = Directory.GetDirectories(DesktopPath);

                                foreach (String spath in folderpath)
                                {
                                    if (File.Exists(spath + "\\" + TempFileName))
                                    {
                                        File.Delete(spath + "\\" + TempFileName);
                                        TempFiledesk = true;

                                        SHChangeNotify(0x8000000, 0x1000, IntPtr.Zero, IntPtr.Zero);

                                        Variables.ProcessType = "DESKTOP";

                                        Variables.DropTargetPath = createTempDropDir(Variables.ProcessType, ptr);
                                        Variables.WindowHandle = spath;

                                        break;
                                    }


                                }

                                if (!TempFiledesk)
                                {
                                    DnDLogger.getLogger().info("NOT A VALID WDK DROP, clearing the temp directory");

                                    // The drop landed nowhere recognised, so browser drag folders
                                    // named "chrome_drag*" under TEMP are removed.
                                    ClearTempDir();

                                    // This sentinel in all three fields tells the caller the drop
                                    // is to be ignored.
                                    Variables.DropTargetPath = "NOTAVALIDWDKDROP";
                                    Variables.WindowHandle = "NOTAVALIDWDKDROP";
                                    Variables.ProcessType = "NOTAVALIDWDKDROP";
                                }


                            }


                        }




                    }
                    catch (System.Exception e)
                    {
                        DnDLogger.getLogger().error("Exception dropping to Explorer " + e, e);

                        Variables.DropTargetPath = "NOTAVALIDWDKDROP";
                        Variables.WindowHandle = "NOTAVALIDWDKDROP";
                        Variables.ProcessType = "NOTAVALIDWDKDROP";
                    }




                }
                else
                {

                    DnDLogger.getLogger().info("NOT A VALID WDK DROP");

                    Variables.DropTargetPath = "NOTAVALIDWDKDROP";
                    Variables.WindowHandle = "NOTAVALIDWDKDROP";
                    Variables.ProcessType = "NOTAVALIDWDKDROP";


                }
            }


        }
        else
        {
            DnDLogger.getLogger().info("Process is NUll");
           

            Variables.DropTargetPath = "NOTAVALIDWDKDROP";
            Variables.WindowHandle = "NOTAVALIDWDKDROP";
            Variables.ProcessType = "NOTAVALIDWDKDROP";

        }
            

        // Values are inserted without escaping, so a quote or backslash left in them would break
        // the JSON; backslashes are turned into slashes.
        StringBuilder str;

        str = new StringBuilder();
        str.Append("{");
        str.Append(Environment.NewLine);

        str.Append("\"type\" : \"" + Variables.ProcessType + "\",");
        str.Append(Environment.NewLine);
        str.Append("\"handle\" : \"" + Variables.WindowHandle.Replace('\\', '/') + "\",");
        str.Append(Environment.NewLine);
        str.Append("\"path\" : \"" + Variables.DropTargetPath.Replace('\\', '/')+ "\"");
        str.Append(Environment.NewLine);
        str.Append("}");
        

        DnDLogger.getLogger().info("Returning the details to Native" + str.ToString());

        return str.ToString();

        

    }

    /// <summary>
    /// Deletes only TEMP subfolders whose names start with "chrome_drag"; files and other folders
    /// are left alone.
    /// </summary>
    private static void ClearTempDir()
    {
        String TempPath = System.Environment.GetEnvironmentVariable("TEMP");
        if (Directory.Exists(TempPath))
        {
            DirectoryInfo temp = new DirectoryInfo(TempPath);
            // Delete Folders  
            foreach (DirectoryInfo subDirectory in temp.GetDirectories())
            {
                if (subDirectory.Name.StartsWith("chrome_drag"))
                {
                    subDirectory.Delete(true);
                }

            }
        }
        
    }

    /// <summary>
    /// Empties %TEMP%\.wdkDropTemp and returns a fresh "&lt;type&gt;_&lt;handle&gt;" subfolder, so
    /// only the latest drop's files live there. For a handle 0x1A2B of an EXPLORER window the
    /// folder is ".wdkDropTemp\EXPLORER_6699".
    /// </summary>
    public static String createTempDropDir(String Type, IntPtr HandleID)
    {
        DnDLogger.getLogger().info("createTempDropDir()");

        String DropTempPath = System.Environment.GetEnvironmentVariable("TEMP") + @"\.wdkDropTemp";

        if (Directory.Exists(DropTempPath))
        {
            DnDLogger.getLogger().info("TempDropDir Exist, clearing the files and Sub Folders");
            DirectoryInfo DropTemp = new DirectoryInfo(DropTempPath);
            // Delete Files  
            foreach (FileInfo file in DropTemp.GetFiles())
            {
                file.Delete();
            }
            // Delete Folders  
            foreach (DirectoryInfo subDirectory in DropTemp.GetDirectories())
            {
                subDirectory.Delete(true);
            }
        }

        if (!Directory.Exists(DropTempPath))
        {
            DnDLogger.getLogger().info("creating the temp Directory");
            DirectoryInfo di = Directory.CreateDirectory(DropTempPath);
            di.Attributes = FileAttributes.Hidden | FileAttributes.Directory;
        }

        DirectoryInfo dropDir = Directory.CreateDirectory(DropTempPath + "\\" + Type + "_" + HandleID);
        
        return dropDir.FullName;

    }

    /// <summary>
    /// Files in sourcePath are named "&lt;prefix&gt;_&lt;name&gt;"; the text up to the first
    /// underscore is dropped before copying, moving or attaching. The return is "DONE", or
    /// "Exception :..." when Outlook attaching fails.
    /// </summary>
    public static String handleDrop(String processType, String handleId , String sourcePath)
    {
        DnDLogger.getLogger().info("handleDrop()");

        if (processType.ToUpper().Equals("DESKTOP"))
        {
            DnDLogger.getLogger().info("handleDrop()_Drop target is Desktop");

            String DesktopPath = handleId;

            DirectoryInfo temp = new DirectoryInfo(sourcePath);
            foreach (FileInfo file in temp.GetFiles())
            {

                String newFileName = file.Name;
                // With no underscore, IndexOf is -1 and the whole name is kept.
                newFileName = newFileName.Substring(newFileName.IndexOf('_') + 1);

                string[] files = System.IO.Directory.GetFiles(DesktopPath);
                string extension = "";
                if (file.Extension != null && file.Extension != "")
                {
                    extension = file.Extension;
                }
                int x = 1;
                String deskPath = DesktopPath + "\\" + newFileName;
                // Name clashes get a counter: with "a.txt" and "a(1).txt" present, the copy
                // becomes "a(2).txt".
                while (File.Exists(deskPath))
                {
                    var fileName = String.Format("{0}({1})", System.IO.Path.GetFileNameWithoutExtension(newFileName), x++);
                    deskPath = DesktopPath + "\\" + fileName + extension;
                }

                DnDLogger.getLogger().info("handleDrop()_Copying file " + newFileName + " to Desktop");

                // Desktop copies the files while Explorer moves them; either way sourcePath is
                // emptied at the end.
                File.Copy(sourcePath + "\\" + file.Name, deskPath);

            }

            SHChangeNotify(0x8000000, 0x1000, IntPtr.Zero, IntPtr.Zero);
        }
        else if (processType.ToUpper().Equals("EXPLORER"))
        {
            DnDLogger.getLogger().info("handleDrop()_Drop target is an Explorer");

            String path = handleId;

            if (path != null && path != "")
            {
                DnDLogger.getLogger().info("handleDrop()_Drop target path" + path);

                DirectoryInfo temp = new DirectoryInfo(sourcePath);
                foreach (FileInfo file in temp.GetFiles())
                {

                    String newFileName = file.Name;
                    newFileName = newFileName.Substring(newFileName.IndexOf('_') + 1);

                    string[] files = System.IO.Directory.GetFiles(path);
                    string extension = "";
                    if (file.Extension != null && file.Extension != "")
                    {
                        extension = file.Extension;
                    }
                    int x = 1;
                    String explorerPath = path + "\\" + newFileName;
                    while (File.Exists(explorerPath))
                    {
                        var fileName = String.Format("{0}({1})", System.IO.Path.GetFileNameWithoutExtension(newFileName), x++);
                        explorerPath = path + "\\" + fileName + extension;
                    }

                    DnDLogger.getLogger().info("moving the file to " + explorerPath);

                    file.MoveTo(explorerPath);

                }
            }
        }
        else if (processType.ToUpper() == "OUTLOOK")
        {
            DnDLogger.getLogger().info("handleDrop()_drop target is Outlook");

            // The handle is the window handle in decimal, as getTargetPath returned it.
            IntPtr ptr = new IntPtr(Convert.ToInt32(handleId));
            SetForegroundWindow(ptr);

            Microsoft.Office.Interop.Outlook.Application oApp = (Microsoft.Office.Interop.Outlook.Application)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new System.Guid("0006F03A-0000-0000-C000-000000000046")));

            Microsoft.Office.Interop.Outlook.Explorer explorer = null;
            explorer = oApp.ActiveExplorer();
            
            Microsoft.Office.Interop.Outlook.MailItem mailItem = null;
            Microsoft.Office.Interop.Outlook.Explorer selectedObject = null;
            
            try
            {


                mailItem = explorer.ActiveInlineResponse;

                if (mailItem != null)
                {

                    DirectoryInfo temp = new DirectoryInfo(sourcePath);
                    foreach (FileInfo file in temp.GetFiles())
                    {
                        String newFileName = file.Name;
                        newFileName = newFileName.Substring(newFileName.IndexOf('_') + 1);
                        // The file is renamed inside sourcePath first so the attachment shows the
                        // stripped name.
                        File.Move(file.FullName, sourcePath + "\\" + newFileName);

                        mailItem.Attachments.Add(sourcePath + "\\" + newFileName, OlAttachmentType.olEmbeddeditem, 1, newFileName);
                        DnDLogger.getLogger().info("handleDrop()_" + newFileName + " is added as an Attachment");
                    }




                }
                else
                {


                    Microsoft.Office.Interop.Outlook.Inspectors inspectors = oApp.Inspectors;
                    Microsoft.Office.Interop.Outlook.Inspector inspector = oApp.ActiveInspector();
                     

                    if (inspector != null)
                    {
                        mailItem = inspector.CurrentItem;

                        DirectoryInfo temp = new DirectoryInfo(sourcePath);
                        foreach (FileInfo file in temp.GetFiles())
                        {
                            String newFileName = file.Name;
                            newFileName = newFileName.Substring(newFileName.IndexOf('_') + 1);

                            File.Move(file.FullName, sourcePath + "\\" + newFileName);

                            mailItem.Attachments.Add(sourcePath + "\\" + newFileName, OlAttachmentType.olEmbeddeditem, 1, newFileName);
                            DnDLogger.getLogger().info("handleDrop()_" + newFileName + " is added as an Attachment");
                        }

                    }
                    else
                    {


                        // With no inline reply and no open inspector, a new mail is created and
                        // shown with the files attached.
                        mailItem = (Microsoft.Office.Interop.Outlook.MailItem)oApp.Application.CreateItem(OlItemType.olMailItem);
                        DirectoryInfo temp = new DirectoryInfo(sourcePath);
                        foreach (FileInfo file in temp.GetFiles())
                        {
                            String newFileName = file.Name;
                            newFileName = newFileName.Substring(newFileName.IndexOf('_') + 1);

                            File.Move(file.FullName, sourcePath + "\\" + newFileName);

                            mailItem.Attachments.Add(sourcePath + "\\" + newFileName, OlAttachmentType.olEmbeddeditem, 1, newFileName);
                            DnDLogger.getLogger().info("handleDrop()_" + newFileName + " is added as an Attachment");
                        }

                        mailItem.Display(false);

                    }




                }
                
                
            }
            catch (System.Exception e)
            {
                return "Exception :" + e;
            }

            if (mailItem != null) Marshal.ReleaseComObject(mailItem);
            if (selectedObject != null) Marshal.ReleaseComObject(selectedObject);



        }

        // Runs after every branch, including an unknown processType, so the dropped files are
        // always cleared unless an exception returned earlier.
        if (Directory.Exists(sourcePath))
        {

            DnDLogger.getLogger().info("handleDrop()_Clearing the Source path");

            DirectoryInfo temp = new DirectoryInfo(sourcePath);
            // Delete Files  
            foreach (FileInfo file in temp.GetFiles())
            {
                file.Delete();
            }
            // Delete Folders  
            foreach (DirectoryInfo subDirectory in temp.GetDirectories())
            {
                subDirectory.Delete(true);
            }
        }

        return "DONE";
    }
}
