using System.IO;
using System.Text.Json;
using VeltaZa;
using VeltaZa.Backend.App.Modules.SelfTest.Runtime;
using VeltaZa.Backend.FileSystem;

internal partial class SourceSearchSelfTestSuite : ISelfTestScenarioSuite
{

 private sealed partial class y
{

  public required string eval_j
  {
    get
    {
      return this.gk;
    }

    init
    {
      this.gk = value;
    }
  }

  public required int eval_k
  {
    get
    {
      return this.gl;
    }

    init
    {
      this.gl = value;
    }
  }

  public string eval_l
  {
    get
    {
      return this.gm;
    }

    init
    {
      this.gm = value;
    }
  }

  public string eval_m
  {
    get
    {
      return this.gn;
    }

    init
    {
      this.gn = value;
    }
  }
}

private  sealed class z
{

  private string rootPath;
  private SourceSearchSelfTestSuite.x scenario;
  private readonly System.Collections.Generic.List<SourceSearchSelfTestSuite.y> sources = new System.Collections.Generic.List<SourceSearchSelfTestSuite.y>();
  private readonly System.Collections.Generic.List<FileSystemSource> results = new System.Collections.Generic.List<FileSystemSource>();

  public void eval_f()
  {
    System.IO.Directory.CreateDirectory(this.eval_j());

    for (int index = 0; index < this.eval_i().eval_d; index++)
    {
      this.eval_h().Add(this.CreateSource(index));
    }
  }

  public void eval_e()
  {
    if (!System.IO.Directory.Exists(this.eval_j()))
    {
      return;
    }

    try
    {
      System.IO.Directory.Delete(this.eval_j(), true);
    }

    catch
    {

    }
  }

  private SourceSearchSelfTestSuite.y CreateSource(int index)
  {
    string sourceKey = $"source{index + 1}";
    string pathSegment = SourceSearchSelfTestSuite.a(sourceKey, "path", this.eval_i().a);
    string fileName = SourceSearchSelfTestSuite.a(sourceKey, "name", this.eval_i().a);
    string content = SourceSearchSelfTestSuite.a(sourceKey, "content", this.eval_i().a);
    string nameContent = SourceSearchSelfTestSuite.a(sourceKey, "namecontent", this.eval_i().a);
    string pathContent = SourceSearchSelfTestSuite.a(sourceKey, "pathcontent", this.eval_i().a);
    string excluded = SourceSearchSelfTestSuite.a(sourceKey, "excluded", this.eval_i().a);
    string rootDirectory = System.IO.Path.Combine(this.eval_j(), sourceKey + "_" + SourceSearchSelfTestSuite.a(sourceKey, "root", this.eval_i().a));
    System.IO.Directory.CreateDirectory(rootDirectory);
    string primaryFile = System.IO.Path.Combine(rootDirectory, fileName + ".txt");
    string nestedDirectory = System.IO.Path.Combine(rootDirectory, pathSegment);
    System.IO.Directory.CreateDirectory(nestedDirectory);
    string nestedFile = System.IO.Path.Combine(nestedDirectory, sourceKey + ".md");
    string rankingFile = System.IO.Path.Combine(rootDirectory, "ranking_" + sourceKey + ".md");
    System.IO.File.WriteAllText(primaryFile, string.Join(System.Environment.NewLine, "workflow primary file for " + this.eval_i().a, "token " + content, "token " + nameContent, "preview anchor " + content, "combined anchor " + nameContent), System.Text.Encoding.UTF8);
    System.IO.File.WriteAllText(nestedFile, string.Join(System.Environment.NewLine, "workflow nested file for " + this.eval_i().a, "token " + pathContent, "path anchor " + pathContent), System.Text.Encoding.UTF8);
    int rankingCount = System.Math.Max(1, this.eval_i().eval_d - index) * 5;
    System.IO.File.WriteAllText(rankingFile, string.Join(" ", System.Linq.Enumerable.Repeat(this.eval_i().eval_j, rankingCount)), System.Text.Encoding.UTF8);
    string excludedFile = null;
    if (this.eval_i().eval_f == SourceSearchSelfTestSuite.eval_a.eval_b)
    {
      excludedFile = System.IO.Path.Combine(rootDirectory, "excluded_" + pathSegment + ".log");
      System.IO.File.WriteAllText(excludedFile, string.Join(System.Environment.NewLine, "workflow excluded file for " + this.eval_i().a, "token " + excluded), System.Text.Encoding.UTF8);
    }

    return new SourceSearchSelfTestSuite.y
    {

      a = sourceKey,

      eval_b = rootDirectory,

      eval_c = pathSegment,

      eval_d = fileName,

      eval_e = content,

      eval_f = nameContent,

      eval_g = pathContent,

      eval_h = primaryFile,

      eval_i = nestedFile,

      eval_j = rankingFile,

      eval_k = rankingCount,

      eval_l = excludedFile,

      eval_m = excludedFile == null ? null : excluded
    };
  }

  public string eval_j()
  {
    return this.rootPath;
  }

  public void eval_e(string A_0)
  {
     {this.rootPath = A_0;}
  }

  public SourceSearchSelfTestSuite.x eval_i()
  {
    return this.scenario;
  }

  public void eval_e(SourceSearchSelfTestSuite.x A_0)
  {
     {this.scenario = A_0;}
  }

  public System.Collections.Generic.List<SourceSearchSelfTestSuite.y> eval_h()
  {
    return this.sources;
  }

  public System.Collections.Generic.List<FileSystemSource> eval_g()
  {
    return this.results;
  }

  public static SourceSearchSelfTestSuite.z eval_e(string A_0, SourceSearchSelfTestSuite.x A_1)
  {
    SourceSearchSelfTestSuite.z result = new SourceSearchSelfTestSuite.z();
    result.eval_e(A_0);
    result.eval_e(A_1);
    return result;
  }
}

private  sealed class eval_e
{

  private System.Collections.Generic.List<SourceSearchSelfTestSuite.eval_f> entries = new System.Collections.Generic.List<SourceSearchSelfTestSuite.eval_f>();
  private System.Collections.Generic.Dictionary<string, System.Text.Json.JsonElement> properties = new System.Collections.Generic.Dictionary<string, System.Text.Json.JsonElement>();
  private gh_eval_acc context;

  public System.Collections.Generic.List<SourceSearchSelfTestSuite.eval_f> gs()
  {
    return this.entries;
  }

  public void eval_a(System.Collections.Generic.List<SourceSearchSelfTestSuite.eval_f> A_0)
  {
     {this.entries = A_0;}
  }

  public System.Collections.Generic.Dictionary<string, System.Text.Json.JsonElement> eval_d()
  {
    return this.properties;
  }

  public void eval_a(System.Collections.Generic.Dictionary<string, System.Text.Json.JsonElement> A_0)
  {
     {this.properties = A_0;}
  }

  public gh_eval_acc eval_a()
  {
    return this.context;
  }

  public void eval_a(gh_eval_acc A_0)
  {
     {this.context = A_0;}
  }
}

private  sealed class eval_f
{

  private string text;

  public string a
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
    
  public static readonly SourceSearchSelfTestSuite.aa gu;
  public static System.Func<SourceSearchSelfTestSuite.y, int> gv;
  public static System.Func<SourceSearchSelfTestSuite.y, string> gw;
  public static System.Func<FileItem, bool> gx;

   static aa()
  {
    SourceSearchSelfTestSuite.aa.gu = new SourceSearchSelfTestSuite.aa();
  }

 internal int eval_b(SourceSearchSelfTestSuite.y A_0)
  {
    return A_0.eval_k;
  }

 internal string eval_a(SourceSearchSelfTestSuite.y A_0)
  {
    return A_0.eval_j;
  }
}
}
