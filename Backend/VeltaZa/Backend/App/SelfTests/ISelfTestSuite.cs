using VeltaZa.Backend.App.Modules.SelfTest.Runtime;

namespace VeltaZa.Backend.App.SelfTests
{
    /// <summary>
    /// A self-test suite as the face suite's generation writes it: the runner's suite (<see cref="ISelfTestScenarioSuite"/>) under
    /// other names (its category, tests and run).
    /// </summary>
    internal interface ISelfTestSuite : ISelfTestScenarioSuite
    {
        string Category { get; }

        IReadOnlyList<SelfTestDefinition> GetTests();

        Task RunAsync(string testId, SelfTestContext context);

        string ISelfTestScenarioSuite.eval_a => Category;

        IEnumerable<SelfTestDefinition> ISelfTestScenarioSuite.GetScenarios() => GetTests();

        Task ISelfTestScenarioSuite.RunScenarioAsync(string scenarioId, SelfTestContext context) => RunAsync(scenarioId, context);
    }
}
