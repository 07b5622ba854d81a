// Build-wide aliases of part 046 (VeltaZaCommon): obfuscated names used by callers for the readable classes of this part.
global using gh_eval_anb = global::NamedValue;
global using gh_eval_ane = VeltaZa.Common.ModulePaths;
global using gh_eval_ang = global::ResourcePaths;
global using gh_eval_am1 = global::ITextRecognizer;
global using gh_eval_am6 = VeltaZa.Common.Core.SizeUnits;
