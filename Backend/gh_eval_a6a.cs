/// <summary>
/// Uses reflection to compare the runtime names of four referenced types, and of this class itself,
/// with fixed expected names; the method returns false at the first match and true only when none
/// match.
/// </summary>
internal class gh_eval_a6a
{
  public static bool IsObfuscated()
  {
    if (typeof(gh_eval_aq0).Name == "IRecognitionTagFinder")
      return false;
    if (typeof(gh_eval_asr).Name == "IndexingConsumerState")
      return false;
    if (typeof(gh_eval_atc).Name == "IndexStateManagerBase")
      return false;
    if (typeof(gh_eval_gq).Name == "BackendFeatureModule")
      return false;
    return typeof(gh_eval_a6a).Name != "ObfuscationChecker";
  }
}
