/*
 * Carries the old and new URI of a contact's URI change as settable properties, exposed to COM as
 * UriChangedEventData.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Office.Uc;

namespace OCConnector
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("655F3F62-007E-49b0-8F1D-00F5DE82064B")]
    public class UriChangedEventDataImpl : UriChangedEventData
    {
        public virtual string NewUri { get; set; }
        public virtual string OldUri { get; set; }
    }

}
