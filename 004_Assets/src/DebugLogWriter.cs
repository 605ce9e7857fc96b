/*
 * Echoes each string passed to Write into Unity's debug log and reports UTF-8 encoding.
 */
using System.Text;
using System.IO;
using UnityEngine;

public class DebugLogWriter : TextWriter
{
	public override void Write(string value)
	{
		base.Write(value);
		Debug.Log(value);
	}

	public override Encoding Encoding
	{
		get { return Encoding.UTF8; }
	}
}
