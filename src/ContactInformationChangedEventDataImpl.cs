/*
 * Carries the list of contact information types that changed, as a settable array, for COM callers
 * of ContactInformationChangedEventData.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Office.Uc;

namespace OCConnector
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("DC0AC609-B27B-49dd-85B4-A646127B8426")]
    public class ContactInformationChangedEventDataImpl : ContactInformationChangedEventData
    {
        public virtual ContactInformationType[] ChangedContactInformation { get; set; }
    }

}
