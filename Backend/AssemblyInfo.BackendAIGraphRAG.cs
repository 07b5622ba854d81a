/// <summary>
/// Assembly-only attribute that holds a string, an integer and a flag from its constructor; the
/// fields are set once and read back through getters.
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Assembly)]
[System.Runtime.InteropServices.ComVisible(false)]
public sealed class DotfuscatorAttribute : System.Attribute


{
  private string text;

  private bool  flag;

  private int   number;



  public DotfuscatorAttribute(string text, int number, bool flag)
  {
    this.text = text;
    this.number = number;
    this.flag = flag;
  }



  public string A
  {
    get
    {
      return this.text;
    }
  }

  /// <summary>
  /// B returns the flag, which is the constructor's third argument, while C returns the integer,
  /// which is its second.
  /// </summary>
  public bool B
  {
    get
    {
      return this.flag;
    }
  }

  public int C
  {
    get
    {
      return this.number;
    }
  }
}
