/*
 * Exposes application preferences as static properties backed by the "Options" section of Config.
 * Each getter reads its setting on first use and caches it, and each setter updates the cache and
 * writes the new value straight back. Enum and yes/no values start at UNDEFINED, numbers at 0 and
 * strings empty, and those starting values mean not loaded yet.
 */
using System;
using IxneLia.SharedCode;

namespace Automate.Model
{
	/// <summary>
	/// Summary description for Options.
	/// </summary>
	public class Options
	{
		public Options()
		{
		}

		/// <summary>
		/// UNDEFINED marks the value as not yet read, and a missing setting gives
		/// NOTIFY_BEFORE_INSTALL. The setter stores the enum member name as text.
		/// </summary>
		private static UPDATE_ACTION _updateAction = UPDATE_ACTION.UNDEFINED;
		public static UPDATE_ACTION UpdateAction
		{
			get	
			{ 
				if ( _updateAction == UPDATE_ACTION.UNDEFINED)
					_updateAction = (UPDATE_ACTION) Config.getEnumSetting("Options", "UpdateAction", typeof(UPDATE_ACTION), UPDATE_ACTION.NOTIFY_BEFORE_INSTALL);
				return _updateAction;			
			}
			set	
			{ 
				_updateAction = value; 
				Config.SetSetting("Options", "UpdateAction", _updateAction.ToString());
			}
		}
		
		/// <summary>
		/// Stored as a yes/no option and converted to bool on the way out. The defaults are NO here
		/// and for HideOnMinimized, and YES for ShowExitWarning and AutomaticDeleteArchiveFiles.
		/// </summary>
		private static Config.YesNoOption _startMinimized = Config.YesNoOption.UNDEFINED;
		public static bool StartMinimized
		{
			get	
			{ 
				if (_startMinimized == Config.YesNoOption.UNDEFINED)
				{
					_startMinimized = (Config.YesNoOption) Config.getEnumSetting("Options", "StartMinimized", typeof(Config.YesNoOption), Config.YesNoOption.NO);
				}
				return Config.YesNoOptionToBoolean(_startMinimized);		
			}
			set	
			{ 
				_startMinimized = Config.BooleanToYesNoOption(value);
				Config.SetSetting("Options", "StartMinimized", _startMinimized.ToString());
			}
		}
		
		private static Config.YesNoOption _hideOnMinimized = Config.YesNoOption.UNDEFINED;
		public static bool HideOnMinimized
		{
			get	
			{ 
				if (_hideOnMinimized == Config.YesNoOption.UNDEFINED)
				{
					_hideOnMinimized = (Config.YesNoOption) Config.getEnumSetting("Options", "HideOnMinimized", typeof(Config.YesNoOption), Config.YesNoOption.NO);
				}
				return Config.YesNoOptionToBoolean(_hideOnMinimized);		
			}
			set	
			{ 
				_hideOnMinimized = Config.BooleanToYesNoOption(value);
				Config.SetSetting("Options", "HideOnMinimized", _hideOnMinimized.ToString());
			}
		}
		
		private static Config.YesNoOption _showExitWarning = Config.YesNoOption.UNDEFINED;
		public static bool ShowExitWarning
		{
			get	
			{ 
				if (_showExitWarning == Config.YesNoOption.UNDEFINED)
				{
					_showExitWarning = (Config.YesNoOption) Config.getEnumSetting("Options", "ShowExitWarning", typeof(Config.YesNoOption), Config.YesNoOption.YES);
				}
				return Config.YesNoOptionToBoolean(_showExitWarning);		
			}
			set	
			{ 
				_showExitWarning = Config.BooleanToYesNoOption(value);
				Config.SetSetting("Options", "ShowExitWarning", _showExitWarning.ToString());
			}
		}

		private static Config.YesNoOption _automaticDeleteArchiveFiles = Config.YesNoOption.UNDEFINED;
		public static bool AutomaticDeleteArchiveFiles
		{
			get	
			{ 
				if (_automaticDeleteArchiveFiles == Config.YesNoOption.UNDEFINED)
				{
					_automaticDeleteArchiveFiles = (Config.YesNoOption) Config.getEnumSetting("Options", "AutomaticDeleteArchiveFiles", typeof(Config.YesNoOption), Config.YesNoOption.YES);
				}
				return Config.YesNoOptionToBoolean(_automaticDeleteArchiveFiles);		
			}
			set	
			{ 
				_automaticDeleteArchiveFiles = Config.BooleanToYesNoOption(value);
				Config.SetSetting("Options", "AutomaticDeleteArchiveFiles", _automaticDeleteArchiveFiles.ToString());
			}
		}

		/// <summary>
		/// 0 means not loaded, so a missing setting yields 30, and a stored 0 is read from Config
		/// again on every get.
		/// </summary>
		private static int _automaticDeleteDays = 0;
		public static int AutomaticDeleteDays
		{
			get	
			{ 
				if (_automaticDeleteDays == 0)
				{
					_automaticDeleteDays = Config.getIntegerSetting("Options", "AutomaticDeleteDays", 30);
				}
				return _automaticDeleteDays;		
			}
			set	
			{ 
				_automaticDeleteDays = value;
				Config.SetSetting("Options", "AutomaticDeleteDays", _automaticDeleteDays.ToString());
			}
		}

		/// <summary>
		/// An empty string means not loaded, so a stored empty value is looked up again on each
		/// get; the same holds for Password and PasswordConfirm.
		/// </summary>
		private static string _userName = "";
		public static string UserName
		{
			get	
			{ 
				if (_userName.Equals(""))
				{
					_userName = Config.getSetting("Options", "UserName", "");
				}
				return _userName;		
			}
			set	
			{ 
				_userName = value;
				Config.SetSetting("Options", "UserName", _userName);
			}
		}

		private static string _password = "";
		public static string Password
		{
			get	
			{ 
				if (_password.Equals(""))
				{
					_password = Config.getSetting("Options", "Password", "");
				}
				return _password;		
			}
			set	
			{ 
				_password = value;
				Config.SetSetting("Options", "Password", _password);
			}
		}

		private static string _passwordConfirm = "";
		public static string PasswordConfirm
		{
			get	
			{ 
				if (_passwordConfirm.Equals(""))
				{
					_passwordConfirm = Config.getSetting("Options", "PasswordConfirm", "");
				}
				return _passwordConfirm;		
			}
			set	
			{ 
				_passwordConfirm = value;
				Config.SetSetting("Options", "PasswordConfirm", _passwordConfirm);
			}
		}

		/// <summary>
		/// UNDEFINED is the last member and serves as the not-loaded marker for UpdateAction.
		/// </summary>
		public enum UPDATE_ACTION {NOTIFY_BEFORE_INSTALL, INSTALL_AUTOMATICALLY, UNDEFINED};
	}
}
