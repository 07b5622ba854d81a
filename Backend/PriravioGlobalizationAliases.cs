// Names the callers use for the localization classes (flavour ILocalize/ILocalizerFactory).
global using Localization = Priravio.Globalization.CultureText;
// The LocalizationManager generation built (Dev/WebExpress/.../LocalizationImplementation.cs.cs) on flavour ILocalize's classes:
// its texts are CultureText (Localization above) read from CultureKeys, its roots the LocalizerFactoryExtension CultureManager reads.
global using LocalizationData = Priravio.Globalization.CultureKeys;
global using AppsRoot = global::LocalizerFactoryExtension;
// CultureEvaluator accepts a culture that the LocalizationManager holds texts of; Language is an ILocalization.
global using LocalizationMatcher = Priravio.Globalization.LocalizationManager;
global using ILanguage = Priravio.Globalization.ILocalization;
// StartupServiceRegistration (043) calls LocalizerFactoryServiceExtension.eval_a(services, contentRoot, assembly) = AddGlobalization.
