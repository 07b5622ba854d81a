/// <summary>
/// Awaits schema initialization before data loading so data lands in an initialized schema,
/// resolving both services from the startup context.
/// </summary>
internal class StartupStep
{
    public async Task ExecuteAsync(StartupContext context)
    {
        await StartupServices.Resolve<SchemaInitializer>(context).InitializeAsync(context);
        await StartupServices.Resolve<DataLoader>(context).LoadAsync();
    }
}
