namespace VeltaZa.Backend.App.SelfTests
{
    /// <summary>
    /// A self-test suite as the face suite's generation writes it: the runner's suite (<see cref="gh_eval_aod"/>) under
    /// other names (its category, tests and run).
    /// </summary>
    internal interface ISelfTestSuite : gh_eval_aod
    {
        string Category { get; }

        IReadOnlyList<SelfTestDefinition> GetTests();

        Task RunAsync(string testId, SelfTestContext context);

        string gh_eval_aod.eval_a => Category;

        IEnumerable<SelfTestDefinition> gh_eval_aod.eval_ln() => GetTests();

        Task gh_eval_aod.eval_lo(string scenarioId, SelfTestContext context) => RunAsync(scenarioId, context);
    }
}
