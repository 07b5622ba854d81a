// Names 020's callers use for classes that stand elsewhere under their readable names.
global using gh_eval_beo = ElevationDetector;
global using gh_eval_bfe = AssemblyVersionInfo;
