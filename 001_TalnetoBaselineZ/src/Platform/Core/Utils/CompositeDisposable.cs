/*
 * Disposes every collected item in insertion order, then empties itself so a second Dispose does
 * nothing.
 */
using System;
using System.Collections.ObjectModel;

namespace Talneto.BaselineZ.Platform.Core.Utils
{
    public sealed class CompositeDisposable : Collection<IDisposable>, IDisposable
    {
        public void Dispose()
        {
            foreach (var d in Items)
            {
                d.Dispose();
            }
            Clear();
        }
    }
}
