using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using VeltaZa.Backend.AI.Semantic.Execution;
using Priravio.AspNetCore.Mvc.Conventions.Remote;
using VeltaZa.Backend.App.Modules.SelfTest;
using VeltaZa.Backend.App.Modules.SelfTest.Runtime;
using VeltaZaSelfTest;

namespace AICube.Services.Workflow.Ai;

/// <summary>
/// The AI workflow self-test suite: each workflow calls the back end's AI routes of one kind in order (a step a route),
/// on the back end of the run (the scope's remote proxy context, set by the runner).
/// </summary>
internal partial class WorkflowAiCatalog
{
    private static readonly IReadOnlyList<WorkflowTemplate> templates =
    [
        new WorkflowTemplate
        {
            Id = "ai-device-workflow",
            DisplayName = "AI devices and setting",
            Description = "Lists the AI devices, reads the AI setting and tests the devices with a trial inference.",
            Order = 0,
            Kind = AiWorkflowKind.Device,
            Mode = eval_a.a,
            Timeout = TimeSpan.FromSeconds(60),
            IsRecommended = true,
            Steps =
            [
                new AiWorkflowStep { Id = "devices", Title = "List the AI devices", Route = "api/app/ai/device/gpu-device-eval?runTest=false" },
                new AiWorkflowStep { Id = "setting", Title = "Read the AI device setting", Method = HttpMethod.Get, Route = "api/app/ai/setting/device" },
                new AiWorkflowStep { Id = "trial", Title = "Test the devices with a trial inference", Route = "api/app/ai/device/eval", FailurePath = "cpu.result.exception.message" },
            ],
        },
        new WorkflowTemplate
        {
            Id = "ai-model-workflow",
            DisplayName = "AI models",
            Description = "Lists the face recognition and image tagging models the back end finds.",
            Order = 1,
            Kind = AiWorkflowKind.Models,
            Mode = eval_a.eval_b,
            Timeout = TimeSpan.FromSeconds(30),
            Steps =
            [
                new AiWorkflowStep { Id = "face-models", Title = "List the face recognition models", Method = HttpMethod.Get, Route = "api/app/face-recognition/model-defs" },
                new AiWorkflowStep { Id = "tagging-models", Title = "List the image tagging models", Method = HttpMethod.Get, Route = "api/app/image-recognition/model-defs" },
            ],
        },
    ];

    private readonly RemoteApiProxyContextAccessor proxyContextAccessor;

    public WorkflowAiCatalog(RemoteApiProxyContextAccessor proxyContextAccessor)
    {
        this.proxyContextAccessor = proxyContextAccessor;
    }

    string ISelfTestScenarioSuite.eval_a => this.GetCategory();

    private string GetCategory()
    {
        return "ai-workflow";
    }

    public IEnumerable<SelfTestScenarioInfo> GetScenarios()
    {
        return templates.OrderBy(template => template.Order).Select(this.ToDescriptor);
    }

    public async Task RunScenarioAsync(string scenarioId, SelfTestScenarioContext context)
    {
        var template = templates.Single(candidate => candidate.Id == scenarioId);
        var baseAddress = this.proxyContextAccessor.Current?.BaseAddress ?? throw new InvalidOperationException("Remote API proxy context is missing.");
        using var client = new HttpClient { BaseAddress = baseAddress, Timeout = template.Timeout };
        foreach (var step in template.Steps)
        {
            await context.RunStepAsync(step.Id, step.Title, async () =>
            {
                using var response = await client.SendAsync(new HttpRequestMessage(step.Method, step.Route));
                var content = await response.Content.ReadAsStringAsync();
                SelfTestScenarioContext.Ensure(response.IsSuccessStatusCode, step.Route + " answered " + (int)response.StatusCode + ": " + content);
                var failure = step.FailurePath?.Split('.').Aggregate(JsonNode.Parse(content), (node, name) => node?[name]);
                SelfTestScenarioContext.Ensure(failure == null, step.Route + ": " + failure);
                if (template.Mode == eval_a.eval_b)
                {
                    context.Log(step.Route + ": " + content);
                }
            });
        }
    }

    /// <summary>How a workflow reports its steps.</summary>
    private enum eval_a
    {
        /// <summary>A step's outcome alone.</summary>
        a = 0,

        /// <summary>Also each step's answer, into the run's log.</summary>
        eval_b = 1,
    }
}
