/// <summary>
/// The family of SQL a database initializer writes; the initializers of this program write the first.
/// </summary>
internal enum gh_eval_bfz
{
    Family1 = 1
}
