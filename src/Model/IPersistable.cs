using System;
using System.Collections;

namespace Automate.Model
{
	/// <summary>
	/// An object whose settings are saved as one ini section: string keys, values written with
	/// ToString() and read back as strings.
	/// </summary>
	public interface IPersistable
	{
		Hashtable getAttributes();

		void setAttributes(Hashtable ht);
	}
}
