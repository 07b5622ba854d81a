namespace Priravio.AspNetCore.ModelBinding;

/// <summary>
/// Marks a property of a model that is bound on its own after the model: a pagination property
/// (<see cref="Priravio.Collections.Pagination.IPagination"/>) from the pagination keys of the request, or a model
/// with bindable properties of its own.
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
internal sealed class BindablePropertyAttribute : Attribute
{
}
