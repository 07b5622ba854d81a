/*
 * Maps workflow templates into self-test scenario descriptors for the catalog, which acts as a
 * self-test scenario suite. WorkflowTemplate and SupervisorTask are immutable records: their
 * properties must be set in an object initializer and cannot change afterwards. ToDescriptor
 * copies a template's identity, text and recommendation flag into a SelfTestScenarioInfo. The
 * category is not taken from the template but from the catalog's own GetCategory, so every
 * descriptor from one catalog instance shares that category.
 */
using System;
using System.Collections.Generic;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using VeltaZa.Backend.AI.Semantic;
using VeltaZa.Backend.AI.Semantic.Execution;
using VeltaZa.Backend.App.Modules.SelfTest;
using VeltaZa.Backend.App.Modules.SelfTest.Runtime;

namespace AICube.Services.Workflow.Ai;

internal partial class WorkflowAiCatalog : ISelfTestScenarioSuite
{
    /// <summary>
    /// Builds a new descriptor on each call and copies values, not references to the template, so
    /// later calls see the template as it is then. For example, a template with Id "alpha" and
    /// IsRecommended unset yields a descriptor with Id "alpha" and IsRecommended false.
    /// </summary>
    private SelfTestScenarioInfo ToDescriptor(WorkflowAiCatalog.WorkflowTemplate template)
    {
      return new SelfTestScenarioInfo()
      {
        Id = template.Id,
        Category = this.GetCategory(),
        DisplayName = template.DisplayName,
        Description = template.Description,
        IsRecommended = template.IsRecommended
      };
    }

    /// <summary>
    /// Each backing field is readonly and written only by an init accessor, so a template is fixed
    /// once its object initializer ends.
    /// </summary>
    private sealed class WorkflowTemplate
    {
      private readonly string id;
      private readonly string displayName;
      private readonly string description;
      private readonly int order;
      private readonly AiWorkflowKind kind;
      private readonly WorkflowAiCatalog.eval_a mode;
      private readonly TimeSpan timeout;
      private readonly IReadOnlyList<AiWorkflowStep> steps;
      private readonly bool isRecommended;
      /// <summary>
      /// Unlike the readonly fields, this field stays mutable and visible across the assembly.
      /// [NonSerialized] leaves it out only for serializers that honor that attribute.
      /// </summary>
      [NonSerialized]
      internal string marker;

      /// <summary>
      /// Because the property is required, the compiler rejects any object initializer that omits
      /// it. The same holds for every required property in this class.
      /// </summary>
      public required string Id
      {
        get
        {
          return this.id;
        }
        init
        {
          this.id = value;
        }
      }

      public required string DisplayName
      {
        get
        {
          return this.displayName;
        }
        init
        {
          this.displayName = value;
        }
      }

      public required string Description
      {
        get
        {
          return this.description;
        }
        init
        {
          this.description = value;
        }
      }

      public required int Order
      {
        get
        {
          return this.order;
        }
        init
        {
          this.order = value;
        }
      }

      public required AiWorkflowKind Kind
      {
        get
        {
          return this.kind;
        }
        init
        {
          this.kind = value;
        }
      }

      public required WorkflowAiCatalog.eval_a Mode
      {
        get
        {
          return this.mode;
        }
        init
        {
          this.mode = value;
        }
      }

      public required TimeSpan Timeout
      {
        get
        {
          return this.timeout;
        }
        init
        {
          this.timeout = value;
        }
      }

      /// <summary>
      /// The init accessor stores the list reference as given and takes no copy. A caller that
      /// keeps a mutable list can therefore still change the steps seen through this property.
      /// </summary>
      public required IReadOnlyList<AiWorkflowStep> Steps
      {
        get
        {
          return this.steps;
        }
        init
        {
          this.steps = value;
        }
      }

      /// <summary>
      /// Not required, so a template that leaves it unset reports false.
      /// </summary>
      public bool IsRecommended
      {
        get
        {
          return this.isRecommended;
        }
        init
        {
          this.isRecommended = value;
        }
      }

      /// <summary>
      /// Computed on every read rather than stored. An Id of "alpha" gives
      /// "workflow-pagination-alpha", and a null Id gives just "workflow-pagination-" because
      /// string concatenation treats null as empty.
      /// </summary>
      public string PaginationKey
      {
        get
        {
          return "workflow-pagination-" + this.Id;
        }
      }
    }

    private sealed partial class SupervisorTask
    {
      private readonly string connectionId;
      private readonly string clientRequestId;
      private readonly string caseId;
      private readonly string transportPath;
      private readonly string operation;
      private readonly string path;
      private readonly string gitRef;
      private readonly string principal;
      private readonly string statusPath;
      private readonly string auxText1;
      private readonly int auxNumber;
      private readonly string auxText2;
      private readonly string auxText3;
      [NonSerialized]
      internal string marker;

      /// <summary>
      /// Like the other required properties here, it must appear in the object initializer and is
      /// then read-only.
      /// </summary>
      public required string ConnectionId
      {
        get
        {
          return this.connectionId;
        }
        init
        {
          this.connectionId = value;
        }
      }

      public required string ClientRequestId
      {
        get
        {
          return this.clientRequestId;
        }
        init
        {
          this.clientRequestId = value;
        }
      }

      public required string CaseId
      {
        get
        {
          return this.caseId;
        }
        init
        {
          this.caseId = value;
        }
      }

      public required string TransportPath
      {
        get
        {
          return this.transportPath;
        }
        init
        {
          this.transportPath = value;
        }
      }

      public required string Operation
      {
        get
        {
          return this.operation;
        }
        init
        {
          this.operation = value;
        }
      }

      public required string Path
      {
        get
        {
          return this.path;
        }
        init
        {
          this.path = value;
        }
      }

      public required string GitRef
      {
        get
        {
          return this.gitRef;
        }
        init
        {
          this.gitRef = value;
        }
      }

      public required string Principal
      {
        get
        {
          return this.principal;
        }
        init
        {
          this.principal = value;
        }
      }

      public required string StatusPath
      {
        get
        {
          return this.statusPath;
        }
        init
        {
          this.statusPath = value;
        }
      }
    }
}
