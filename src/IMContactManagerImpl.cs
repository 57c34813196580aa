/*
 * Implements the contact manager over an IMGroupCollection in which custom groups are the only
 * store of contacts. There is no separate contact list, so every lookup scans the groups, and one
 * IMContact object may sit in several groups at once. Contact and group changes arrive as
 * ContactEntry and GroupEntry records through public methods that lock on the instance and then
 * call helpers that expect the lock to be held already. Group additions and removals are reported
 * through IMContactManager, so those paths need this object to be that subclass. Members that log
 * at Error level and throw NotImplementedException are not supported.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Office.Uc;
using System.Collections.Generic;

namespace OCConnector
{
    [ComVisible(true)] //Indicates this class is visible through COM
    [ClassInterface(ClassInterfaceType.None)] //Indicates no interface object will be generated
    [Guid("AF6CCD85-B7F1-4026-A796-D4971E2E58CE")]
    public class IMContactManagerImpl : ContactManager, _IContactManagerEvents_Event
    {
        /// <summary>
        /// Set by the IMContactManager constructor; CreateSubscription hands out this one instance.
        /// </summary>
        protected IMContactSubscription _subscription;
        /// <summary>
        /// Holds every group, and through the groups every contact.
        /// </summary>
        protected IMGroupCollection _groups;

        public virtual Microsoft.Office.Uc.GroupCollection Groups
        {
            get
            {
                return _groups;
            }
            set
            {
                // The as cast stores null for any GroupCollection that is not an
                // IMGroupCollection.
                _groups = value as IMGroupCollection;
            }
        }

        /// <summary>
        /// Logs at Error level, then throws NotImplementedException to the caller.
        /// </summary>
        public virtual AsynchronousOperation AddCustomGroup(string _customGroupName, Object _contactsAndGroupsCallback, Object _state)
        {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMContactManagerImpl::AddCustomGroup");
            throw new System.NotImplementedException();
        }
        public virtual AsynchronousOperation AddDistributionGroup(DistributionGroup _distributionGroup, Object _contactsAndGroupsCallback, Object _state)
        {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMContactManagerImpl::AddDistributionGroup");
            throw new System.NotImplementedException();
        }

        public virtual ContactSubscription CreateSubscription()
        {
		    return _subscription;
        }
        public virtual Contact GetContactByTel(string _telUri)
        {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMContactManagerImpl::GetContactByTel");
            throw new System.NotImplementedException();
        }
        /// <summary>
        /// Scans the groups in collection order and stops at the first one whose TryGetContact
        /// finds the address. The as cast turns a non-IMContact result into null, and an empty
        /// collection also gives null.
        /// </summary>
        public IMContact GetContact(string contactEmail)
        {
            Contact contact;
            lock (this)
            {
                contact = null;
                foreach (IMCustomGroup g in _groups)
                    if (g.TryGetContact(contactEmail, out contact))
                    {
                        break;
                    }
            }
            return contact as IMContact;
        }
        /// <summary>
        /// Takes no lock of its own; it is called from methods that already hold the instance lock.
        /// It returns the object found in the first group that holds the id.
        /// </summary>
        protected Contact GetContactById(string contactId)
        {
            Contact contact = null;

            foreach (IMCustomGroup g in _groups)
                if (g.TryGetContactbyId(contactId, out contact))
                {
                    OCConnectorHandler.RequestTraceCall(eLogLevel.Info, string.Format("UpdateContactPresence info, contact found with Id={0}, groupId={1}",
                        contactId, g.Id));
                        break;
                }
            return contact;
        }
        /// <summary>
        /// Returns the id of every group that holds the contact, and an empty list when none does.
        /// UpdateContactImpl diffs this list against the new memberships.
        /// </summary>
        protected List<string> GetContactGroups(string contactId)
        {
            List<string> result = new List<string>();
            Contact contact = null;
            foreach (IMCustomGroup g in _groups)
                if (g.TryGetContactbyId(contactId, out contact))
                {
                    result.Add(g.Id);
                }
            return result;
        }
        /// <summary>
        /// Builds one IMContact and adds that same object to every group whose id is listed in the
        /// entry. Listed ids that match no group are skipped silently. AddContact runs once per
        /// matching pair, so an id listed twice triggers two calls for that group.
        /// </summary>
        private void AddContactImpl(ContactEntry contact)
        {
            IMContact c = new IMContact(contact, this, null, new IMContactSettingDict(), UnifiedCommunicationType.ucUnifiedCommunicationEnabled);
            foreach (IMCustomGroup g in _groups)
                foreach (string gid in contact.groups)
                    if (g.Id == gid)
                    {
                        OCConnectorHandler.RequestTraceCall(eLogLevel.Info, string.Format("AddContactImpl info, contact, id={0}, added to group, groupId={1}",
                            contact.id, gid));
                        g.AddContact(c, null, null);
                    }
        }
        /// <summary>
        /// Expects a contact with this id to exist; both callers check that first. An unchanged
        /// email keeps the existing object and only moves it between groups, while a changed email
        /// replaces the object entirely.
        /// </summary>
        private void UpdateContactImpl(ContactEntry contact)
        {
            IMContact c = GetContactById(contact.id) as IMContact;
            if (c.Email == contact.email)
            {
                // Example: old groups {A, B} and new groups {B, C} give groupsToAdd {C} and
                // groupsToRemove {A}, and B is left untouched.
                HashSet<string> newGroups = new HashSet<string>(contact.groups);
                HashSet<string> oldGroups = new HashSet<string>(GetContactGroups(c.Id));
                HashSet<string> groupsToRemove = new HashSet<string>(oldGroups);
                groupsToRemove.ExceptWith(newGroups);
                HashSet<string> groupsToAdd = new HashSet<string>(newGroups);
                groupsToAdd.ExceptWith(oldGroups);
                // The contact info is refreshed before the group moves, so groups that receive the
                // contact get the updated data.
                c.updateInfo(contact);
                foreach (string gid in groupsToAdd)
                    AddCntToGroupImpl(c, gid);
                // RemoveCntFromGroup takes the instance lock again, which succeeds because the
                // caller's thread already holds it.
                foreach (string gid in groupsToRemove)
                    RemoveCntFromGroup(c.Id, gid); 
                c.updateLocalPresenceNote();
                return;
            }
            // Email changed: the old object is removed from every group, and a new one is added to
            // each listed group that exists. This path skips the presence-note refresh done above.
            DeleteContact(contact.id);

            IMContact cnt = new IMContact(contact, this, null, new IMContactSettingDict(), UnifiedCommunicationType.ucUnifiedCommunicationEnabled);
            foreach (string gid in contact.groups)
            {
                IMCustomGroup group;
                if(_groups.GetGroupById(gid, out group))
                {
                    OCConnectorHandler.RequestTraceCall(eLogLevel.Info, string.Format("AddContactImpl info, contact, id={0}, added to group, groupId={1}",
                        contact.id, gid));
                    group.AddContact(cnt, null, null);
                }
            }     
        }
        /// <summary>
        /// A known id is treated as an update. An unknown id is added only if its email is not used
        /// yet. An unknown id whose email belongs to another contact throws, and the message names
        /// the id that holds that email.
        /// </summary>
        public void AddContact(ContactEntry contact)
        {
            lock (this)
            {
                OCConnectorHandler.RequestTraceCall(eLogLevel.Info, string.Format("AddContact info, try to add contact, id={0}", contact.id));
                Contact c = GetContactById(contact.id);
                if (c != null)
                    UpdateContactImpl(contact);
                else
                    if (GetContact(contact.email) == null)
                    {
                        AddContactImpl(contact);
                    }
                    else
                    {
                        throw new Exception( string.Format("Contact with email={0} already exists with id={1}",
							contact.email, GetContact(contact.email).Id));
                    }
           }
        }
        /// <summary>
        /// Same routing as AddContact, except that an unknown id whose email is already used is
        /// dropped without an exception or a log entry.
        /// </summary>
        public void UpdateContact(ContactEntry contact)
        {
            lock (this)
            {
                OCConnectorHandler.RequestTraceCall(eLogLevel.Info, string.Format("UpdateContact info, try to update contact, id={0}", contact.id));
                Contact c = GetContactById(contact.id);
                if (c != null)
                    UpdateContactImpl(contact);
                else
                    if (GetContact(contact.email) == null)
                    {
                        AddContactImpl(contact);
                    }
            }
        }

        /// <summary>
        /// Removes the id from every group; an id held by no group changes nothing.
        /// </summary>
        public void DeleteContact(string contactId)
        {
            lock (this)
            {
                OCConnectorHandler.RequestTraceCall(eLogLevel.Info, string.Format("DeleteContact info, try to delete contact, id={0}", contactId));
                foreach (IMCustomGroup g in _groups)
                    g.RemoveContactById(contactId);
            }
        }
        /// <summary>
        /// Expects the caller to hold the lock. An unknown group id is logged as an error, and the
        /// contact stays out of that group.
        /// </summary>
        private void AddCntToGroupImpl(IMContact contact, string groupId)
        {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Info, string.Format("AddCntToGroupImpl info, try to add contact to group, id={0}, to groupId={1}",
                contact.Id, groupId));
            IMCustomGroup group;
            if (_groups.GetGroupById(groupId, out group))
            {
                group.AddContact(contact, null, null);
            }
            else
            {
                OCConnectorHandler.RequestTraceCall(eLogLevel.Error, string.Format("AddCntToGroupImpl error, unable to add contact to group, id={0}, to groupId={1}",
                contact.Id, groupId));
            }
        }
        /// <summary>
        /// Adds the contact to the first group with a matching id. When no group matches, nothing
        /// is added and nothing is logged.
        /// </summary>
        public void AddCntToGroup(string contactId, string groupId)
        {
            lock (this)
            {
                OCConnectorHandler.RequestTraceCall(eLogLevel.Info, string.Format("AddCntToGroup info, try to add contact to group, id={0}, to groupId={1}",
                    contactId, groupId));
                foreach (IMCustomGroup g in _groups)
                {
                    if (g.Id == groupId)
                    {
                        Contact contact = GetContactById(contactId);
                        g.AddContact(contact, null, null);
                        break;
                    }
                }
            }                        
        }
        /// <summary>
        /// There is no break here, so the contact leaves every group that carries this id.
        /// </summary>
        public void RemoveCntFromGroup(string contactId, string groupId)
        {
            lock (this)
            {
                OCConnectorHandler.RequestTraceCall(eLogLevel.Info, string.Format("RemoveCntFromGroup info, try to remove contact, id={0}, to groupId={1}",
                    contactId, groupId));
                foreach (IMCustomGroup g in _groups)
                {
                    if (g.Id == groupId)
                    {
                        g.RemoveContactById(contactId);
                    }
                }
            }          
        }
        /// <summary>
        /// Creates a ucCustomGroup owned by this manager and notifies only after adding it, so
        /// handlers see it in the collection. The as cast assumes this object is an
        /// IMContactManager.
        /// </summary>
        public void AddGroup(GroupEntry group)
        {
            lock (this)
            {
                OCConnectorHandler.RequestTraceCall(eLogLevel.Info, string.Format("AddGroup info, add group={0}", group.id));
                IMContactManager cm = this as IMContactManager;
                IMCustomGroup g = new IMCustomGroup(cm, group.id, group.name, GroupType.ucCustomGroup);
                _groups.Add(g);
                cm.OnGroupAddedNtf(g);
            }            
        }
        /// <summary>
        /// Renames every group with the id and logs an error when none matches.
        /// </summary>
        public void UpdateGroup(GroupEntry gr)
        {
            lock (this)
            {
                OCConnectorHandler.RequestTraceCall(eLogLevel.Info, string.Format("UpdateGroup info, update group={0}", gr.id));
                bool found = false;
                foreach (IMCustomGroup g in _groups)
                    if (g.Id == gr.id)
                    {
                        g.Rename(gr.name, null, null);
                        found = true;
                    }
                if (!found)
                    OCConnectorHandler.RequestTraceCall(eLogLevel.Error, string.Format("UpdateGroup error, group not found id=={0}", gr.id));
                OCConnectorHandler.RequestTraceCall(eLogLevel.Info, "ContactManager::UpdateGroup END");
            }            
        }
        /// <summary>
        /// Removing inside the foreach works because IMGroupCollection enumerates over a snapshot
        /// array. Handlers are notified while the group is still present, and the group's contacts
        /// leave with it.
        /// </summary>
        public void DeleteGroup(string groupId)
        {
            lock (this)
            {
                OCConnectorHandler.RequestTraceCall(eLogLevel.Info, string.Format("DeleteGroup info, delete group={0}", groupId));
                bool found = false;
                foreach (IMCustomGroup g in _groups)
                    if (g.Id == groupId)
                    {
                        IMContactManager cm = this as IMContactManager;
                        cm.OnGroupDeletedNtf(g);
                        _groups.Remove(g);
                        found = true;
                    }
                if (!found)
                    OCConnectorHandler.RequestTraceCall(eLogLevel.Error, string.Format("DeleteGroup error, group not found id={0}", groupId));
            }                       
        }

        /// <summary>
        /// Example: "SIP:Name@Domain" is lowercased first, so the prefix is removed and
        /// "name@domain" is looked up.
        /// </summary>
        public virtual Contact GetContactByUri(string contactUri)
        {
            lock (this)
            {
                // The lookup uses the address without "sip:", the form the emails are stored in.
                string e = contactUri.ToLower().Replace("sip:", string.Empty);                    
                Contact result = GetContact(e);
                // For an unknown address, builds a contact whose id, email and display name are
                // all that address. The contact is not added to any group, so later lookups will
                // not find it.
                if (result == null)
                {
                    ContactEntry ce = new ContactEntry();
                    ce.id = e;                    
                    ce.email = e;
                    ce.displayName = e;
                    result = new IMContact(ce, this, null, new IMContactSettingDict(), UnifiedCommunicationType.ucUnifiedCommunicationEnabled);
                }
                return result;
            }            
        }
        public virtual string GetExpertSearchQueryString(string _searchString)
        {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMContactManagerImpl::GetExpertSearchQueryString");
            throw new System.NotImplementedException();
        }
        public virtual SearchFields GetSearchFields()
        {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMContactManagerImpl::GetSearchFields");
            throw new System.NotImplementedException();
        }
        public virtual string GetSearchProviderID(SearchProviders _provider)
        {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMContactManagerImpl::GetSearchProviderID");
            throw new System.NotImplementedException();
        }
        public virtual SearchProviderStatusType GetSearchProviderStatus(SearchProviders _provider)
        {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMContactManagerImpl::GetSearchProviderStatus");
            throw new System.NotImplementedException();
        }        
        public virtual Microsoft.Office.Uc.Contact GetSelfContact()
        {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMContactManagerImpl::GetSelfContact");
            throw new System.NotImplementedException();
        }
        /// <summary>
        /// Runs synchronously: it looks up the exact string, calls OnLookup right away with a found
        /// flag and the finished operation, then returns that same operation. The callback must
        /// implement _IContactsAndGroupsCallback, and _state is ignored.
        /// </summary>
        public virtual AsynchronousOperation Lookup(string _lookupString, Object _contactsAndGroupsCallback, Object _state)
        {
            lock (this)
            {
                Contact ctt = GetContact(_lookupString);
                IMAsynchronousOp op = new IMAsynchronousOp();
                _IContactsAndGroupsCallback cb = _contactsAndGroupsCallback as _IContactsAndGroupsCallback;
                cb.OnLookup(this, ctt != null, op);
                return op;
            }
        }
        /// <summary>
        /// Deletes the contact by id from all groups and returns a finished operation without
        /// invoking the callback. The contact must be an IMContact.
        /// </summary>
        public virtual AsynchronousOperation RemoveContactFromAllGroups(Contact _contact, Object _contactsAndGroupsCallback, Object _state)
        {
            lock (this)
            {
                IMContact c = _contact as IMContact;
                DeleteContact(c.Id);
                return new IMAsynchronousOp();
            }   
        }
        public virtual AsynchronousOperation RemoveGroup(Group _group, Object _contactsAndGroupsCallback, Object _state)
        {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMContactManagerImpl::RemoveGroup");
            throw new System.NotImplementedException();
        }
        public virtual void ResumeSubscriptions()
        {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMContactManagerImpl::ResumeSubscriptions");
            throw new System.NotImplementedException();
        }
        public virtual AsynchronousOperation Search(string _searchString, SearchProviders _providers, SearchFields _searchFields, SearchOptions _searchOptions, uint _maxResults, Object _contactsAndGroupsCallback, Object _state)
        {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMContactManagerImpl::Search");
            throw new System.NotImplementedException();
        }
        public virtual void SuspendSubscriptions()
        {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMContactManagerImpl::SuspendSubscriptions");
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// These satisfy _IContactManagerEvents_Event; the subclass declares its own events with
        /// the same names and raises those.
        /// </summary>
        public virtual event Microsoft.Office.Uc._IContactManagerEvents_OnGroupAddedEventHandler OnGroupAdded;
        public virtual event Microsoft.Office.Uc._IContactManagerEvents_OnGroupRemovedEventHandler OnGroupRemoved;
        public virtual event Microsoft.Office.Uc._IContactManagerEvents_OnSearchProviderStateChangedEventHandler OnSearchProviderStateChanged;
        private void dummyStubNeverCall()
        {
            OnGroupAdded(null, null);
            OnGroupRemoved(null, null);       
            OnSearchProviderStateChanged(null, null);
        }
    }

    /// <summary>
    /// Carries the affected group to OnGroupAdded and OnGroupRemoved handlers; the Ntf methods
    /// create a fresh instance for each event.
    /// </summary>
    [Guid("30963A8C-6209-441a-B8E1-771F899A1999")]
    [ComVisible(true)] //Indicates this class is visible through COM
    [ClassInterface(ClassInterfaceType.None)] //Indicates no interface object will be generated
    public class GroupCollectionChangedEventDataImpl : GroupCollectionChangedEventData , IGroupCollectionChangedEventData
    {
        public virtual Group Group { get; set; }
    }
}
