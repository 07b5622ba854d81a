/*
 * Plain mutable record holding a name, content text and directory.
 */
namespace VeltaZa;

internal class gh_eval_auq
{
    public gh_eval_auq() { }

    public string Name { get; set; }

    public string Content { get; set; }

    public string Directory { get; set; }
}
