/*
 * Disposable contract for instructor search: callers hand over a list, can clear the cache, and
 * search asynchronously with a filter, result limit and cancellation token.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace communityhealth
{
    public interface IInstructorService : IDisposable
    {
        void SetInstructors(List<Instructor> instructors);
        void ClearCache();
        Task<IList<Instructor>> SearchAsync(Filter filter, int sizeLimit, CancellationToken cancellationToken);
    }
}
