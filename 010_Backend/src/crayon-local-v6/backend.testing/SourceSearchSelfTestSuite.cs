using VeltaZa.Backend.App.Modules.SelfTest.Runtime;
using VeltaZaSelfTest;
using VeltaZa.Backend.FileSystem.Domain.Model.Destination;

internal partial class SourceSearchSelfTestSuite : ISelfTestScenarioSuite
{
    private async Task eval_b(z context, SelfTestScenarioContext reporter)
    {
        foreach (var source in context.eval_g().ToArray())
        {
            var sourceScope = new eval_n
            {
                eval_b = this,
                hk = source
            };
            try
            {
                var removed = await fk.eval_ju().RemoveSource(new RemoveSourceDto { Id = source.Id });
                SelfTestScenarioContext.eval_a(removed.ActionStatusCode == 0, "RemoveSource failed for '" + source.Id + "'.");
                await eval_b(sourceScope.eval_c, "Source '" + source.Directory + "' was not cleaned up within the expected time.");
            }
            catch (Exception ex)
            {
                reporter.eval_d("Cleanup warning for source '" + source.Directory + "': " + ex.Message);
            }
        }
    }

    private async Task RunSourceScenarioAsync(string scenarioKey, SelfTestScenarioContext reporter)
    {
        var scenarioScope = new eval_h
        {
            gz = scenarioKey,
            eval_b = this,
            eval_c = reporter
        };
        var runScope = new eval_i { eval_c = scenarioScope };
        runScope.hc = fp.Single(scenarioScope.eval_d);
        runScope.eval_b = z.eval_e(scenarioScope.eval_c.eval_a(), runScope.hc);
        runScope.eval_b.eval_f();
        try
        {
            var stepScope = new eval_j { eval_b = runScope };
            await reporter.eval_a("startup", "Verify startup controller access", scenarioScope.eval_d);
            stepScope.eval_a = 0;
            foreach (var source in runScope.eval_b.eval_h())
            {
                var sourceScope = new eval_k
                {
                    eval_b = stepScope,
                    hf = source
                };
                await reporter.eval_a("add-" + source.a, "Add source " + source.a, sourceScope.eval_c);
                if (runScope.hc.eval_g > TimeSpan.Zero)
                {
                    await Task.Delay(runScope.hc.eval_g);
                }
            }

            await reporter.eval_a("search-preview", "Validate search, browse and preview", runScope.eval_d);
        }
        finally
        {
            await eval_b(runScope.eval_b, reporter);
            runScope.eval_b.eval_e();
        }
    }
}
