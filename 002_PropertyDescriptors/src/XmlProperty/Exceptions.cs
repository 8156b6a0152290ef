using System;

namespace XmlProperty
{
    /// <summary>
    /// Lets callers decide whether a caught exception may be swallowed or must be rethrown.
    /// </summary>
    public static class Exceptions
    {
        /// <summary>
        /// Check if a critical exception was thrown
        /// </summary>
        /// <param name="ex">Exception instance</param>
        /// <returns>False if safe to recover</returns>
        public static bool IsCritical(Exception ex)
        {
            // Critical CLR exceptions, https://msdn.microsoft.com/en-us/library/system.exception(v=vs.110).aspx
            if ((object)ex is OutOfMemoryException) return true;
            // These types mean the process or domain state cannot be trusted to continue, so they
            // return true.
            if ((object)ex is System.Threading.ThreadAbortException) return true;
            if ((object)ex is System.AppDomainUnloadedException) return true;
            if ((object)ex is System.BadImageFormatException) return true;
            if ((object)ex is System.CannotUnloadAppDomainException) return true;
            if ((object)ex is System.InvalidProgramException) return true;
            if ((object)ex is System.StackOverflowException) return true;
            return false;
        }

    }
}
