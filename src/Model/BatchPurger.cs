/*
 * Holds a directory path that start records and Directory returns; no other work is done.
 */
using System;
using System.IO;
using Automate;
using IxneLia.SharedCodeCS.Util;
using IxneLia.WordController;

namespace Automate.Model
{
	public class BatchPurger
	{
		private String directory=null;

		public String Directory
		{
			get
			{
				return directory;
			}
		} 
		public void start(String directory)
		{
			this.directory = directory;   
		}
	}
}
