namespace Priravio.AspNetCore.Mvc.Conventions.ApplicationModels;

/// <summary>
/// The verbs of app-service actions that carry no verb attribute: the first verb whose name prefix starts the action's
/// name (the prefix is left out of the route), else <see cref="DefaultHttpMethod"/>.
/// </summary>
internal class RemoteServiceActionVisitorOptions
{
    public IList<KeyValuePair<string, string[]>> HttpMethodPrefixes { get; } = new List<KeyValuePair<string, string[]>>
    {
        new("GET", ["GetList", "GetAll", "Get"]),
        new("PUT", ["Put", "Update"]),
        new("DELETE", ["Delete", "Remove"]),
        new("POST", ["Create", "Add", "Insert", "Post"]),
        new("PATCH", ["Patch"])
    };

    public string DefaultHttpMethod { get; set; } = "POST";
}
