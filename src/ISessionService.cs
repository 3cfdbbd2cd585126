/*
 * Disposable session search contract: SetSessions supplies the list, and SearchAsync filters it
 * asynchronously up to sizeLimit, honoring cancellation.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace communityhealth
{
    public interface ISessionService : IDisposable
    {
        void SetSessions(List<Session> sessions);
        Task<IList<Session>> SearchAsync(Filter filter, int sizeLimit, CancellationToken cancellationToken);
    }
}
