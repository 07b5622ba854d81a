using Priravio.Ddd.Repositories;

namespace VeltaZa.Backend.AI;

/// <summary>
/// Stores the AI settings (<see cref="AISetting"/>: which GPU the predictors run on).
/// </summary>
internal interface IAiSettingRepository : ISettingRepository
{
}
