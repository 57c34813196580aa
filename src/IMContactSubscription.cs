/*
 * Keeps the state of a contact subscription: a list of contacts, plus the refresh rate and
 * information types from the last Subscribe call. Subscribe and Unsubscribe only update this
 * stored state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.Office.Uc;


namespace OCConnector
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("0BF03804-B8B3-4ea2-8FC7-18557FD7D5EF")]
    public class IMContactSubscription : ContactSubscription
    {
        
        private List<Contact> _contacts;
        private List<ContactInformationType> _contactsInfo;

        public virtual Contact[] Contacts { get { return _contacts.ToArray(); } }
        public virtual ContactInformationType[] LastSubscribedContactInformation { get { return _contactsInfo.ToArray(); } }

        private ContactSubscriptionRefreshRate _lastRate;
        public virtual ContactSubscriptionRefreshRate LastSubscribedRefreshRate { get { return _lastRate; } }

        public IMContactSubscription()
        {
            this._contacts = new List<Contact>();
            this._contactsInfo = new List<ContactInformationType>();
        }

        public virtual void AddContact(Contact _contact)
        {
            this._contacts.Add(_contact);
        }

        public virtual void AddContactByUri(String contactUri)
        {
            ContactEntry _c = new ContactEntry();
            String _id = contactUri.ToLower().Replace("sip:",String.Empty);
            _c.id = _id;
            _c.email = _id;
            _c.displayName = _id;
            IMContact _imContact = new IMContact(_c, null, null, null, UnifiedCommunicationType.ucLync);
            this.AddContact(_imContact);
        }

        public virtual void AddContacts(Contact[] cnts)
        {
            this._contacts.AddRange(cnts);
        }

        public virtual void RemoveContact(Contact _contact)
        {
            // Removes only the first matching entry and does nothing if the contact is absent.
            this._contacts.Remove(_contact);
        }

        public virtual void Subscribe(ContactSubscriptionRefreshRate _subscriptionFreshness, ContactInformationType[] _contactInformationTypes)
        {
            this._lastRate = _subscriptionFreshness;
            // Copies the array into a new list, replacing the previous types; a null array throws
            // ArgumentNullException.
            this._contactsInfo = new List<ContactInformationType>(_contactInformationTypes);
        }

        public virtual void Unsubscribe()
        {
            // Clears only the contact list; the last rate and information types stay readable.
            this._contacts.Clear();
        }
    }


 }
