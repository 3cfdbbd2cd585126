/*
 * Disposable participant search contract: a list is supplied through SetParticipants, then
 * searched asynchronously with a filter, size limit and cancellation token.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace communityhealth
{
    public interface IParticipantService : IDisposable
    {
        void SetParticipants(List<Participant> participants);
        Task<IList<Participant>> SearchAsync(Filter filter, int sizeLimit, CancellationToken cancellationToken);
    }
}
