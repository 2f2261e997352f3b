using System;
using System.Runtime.InteropServices;

namespace GarsaNex.PAW.Converters.Word
{
    /// <summary>
    /// FinalReleaseComObject drops the wrapper's whole reference count, so any other .NET reference
    /// to the same COM object becomes unusable afterwards.
    /// </summary>
    public static class ComCleanup
    {
        /// <summary>
        /// Marshal.ReleaseComObject for COM objects; anything else (a plain object standing in for the
        /// host) holds no COM reference and is left alone (0).
        /// </summary>
        public static int ReleaseComObject(object comObject)
        {
            return comObject != null && Marshal.IsComObject(comObject) ? Marshal.ReleaseComObject(comObject) : 0;
        }

        /// <summary>Marshal.FinalReleaseComObject for COM objects; others are left alone (0).</summary>
        public static int FinalReleaseComObject(object comObject)
        {
            return comObject != null && Marshal.IsComObject(comObject) ? Marshal.FinalReleaseComObject(comObject) : 0;
        }

        /// <summary>
        /// Releases a COM object if it is not null.
        /// </summary>
        public static void ReleaseComObject<T>(ref T comObject) where T : class
        {
            if (comObject != null)
            {
                FinalReleaseComObject(comObject);
                comObject = null;
            }
        }
        /// <summary>
        /// Will "ReleaseComObject" all the objects in the passed instanced array.
        /// Note that this method will destroy the array reference.
        /// </summary>
        /// <typeparam name="T">Instance type of COM object.</typeparam>
        /// <param name="comArray">Array instance.</param>
        public static void ReleaseComObjectArray<T>(ref T[] comArray) where T : class
        {
            if (comArray != null)
            {
                foreach (T comObject in comArray)
                {
                    if (comObject != null)
                    {
                        FinalReleaseComObject(comObject);
                    }
                }
                // Only the caller's variable is cleared. The array's elements are left in place.
                comArray = null;
            }
        }
    }
}
