using System;

namespace Automate.Model
{
	/// <summary>
	/// This class contains custom event arguments.
	/// </summary>
	public class TaskListEventArgs : EventArgs
	{
		/// <summary>
		/// Stays null when the parameterless constructor is used, meaning no error.
		/// </summary>
		public Exception exception = null;

		public TaskListEventArgs()
		{}

		public TaskListEventArgs(Exception e)
		{
			exception = e;
		}//end constructor

	}//end class
}//end namespace
