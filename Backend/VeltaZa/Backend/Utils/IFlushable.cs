namespace VeltaZa.Backend.Utils
{
    /// An entry or work handler of a disruptor that holds pending work: Reset drops it, Flush hands it on.
    internal interface IFlushable
    {
        void Reset();

        void Flush();
    }
}
