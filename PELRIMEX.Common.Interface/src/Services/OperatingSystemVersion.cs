using System;
using System.Runtime.InteropServices;

namespace PELRIMEX.Common.Interface.Services
{
    /// <summary>
    /// The running system's version, service pack, product type, suites and architecture, for the
    /// log mails. Product type and suites come from GetVersionEx; where that call is not
    /// available they stay Invalid and None.
    /// </summary>
    internal class OperatingSystemVersion
    {
        #region Native

        /// <summary>
        /// Sequential Unicode layout matching the native structure. szCSDVersion marshals as 128
        /// wide characters, and the field order and sizes must stay as they are.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct OSVERSIONINFOEX
        {
            public int dwOSVersionInfoSize;
            public int dwMajorVersion;
            public int dwMinorVersion;
            public int dwBuildNumber;
            public int dwPlatformId;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string szCSDVersion;
            public short wServicePackMajor;
            public short wServicePackMinor;
            public short wSuiteMask;
            public byte wProductType;
            public byte wReserved;
        }

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        private static extern bool GetVersionEx(ref OSVERSIONINFOEX objVersionInfo);

        #endregion

        private static OperatingSystemVersion _objCurrent;

        private OSProductType _enumProductType = OSProductType.Invalid;
        private OSSuites _enumSuites = OSSuites.None;
        private int _iServicePackMajor;
        private int _iServicePackMinor;

        private OperatingSystemVersion()
        {
            OperatingSystem objOS = Environment.OSVersion;
            OSVersionString = objOS.VersionString;
            OSPlatformIdString = objOS.Platform.ToString();
            // This reports the system, not the process, so a 32-bit process on 64-bit Windows
            // still gets x64.
            OSArchitecture = Environment.Is64BitOperatingSystem ? OSArchitecture.x64 : OSArchitecture.x86;

            try
            {
                OSVERSIONINFOEX objInfo = new OSVERSIONINFOEX();
                // The size must be set before the call so the function knows the extended
                // structure is passed. A wrong size makes the call fail.
                objInfo.dwOSVersionInfoSize = Marshal.SizeOf(typeof(OSVERSIONINFOEX));
                // On failure, product type and suites stay Invalid and None, and the service pack
                // stays 0.
                if (GetVersionEx(ref objInfo))
                {
                    _iServicePackMajor = objInfo.wServicePackMajor;
                    _iServicePackMinor = objInfo.wServicePackMinor;
                    // The native values are cast directly. ToString prints a number for values the
                    // enum does not name.
                    _enumProductType = (OSProductType)objInfo.wProductType;
                    _enumSuites = (OSSuites)objInfo.wSuiteMask;
                }
            }
            catch (Exception)
            {
                // No kernel32 (not Windows): only what Environment.OSVersion tells is known.
                _iServicePackMajor = objOS.ServicePack.Length > 0 ? objOS.Version.MajorRevision : 0;
                _iServicePackMinor = objOS.ServicePack.Length > 0 ? objOS.Version.MinorRevision : 0;
            }
        }

        public static OperatingSystemVersion Current
        {
            get
            {
                // Built once on first use and cached; the values are never refreshed afterwards.
                if (_objCurrent == null)
                    _objCurrent = new OperatingSystemVersion();
                return _objCurrent;
            }
        }

        public string OSVersionString { get; private set; }

        public string OSPlatformIdString { get; private set; }

        public OSArchitecture OSArchitecture { get; private set; }

        public int OSServicePackMajor
        {
            get { return _iServicePackMajor; }
        }

        public int OSServicePackMinor
        {
            get { return _iServicePackMinor; }
        }

        public string OSProductTypeString
        {
            get { return _enumProductType.ToString(); }
        }

        public string OSSuiteString
        {
            get { return _enumSuites.ToString(); }
        }
    }
}
