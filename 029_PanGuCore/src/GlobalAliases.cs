// Obfuscated names used in 029 for the readable classes declared in this part.
global using gh_eval_aeb = StreamHelper;
