namespace LitJsonBL
{
	public delegate IJsonWrapper WrapperFactory ();
}
