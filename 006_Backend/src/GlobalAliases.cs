// Names 006's callers use for the start settings (zaldetro gh-eval.src.cs).
global using gh_eval_bc7 = VeltaZa.Backend.Startup.StartupOption;
