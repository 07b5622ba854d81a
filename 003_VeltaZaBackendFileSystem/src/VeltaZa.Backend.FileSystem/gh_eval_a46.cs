using System.Threading.Tasks;

/// <summary>
/// The change scan scheduler: starts a scan of an indexed folder for changes and gives back its background task.
/// </summary>
internal interface gh_eval_a46
{
    Task<gh_eval_be8> eval_c(string directory);
}
