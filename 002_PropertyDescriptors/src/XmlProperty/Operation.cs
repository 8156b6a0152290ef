/*
 * Runs the start action at construction and the end action on Dispose, so a using block brackets a
 * scope; either action may be null.
 */
using System;

namespace XmlProperty
{
    /// <summary>
    /// Operation scope
    /// </summary>
    class Operation : IDisposable
    {
        private Action oStart;
        private Action oEnd;

        public Operation(Action start, Action end)
        {
            oStart = start;
            oEnd = end;
            if (oStart != null) oStart();
        }

        public void Dispose()
        {
            if (oEnd != null) oEnd();
        }
    }
}
