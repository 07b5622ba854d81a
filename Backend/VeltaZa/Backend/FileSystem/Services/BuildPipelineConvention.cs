/*
 * Abstract base that passes a provider and services to its generic base, plus a static string
 * helper delegating to gh_eval_avv.eval_a.
 */
namespace VeltaZa.Backend.FileSystem.Services;

internal abstract class gh_eval_atc : gh_eval_bg4<gh_eval_at0>
{
    public gh_eval_atc(
        gh_eval_bhx<gh_eval_at0> provider,
        gh_eval_bhw services)
        : base(provider, services)
    {
    }

    protected static string eval_a(string value)
        => gh_eval_avv.eval_a(value);
}
