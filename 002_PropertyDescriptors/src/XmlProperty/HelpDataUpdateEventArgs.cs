using System;

namespace XmlProperty
{
    /// <summary>
    /// Help data update event arguments
    /// </summary>
    class HelpDataUpdateEventArgs : EventArgs
    {
        /// <summary>
        /// Delta holds only the changed help fields, as a JSON object.
        /// </summary>
        public HelpDataUpdateEventArgs(JsonObject obj)
        {
            Delta = obj;
        }

        public JsonObject Delta { get; protected set; }
    }
}
