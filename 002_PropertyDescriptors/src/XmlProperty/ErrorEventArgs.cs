/*
 * Carries an exception as event data, set once at construction.
 */
using System;
namespace XmlProperty
{
    /// <summary>
    /// Error event arguments
    /// </summary>
    public class ErrorEventArgs : EventArgs
    {
        public ErrorEventArgs(Exception ex)
        {
            Exception = ex;
        }

        public Exception Exception { get; protected set; }
    }
}
