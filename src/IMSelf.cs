/*
 * Exposes the signed-in user to COM as a unified-communications self object that wraps an
 * IMContact. Its delegate events let COM clients attach through _ISelfEvents, and the inherited
 * read-only properties do the rest of the work.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Office.Uc;

namespace OCConnector
{
    [Guid("5341F371-FFCD-4974-99A8-BEAD13C4D6E7")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(Microsoft.Office.Uc._ISelfEvents))]
    public class IMSelf : IMSelfImpl
    {
        /*
         * Workaround to make sure _ISelfEvents is copied to type library
         */
        // C# CodeBehind events
        public delegate void OnPhonesChangedDel(Microsoft.Office.Uc.Self _eventSource, Microsoft.Office.Uc.PhonesChangedEventData _eventData);
        public event OnPhonesChangedDel OnPhonesChanged;

        public delegate void OnResiliencyModeChangedDel(Microsoft.Office.Uc.Self _eventSource, Microsoft.Office.Uc.ResiliencyModeChangedEventData _eventData);
        public event OnResiliencyModeChangedDel OnResiliencyModeChanged;

        /// <summary>
        /// The contact is stored in the inherited _contact field, which the Contact property
        /// returns.
        /// </summary>
        public IMSelf(IMContact contact)
        {
            _contact = contact;
        }

        /// <summary>
        /// Referencing both events here counts as a use in code, so the compiler does not report
        /// them as never used.
        /// </summary>
        private void dummyStubNeverCall()
        {
        #pragma warning disable 67
            OnPhonesChanged(null, null);
            OnResiliencyModeChanged(null, null);
        #pragma warning restore
        }
    }
}
