/*
 * Extends the contact manager with the events COM clients subscribe to and with entry points that
 * push changes into existing contacts. Group add and remove notifications are raised through the
 * Ntf methods, which the base class's AddGroup and DeleteGroup call. Presence updates find a
 * contact by id across all groups and ask it to refresh itself. Every method locks on the manager
 * instance, which is the same lock the base class's mutators take. Monitor locks are re-entrant,
 * so the Ntf calls made while the base already holds the lock do not block.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Office.Uc;

namespace OCConnector
{
    [Guid("A0194472-5751-4ec8-BE7C-F8CAF9BB3449")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(Microsoft.Office.Uc._IContactManagerEvents))]
    public class IMContactManager : IMContactManagerImpl
    {
        public delegate void OnGroupAddedDel(ContactManager _eventSource, GroupCollectionChangedEventData _eventData);
        public event OnGroupAddedDel OnGroupAdded;

        public delegate void OnGroupRemovedDel(ContactManager _eventSource, GroupCollectionChangedEventData _eventData);
        public event OnGroupRemovedDel OnGroupRemoved;

        public delegate void OnSearchProviderStateChangedDel(ContactManager _eventSource, SearchProviderStateChangedEventData _eventData);
        public event OnSearchProviderStateChangedDel OnSearchProviderStateChanged;
        /// <summary>
        /// Every call to CreateSubscription returns the single subscription created here, and the
        /// given collection becomes the only place contacts are kept.
        /// </summary>
        public IMContactManager(IMGroupCollection groups)
        {
            _groups = groups;
            _subscription = new IMContactSubscription();
        }
        /// <summary>
        /// Wraps the group in a fresh event-data object and raises OnGroupAdded only when a handler
        /// is attached; AddGroup calls this after the group is already in the collection.
        /// </summary>
        public void OnGroupAddedNtf(Group group)
        {
            lock (this)
            {
                GroupCollectionChangedEventDataImpl ed = new GroupCollectionChangedEventDataImpl();
                ed.Group = group;
                if (OnGroupAdded != null)
                {
                    OnGroupAdded(this, ed);
                }
            }            
        }
        /// <summary>
        /// DeleteGroup calls this before removing the group, so handlers still find it among the
        /// groups.
        /// </summary>
        public void OnGroupDeletedNtf(Group group)
        {
            lock (this)
            {
                GroupCollectionChangedEventDataImpl ed = new GroupCollectionChangedEventDataImpl();
                ed.Group = group;
                if (OnGroupRemoved != null)
                {
                    OnGroupRemoved(this, ed);
                }
            }            
        }

        /// <summary>
        /// A missing id is logged as an error and otherwise ignored; a found contact is asked to
        /// update its local presence.
        /// </summary>
        public void UpdateContactPresence(string contactId)
        {
            lock (this)
            {
                OCConnectorHandler.RequestTraceCall(eLogLevel.Info, string.Format("UpdateContactPresence info, contactId={0}", contactId));
                IMContact cnt = GetContactById(contactId) as IMContact;
                if (cnt != null)
                {
                    OCConnectorHandler.RequestTraceCall(eLogLevel.Info, string.Format("UpdateContactPresence info, contact found with Id={0}", cnt.Id));
                    cnt.updateLocalPresence();
                }
                else
                {
                    OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "UpdateContactPresence error, contact not found");
                }
            }            
        }
        /// <summary>
        /// Same lookup as UpdateContactPresence, but only the presence note is refreshed.
        /// </summary>
        public void UpdateContactPresenceNote(string contactId)
        {
            lock (this)
            {
                OCConnectorHandler.RequestTraceCall(eLogLevel.Info, string.Format("UpdateContactPresenceNote info, contactId={0}", contactId));
                IMContact cnt = GetContactById(contactId) as IMContact;
                if (cnt != null)
                {
                    OCConnectorHandler.RequestTraceCall(eLogLevel.Info, string.Format("UpdateContactPresenceNote info, contact found with Id={0}", cnt.Id));
                    cnt.updateLocalPresenceNote();
                }
                else
                {
                    OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "UpdateContactPresenceNote error, contact not found");
                }
            }            
        }       
        private void dummyStubNeverCall()
        {
            OnSearchProviderStateChanged(null, null);
        }
    }
}
