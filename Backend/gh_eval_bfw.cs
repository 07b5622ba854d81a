/// <summary>
/// A part of the program's start that the start registration hands out under this contract (043
/// StartupServiceRegistration forwards its start service to it; <see cref="IStartupPreparation"/> extends it).
/// </summary>
internal interface gh_eval_bfw
{
}
