/*
 * Implements ILoadStatus as a no-op. SetStatus ignores its text and only awaits a one-millisecond
 * delay.
 */
using System;
using System.Threading.Tasks;
using Jalrovik.Driver.Core.InterfaceLibrary;

namespace Jalrovik.Driver.Core.Helpers
{
    public class LoadStatusImplGeneric : ILoadStatus
    {
        public void Start()
        {
        }

        public async Task SetStatus(string status)
        {
            await Task.Delay(1);
        }

        public void FinishedLoading()
        {
        }
    }
}
