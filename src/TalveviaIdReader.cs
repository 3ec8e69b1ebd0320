/*
 * Converts a file through a native wrapper library and prints its progress to the console. The
 * instance ConvertInDesignFile copies both paths and a tracking id into unmanaged ANSI memory,
 * registers the static progress handlers with that id, then runs the native conversion and returns
 * its code. Registration comes before conversion, and all three buffers are freed afterwards
 * either way.
 */
using System;
using System.Runtime.InteropServices;

namespace CydaRex
{
    public class TalveviaIdReader
    {
        [DllImport("TalveviaDLLWrapper.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern void SetProgressCallbacks([MarshalAs(UnmanagedType.FunctionPtr)] ProgressPercentCompleteCallback percentCompletePtr, [MarshalAs(UnmanagedType.FunctionPtr)] ProgressMessageCallback statusMessagePtr, IntPtr theId);

        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void ProgressPercentCompleteCallback(int percentCompleteValue, string fileTrackingId);

        public delegate void ProgressMessageCallback(string conversionStatusMessage, string fileTrackingId);

        [DllImport("TalveviaDLLWrapper.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern int ConvertInDesignFile(IntPtr inputPathFile, IntPtr outputPath);

        /// <summary>
        /// The handlers are static, so their delegates hold no instance; each prefixes its console
        /// line with the tracking id the library passes back.
        /// </summary>
        public static void PercentCompleteCallbacks(int value, string fileTrackingId)
        {
            Console.WriteLine("{0}: Percentage Complete = {1}", fileTrackingId, value);
        }

        public static void StatusMessageCompleteCallbacks(string message, string fileTrackingId)
        {
            Console.WriteLine("{0}: {1}", fileTrackingId, message);
        }

        public void setProgressCallbacks(int value)
        {
            Console.WriteLine("Percentage Complete = {0}", value);
        }

        public int ConvertInDesignFile(string inputDirectoryFile, string outputDirectory, string fileTrackingId)
        {
            int result = -1000;
            IntPtr inputPath = IntPtr.Zero, outputPath = IntPtr.Zero, theId = IntPtr.Zero;

            try
            {
                // If an allocation fails, later pointers stay IntPtr.Zero, which FreeHGlobal in
                // the finally block accepts as a no-op.
                inputPath = Marshal.StringToHGlobalAnsi(inputDirectoryFile);
                outputPath = Marshal.StringToHGlobalAnsi(outputDirectory);
                theId = Marshal.StringToHGlobalAnsi(fileTrackingId);

                var percentCallback = new ProgressPercentCompleteCallback(PercentCompleteCallbacks);
                var messageCallback = new ProgressMessageCallback(StatusMessageCompleteCallbacks);

                SetProgressCallbacks(percentCallback, messageCallback, theId);

                result = ConvertInDesignFile(inputPath, outputPath);

                // Keeps both delegates reachable until the native call returns, so the garbage
                // collector cannot reclaim them while their function pointers may still be
                // invoked.
                GC.KeepAlive(percentCallback);
                GC.KeepAlive(messageCallback);
            }
            catch (Exception)
            {
                // Any managed exception, such as failing to load the library, yields -999 instead
                // of propagating.
                result = -999;
            }
            finally
            {
                // The library calls back with theId only while the conversion runs.
                Marshal.FreeHGlobal(inputPath);
                Marshal.FreeHGlobal(outputPath);
                Marshal.FreeHGlobal(theId);
            }

            return result;
        }
    }
}
