// Names the callers use for the localization classes (flavour ILocalize/ILocalizerFactory).
global using gh_eval_ah9 = Priravio.Globalization.ILocalize;
global using gh_eval_aie = Priravio.Globalization.ILocalizerFactory;
global using Localization = Priravio.Globalization.CultureText;
