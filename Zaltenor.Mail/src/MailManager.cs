/*
 * Gathers message headers from a set of files into a caller's collection, raises progress and
 * per-file failure events along the way, and loads or saves single messages. CollectHeaders groups
 * paths or links by source file into a CollectList, then _CollectHeaders visits each existing file
 * in order. Container files are opened with a MailReader and walked folder by folder via
 * GetAllHeadersFromContainer, or read entry by entry when links name their messages. Other files
 * are read as one message through Broker2Class. The static
 * library object must be created once through InitMVCOM, _busy rejects a collection started while
 * another runs, and reader calls on the folder walk and the container load path take the
 * MailReader.SyncObj lock.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using MVCOM;
using Zaltenor.Toys;

namespace Zaltenor.Mail
{
  /// <summary>
  /// Interface to the MVComLib COM object.
  /// </summary>
  public class MailManager: IMailManager, IAppModule
  {
    /// <summary>
    /// Set for the length of a CollectHeaders call; the finally block always clears it, and a call
    /// that finds it set throws a WarningException.
    /// </summary>
    private bool _busy = false;
    /// <summary>
    /// Process-wide library object, created by InitMVCOM and shared by every instance.
    /// </summary>
    private static MVCOM.Library _mvcom_library;
    private string dateFormat = "MM/dd/yyyy hh:mm:ss tt";

    /// <summary>
    /// The pattern given here is passed to every MailReader and header extraction, so dates in
    /// returned headers follow it.
    /// </summary>
    public MailManager(string dateFormat = "MM/dd/yyyy hh:mm:ss tt")
    {
      this.dateFormat = dateFormat;
    }
    
    /// <summary>
    /// Creates the shared library object and applies the licence and the date and time formats; a
    /// second call throws CriticalException because the static field is already set.
    /// </summary>
    public static void InitMVCOM(string login, string serial, string dateFormat, string timeFormat)
    {
      if (_mvcom_library != null)
        throw new CriticalException("Oops! MVCOM library object exists.");
      
      _mvcom_library = new MVCOM.LibraryClass();
      _mvcom_library.SetLicenseInfo(login, serial);
      _mvcom_library.DateFormat = dateFormat;
      _mvcom_library.TimeFormat = timeFormat;
      _mvcom_library.UseMAPIIfPossible = false;
    }
    
    /// <summary>
    /// In recursive mode this reads the current folder's own headers first, then enters each
    /// subfolder and returns to the remembered folder afterwards, so sibling names from GetFolders
    /// keep applying. Each reader call takes the lock on its own rather than holding it across the
    /// walk. Always returns true; reader errors propagate to the caller.
    /// </summary>
    private bool GetAllHeadersFromContainer(MailReader reader, ref List<MailHeader> headers, bool recursive)
    {
      if (recursive)
      {
        string currentFolder = string.Empty;
        lock (MailReader.SyncObj)
        {
          currentFolder = reader.CurrentFolder;
        }
        this.GetAllHeadersFromContainer(reader, ref headers, false);
        // Stays empty for a folder without subfolders, which ends the recursion at that level.
        string[] subfolders = new string[0];
        lock (MailReader.SyncObj)
        {
          if (reader.HasSubfolders())
          {
            subfolders = reader.GetFolders();
          }
        }
        for (int i = 0; i < subfolders.Length; ++i)
        {
          lock (MailReader.SyncObj)
          {
            reader.ChangeFolder(subfolders[i]);
          }
          GetAllHeadersFromContainer(reader, ref headers, recursive);
          lock (MailReader.SyncObj)
          {
            reader.ChangeFolder(currentFolder);
          }
        }
      }
      else
      {
        MailHeader mailHeader = null;
        lock (MailReader.SyncObj)
        {
          // Reset rewinds to the folder's first header; ReadNextHeader returns null once the
          // folder is exhausted, which ends the loop.
          reader.Reset();
          mailHeader = reader.ReadNextHeader();
        }
        while (mailHeader != null)
        {
          headers.Add(mailHeader);
          lock (MailReader.SyncObj)
          {
            mailHeader = reader.ReadNextHeader();
          }
        }
      }
      return true;
    }

    /// <summary>
    /// Same folder walk as GetAllHeadersFromContainer, but each header's entry id is used to load
    /// the full item.
    /// </summary>
    private bool GetAllMailsFromContainer(MailReader reader, ref List<MailItem> mailItems, bool recursive)
    {
      if (recursive)
      {
        string currentFolder = string.Empty;
        lock (MailReader.SyncObj)
        {
          currentFolder = reader.CurrentFolder;
        }
        GetAllMailsFromContainer(reader, ref mailItems, false);
        string[] subfolders = new string[0];
        lock (MailReader.SyncObj)
        {
          if (reader.HasSubfolders())
          {
            subfolders = reader.GetFolders();
          }
        }
        for (int i = 0; i < subfolders.Length; ++i)
        {
          lock (MailReader.SyncObj)
          {
            reader.ChangeFolder(subfolders[i]);
          }
          GetAllMailsFromContainer(reader, ref mailItems, recursive);
          lock (MailReader.SyncObj)
          {
            reader.ChangeFolder(currentFolder);
          }
        }
      }
      else
      {
        MailHeader mailHeader = null;
        lock (MailReader.SyncObj)
        {
          reader.Reset();
          mailHeader = reader.ReadNextHeader();
        }
        while (mailHeader != null)
        {
          MailItem mailItem = null;
          // A message that fails to load is written to the console and skipped, so one bad item
          // does not stop the rest of the folder.
          try
          {
            lock (MailReader.SyncObj)
            {
              mailItem = reader.ReadItem(mailHeader.EntryId);
            }
            mailItems.Add(mailItem);
          }
          catch (Exception ex)
          {
            Console.WriteLine(ex.Message);
          }
          lock (MailReader.SyncObj)
          {
            mailHeader = reader.ReadNextHeader();
          }
        }
      }
      return true;
    }

    /// <summary>
    /// PST, OST and MBOX files, judged by extension, are opened at the root folder and walked
    /// recursively; any other file is read as one message. The result is false on any exception,
    /// when no reader exists for the file, or when nothing was read, such as an empty container.
    /// </summary>
    public bool GetMailItemsFromFile(string fileName, out List<MailItem> mailItemList)
    {
      mailItemList = new List<MailItem>();
      try
      {
        MailFileFormat fileType = Helper.GetFileTypeByExtension(fileName);
        if (fileType == MailFileFormat.PST ||
          fileType == MailFileFormat.OST ||
          fileType == MailFileFormat.MBOX)
        {
          MailReader reader = null;
          try
          {
            reader = MailReader.ReaderForPath(fileName, false, dateFormat);
            if (reader != null)
            {
              MailContainerPath mailContainerPath = new MailContainerPath(fileName, "\\", true);
              reader.Open(mailContainerPath);
              this.GetAllMailsFromContainer(reader, ref mailItemList, true);
            }
            else
            {
              return false;
            }
          }
          finally
          {
            // Runs even when the walk throws, so the container is closed before the outer catch
            // turns the failure into false.
            if (reader != null)
            {
              reader.Close();
            }
          }
        }
        else
        {
          MailHeader mailHeader = LoadMailHeader(fileName);
          if (mailHeader != null)
          {
            MailItem mailItem = LoadMailUnsafe(mailHeader);
            mailItemList.Add(mailItem);
          }
          else
          {
            return false;
          }
        }
      }
      catch (Exception)
      {
        return false;
      }
      return mailItemList.Count > 0;
    }

    //
    // Interface IMailManager.Implementation:
    //

    public event EventHandler<ProgressStatusEventArgs> ProgressStep;

    public event EventHandler<ProgressExceptionEventArgs> ProgressException;

    public MailItem LoadMail(MailLink link)
    {
      // Context.Yield runs before each load; the load itself is delegated unchanged.
      Context.Yield();
      return LoadMailUnsafe(link);
    }

    public MailItem LoadMail(string sourcePath, string entryId, MailFileFormat sourceFormat)
    {
      Context.Yield();
      return LoadMailUnsafe(sourcePath, entryId, sourceFormat);
    }
    
    /// <summary>
    /// A null link gives null instead of an exception.
    /// </summary>
    public MailItem LoadMailUnsafe(MailLink link)
    {
      MailItem result = null;
      if (link != null)
        result = LoadMailUnsafe(link.SourcePath, link.EntryId, link.SourceFormat);
      return result;
    }
    
    /// <summary>
    /// PST, OST and MBOX go through a container reader with entryId; every other format is read as
    /// a standalone file from sourcePath, and entryId is not used. An empty sourcePath throws
    /// before either branch.
    /// </summary>
    public MailItem LoadMailUnsafe(string sourcePath, string entryId, MailFileFormat sourceFormat)
    {
      MailItem result = null;
      if (string.IsNullOrEmpty(sourcePath))
        throw new CriticalException("info.SourcePath is empty!");
      
      if (MailFileFormat.PST == sourceFormat ||
        MailFileFormat.OST == sourceFormat ||
        MailFileFormat.MBOX == sourceFormat)
        result = _LoadMailUnsafePst(sourcePath, entryId);
      else
        result = _LoadMailUnsafeSingle(sourcePath);
      return result;
    }

    /// <summary>
    /// Each path becomes its own CollectPath with LoadAll set. The return value is the number of
    /// headers added, taken from _CollectHeaders.
    /// </summary>
    public long CollectHeaders(IEnumerable<string> paths, ICollection<MailHeader> to)
    {
      long result = 0;

      if (_busy)
        throw new WarningException(Localizer.MailManager_WarningBusy);
      _busy = true;

      try
      {
        CollectList clist = new CollectList();
        foreach (string path in paths)
          clist.Add(path);

        result = _CollectHeaders(clist, to);
      }
      finally
      {
        _busy = false;
      }
      return result;
    }

    /// <summary>
    /// Links sharing a source path merge into one CollectPath whose entry list grows. The
    /// collection pass reads only the named entries of a container, and every header of a
    /// container whose links name none.
    /// </summary>
    public long CollectHeaders(IEnumerable<MailLink> links, ICollection<MailHeader> to)
    {
      long result = 0;

      if (_busy)
        throw new WarningException(Localizer.MailManager_WarningBusy);
      _busy = true;

      try
      {
        CollectList clist = new CollectList();
        foreach (MailLink link in links)
          clist.Add(link);

        result = _CollectHeaders(clist, to);
      }
      finally
      {
        _busy = false;
      }
      return result;
    }

    public IMailEnumerator EnumerateMails(MailLink[] array)
    {
      return new MailEnumerator(array);
    }

    public long SearchMails(string[] paths, string regex, SearchOptions options, ICollection<MailHeader> to)
    {
      return 0;
    }

    //
    // Internal implementation:
    //

    internal bool _CollectHeaders(MailReader reader, string[] entries, ICollection<MailHeader> to, ProgressStatus status, ProgressStatusEventArgs args)
    {
      // Each listed entry id is read as a full item and only its header is kept, and the item is
      // released. Returns true only when a ProgressStep handler sets Canceled, which stops the
      // loop; with no handler every entry is read.
      bool result = false;
      foreach (string entryId in entries)
      {
        MailHeader header;
        lock (MailReader.SyncObj)
        {
          using (MailItem item = reader.ReadItem(entryId))
            header = item.Header;
        }
        to.Add(header);

        status.Step++;
        if (ProgressStep != null)
        {
          if (status.Total <= status.Step)
            status.Total = status.Step;
          // args is reused across events; its Status is overwritten with a snapshot of the counter
          // before each raise, so a handler sees the current step.
          status.CopyTo(args.Status);
          ProgressStep(this, args);

          if (args.Canceled)
          {
            result = true;
            break;
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Reads the current folder from its first header. Example: a folder of three headers with no
    /// cancel adds three, advances Step by three and returns false; a cancel breaks out and returns
    /// true.
    /// </summary>
    internal bool _CollectHeaders(MailReader reader, ICollection<MailHeader> to, ProgressStatus status, ProgressStatusEventArgs args)
    {
      bool result = false;
      reader.Reset();
      for (; ;)
      {
        MailHeader mailHeader = reader.ReadNextHeader();
        if (mailHeader == null)
          return result;

        to.Add(mailHeader);

        status.Step++;
        if (ProgressStep != null)
        {
          if (status.Total <= status.Step)
            status.Total = status.Step;
          status.CopyTo(args.Status);
          ProgressStep(this, args);

          if (args.Canceled)
            break;
        }
      }
      result = true;
      return result;
    }

    /// <summary>
    /// Sums CountDir for this folder and every descendant, returning to the starting folder after
    /// each subfolder so siblings resolve from the same place.
    /// </summary>
    private long _RecursiveCountHeaders(MailReader reader)
    {
      string currentFolder = reader.CurrentFolder;
      long count = reader.CountDir;
      if (reader.HasSubfolders())
      {
        string[] subfolders = reader.GetFolders();
        for (int i=0; i < subfolders.Length; ++i)
        {
          reader.ChangeFolder(subfolders[i]);
          count += _RecursiveCountHeaders(reader);
          reader.ChangeFolder(currentFolder);
        }
      }
      return count;
    }

    /// <summary>
    /// Returns true, without descending, only when the pass over the starting folder is cancelled;
    /// subfolder results are not examined, so every subfolder is still visited.
    /// </summary>
    private bool _RecursiveCollectHeaders(MailReader reader, ICollection<MailHeader> to, ProgressStatus status, ProgressStatusEventArgs eventArgs)
    {
      string currentFolder = reader.CurrentFolder;
      if (_CollectHeaders(reader, to, status, eventArgs))
        return true;
      if (reader.HasSubfolders())
      {
        string[] subfolders = reader.GetFolders();
        for (int i = 0; i < subfolders.Length; ++i)
        {
          reader.ChangeFolder(subfolders[i]);
          _RecursiveCollectHeaders(reader, to, status, eventArgs);
          reader.ChangeFolder(currentFolder);
        }
      }
      return false;
    }

    /// <summary>
    /// One "prepare" event goes out before any reading, then the caption changes for per-header
    /// events. Step counts every header added and is the return value.
    /// </summary>
    internal long _CollectHeaders(CollectList clist, ICollection<MailHeader> to)
    {
      ProgressStatus status = new ProgressStatus();
      ProgressStatusEventArgs args = new ProgressStatusEventArgs();
      status.Text = Localizer.MailManager_PrepareCaption;
      // Total comes from CollectList.Count, which adds 1 per single file and EmailInPST per
      // container. Example: one container and two single files give 2 + 0 = 2, whatever the
      // container holds; a step past that estimate raises Total with it.
      status.Total = clist.Count;
      if (ProgressStep != null)
      {
        args.Assign(status);
        ProgressStep(this, args);
      }

      status.Text = Localizer.MailManager_ProgressCaption;

      bool quit = false;
      // quit is checked only between paths, so a cancel takes effect after the current file's
      // headers have all been added.
      foreach (CollectPath cpath in clist)
      {
        if (quit)
          break;

        // A path that no longer exists adds nothing, takes no step and raises no failure event.
        if (System.IO.File.Exists(cpath.Path))
        {
          if (Helper.IsMailContainer(cpath.Path))
          {
            MailReader reader = null;
            try
            {
              reader = MailReader.ReaderForPath(cpath.Path, true, dateFormat);
              // Links naming messages read those entries alone; a whole container is walked.
              if (reader != null && !cpath.LoadAll)
                quit = _CollectHeaders(reader, cpath.Entries, to, status, args);
              else if (reader != null)
              {
                List<MailHeader> headers = new List<MailHeader>();
                // The whole container tree is read into a local list before anything reaches `to`,
                // so per-header events start only after the full read.
                this.GetAllHeadersFromContainer(reader, ref headers, true);
                foreach (MailHeader mailHeader in headers)
                {
                  to.Add(mailHeader);
                  status.Step++;
                  if (ProgressStep != null)
                  {
                    if (status.Total <= status.Step)
                      status.Total = status.Step;
                    status.CopyTo(args.Status);
                    ProgressStep(this, args);
                    quit = args.Canceled;
                  }
                }
              }
            }
            catch (CancelException)
            {
              // A cancel raised while reading closes the reader and moves on to the next path
              // without a failure event.
              if (reader != null)
                reader.Close();
            }
            catch (Exception ex)
            {
              if (reader != null)
                reader.Close();
              // With no ProgressException handler the failure is rethrown and ends the whole
              // collection; with one, the handler's Canceled decides whether the next path is
              // read.
              if (ProgressException == null)
                throw;
              ProgressExceptionEventArgs e = new ProgressExceptionEventArgs(cpath.Path, ex);
              ProgressException(this, e);
              quit = e.Canceled;
            }
          }
          else
          {
            // The file is read as a single message through Broker2Class; a failure is reported
            // only when a handler exists and is otherwise skipped.
            try
            {
              MailHeader mailHeader = LoadMailHeader(cpath.Path);
              
              to.Add(mailHeader);
              status.Step++;
              if (ProgressStep != null)
              {
                if (status.Total <= status.Step)
                  status.Total = status.Step;
                status.CopyTo(args.Status);
                ProgressStep(this, args);
                quit = args.Canceled;
              }
            }
            catch (Exception ex)
            {
              if (ProgressException != null)
              {
                ProgressExceptionEventArgs e = new ProgressExceptionEventArgs(cpath.Path, ex);
                ProgressException(this, e);
                quit = e.Canceled;
              }
            }
          }
        }
      }
      return status.Step;
    }

    public void SaveMail(MailLink link, string path)
    {
      // PST, OST and MBOX messages are loaded and written with MailItem.Save, then disposed; any
      // other source is copied byte for byte, and File.Copy without overwrite throws when path
      // already exists.
      if (link.SourceFormat == MailFileFormat.PST || link.SourceFormat == MailFileFormat.OST ||
        link.SourceFormat == MailFileFormat.MBOX)
      {
        using (MailItem mailItem = LoadMailUnsafe(link))
        {
          mailItem.Save(path);
        }
      }
      else
      {
        System.IO.File.Copy(link.SourcePath, path);
      }
    }

    //
    // IAppModule:
    //

    public void Init()
    {
    }

    //
    // IAppModule:
    //

    public void Run()
    {
    }

    //
    // IAppModule:
    //

    public void Done()
    {
    }

    /// <summary>
    /// Reads only the header of a standalone file and releases the COM object once _ExtractHeader
    /// has built the MailHeader.
    /// </summary>
    public MailHeader LoadMailHeader(string path)
    {
      MVCOM.MailItem mitem = (new Broker2Class()).ReadHeaderAsItem(path);
      MailHeader mailHeader = MailReader._ExtractHeader(mitem, dateFormat);
      Marshal.ReleaseComObject(mitem);
      return mailHeader;
    }

    /// <summary>
    /// An IOException becomes an ErrorException naming the path; a null COM item gives a null
    /// result.
    /// </summary>
    private MailItem _LoadMailUnsafeSingle(string path)
    {
      MailItem result = null;
      try
      {
        MVCOM.MailItem mitem = (new Broker2Class()).ReadItem(path);
        if (mitem != null)
          result = new MailItem(mitem);
      }
      catch (System.IO.IOException ex)
      {
        throw new ErrorException(Localizer.MailManager_UnableToReadFile + " " + path, ex);
      }
      return result;
    }

    /// <summary>
    /// Creating the reader and reading the item both happen under SyncObj, so no other locked
    /// reader call can interleave. Returns null when no reader exists for the path.
    /// </summary>
    private MailItem _LoadMailUnsafePst(string path, string entryId)
    {
      MailItem result = null;
      try
      {
        lock (MailReader.SyncObj)
        {
          MailReader reader = MailReader.ReaderForPath(path, true, dateFormat);
          
          if (reader != null)
            result = reader.ReadItem(entryId);
        }
      }
      catch (System.IO.IOException ex)
      {
        throw new ErrorException(Localizer.MailManager_UnableToReadFile + " " + path, ex);
      }
      return result;
    }
  }

  /// <summary>
  /// One source file within a collection: a null entry list means every message (LoadAll), a list
  /// means specific entry ids.
  /// </summary>
  public class CollectPath
  {
    private string _path;
    private List<string> _entries;

    public CollectPath(string path)
    {
      _path = path;
    }

    public CollectPath(string path, string entry)
    {
      _path = path;
      if (!string.IsNullOrEmpty(entry))
        AddEntry(entry);
    }

    public string Path { get { return _path; } }
    public string[] Entries { get { return _entries.ToArray(); } }
    public bool LoadAll { get { return _entries == null; } }

    /// <summary>
    /// An empty entry drops the list and switches back to LoadAll, while a later non-empty entry
    /// starts a new list. Example: adding "a", "", "b" leaves Entries as ["b"].
    /// </summary>
    public void AddEntry(string entry)
    {
      if (string.IsNullOrEmpty(entry))
      {
        if (_entries != null)
          _entries = null;
      }
      else
      {
        if (_entries == null)
          _entries = new List<string>();
        _entries.Add(entry);
      }
    }
  }

  /// <summary>
  /// Holds paths in insertion order, one CollectPath per distinct path string, with a running item
  /// estimate used as the progress total.
  /// </summary>
  public class CollectList: IEnumerable<CollectPath>
  {
    private List<CollectPath> _col = new List<CollectPath>();
    private long _count = 0;
    /// <summary>
    /// Amount added to Count for a whole container, whose real size is unknown before it is opened.
    /// </summary>
    public const long EmailInPST = 0;

    public CollectList()
    {
    }
    
    public void Add(string path)
    {
      _col.Add(new CollectPath(path));
      if (Helper.IsMailContainer(path))
        _count += EmailInPST;
      else
        _count++;
    }

    /// <summary>
    /// A link whose path is already held adds its entry to that CollectPath. Count grows by 1 per
    /// link except a PST link without an entry id, which adds EmailInPST. Example: links (a.pst,
    /// "x") and (a.pst, "y") give one CollectPath with entries [x, y] and Count 2.
    /// </summary>
    public void Add(MailLink link)
    {
      CollectPath cpath = FindPath(link.SourcePath);
      if (cpath == null)
      {
        _col.Add(new CollectPath(link.SourcePath, link.EntryId));
      }
      else
      {
        cpath.AddEntry(link.EntryId);
      }
      if (link.SourceFormat == MailFileFormat.PST)
      {
        if (string.IsNullOrEmpty(link.EntryId))
          _count += EmailInPST;
        else
          _count++;
      }
      else
      {
        _count++;
      }
    }

    public void Clear()
    {
      _col.Clear();
      _count = 0;
    }

    public long Count { get { return _count; } }

    /// <summary>
    /// Linear scan using exact, case-sensitive string equality, so paths differing only in case are
    /// held as separate entries.
    /// </summary>
    public CollectPath FindPath(string path)
    {
      CollectPath result = null;
      foreach (CollectPath cpath in _col)
      {
        if (cpath.Path == path)
        {
          result = cpath;
          break;
        }
      }
      return result;
    }

    public IEnumerator<CollectPath> GetEnumerator()
    {
      return _col.GetEnumerator();
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
      return _col.GetEnumerator();
    }
  }

}
