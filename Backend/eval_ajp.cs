/// <summary>
/// Extension that passes a source and any value to a new eval_ajq&lt;T&gt;.
/// </summary>
internal static class WrapperExtensions {

    public static eval_ajq<T> Wrap<T>
        (this eval_ajo source, T value) {
        return new eval_ajq<T>(source, value);
    }
}
