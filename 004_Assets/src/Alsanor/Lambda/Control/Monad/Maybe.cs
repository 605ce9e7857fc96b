using System;

namespace Alsanor.Lambda.Control.Monad
{
    /// <summary>
    /// An optional value: either just a value or nothing.
    /// </summary>
    public sealed class Maybe<T>
    {
        private readonly T _value;
        private readonly bool _hasValue;

        internal Maybe(T value, bool hasValue)
        {
            _value = value;
            _hasValue = hasValue;
        }

        public T ValueOr(T defaultValue)
        {
            return _hasValue ? _value : defaultValue;
        }

        public Maybe<TResult> Map<TResult>(Func<T, TResult> map)
        {
            return _hasValue ? Maybe.Just(map(_value)) : Maybe.Nothing<TResult>();
        }
    }

    public static class Maybe
    {
        public static Maybe<T> Just<T>(T value)
        {
            return new Maybe<T>(value, true);
        }

        public static Maybe<T> Nothing<T>()
        {
            return new Maybe<T>(default(T), false);
        }

        /// <summary>
        /// Just the value, or nothing when the value is null.
        /// </summary>
        public static Maybe<T> Return<T>(T value)
        {
            return value == null ? Nothing<T>() : Just(value);
        }
    }
}
