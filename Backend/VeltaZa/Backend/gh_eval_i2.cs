/*
 * Pairs a gh_eval_er fragment with a gh_eval_i3 field; both are fixed at construction.
 */
namespace VeltaZa.Backend;

internal class FieldFragment<TKey, TItem>(gh_eval_er<TKey, TItem> fragment, gh_eval_i3 field) where TItem : gh_eval_et
{
    public gh_eval_er<TKey, TItem> Fragment { get; } = fragment;

    public gh_eval_i3 Field { get; } = field;
}
