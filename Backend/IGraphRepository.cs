/// <summary>
/// The child selectors are expression trees, not delegates, so a lambda passed here arrives as data
/// the implementation can inspect rather than only invoke. Both methods require T0 to be a
/// reference type, like T.
/// </summary>
internal interface IGraphRepository<T>
where T: class
{
    /// <summary>
    /// Save will track the Parent entity after the save is called.
    /// This will conduct a single save/update on Parent, and every child.  
    /// It will conduct an Insert or Update on children based upon key value(int == 0 then insert)
    /// </summary>
    /// <typeparam name="T0"></typeparam>
    /// <param name="parent">the parent entity where the children are</param>
    /// <param name="children_Property">the children property in the parent</param>
    global::System.Threading.Tasks.Task SaveChildrenAsync<T0>(T parent, global::System.Linq.Expressions.Expression<global::System.Func<T, global::System.Collections.Generic.IEnumerable<T0>>> children_Property)
        where T0: class;

    /// <summary>
    /// Save will track the Parent entity after the save is called.
    /// This will conduct a single save/update on Parent, and child.  It will conduct an Insert or Update on the child based upon key value(int == 0 then insert)
    /// </summary>
    /// <typeparam name="T0"></typeparam>
    /// <param name="parent">the parent entity where the children are</param>
    /// <param name="child_Property">the child property in the parent</param>
    global::System.Threading.Tasks.Task SaveChildAsync<T0>(T parent, global::System.Linq.Expressions.Expression<global::System.Func<T, T0>> child_Property)
        where T0: class;
}
