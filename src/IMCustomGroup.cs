/*
 * A COM-exposed group that adds its own notification delegates on top of IMCustomGroupImpl's
 * contact list and name. The base class's AddContact, RemoveContact and Rename change the stored
 * state and then call AddContactNtf, RemoveContactNtf or RenameGroupNtf here. Each of those wraps
 * the change in an event-data object and invokes the matching delegate. The new events hide the
 * base-class events of the same names, so these notifications reach only handlers registered
 * through this class. When no handler is attached, the change still happens and only an error
 * trace is written.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using Microsoft.Office.Uc;
using System.Collections.Generic;


namespace OCConnector
{
	/// <summary>
	/// Represents a group and its properties.
	/// <seealso cref="_ICustomGroup"/>
	/// </summary>
	[Guid("1C9D2668-E0C0-44a3-B258-D1DED83D5B0B"),
	 ClassInterface(ClassInterfaceType.None),
	 ComSourceInterfaces(typeof(_ICustomGroupEvents)),
	 ComVisible(true)]
	public class IMCustomGroup : IMCustomGroupImpl
	{
        /// <summary>
        /// Handler signatures: the group itself is passed as the event source, together with the
        /// event data built by the matching Ntf method.
        /// </summary>
        public delegate void OnContactAddedDel(Group _eventSource, GroupMemberChangedEventData _eventData);
		public delegate void OnContactRemovedDel(Group _eventSource, GroupMemberChangedEventData _eventData);
		public delegate void OnNameChangedDel(Group _eventSource, GroupNameChangedEventData _eventData);

        /// <summary>
        /// Backing delegates, null until a handler is added; the Ntf methods test them for null
        /// before invoking.
        /// </summary>
        private OnContactAddedDel OnContactAddedEvt;
        private OnContactRemovedDel OnContactRemovedEvt;
        private OnNameChangedDel OnNameChangedEvt;

        /// <summary>
        /// Starts with an empty contact list; the base-class fields are set directly because the
        /// base exposes Id, Name and Type as read-only.
        /// </summary>
        public IMCustomGroup(IMContactManager cntMgr, string groupId, string groupName, GroupType groupType)
        {
            _cntManager = cntMgr;
            _id = groupId;
            _name = groupName;
            _type = groupType;
            _contacts = new List<Contact>();
        }

        /// <summary>
        /// Raised when a new contact is added to the group.
        /// <seealso cref="_ICustomGroupEvents"/>
        /// </summary>
        public new event OnContactAddedDel OnContactAdded
		{
			// Synchronized locks on this instance, so concurrent subscribe and unsubscribe calls
			// cannot lose a combined delegate.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
                OnContactAddedEvt += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
                OnContactAddedEvt -= value;
			}
		}

		/// <summary>
		/// Raised when a contact is removed from this group.
		/// <seealso cref="_ICustomGroupEvents"/>
		/// </summary>
		public new event OnContactRemovedDel OnContactRemoved
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
                OnContactRemovedEvt += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
                OnContactRemovedEvt -= value;
			}
		}

		/// <summary>
		/// Raised when this group name is changed.
		/// <seealso cref="_ICustomGroupEvents"/>
		/// </summary>
		public new event OnNameChangedDel OnNameChanged
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
                OnNameChangedEvt += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
                OnNameChangedEvt -= value;
			}
		}

        /// <summary>
        /// Called by the base AddContact after the contact is stored; on the no-handler path the
        /// trace reads Id through a cast to IMContact.
        /// </summary>
        public void AddContactNtf(Contact _contact)
        {
            GroupMemberChangedEventDataImpl args = new GroupMemberChangedEventDataImpl();
            args.Contact = _contact;
            if (null != OnContactAddedEvt)
            {
                OnContactAddedEvt(this, args);
            }
            else
            {
                OCConnectorHandler.RequestTraceCall(eLogLevel.Error, String.Format("AddContactNtf error, callback is null id={0}", (_contact as IMContact).Id));
            }
        }

        public void RemoveContactNtf(Contact _contact)
        {
            GroupMemberChangedEventDataImpl args = new GroupMemberChangedEventDataImpl();
            args.Contact = _contact;
            if (null != OnContactRemovedEvt)
            {
                OnContactRemovedEvt(this, args);
            }
            else
            {
                OCConnectorHandler.RequestTraceCall(eLogLevel.Error, String.Format("RemoveContactNtf error, callback is null id={0}", (_contact as IMContact).Id));
            }
        }

        public void RenameGroupNtf(string newName)
        {
            GroupNameChangedEventDataImpl args = new GroupNameChangedEventDataImpl();
            args.NewName = newName;
            if (null != OnNameChangedEvt)
            {
                OnNameChangedEvt(this, args);
            }
            else
            {
                OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "RenameGroupNtf error, callback is null");
            }
        }
	}
}
