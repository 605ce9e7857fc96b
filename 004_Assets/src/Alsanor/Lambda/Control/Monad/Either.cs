/*
 * Holds one of two results, a success or a failure, and lets a caller turn it into a single value
 * by giving one function for each case. The static Either class creates either case and forwards
 * From.
 */
using System;

namespace Alsanor.Lambda.Control.Monad
{
    /// <summary>
    /// The result of an operation: either a success value or a failure value.
    /// </summary>
    public sealed class Either<TSuccess, TFailure>
    {
        private readonly TSuccess _success;
        private readonly TFailure _failure;
        private readonly bool _isSuccess;

        /// <summary>
        /// Internal, so outside the assembly values come only from Success and Failure, which keep
        /// the flag and the filled slot in step.
        /// </summary>
        internal Either(TSuccess success, TFailure failure, bool isSuccess)
        {
            _success = success;
            _failure = failure;
            _isSuccess = isSuccess;
        }

        public bool IsSuccess()
        {
            return _isSuccess;
        }

        public TResult From<TResult>(Func<TSuccess, TResult> fromSuccess, Func<TFailure, TResult> fromFailure)
        {
            // Exactly one function runs: Success(5) with fromSuccess x => x * 2 gives 10 and never
            // calls fromFailure.
            return _isSuccess ? fromSuccess(_success) : fromFailure(_failure);
        }
    }

    public static class Either
    {
        public static Either<TSuccess, TFailure> Success<TSuccess, TFailure>(TSuccess success)
        {
            return new Either<TSuccess, TFailure>(success, default(TFailure), true);
        }

        public static Either<TSuccess, TFailure> Failure<TSuccess, TFailure>(TFailure failure)
        {
            return new Either<TSuccess, TFailure>(default(TSuccess), failure, false);
        }

        public static TResult From<TSuccess, TFailure, TResult>(Either<TSuccess, TFailure> either,
            Func<TSuccess, TResult> fromSuccess, Func<TFailure, TResult> fromFailure)
        {
            return either.From(fromSuccess, fromFailure);
        }
    }
}
