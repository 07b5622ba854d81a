namespace Priravio.Scripting.Runtime;

class gh_eval_aae {
}
