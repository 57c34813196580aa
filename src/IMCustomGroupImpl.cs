/*
 * Holds a group's id, name, type and ordered contact list, and implements the group operations the
 * Office interfaces call. Mutating methods update the list or name synchronously, then hand the
 * change to IMCustomGroup's notification methods through a cast of this instance, and return a
 * fresh IMAsynchronousOp. Lookups scan the list in order, compare ids or email addresses ignoring
 * case, and return the first match. Every list element is treated as an IMContact.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Collections;
using Microsoft.Office.Uc;
using System.Collections.Generic;


namespace OCConnector
{
	/// <summary>
	/// Represents a group and its properties.
	/// <seealso cref="_ICustomGroup"/>
	/// </summary>
	[Guid("3E912085-494A-4d1d-900D-56AA6665ED82"),
	 ClassInterface(ClassInterfaceType.None),
	 ComVisible(true)]
	public class IMCustomGroupImpl : CustomGroup, ICustomGroup, _ICustomGroupEvents_Event
	{
		private _ICustomGroupEvents_OnContactAddedEventHandler OnContactAddedEvent;
		private _ICustomGroupEvents_OnContactRemovedEventHandler OnContactRemovedEvent;
		private _ICustomGroupEvents_OnNameChangedEventHandler OnNameChangedEvent;

        /// <summary>
        /// Contacts in insertion order; AddContact does not check for an existing entry, so adding
        /// one contact twice stores it twice and Count reports 2.
        /// </summary>
        protected List<Contact> _contacts;
        protected IMContactManager _cntManager;
        protected string _id;
        protected string _name;
        protected GroupType _type;

		/// <summary>
		/// Raised when a new contact is added to the group.
		/// <seealso cref="_ICustomGroupEvents"/>
		/// </summary>
		public event _ICustomGroupEvents_OnContactAddedEventHandler OnContactAdded
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				OnContactAddedEvent += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				OnContactAddedEvent -= value;
			}
		}

		/// <summary>
		/// Raised when a contact is removed from this group.
		/// <seealso cref="_ICustomGroupEvents"/>
		/// </summary>
		public event _ICustomGroupEvents_OnContactRemovedEventHandler OnContactRemoved
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				OnContactRemovedEvent += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				OnContactRemovedEvent -= value;
			}
		}

		/// <summary>
		/// Raised when this group name is changed.
		/// <seealso cref="_ICustomGroupEvents"/>
		/// </summary>
		public event _ICustomGroupEvents_OnNameChangedEventHandler OnNameChanged
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				OnNameChangedEvent += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				OnNameChangedEvent -= value;
			}
		}

        /// <summary>
        /// The setter stores null for any manager that is not an IMContactManager.
        /// </summary>
        public virtual ContactManager ContactManager { get { return _cntManager; } set { _cntManager = value as IMContactManager; } }
        public virtual int Count { get { return _contacts.Count; } }
        public virtual string Id { get { return _id; } }
        public virtual string Name { get { return _name; } }
        public virtual GroupType Type {get { return _type; } }

		/// <summary>
		/// Stores the contact first, so handlers of the added notification already see it in Count
		/// and enumeration.
		/// </summary>
		public virtual AsynchronousOperation AddContact(Contact _contact, object _groupCallback, object _state)
		{
            IMContact contact = _contact as IMContact;

            OCConnectorHandler.RequestTraceCall(eLogLevel.Info, String.Format("Group::AddContact info, contact, id={0}, to groupId={1}", contact.Id, this.Id));

            _contacts.Add(contact);
            (this as IMCustomGroup).AddContactNtf(contact);
			return new IMAsynchronousOp();
		}

        /// <summary>
        /// Matches on ContactEntry.id ignoring case; when no contact in this group has that id,
        /// nothing is updated or traced.
        /// </summary>
        public void UpdateContact(ContactEntry _contact)
        {
            Contact cnt = null;
            if (this.TryGetContactbyId(_contact.id, out cnt))
            {
                IMContact imCnt = cnt as IMContact;
                OCConnectorHandler.RequestTraceCall(eLogLevel.Info, String.Format("Group::UpdateContact info, contact, id={0}, to groupId={1}", imCnt.Id, this.Id));
                imCnt.updateInfo(_contact);
            }
        }

		public virtual AsynchronousOperation RemoveContact(Contact _contact, object _groupCallback, object _state)
		{
            IMContact contact = _contact as IMContact;
            OCConnectorHandler.RequestTraceCall(eLogLevel.Info, String.Format("Group::RemoveContact info, contact, id={0}, to groupId={1}", contact.Id, this.Id));
            // List.Remove drops only the first occurrence, and the removed notification is sent
            // even when the contact was not in the list.
            _contacts.Remove(_contact);
            (this as IMCustomGroup).RemoveContactNtf(_contact);
			return new IMAsynchronousOp();
		}

		/// <summary>
		/// Every action is allowed for every contact.
		/// </summary>
		public virtual bool CanInvoke(GroupAction _action, Contact _contact)
		{
            // we don't handle the aciton, so return true
            return true;
		}

		public virtual IEnumerator GetEnumerator()
		{
			// Enumerates a copy of the list, so contacts added or removed while a caller
			// enumerates do not disturb that enumeration.
			return new ContactEnum(_contacts.ToArray());
		}

        public void RemoveContactById(string id)
        {
            foreach (IMContact cnt in _contacts)
            {
                if (0 == String.Compare(cnt.Id, id, true))
                {
                    OCConnectorHandler.RequestTraceCall(eLogLevel.Info, String.Format("RemoveContactById, contact.Id={0} from group={1}", cnt.Id, this.Id));
                    this.RemoveContact(cnt, null, null);
                    // Leaving the loop right after RemoveContact changes _contacts is required;
                    // continuing the foreach over the modified list would throw
                    // InvalidOperationException. Only the first matching contact is removed.
                    break;
                }
            }
        }

        public AsynchronousOperation Rename(string _newName, object _groupCallback, object _state)
        {
            // The name is changed before the notification, so handlers reading Name see the new
            // value.
            _name = _newName;
            (this as IMCustomGroup).RenameGroupNtf(_newName);
            return new IMAsynchronousOp();
        }

        /// <summary>
        /// Returns the first contact whose Email matches ignoring case, so "AB" matches "ab"; on a
        /// miss value is null and the result is false.
        /// </summary>
        public virtual bool TryGetContact(String email, out Contact value)
        {
            value = null;
            foreach (IMContact cnt in _contacts)
            {
                if (0 == String.Compare(cnt.Email, email, true))
                {
                    value = cnt;
                    return true;
                }
            }
            return false;
        }

        public bool TryGetContactbyId(String id, out Contact value)
        {
            value = null;
            foreach (IMContact cnt in _contacts)
            {
                if (0 == String.Compare(cnt.Id, id, true))
                {
                    value = cnt;
                    return true;
                }
            }
            return false;
        }
	}
}
