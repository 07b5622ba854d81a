namespace VeltaZa.Backend.AI.Semantic.Tagging;

/// <summary>The behavior side of image tags (what a user did with the tags); none runs in the back end.</summary>
internal interface IBehaviorService
{
}
