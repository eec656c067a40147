/*
 * Adds a disposable to a CompositeDisposable and returns it, so creation and registration fit in
 * one expression; a null for either argument throws ArgumentNullException.
 */
using System;

namespace Talneto.BaselineZ.Platform.Core.Utils
{
    public static class CompositeDisposableEx
    {
        public static T DisposeWith<T>(this T disposable, CompositeDisposable cleanup)
            where T : IDisposable
        {
            if (disposable == null) throw new ArgumentNullException("disposable");
            if (cleanup == null) throw new ArgumentNullException("cleanup");
            
            cleanup.Add(disposable);
            return disposable;
        }
    }
}
