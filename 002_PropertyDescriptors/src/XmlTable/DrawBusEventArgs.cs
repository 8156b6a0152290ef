/*
 * Event data holding one string, set in the constructor and changeable afterwards only by
 * subclasses.
 */
using System;

namespace XmlTable
{
    public class DrawBusEventArgs : EventArgs
    {
        public DrawBusEventArgs(string bus_i)
        {
            BusNumber = bus_i;
        }

        public string BusNumber
        {
            get;
            protected set;
        }
    }
}
