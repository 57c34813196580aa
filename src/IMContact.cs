/*
 * Presents a contact entry to COM clients as a unified-communications contact and tells
 * subscribers when its data changes. The constructor copies the entry's id and the services it is
 * given into inherited fields, builds the SIP URI and phone endpoints from the entry, and starts
 * the contact as logged out. Each update method locks the instance, refreshes stored data where it
 * has any, and then raises OnContactInformationChanged or OnUriChanged with event data naming what
 * changed. When no handler is attached, the event is skipped and an error trace is written
 * instead.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Microsoft.Office.Uc;

namespace OCConnector
{
    /// <summary>
    /// ComSourceInterfaces makes this class a COM connection-point source, so COM sinks reach the
    /// delegate events below by matching their names to the _IContactEvents methods.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(Microsoft.Office.Uc._IContactEvents))]
    [ComVisible(true)]
    [Guid("7A961E33-D901-40ad-A63F-B4BAA6CBE430")]
    public class IMContact : IMContactImpl
    {
        /*
         * Workaround to make sure _IContactEvents is copied to type library
         */
        // C# CodeBehind events
        public delegate void OnContactInformationChangedDel(
            Microsoft.Office.Uc.Contact _eventSource,
            Microsoft.Office.Uc.ContactInformationChangedEventData _eventData);
        /// <summary>
        /// Raised by updateLocalPresence, updateLocalPresenceNote and updateInfo. Each call sets
        /// ChangedContactInformation to the information types that changed, so a handler knows
        /// which ones to read again.
        /// </summary>
        public event OnContactInformationChangedDel OnContactInformationChanged;

        public delegate void OnSettingChangedDel(
            Microsoft.Office.Uc.Contact _eventSource,
            Microsoft.Office.Uc.ContactSettingChangedEventData _eventData);
        public event OnSettingChangedDel OnSettingChanged;

        public delegate void OnUriChangedDel(
            Microsoft.Office.Uc.Contact _eventSource,
            Microsoft.Office.Uc.UriChangedEventData _eventData);
        /// <summary>
        /// Raised only by updateUri, after the new URI has been stored.
        /// </summary>
        public event OnUriChangedDel OnUriChanged;

        /// <summary>
        /// A null cnt throws at the first line, before any field is set. The presence lookup at the
        /// end has to come after setupPresenceMapping, because it reads _presenceMapping using the
        /// Client_LoggedOut key.
        /// </summary>
        public IMContact(ContactEntry cnt, Microsoft.Office.Uc.ContactManager contactManager, IMGroupCollection customGroups, IMContactSettingDict settings, Microsoft.Office.Uc.UnifiedCommunicationType unifiedCommunicationType)
        {
            _id = cnt.id;
            _contactManager = contactManager;
            _customGroups = customGroups;
            _settings = settings;
            _unifiedCommunicationType = unifiedCommunicationType;

            fillInfo(cnt);

            setupPresenceMapping();

            // Start with LoggedOut
            _presence = _presenceMapping[Client_Presence.Client_LoggedOut];


        }

        private void fillInfo(ContactEntry cnt)
        {
            // The SIP URI is the email with a "sip:" prefix, and it is rebuilt on every
            // updateInfo. A null email gives just the prefix, because string concatenation treats
            // null as empty.
            string uri = "sip:" + cnt.email;

            _email = cnt.email;
            _displayName = cnt.displayName;
            _uri = uri;
            // A new list is made on each call, so updateInfo replaces the endpoints rather than
            // adding to them, and a phone missing from the new entry disappears.
            _endpoints = new System.Collections.Generic.List<IMContactEndPoint>();
            // Only phone numbers that are not null become endpoints, in the order work, home,
            // mobile. An empty string is not null, so it is still added, and each number is passed
            // as both of the first two arguments.
            if (cnt.busPhone != null)
            {
                _endpoints.Add(new IMContactEndPoint(cnt.busPhone, cnt.busPhone, ContactEndpointType.Workphone));
            }
            if (cnt.homePhone != null)
            {
                _endpoints.Add(new IMContactEndPoint(cnt.homePhone, cnt.homePhone, ContactEndpointType.Homephone));
            }
            if (cnt.cellPhone != null)
            {
                _endpoints.Add(new IMContactEndPoint(cnt.cellPhone, cnt.cellPhone, ContactEndpointType.Mobilephone));
            }
        }
        
        /// <summary>
        /// Referencing OnSettingChanged here counts as a use in code, so the compiler does not
        /// report it as an event that is never used.
        /// </summary>
        private void dummyStubNeverCall()
        {
        #pragma warning disable 67
            OnSettingChanged(null, null);
            OnUriChanged(null, null);
        #pragma warning restore
        }

        /// <summary>
        /// Only writes traces: the id, the group id and this instance's hash code, then whether a
        /// handler is attached. All of them are written at Error level and no state changes.
        /// </summary>
        public void tmpCall(string groupId)
        {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, string.Format("tmpCall id={0}, groupId={1}, this={2}", Id, groupId, GetHashCode()));

            if (OnContactInformationChanged != null)
            {
                OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "tmpCall OnContactInformationChanged is not NULL");
            }
            else
            {
                OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "tmpCall OnContactInformationChanged IS NULL");
            }
        }
		 
        /// <summary>
        /// Stores nothing itself and only signals that Subject, Availability and MachineAddress
        /// should be read again. The lock on this instance serializes it with the other update
        /// methods.
        /// </summary>
        public void updateLocalPresence()
        {
            lock(this)
            {
                if (OnContactInformationChanged != null)
                {
                    var p = new ContactInformationChangedEventDataImpl();
                    p.ChangedContactInformation = new[] { ContactInformationType.Subject, ContactInformationType.Availability, ContactInformationType.MachineAddress};
                    // Handlers run synchronously while the lock is still held.
                    OnContactInformationChanged(this, p);
                }
                else
                    OCConnectorHandler.RequestTraceCall(eLogLevel.Error, string.Format("OnContactInformationChanged is null IMContactImpl::updateLocalPresence error id={0}, this={1}", Id, GetHashCode()));
            }
        }

        /// <summary>
        /// Works like updateLocalPresence but marks the full and short presence notes as changed.
        /// </summary>
        public void updateLocalPresenceNote()
        {
            lock (this)
            {
                if (OnContactInformationChanged != null)
                {
                    var p = new ContactInformationChangedEventDataImpl();
                    p.ChangedContactInformation = new[] { ContactInformationType.FullPresenceNote, ContactInformationType.ShortPresenceNote};
                    OnContactInformationChanged(this,  p);
                }
                else
                {
                    OCConnectorHandler.RequestTraceCall(eLogLevel.Error, string.Format("OnContactInformationChanged  is null IMContactImpl::updateLocalPresenceNote error id={0}",Id));
                }
            }
        }

        /// <summary>
        /// The stored URI changes even when there is no subscriber. With no handler, the change is
        /// only logged.
        /// </summary>
        public void updateUri(string oldUri, string newUri)
        {
            lock (this)
            {
                // The URI is stored before the event is raised, so handlers that read the contact
                // already see newUri.
                this._uri = newUri;

                if (OnUriChanged != null)
                {
                    var p = new UriChangedEventDataImpl();
                    p.NewUri = newUri;
                    // OldUri is the value the caller passes, not the _uri stored before this call.
                    p.OldUri = oldUri;

                    OnUriChanged(this, p);
                }
                else
                {
                    OCConnectorHandler.RequestTraceCall(eLogLevel.Error, string.Format("OnUriChanged  is null oldUri={0}, newUri={1}", oldUri, newUri));
                }
            }
        }

        /// <summary>
        /// The data is refreshed even when there is no subscriber, as in updateUri. Only the
        /// notification is skipped.
        /// </summary>
        public void updateInfo(ContactEntry _contact)
        {
            lock (this)
            {
                // Rebuilds the email, display name, URI and endpoints from the new entry. The id
                // is not refreshed, because it is set only in the constructor.
                fillInfo(_contact);

                if (OnContactInformationChanged != null)
                {
                    var p = new ContactInformationChangedEventDataImpl();
                    p.ChangedContactInformation = new[] { ContactInformationType.PrimaryMachineUri, ContactInformationType.SecondaryMachineUri, ContactInformationType.SignInAddress, ContactInformationType.TelephoneNumber, ContactInformationType.PhoneEndpoints, ContactInformationType.DisplayName };
                    OnContactInformationChanged(this, p);
                }
                else
                    OCConnectorHandler.RequestTraceCall(eLogLevel.Error, string.Format("IMContactImpl::updateInfo id={0}", Id));               
            }
        }
    }
}
