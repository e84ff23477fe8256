/*
 * Drives the Ghostscript DLL to render a PDF as JPEG output: the caller sets InputFile, OutputFile
 * and any optional settings, then calls Run. Run takes a command line from GetGeneratedArgs,
 * copies each argument to a pinned zero-terminated byte array, passes an array of their addresses
 * to gsapi_init_with_args, then frees the pins and tears down the instance. Optional settings left
 * at zero or false are left out of the command line.
 */
namespace PririNor.Utilities
{
    using System;
    using System.Runtime.InteropServices;
    using System.Collections;      // contém IEnumerator e   ArrayList

    /// <summary>
    /// Converts a PDF file into JPEG images through the Ghostscript library.
    /// </summary>
    public class GSPDFConvert
    {
        // Declaring the needed functions
        [DllImport("gsdll32.dll")]
        private static extern int gsapi_new_instance(out IntPtr pinstance, IntPtr caller_handle);

        /// <summary>
        /// Takes the instance, an argument count and a pointer to an array of pointers to
        /// zero-terminated strings, in the argc/argv form of a C main.
        /// </summary>
        [DllImport("gsdll32.dll")]
        private static extern int gsapi_init_with_args (IntPtr instance, int argc, IntPtr argv);

        [DllImport("gsdll32.dll")]
        private static extern int gsapi_exit(IntPtr instance);

        [DllImport("gsdll32.dll")]
        private static extern void gsapi_delete_instance(IntPtr instance);

        //variables
        private string _sOutputFile = null;
        private string _sInputFile = null;
        private int _iWidth = 0;
        private int _iHeight = 0;
        private int _iResolutionX = 0;
        private int _iResolutionY = 0;
        private int _iJPEGQuality = 0;
        private bool _bFitPage = false;
        /// <summary>
        /// Caller handle passed to gsapi_new_instance; the parameterless constructor leaves it
        /// zero.
        /// </summary>
        private IntPtr _objHandle;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="objHandle">Pointer to some previously created class</param>
        public GSPDFConvert(IntPtr objHandle)
        {
            _objHandle = objHandle;
        }
        public GSPDFConvert()
        {
            _objHandle = new IntPtr (0);
        }
        //convert chars to bytes
        //of the AnsisZ format
        //this is needed for transfer to
        //the dll
        private byte[] StringToAnsiZ (string str)
        {
            int i;
            int length = str.Length;
            byte[] byteArray = new byte[length + 1];
            for (i = 0; i < length; i++)
            {
                // Each char is narrowed to one byte by the cast, and the extra last element is the
                // terminating zero; "a.pdf" becomes six bytes ending in 0.
                byteArray[i] = (byte) str[i];
            }
            byteArray[length] = 0;
            return byteArray;

        }
        
        public void Run ()
        {
            IntPtr instancePtr, nullPtr;
            IntPtr[] argPtrs;
            GCHandle[] argHandles;
            GCHandle argArrayHandle;
            IntPtr   argArrayPtr;

            int i, nargs;

            object[] args;

            string[] sargs = GetGeneratedArgs ();

            nargs = sargs.Length;

            args = new object[nargs];
            argPtrs = new IntPtr[nargs];
            argHandles = new GCHandle[nargs];
            
            for (i = 0; i < nargs; i++)
            {
                args[i] = StringToAnsiZ (sargs[i]);
                // Pinning stops the garbage collector from moving each byte array while the DLL
                // reads the address taken from it.
                argHandles[i] = GCHandle.Alloc(args[i], GCHandleType.Pinned);
                argPtrs[i] = argHandles[i].AddrOfPinnedObject();
            }
            // The pointer array is pinned too, since its address is what the DLL receives as argv.
            argArrayHandle = GCHandle.Alloc(argPtrs, GCHandleType.Pinned);
            argArrayPtr = argArrayHandle.AddrOfPinnedObject();
            //Calling the DLL
            int newCode = gsapi_new_instance(out instancePtr, _objHandle);
            nullPtr = IntPtr.Zero;
            // If creating the instance failed, its negative code becomes the result and
            // initialisation is skipped; otherwise the arguments, input file included, are
            // processed in this call.
            int code = newCode < 0 ? newCode : gsapi_init_with_args(instancePtr, nargs, argArrayPtr);

            // The pins are released only after the call that reads the strings has returned.
            for (i = 0; i < nargs; i++)
            {
                argHandles[i].Free();
            }
            argArrayHandle.Free();
            // Exit and delete run only when gsapi_new_instance reported success, exit first.
            if (newCode >= 0)
            {
                gsapi_exit(instancePtr);
                gsapi_delete_instance(instancePtr);
            }
            // -101 is the normal quit code returned when the run ends
            if (code < 0 && code != -101)
                throw new ApplicationException("Ghostscript conversion failed with code " + code);
        }
        //Generates an array containing the needed parameters
        private string[] GetGeneratedArgs ()
        {
            //ArrayList to hold temporarily the non-required parameters
            ArrayList alOptionals = new ArrayList ();

            //jpeg Quality
            if (_iJPEGQuality > 0 && _iJPEGQuality < 101)
                alOptionals.Add ("-dJPEGQ=" + _iJPEGQuality);

            //size in pixels
            if (_iWidth > 0 && _iHeight > 0)
                alOptionals.Add ("-g"+ _iWidth + "x" + _iHeight);

            //fit to page
            if (_bFitPage)
                alOptionals.Add ("-dPDFFitPage");

            // ResolutionY is read only when ResolutionX is positive: 150 and 200 give "-r150x200",
            // 150 and 0 give "-r150", and ResolutionX 0 adds no flag.
            if (_iResolutionX > 0)
            {
                if (_iResolutionY > 0)
                    alOptionals.Add ("-r" + _iResolutionX + "x" + _iResolutionY);
                else
                    alOptionals.Add("-r" + _iResolutionX);
            }
            
            //Number of required arguments
            int iNumberOfRequired = 7; 
            //number of optional arguments
            int iNumberOfOptional = alOptionals.Count; 
            //Size of the final array
            int iSizeArgs = iNumberOfRequired + alOptionals.Count;

            // Example: JPEGQuality 90, FitPage true, ResolutionX 150 and all else zero give three
            // optional flags and ten slots: the five fixed ones, "-dJPEGQ=90", "-dPDFFitPage",
            // "-r150", the output flag, then the input file.
            string[] arrArgs = new string [iSizeArgs];

            //Setup the arguments

            arrArgs[0] = "pdf2jpg";
            // Slot 0 fills the program-name position of the argv form, so the real flags start at
            // slot 1.
            arrArgs[1] = "-dNOPAUSE";
            arrArgs[2] = "-dBATCH";
            arrArgs[3] = "-dSAFER";
            arrArgs[4] = "-sDEVICE=jpeg";
            
            //insert the non required arguments
            for (int i=0; i < iNumberOfOptional; i++)
            {
                // Optional flags fill slots 5 through 4 plus their count, ahead of the output
                // setting.
                arrArgs[5 + i] = (string) alOptionals[i];
            }
            
            //Required arguments again
            arrArgs [5 + iNumberOfOptional] = "-sOutputFile=" + _sOutputFile;
            // The input file goes last, after every flag that should apply to it.
            arrArgs [6 + iNumberOfOptional] = _sInputFile;

            return arrArgs;
        }
        public string InputFile
        {
            set { _sInputFile = value; }
            get { return _sInputFile; }
        }
        public string OutputFile 
        { 
            set { _sOutputFile = value; }
            get { return _sOutputFile; }
        }
        public int Width 
        {
            set { _iWidth = value; }
            get { return _iWidth; }
        }
        public int Height
        {
            set { _iHeight = value; }
            get { return _iHeight; }
        }
        public int ResolutionX
        {
            set { _iResolutionX = value; }
            get { return _iResolutionX; }
        }
        public int ResolutionY
        {
            set { _iResolutionY = value; }
            get { return _iResolutionY; }
        }
        public bool FitPage
        {
            set { _bFitPage = value; }
            get { return _bFitPage; }
        }
        public int JPEGQuality
        {
            set { _iJPEGQuality = value; }
            get { return _iJPEGQuality; }
        }
   }
}
