using System;

namespace PELRIMEX.Common.Interface.Services
{
	internal enum OSPlatformId
	{
		Win32s,				// Windows 3.1
		Win32Windows,		// 9x/ME
		Win32NT,			// NT/2000/XP
		WinCE,				// CE
	}

	/// <summary>
	/// Members take implicit values in declaration order, so inserting one shifts every later
	/// value.
	/// </summary>
	internal enum OSVersion
	{
		Win32s,
		Win95,
		Win98,
		WinME,
		WinNT351,
		WinNT4,
		Win2000,
		WinXP,
		Win2003,

		WinXPx64,
		WinCE,

		Vista,
		Win2008,
		Win2008R2,

		Win7,
		Win2012,
		Win8
	}

	internal enum OSProductType
	{
		/// <summary>
		/// Values are explicit so they match the numeric product type reported by the platform.
		/// </summary>
		Invalid = 0,		// invalid product ID
		Workstation = 1,		// Windows 2000 Professional, XP Home/Professional, Vista/7 Ultimate/Home Premium/Home Basic/Enterprise/Professional/Starter
		DomainController = 2,		// Windows 2000 (All), 2003 (all) specifically when they act as Domain Controllers
		Server = 3,		// Windows 2000 Server/Advanced Server/DataCenter Server, 2003 (all) specifically when they act as Servers, Vista/2008 (all), 7/2008R2 (all)
	}

	internal enum OSArchitecture
	{
		x86,
		x64
	}

	/// <summary>
	/// Values are build numbers, for example 2600 for WinXPSP2 and 3790 for Win2003SP1.
	/// </summary>
	internal enum OSBuildNumber
	{
		None = 0,
		Win2000SP4 = 2195,
		WinXPSP2 = 2600,
		Win2003SP1 = 3790,
	}

	/// <summary>
	/// Flags is set and the analysis warning is suppressed, so suite bits combine bitwise.
	/// </summary>
	[System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Design", "CA1027:MarkEnumsWithFlags")]
	[Flags]
	internal enum OSSuites
	{
		None = 0x00000000,
		SmallBusiness = 0x00000001,
		Enterprise = 0x00000002,
		BackOffice = 0x00000004,
		Communications = 0x00000008,
		Terminal = 0x00000010,
		SmallBusinessRestricted = 0x00000020,
		EmbeddedNT = 0x00000040,
		Datacenter = 0x00000080,
		SingleUserTS = 0x00000100,
		Personal = 0x00000200,
		Blade = 0x00000400,
		EmbeddedRestricted = 0x00000800,
	}
}
