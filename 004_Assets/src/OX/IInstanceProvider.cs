/*
 * Copies instances of a provided type, either untyped or through a typed generic variant.
 */
using System;

namespace OX {

	public interface IInstanceProvider {
		Type Provided { get; }
		object CreateCopy(object toBeCopied);
	}

	public interface IInstanceProvider<T> : IInstanceProvider {
		T CreateTypedCopy(T toBeCopied);
	}

}
