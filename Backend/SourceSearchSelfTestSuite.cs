/*
 * Builds temporary on-disk folders for source-search self-test scenarios and holds the small types
 * used to read search results back. ScenarioWorkspace.Create stores a root path and a scenario
 * definition. CreateSources then writes one SourceFolder per SourceCount under that root, with
 * primary, nested, ranking and optional excluded files whose words come from CreateSourceWord,
 * keyed by source key, role and scenario key. DeleteRootDirectory removes the tree afterward.
 * RemoteSearchResult and RemoteSearchEntry carry entries, JSON properties and pagination, and aa
 * exposes a shared instance whose methods read a folder's ranking count and ranking file.
 */
using System.IO;
using System.Text.Json;
using VeltaZa;
using VeltaZa.Backend.App.Modules.SelfTest.Runtime;
using VeltaZa.Backend.FileSystem;

internal partial class SourceSearchSelfTestSuite : ISelfTestScenarioSuite
{

 private sealed partial class SourceFolder
{

  /// <summary>
  /// Full path of the file that repeats the scenario's ranking word RankingCount times; required,
  /// so every initializer must set it.
  /// </summary>
  public required string RankingFile
  {
    get
    {
      return this.rankingFile;
    }

    init
    {
      this.rankingFile = value;
    }
  }

  /// <summary>
  /// Number of times the ranking word was written into RankingFile; it is derived from the folder's
  /// index in CreateSource.
  /// </summary>
  public required int RankingCount
  {
    get
    {
      return this.rankingCount;
    }

    init
    {
      this.rankingCount = value;
    }
  }

  /// <summary>
  /// Stays null unless the scenario's Kind is WithExcludedFile.
  /// </summary>
  public string ExcludedFile
  {
    get
    {
      return this.excludedFile;
    }

    init
    {
      this.excludedFile = value;
    }
  }

  /// <summary>
  /// Set only together with ExcludedFile, so it is null whenever ExcludedFile is null.
  /// </summary>
  public string ExcludedWord
  {
    get
    {
      return this.excludedWord;
    }

    init
    {
      this.excludedWord = value;
    }
  }
}

private  sealed class ScenarioWorkspace
{

  private string rootPath;
  private SourceSearchSelfTestSuite.ScenarioDefinition scenario;
  /// <summary>
  /// Filled by CreateSources in index order, so position i holds the folder whose key is
  /// source{i+1}.
  /// </summary>
  private readonly System.Collections.Generic.List<SourceSearchSelfTestSuite.SourceFolder> sources = new System.Collections.Generic.List<SourceSearchSelfTestSuite.SourceFolder>();
  private readonly System.Collections.Generic.List<FileSystemSource> results = new System.Collections.Generic.List<FileSystemSource>();

  /// <summary>
  /// Each call appends SourceCount new folders, so a second call duplicates list entries and
  /// rewrites the same files.
  /// </summary>
  public void CreateSources()
  {
    // The root path must already be set, which Create does, because every path in CreateSource is
    // combined from it.
    System.IO.Directory.CreateDirectory(this.GetRootPath());

    for (int index = 0; index < this.GetScenario().SourceCount; index++)
    {
      this.GetSources().Add(this.CreateSource(index));
    }
  }

  /// <summary>
  /// Cleanup is best-effort: a missing root returns at once, and a delete that throws is swallowed
  /// so teardown never fails the run.
  /// </summary>
  public void DeleteRootDirectory()
  {
    if (!System.IO.Directory.Exists(this.GetRootPath()))
    {
      return;
    }

    try
    {
      System.IO.Directory.Delete(this.GetRootPath(), true);
    }

    catch
    {

    }
  }

  private SourceSearchSelfTestSuite.SourceFolder CreateSource(int index)
  {
    // Keys are 1-based, so index 0 gives "source1".
    string sourceKey = $"source{index + 1}";
    string pathSegment = SourceSearchSelfTestSuite.CreateSourceWord(sourceKey, "path", this.GetScenario().Key);
    string fileName = SourceSearchSelfTestSuite.CreateSourceWord(sourceKey, "name", this.GetScenario().Key);
    string content = SourceSearchSelfTestSuite.CreateSourceWord(sourceKey, "content", this.GetScenario().Key);
    string nameContent = SourceSearchSelfTestSuite.CreateSourceWord(sourceKey, "namecontent", this.GetScenario().Key);
    string pathContent = SourceSearchSelfTestSuite.CreateSourceWord(sourceKey, "pathcontent", this.GetScenario().Key);
    string excluded = SourceSearchSelfTestSuite.CreateSourceWord(sourceKey, "excluded", this.GetScenario().Key);
    // Each source gets its own directory under the root, named from its key plus a generated root
    // word.
    string rootDirectory = System.IO.Path.Combine(this.GetRootPath(), sourceKey + "_" + SourceSearchSelfTestSuite.CreateSourceWord(sourceKey, "root", this.GetScenario().Key));
    System.IO.Directory.CreateDirectory(rootDirectory);
    string primaryFile = System.IO.Path.Combine(rootDirectory, fileName + ".txt");
    string nestedDirectory = System.IO.Path.Combine(rootDirectory, pathSegment);
    System.IO.Directory.CreateDirectory(nestedDirectory);
    string nestedFile = System.IO.Path.Combine(nestedDirectory, sourceKey + ".md");
    string rankingFile = System.IO.Path.Combine(rootDirectory, "ranking_" + sourceKey + ".md");
    // The primary file puts the content word and the name-content word each on a token line and on
    // an anchor line.
    System.IO.File.WriteAllText(primaryFile, string.Join(System.Environment.NewLine, "workflow primary file for " + this.GetScenario().Key, "token " + content, "token " + nameContent, "preview anchor " + content, "combined anchor " + nameContent), System.Text.Encoding.UTF8);
    // The nested file sits one directory down, inside the path segment, and carries only the
    // path-content word.
    System.IO.File.WriteAllText(nestedFile, string.Join(System.Environment.NewLine, "workflow nested file for " + this.GetScenario().Key, "token " + pathContent, "path anchor " + pathContent), System.Text.Encoding.UTF8);
    // With SourceCount 3, index 0 gives 15, index 1 gives 10 and index 2 gives 5; because the loop
    // keeps index below SourceCount, Max never raises the count above its computed value.
    int rankingCount = System.Math.Max(1, this.GetScenario().SourceCount - index) * 5;
    // The ranking file is one line of the ranking word separated by single spaces.
    System.IO.File.WriteAllText(rankingFile, string.Join(" ", System.Linq.Enumerable.Repeat(this.GetScenario().RankingWord, rankingCount)), System.Text.Encoding.UTF8);
    string excludedFile = null;
    if (this.GetScenario().Kind == SourceSearchSelfTestSuite.SourceKind.WithExcludedFile)
    {
      // The excluded file uses a .log extension and embeds the path segment in its name.
      excludedFile = System.IO.Path.Combine(rootDirectory, "excluded_" + pathSegment + ".log");
      System.IO.File.WriteAllText(excludedFile, string.Join(System.Environment.NewLine, "workflow excluded file for " + this.GetScenario().Key, "token " + excluded), System.Text.Encoding.UTF8);
    }

    // ExcludedWord is dropped to null when no excluded file was written, which keeps the two
    // properties in step.
    return new SourceSearchSelfTestSuite.SourceFolder
    {

      Key = sourceKey,

      RootDirectory = rootDirectory,

      PathSegment = pathSegment,

      FileName = fileName,

      ContentWord = content,

      NameContentWord = nameContent,

      PathContentWord = pathContent,

      PrimaryFile = primaryFile,

      NestedFile = nestedFile,

      RankingFile = rankingFile,

      RankingCount = rankingCount,

      ExcludedFile = excludedFile,

      ExcludedWord = excludedFile == null ? null : excluded
    };
  }

  public string GetRootPath()
  {
    return this.rootPath;
  }

  public void SetRootPath(string A_0)
  {
     {this.rootPath = A_0;}
  }

  public SourceSearchSelfTestSuite.ScenarioDefinition GetScenario()
  {
    return this.scenario;
  }

  public void SetScenario(SourceSearchSelfTestSuite.ScenarioDefinition A_0)
  {
     {this.scenario = A_0;}
  }

  public System.Collections.Generic.List<SourceSearchSelfTestSuite.SourceFolder> GetSources()
  {
    return this.sources;
  }

  public System.Collections.Generic.List<FileSystemSource> GetAddedSources()
  {
    return this.results;
  }

  /// <summary>
  /// Factory that sets both fields before returning, so CreateSources can be called right away.
  /// </summary>
  public static SourceSearchSelfTestSuite.ScenarioWorkspace Create(string A_0, SourceSearchSelfTestSuite.ScenarioDefinition A_1)
  {
    SourceSearchSelfTestSuite.ScenarioWorkspace result = new SourceSearchSelfTestSuite.ScenarioWorkspace();
    result.SetRootPath(A_0);
    result.SetScenario(A_1);
    return result;
  }
}

private  sealed class RemoteSearchResult
{

  /// <summary>
  /// Starts empty and is replaced as a whole by SetEntries.
  /// </summary>
  private System.Collections.Generic.List<SourceSearchSelfTestSuite.RemoteSearchEntry> entries = new System.Collections.Generic.List<SourceSearchSelfTestSuite.RemoteSearchEntry>();
  /// <summary>
  /// Keyed JSON values, kept as JsonElement so their shape is not fixed here.
  /// </summary>
  private System.Collections.Generic.Dictionary<string, System.Text.Json.JsonElement> properties = new System.Collections.Generic.Dictionary<string, System.Text.Json.JsonElement>();
  private Priravio.Collections.Pagination.Pagination context;

  public System.Collections.Generic.List<SourceSearchSelfTestSuite.RemoteSearchEntry> GetEntries()
  {
    return this.entries;
  }

  public void SetEntries(System.Collections.Generic.List<SourceSearchSelfTestSuite.RemoteSearchEntry> A_0)
  {
     {this.entries = A_0;}
  }

  public System.Collections.Generic.Dictionary<string, System.Text.Json.JsonElement> GetProperties()
  {
    return this.properties;
  }

  public void SetProperties(System.Collections.Generic.Dictionary<string, System.Text.Json.JsonElement> A_0)
  {
     {this.properties = A_0;}
  }

  public Priravio.Collections.Pagination.Pagination GetPagination()
  {
    return this.context;
  }

  public void SetPagination(Priravio.Collections.Pagination.Pagination A_0)
  {
     {this.context = A_0;}
  }
}

private  sealed class RemoteSearchEntry
{

  private string text;

  public string Text
  {

    get
    {
    return this.text;
  }

    set
    {
     {this.text = value;}
  }
}
}

  [System.Serializable]
  private sealed partial class aa
  {
    
  /// <summary>
  /// Created once in the static constructor and shared.
  /// </summary>
  public static readonly SourceSearchSelfTestSuite.aa Instance;
  /// <summary>
  /// Delegate slots typed to match GetRankingCount and GetRankingFile.
  /// </summary>
  public static System.Func<SourceSearchSelfTestSuite.SourceFolder, int> RankingCountSelector;
  public static System.Func<SourceSearchSelfTestSuite.SourceFolder, string> RankingFileSelector;
  public static System.Func<FileItem, bool> gx;

   static aa()
  {
    SourceSearchSelfTestSuite.aa.Instance = new SourceSearchSelfTestSuite.aa();
  }

 /// <summary>
 /// Reads RankingCount from the given folder.
 /// </summary>
 internal int GetRankingCount(SourceSearchSelfTestSuite.SourceFolder A_0)
  {
    return A_0.RankingCount;
  }

 /// <summary>
 /// Reads RankingFile from the given folder.
 /// </summary>
 internal string GetRankingFile(SourceSearchSelfTestSuite.SourceFolder A_0)
  {
    return A_0.RankingFile;
  }
}
}
