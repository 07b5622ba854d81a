using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using Microsoft.Extensions.Logging;

namespace VeltaZa.Backend.FileSystem.DatabaseLoader
{
  [DebuggerDisplay("Current = {Current}, Directory = {_directoryFullName}")]
  internal class DirectoryEnumerator : IEnumerator<CurrentData>
  {
    /// <summary>
    /// AttributesToSkip is None, so hidden and system entries are listed too. Recursion stays off
    /// because subdirectories are walked through the directory stack instead.
    /// </summary>
    private static readonly EnumerationOptions Options = new()
      {
        AttributesToSkip = FileAttributes.None,
        IgnoreInaccessible = true,
        ReturnSpecialDirectories = false,
        MatchType = MatchType.Win32,
        RecurseSubdirectories = false,
      };

    #region private Fields ========================================================================================

    private readonly DirectoryInfo _directoryInfo;
    private readonly Volume        _volume;
    private readonly bool          _volumeIsNetwork;
    private readonly bool          _isUnixLike = PlatformInfo.IsLinux() || PlatformInfo.IsMacOs();
    private          bool          _isDisposed;
    private          ILogger?      _logger;

    private EnumerationState? _state;
    private DirectoryStack? _directoryStack;
    private int _currentSaveParentPosition = -1;

    private bool _started;

    private IEnumerator<FileSystemInfo>? _enumerator;
    private DirectoryInfo?               _enumeratorDi;
    private DirectoryTask?               _enumeratorDt;

    private string? _directoryFullName;
    private CurrentData _current;
    private IndexExt? _referenceExt;
    private int       _directoryDepthCount;

    #endregion

    #region Constructor ========================================================================================

    public DirectoryEnumerator(Volume volume, DirectoryInfo rootDirectory, IndexExt? ie)
    {
      if (rootDirectory == null) throw new ArgumentNullException(nameof(rootDirectory));
      _volume = volume ?? throw new ArgumentNullException("vol");
      var name = volume.Name;
      _directoryInfo = rootDirectory;
      // Counts as network only when the volume has a UNC path and a Network drive type; either one
      // alone is not enough.
      _volumeIsNetwork = volume is
      {
        UncPath: not null, DriveType: DriveType.Network,
      };

      // reset any loop
      _enumerator                   = null;
      _enumeratorDi                 = null;
      _enumeratorDt                 = null;
      _directoryFullName            = null;
      _currentSaveParentPosition    = -1;
      _logger                       = null;
      _state                        = null;
      _directoryStack               = null;
      _current                      = default;
      _directoryDepthCount          = 0;
      _referenceExt                 = ie;
      _started                      = false;
      _isDisposed                   = false;
    }

    public void Start(ILogger? logger, EnumerationState state)
    {
      if (state == null) throw new ArgumentNullException(nameof(state));
      DisposeEnumerator();
      _enumerator                   = null;
      _enumeratorDi                 = null;
      _enumeratorDt                 = null;
      _directoryFullName            = null;
      _currentSaveParentPosition    = -1;
      _started                      = true;
      _state                        = state;
      _logger                       = logger;

      if (state.DirectoryStack == null)
      {
        _directoryStack = new DirectoryStack(1);
        state.DirectoryStack = _directoryStack;
      }
      else
      {
        _directoryStack = state.DirectoryStack;
      }

      // The start task is popped, so it is not on the stack. _currentSaveParentPosition stays -1,
      // so the next MoveToNextDirectory call has nothing to remove.
      var task = _directoryStack.Pop();
      if (task == null || !OpenDirectory(task))
      {
        MoveToNextDirectory();
      }
    }

    #endregion

    #region Properties =============================================================================================

    /// <summary>
    /// Gets the state that holds the directory stack and the counters of this enumeration.
    /// </summary>
    public EnumerationState? GetState() => _state;

    public IndexExt? ReferenceExt
    {
      get => _referenceExt;
      set => _referenceExt = value;
    }

    #endregion

    #region Implementation of IEnumerator
    /// <inheritdoc />
    public bool MoveNext()
    {
      if (_enumerator == null) return false;

      // The directory that was just opened is returned first.
      if (_started)
      {
        // Only the directory opened by Start is returned as an entry itself. Subdirectories opened
        // later were already returned as entries of their parent.
        _current = new CurrentData(_enumeratorDi!, _enumeratorDi!.Parent, false, _enumeratorDt!.Depth);
        _state!.DoneCount++;
        _started = false;
        return true;
      }

      for (;;)
      {
        bool result;
        try
        {
          result = _enumerator!.MoveNext();
        }
        catch (Exception exc)
        {
          // A failing fetch drops the rest of this directory and goes on with the next task on the
          // stack.
          _state!.FailCount++;
          _logger?.LogWarning(exc, "Error fetch next on directory {Directory}, {Message}", _enumeratorDi!.FullName, exc.Message);
          if (!MoveToNextAcceptedDirectory())
          {
            return false;
          }

          continue;
        }

        if (!result)
        {
          if (MoveToNextAcceptedDirectory())
          {
            continue;
          }

          return false;
        }

        var nextFileInfo = _enumerator.Current;
        if (!nextFileInfo.Exists) continue;

        var parent = _enumeratorDi;
        var fullName = nextFileInfo.FullName;
        // On Linux and macOS, entries under /proc are skipped without counting them.
        if (_isUnixLike && fullName.StartsWith("/proc/")) continue;

        if (_referenceExt != null && IndexExtMatcher.IsExcluded(_referenceExt, new IndexEntry(nextFileInfo)))
        {
          _state!.IgnoreCount++;
          continue;
        }

        // Limit check: a path of 499 characters is kept, one of 500 is ignored.
        if (!IsPathLengthAccepted(fullName))
        {
          _state!.IgnoreCount++;
          if (nextFileInfo is FileInfo)
          {
            _logger?.LogWarning("[FileIgnoredByLengthLimit]  LengthCheck {Name} ", fullName);
          }
          else
          {
            _logger?.LogWarning("[DirectoryIgnoredByLimit] LengthCheck {Name} ", fullName);
          }

          continue;
        }

        _state!.DoneCount++;
        var depth = _enumeratorDt!.Depth;
        // Counts the entries returned from the current directory, so isFirst is true only for the
        // first accepted one. It is reset when the next directory is opened.
        _directoryDepthCount++;

        var entryName = nextFileInfo.Name;
        var d = nextFileInfo as DirectoryInfo;
        // A directory is pushed before it is returned, so it will be opened later. It is returned
        // as an entry even if it is not entered.
        if (d != null && CanEnterDirectory(d))
        {
          var combine = Path.Combine(_enumeratorDt.FullName, entryName);
          _directoryStack!.Push(new DirectoryTask(d, combine, _enumeratorDt.Depth + 1)); // <=== Push
        }

        var isFirst = _directoryDepthCount == 1;
        _current = new CurrentData(nextFileInfo, parent, isFirst, depth);
        return true;
      }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private bool CanEnterDirectory(DirectoryInfo dirInfo)
    {
      // The link check is not applied to network volumes, so every directory there is entered.
      if (_volumeIsNetwork) return true;
      if (!FileSystemLinks.IsLink(dirInfo)) return true;
      // A link that points to one of its own ancestors is not entered, which would otherwise loop
      // forever.
      return !FileSystemLinks.PointsToAncestor(dirInfo);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static bool IsPathLengthAccepted(string path)
    {
      return path.Length < 500;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static bool IsRootTask(DirectoryTask dir)
    {
      return dir.Depth == 0;
    }

    private bool MoveToNextAcceptedDirectory()
    {
      if (!MoveToNextDirectory()) return false;

      for (;;)
      {
        // Depth-0 tasks are skipped here; a root is returned only through Start.
        if (!IsRootTask(_enumeratorDt!) && IsPathLengthAccepted(_enumeratorDt!.FullName))
        {
          _directoryDepthCount = 0;
          return true;
        }

        _logger?.LogWarning("[DirectoryIgnoredByLimit] {Name} ", _enumeratorDt!.FullName);
        if (!MoveToNextDirectory()) return false;
      }
    }

    private bool MoveToNextDirectory()
    {
      for (;;)
      {
        if (_currentSaveParentPosition != -1)
        {
          RemoveCurrentTask();
        }

        DisposeEnumerator();
        if (_directoryStack!.Count() == 0)
        {
          return false;
        }

        // The top task is read, not popped. It stays on the shared stack while being enumerated,
        // and its index is kept so it can be removed once we move past it.
        _currentSaveParentPosition = _directoryStack.Count() - 1;
        var task = _directoryStack.GetAt(in _currentSaveParentPosition);
        // When opening fails, the loop removes that task and tries the next one.
        if (OpenDirectory(task))
        {
          return true;
        }
      }
    }

    private bool OpenDirectory(DirectoryTask directoryTask)
    {
      var directoryInfo = directoryTask.Directory;
      var fullName = directoryTask.FullName;
      IEnumerable<FileSystemInfo> entries;
      try
      {
        // Can throw, for example when the directory no longer exists. The fields below change only
        // when opening succeeds.
        entries = directoryInfo.EnumerateFileSystemInfos("*", Options);
      }
      catch (Exception e)
      {
        _state!.FailCount++;
        _logger?.LogWarning("Error directory.EnumerateFileSystemInfos() directory:'" + directoryInfo.FullName + "', " + e.Message, e);
        return false;
      }

      _enumeratorDi = directoryInfo;
      _enumeratorDt = directoryTask;
      _directoryFullName = fullName;
      _enumerator = entries.GetEnumerator();
      return true;
    }

    private void RemoveCurrentTask()
    {
      _directoryStack!.RemoveAt(_currentSaveParentPosition);
    }
    #endregion

    public void Reset()
    {
      var dirNameFullName = _directoryInfo.FullName;

      // Keeps the state Id but replaces the stack with only the root at depth 0, so the walk
      // restarts and returns the root again.
      Start(_logger, new EnumerationState(_state!.Id, dirNameFullName, new DirectoryStack((IEnumerable<DirectoryTask>) new[] { new DirectoryTask(_directoryInfo, dirNameFullName, 0) }), EnumerationKind.Default));
    }

    public CurrentData Current
    {
      get
      {
        return _current;
      }
    }

    object IEnumerator.Current => Current;

    public void Dispose()
    {
      // Dispose may be called more than once; only the first call releases the enumerator.
      if (_isDisposed) return;
      _isDisposed = true;
      DisposeEnumerator();
    }

    private void DisposeEnumerator()
    {
      _enumerator?.Dispose();
      _enumerator = null;
    }
  }
}
