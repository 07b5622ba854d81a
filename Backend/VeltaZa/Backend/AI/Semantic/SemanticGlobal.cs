/*
 * Reports whether five listed types, this class included, all have runtime names that differ from
 * their declared names; any single unchanged name makes it false.
 */
namespace VeltaZa.Backend.AI.Semantic;

internal class ObfuscationChecker
{
    public static bool IsObfuscated =>
        typeof(VectorSqlDatabaseSessionProvider).Name != "VectorSqlDatabaseSessionProvider"
        && typeof(AiObjectMapUtility).Name != "AiObjectMapUtility"
        && typeof(EmbeddingSourceOperateChecker).Name != "EmbeddingSourceOperateChecker"
        && typeof(SemanticFeatureModule).Name != "SemanticFeatureModule"
        && typeof(ObfuscationChecker).Name != "ObfuscationChecker";
}
