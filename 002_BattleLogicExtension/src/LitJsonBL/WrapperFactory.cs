/*
 * Parameterless callback that returns an IJsonWrapper.
 */
using Alsanor.LitJSON;

namespace LitJsonBL
{
	public delegate IJsonWrapper WrapperFactory ();
}
