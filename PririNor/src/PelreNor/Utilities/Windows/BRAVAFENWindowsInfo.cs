/*
 * Static helpers that report on the running Windows machine and user: OS name, culture, user and
 * machine names, daylight saving state, the C: volume serial through kernel32, and input idle time
 * through User32. Every call queries the system afresh, and nothing is cached.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Globalization;

namespace PelreNor.Utilities.Windows
{
	public class BRAVAFENWindowsInfo
	{
		#region Imports
		
		[DllImport("kernel32.dll", EntryPoint="GetVolumeInformation")]
		private static extern long GetVolumeInformation
			(
			string PathName,
			StringBuilder VolumeNameBuffer,
			UInt32 VolumeNameSize,
			ref UInt32 VolumeSerialNumber,
			ref UInt32 MaximumComponentLength,
			ref UInt32 FileSystemFlags,
			StringBuilder FileSystemNameBuffer,
			UInt32 FileSystemNameSize
			);
		
		#region LastInputInfo

		private struct LASTINPUTINFO 
		{
			public uint cbSize;
			public uint dwTime;
		}
		
		[DllImport("User32.dll")]
		private extern static bool GetLastInputInfo(ref LASTINPUTINFO plii);

		#endregion
			
		#endregion

		private BRAVAFENWindowsInfo()
		{
		}

		public static string GetOSVersion()
		{
			// Gets operating system information
			OperatingSystem objOS = Environment.OSVersion;

			// Switches platform
			switch (objOS.Platform)
			{
				case PlatformID.Win32Windows:
				{
					// On this platform the minor version picks the name (0, 10 or 90). With minor
					// 10, build 2222 selects the Second Edition text.
					switch (objOS.Version.Minor)
					{
						case 0:
						{
							return "Windows 95";
						}
						case 10:
						{
							if (objOS.Version.Build == 2222)
							{
								return "Windows 98 Second Edition";
							}
							else
							{
								return "Windows 98";
							}
						}
						case 90:
						{
							return "Windows Me";
						}
					}
					break;
				}
				case PlatformID.Win32NT:
				{
					// The major version alone picks the name, except for major 5, where minor 0
					// gives Windows 2000 and any other minor gives Windows XP. Majors above 5 fall
					// through to "Undefined".
					switch (objOS.Version.Major)
					{
						case 3:
						{
							return "Windows NT 3.51";
						}
						case 4:
						{
							return "Windows NT 4.0";
						}
						case 5:
						{
							if (objOS.Version.Minor == 0)
							{
								return "Windows 2000";
							}
							else
							{
								return "Windows XP";
							}
						}
					}
					break;
				}
			}

			// Reached by any platform or version not matched above.
			return "Undefined";
		}

		public static string GetOSLanguage()
		{
			return CultureInfo.CurrentCulture.EnglishName;
		}

		public static string GetOSUser()
		{
			return Environment.UserName;
		}

		public static bool IsDaylightTime()
		{
			return TimeZone.CurrentTimeZone.IsDaylightSavingTime(DateTime.Now);
		}
		
		public static string GetMachineName()
		{
			return Environment.MachineName;
		}

		public static int GetHDSerialNumber()
		{
			uint uiSerial = 0;
			uint uiSerialMax = 0;
			uint uiFlag = 0;
			StringBuilder objVolumeName = new StringBuilder(256);
			StringBuilder objFSName = new StringBuilder(256);

			// Queries only the root of drive C:. The volume and file-system names filled into the
			// buffers are not used; only the serial number is kept.
			GetVolumeInformation("C:\\", objVolumeName, (uint)objVolumeName.Capacity, ref uiSerial, ref uiSerialMax, ref uiFlag, objFSName, (uint)objFSName.Capacity);

			// The unchecked cast wraps serials above 2147483647 into negatives, so 0xFFFFFFFF
			// becomes -1.
			return (int)uiSerial;
		}

		/// <summary>
		/// Gets the amount of time since the user had his last input devices action.
		/// </summary>
		/// <returns>Idle time </returns>
		public static uint GetIdleTime()
		{
			LASTINPUTINFO objLastInputInfo;
			objLastInputInfo = new LASTINPUTINFO();
			// GetLastInputInfo needs cbSize set to the struct size, 8 bytes here, before the call.
			objLastInputInfo.cbSize = (uint)Marshal.SizeOf(objLastInputInfo);

			// Gets data or returns 0
            if (!GetLastInputInfo(ref objLastInputInfo))
            {
                return 0;
            }

			// Returns value
			return ((uint)Environment.TickCount - objLastInputInfo.dwTime);
		}
	}
}
