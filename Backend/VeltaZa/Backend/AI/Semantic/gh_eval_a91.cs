/*
 * Pairs a prompt type with a diagnostics level. The static presets are shared mutable instances,
 * so changing a preset's properties affects every caller that holds it.
 */
using VeltaZa.Backend.Model;
using VeltaZa.Backend.Model.Ai;

namespace VeltaZa.Backend.AI.Semantic;

internal class PromptingMode
{
	public PromptType Type { get; set; }

	public PromptDiagnostics DiagnosticsLevel { get; set; }

	public PromptingMode() { }

	public PromptingMode(PromptType type, PromptDiagnostics diagnosticsLevel)
	{
		Type = type;
		DiagnosticsLevel = diagnosticsLevel;
	}
	public static PromptingMode Prompt { get; set; } = new(PromptType.Prompt, PromptDiagnostics.None);

	/// <summary>
	/// Or and Owns start with identical settings but are separate objects.
	/// </summary>
	public static PromptingMode Or { get; set; } = new(PromptType.All, PromptDiagnostics.None);

	public static PromptingMode Owns { get; set; } = new(PromptType.All, PromptDiagnostics.None);
}
