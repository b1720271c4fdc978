// Stand-in for the retry library Microsoft.Practices.EnterpriseLibrary.TransientFaultHandling,
// which no served package provides: the members that Galtarix.Licensing calls. A policy really
// retries: it asks its detection strategy whether an error is transient and its retry strategy
// whether and after what delay to try again.
using System;
using System.Threading;

namespace Microsoft.Practices.EnterpriseLibrary.TransientFaultHandling
{
    public interface ITransientErrorDetectionStrategy
    {
        bool IsTransient(Exception ex);
    }

    public abstract class RetryStrategy
    {
        /// <summary>Whether attempt number retryCount (0 for the first retry) may run, and after what delay.</summary>
        public abstract bool ShouldRetry(int retryCount, Exception lastException, out TimeSpan delay);
    }

    /// <summary>Up to retryCount retries; the first after initialInterval, each next one increment longer.</summary>
    public class Incremental : RetryStrategy
    {
        private readonly int retryCount;
        private readonly TimeSpan initialInterval;
        private readonly TimeSpan increment;

        public Incremental(int retryCount, TimeSpan initialInterval, TimeSpan increment)
        {
            this.retryCount = retryCount;
            this.initialInterval = initialInterval;
            this.increment = increment;
        }

        public override bool ShouldRetry(int currentRetryCount, Exception lastException, out TimeSpan delay)
        {
            delay = TimeSpan.FromTicks(initialInterval.Ticks + increment.Ticks * currentRetryCount);
            return currentRetryCount < retryCount;
        }
    }

    public class RetryPolicy
    {
        public RetryPolicy(ITransientErrorDetectionStrategy errorDetectionStrategy, RetryStrategy retryStrategy)
        {
            ErrorDetectionStrategy = errorDetectionStrategy;
            RetryStrategy = retryStrategy;
        }

        public ITransientErrorDetectionStrategy ErrorDetectionStrategy { get; private set; }

        public RetryStrategy RetryStrategy { get; private set; }

        public void ExecuteAction(Action action)
        {
            ExecuteAction<object>(() => { action(); return null; });
        }

        public T ExecuteAction<T>(Func<T> func)
        {
            for (int retryCount = 0; ; retryCount++)
            {
                try
                {
                    return func();
                }
                catch (Exception ex)
                {
                    TimeSpan delay;
                    if (!ErrorDetectionStrategy.IsTransient(ex) || !RetryStrategy.ShouldRetry(retryCount, ex, out delay))
                        throw;
                    if (delay > TimeSpan.Zero)
                        Thread.Sleep(delay);
                }
            }
        }
    }

    public class RetryPolicy<T> : RetryPolicy where T : ITransientErrorDetectionStrategy, new()
    {
        public RetryPolicy(RetryStrategy retryStrategy) : base(new T(), retryStrategy)
        {
        }
    }

    public static class RetryPolicyFactory
    {
        /// <summary>No retry configuration source exists in this stand-in, so there is no default to give.</summary>
        public static RetryPolicy GetDefaultSqlCommandRetryPolicy()
        {
            throw new InvalidOperationException("No default SQL command retry policy is configured.");
        }
    }
}
