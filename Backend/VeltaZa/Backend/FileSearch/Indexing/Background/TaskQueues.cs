using Castle.MicroKernel.Registration;

namespace VeltaZa.Backend.FileSearch.Indexing.Background;

/// <summary>
/// Registrations of background task queues: a queue of a kind of task, the processor of its tasks, a worker.
/// </summary>
internal static class TaskQueues
{
    public static IRegistration Queue<TTask>() => Component.For<TaskQueue<TTask>>().LifestyleSingleton();

    public static IRegistration Processor<TTask, TProcessor>() where TProcessor : class => Component.For<TProcessor>().LifestyleSingleton();

    public static IRegistration Worker<TTask>() where TTask : class => Component.For<TTask>().LifestyleSingleton();
}
