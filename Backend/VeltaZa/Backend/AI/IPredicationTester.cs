/*
 * Contract for one operation that takes a device, a batch size and an optional callback defaulting
 * to null.
 */
using System;

namespace VeltaZa.Backend.AI
{
    public interface IPredicationTester
    {
        void Predicate(ExecutionDeviceInfo deviceInfo, int batchSize, Action? readyCallback = null);
    }
}
