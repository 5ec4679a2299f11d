using System.Net;
using System.Threading;

namespace Alrinor.Sprout.Extensions
{
    /// <summary>
    /// Extension methods for the <see cref="WebClient"/> class.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public static class WebClientExtensions
    {
        #region Other
        /// <summary>
        /// Registers the cancellation of the specified webClient using the specified cancellationToken. This tells the webClient
        /// to cancel when the token is cancelled.
        /// </summary>
        /// <param name="webClient">The webClient.</param>
        /// <param name="cancellationToken">The cancellationToken.</param>
        public static void RegisterCancellation(this WebClient webClient, CancellationToken cancellationToken)
        {
            // If the token is already cancelled, Register runs CancelAsync at once on this thread.
            // The registration is not disposed, so it stays tied to the token after the download
            // ends.
            cancellationToken.Register(webClient.CancelAsync);
        }
        #endregion
    }
}
