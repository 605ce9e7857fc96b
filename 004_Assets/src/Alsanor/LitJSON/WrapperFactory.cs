/*
 * Declares a parameterless callback that returns an IJsonWrapper.
 */
namespace Alsanor.LitJSON {
	public delegate IJsonWrapper WrapperFactory ();
}
