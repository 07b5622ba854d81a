using Priravio.Collections.Pagination;

namespace VeltaZa;

internal class gh_eval_aur<T>
{
    private gh_eval_au0 _segment;

    private gh_eval_ab8<T> _values;

    private int _count;

    public gh_eval_aur(gh_eval_au0 segment, gh_eval_ab8<T> values, int count)
    {
        this.Segment = segment;
        this.Values = values;
        this.Count = count;
    }

    public gh_eval_au0 Segment { get => this._segment; set => this._segment = value; }

    public gh_eval_ab8<T> Values { get => this._values; set => this._values = value; }

    public int Count { get => this._count; set => this._count = value; }

    public gh_eval_au0 eval_f() => this.Segment;

    public gh_eval_ab8<T> eval_e() => this.Values;

    public int eval_d() => this.Count;
}
