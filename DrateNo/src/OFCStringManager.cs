/*
 * Copies managed strings into unmanaged UTF-16 memory from the global heap and reads native UTF-16
 * strings back into managed ones. The memory belongs to the wrapper object, and Dispose frees it.
 */
using System;
using System.Runtime.InteropServices;

class OFCStringManager : System.IDisposable
{
    IntPtr unmanagedStringPointer;
    private OFCStringManager(String managedString)
    {
        unmanagedStringPointer = Marshal.StringToHGlobalUni(managedString);
    }
    /// <summary>
    /// Returns a pointer into the newly allocated block; the wrapper object that owns it is not
    /// returned to the caller.
    /// </summary>
    unsafe public static char* ToNativeString(String managedString)
    {
        OFCStringManager objStringManager = new OFCStringManager(managedString);
        return (char*)objStringManager.unmanagedStringPointer.ToPointer();
    }
    unsafe private char* ToNativeString()
    {
        return (char*)unmanagedStringPointer.ToPointer();
    }
    unsafe public static String ToString(char* nativeString)
    {
        return Marshal.PtrToStringUni((IntPtr)nativeString);
    }

    protected virtual void Dispose(bool bForce)
    {
        if (bForce == true)
        {
            // A zero pointer is skipped so that freeing is attempted only for a real allocation.
            if (unmanagedStringPointer != System.IntPtr.Zero)
            {
                Marshal.FreeHGlobal(unmanagedStringPointer);
            }
        }
    }
    public void Dispose()
    {
        Dispose(true);
        System.GC.SuppressFinalize(this);
    }
}
