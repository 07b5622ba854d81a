/*
 * Runs one named source-search scenario. It builds a workspace of source directories under the
 * reporter's root, checks startup, adds each source as a reported step, then validates search,
 * browse and preview. Cleanup always removes the added sources and deletes the root, and logs
 * removal failures as warnings instead of throwing them. Scope objects carry the suite, reporter,
 * workspace and added count into the step delegates.
 */
using VeltaZa.Backend.App.Modules.SelfTest.Runtime;
using VeltaZaSelfTest;
using VeltaZa.Backend.FileSystem.Domain.Model.Destination;

internal partial class SourceSearchSelfTestSuite : ISelfTestScenarioSuite
{
    private async Task RemoveAddedSourcesAsync(ScenarioWorkspace context, SelfTestScenarioContext reporter)
    {
        // ToArray takes a snapshot, so changes to the workspace's list during removal do not
        // affect this loop.
        foreach (var source in context.GetAddedSources().ToArray())
        {
            var sourceScope = new eval_n
            {
                Suite = this,
                Source = source
            };
            // A failure for one source is reported and the loop moves on, so the later sources are
            // still removed.
            try
            {
                var removed = await sourceControllerAccessor.GetValue().RemoveSource(new RemoveSourceDto { Id = source.Id });
                // Any nonzero status code counts as a failed removal for this source id.
                SelfTestScenarioContext.eval_a(removed.ActionStatusCode == 0, "RemoveSource failed for '" + source.Id + "'.");
                await WaitForAsync(sourceScope.IsRemovedAsync, "Source '" + source.Directory + "' was not cleaned up within the expected time.");
            }
            catch (Exception ex)
            {
                reporter.eval_d("Cleanup warning for source '" + source.Directory + "': " + ex.Message);
            }
        }
    }

    private async Task RunSourceScenarioAsync(string scenarioKey, SelfTestScenarioContext reporter)
    {
        var scenarioScope = new ScenarioRun
        {
            ScenarioKey = scenarioKey,
            Suite = this,
            Reporter = reporter
        };
        var runScope = new ScenarioSources { Run = scenarioScope };
        // Single throws if the key matches no scenario or more than one.
        runScope.Scenario = scenarios.Single(scenarioScope.IsScenario);
        runScope.Workspace = ScenarioWorkspace.Create(scenarioScope.Reporter.GetRootDirectory(), runScope.Scenario);
        runScope.Workspace.CreateSources();
        try
        {
            var stepScope = new eval_j { Sources = runScope };
            await reporter.eval_a("startup", "Verify startup controller access", scenarioScope.VerifyStartupAsync);
            stepScope.AddedCount = 0;
            foreach (var source in runScope.Workspace.GetSources())
            {
                var sourceScope = new eval_k
                {
                    Step = stepScope,
                    Source = source
                };
                await reporter.eval_a("add-" + source.Key, "Add source " + source.Key, sourceScope.AddSourceAsync);
                // Sources are spaced out only when the scenario sets a positive delay.
                if (runScope.Scenario.SourceDelay > TimeSpan.Zero)
                {
                    await Task.Delay(runScope.Scenario.SourceDelay);
                }
            }

            await reporter.eval_a("search-preview", "Validate search, browse and preview", runScope.VerifySearchesAsync);
        }
        finally
        {
            // This runs even when a step throws, and sources are removed before their root
            // directory is deleted.
            await RemoveAddedSourcesAsync(runScope.Workspace, reporter);
            runScope.Workspace.DeleteRootDirectory();
        }
    }
}
