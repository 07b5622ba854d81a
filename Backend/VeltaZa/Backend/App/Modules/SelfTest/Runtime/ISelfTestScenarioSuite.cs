namespace VeltaZa.Backend.App.Modules.SelfTest.Runtime;

/// <summary>
/// A suite of self-test scenarios of one category (registered as a service; the runner SelfTestRunner lists the scenarios
/// of all suites and runs each scenario through the suite of its category).
/// </summary>
internal interface ISelfTestScenarioSuite
{
    /// <summary>The suite's category (<see cref="SelfTestScenarioInfo.Category"/> of its scenarios).</summary>
    string eval_a { get; }

    /// <summary>The suite's scenarios.</summary>
    IEnumerable<SelfTestScenarioInfo> GetScenarios();

    /// <summary>Runs one scenario; its steps and log go through the context.</summary>
    Task RunScenarioAsync(string scenarioId, VeltaZaSelfTest.SelfTestScenarioContext context);
}
