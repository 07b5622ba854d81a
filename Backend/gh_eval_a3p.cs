/// <summary>
/// Treats a change as a removal when its ChangeType is Deleted, or Renamed with eval_l().eval_a()
/// returning null.
/// </summary>
internal static class FileRemovalCheck
{
    public static bool IsRemoval(gh_eval_a34 args)
    {
        gh_eval_a3x item = args.eval_a.eval_k();
        if (item.ChangeType == gh_eval_a4j.Deleted)
        {
            return true;
        }
        if (item.ChangeType != gh_eval_a4j.Renamed)
        {
            return false;
        }
        return args.eval_a.eval_l().eval_a() == null;
    }
}
