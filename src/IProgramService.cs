/*
 * Disposable program search contract: SetPrograms supplies the list, and SearchAsync filters it
 * asynchronously, capped by sizeLimit and cancellable.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace communityhealth
{
    public interface IProgramService : IDisposable
    {
		void SetPrograms(List<Program> programs);
        Task<IList<Program>> SearchAsync(Filter filter, int sizeLimit, CancellationToken cancellationToken);
    }
}
