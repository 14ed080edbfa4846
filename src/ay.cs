/*
 * Event arguments that carry two strings, each read and written through its own accessor pair; the
 * constructor sets neither string.
 */
using System;
using System.Xml.Serialization;

internal class ay : EventArgs
{
	/// <summary>
	/// Read by b() and written by b(value), separate from secondText, which sits behind a().
	/// </summary>
	private string firstText;

	private string secondText;

	[System.Runtime.CompilerServices.SpecialName]
	internal string b()
	{
		return this.firstText;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void b(string value)
	{
		this.firstText = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal string a()
	{
		return this.secondText;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void a(string value)
	{
		this.secondText = value;
	}

	public ay()
	{
		xVw1vhDQmfl6ZTHElN.Vt2Q1bq14j2idewDJI.TmXi0qO2K();
	}
}
