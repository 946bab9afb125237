/*
 * Holds the main form's size, window state and location as a serializable object, with File naming
 * a fixed file beside the application.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Automate.UI.Forms {
	/// <summary>
	/// Only the three fields are serialized; File is computed on each read, so it is never stored.
	/// </summary>
	[Serializable]
	public class FormMainSettings {
		Size _size;
		FormWindowState _state;
		Point _location;
		
		public FormMainSettings() {}
		
		public string File {
			get { return System.AppDomain.CurrentDomain.BaseDirectory + "uiset.main.bin"; }
		}
		
		public Size Size {
			get { return _size; }
			set { _size = value; }
		}
		
		public FormWindowState State {
			get { return _state; }
			set { _state = value; }
		}
		
		public Point Location {
			get { return _location; }
			set { _location = value; }
		}
	}
}
