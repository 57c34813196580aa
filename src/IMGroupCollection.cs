/*
 * Stores the manager's groups in a List and exposes them through the COM GroupCollection
 * interface. Add and Remove accept only IMCustomGroup, and the lookups cast each entry to that
 * type. Enumeration runs over a snapshot array wrapped in GroupEnum, so the list can change while
 * a foreach is running, which DeleteGroup relies on. Every lookup is a linear scan that returns
 * the first match.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;
using Microsoft.Office.Uc;
using System.Collections.Generic;

namespace OCConnector
{
    [Guid("4D597214-D5BE-4de0-906F-CDAF1906BE7C")]
    [ComVisible(true)] //Indicates this class is visible through COM
    [ClassInterface(ClassInterfaceType.None)] //Indicates no interface object will be generated
    public class IMGroupCollection : GroupCollection
    {
        protected List<Group> _groups;
        public virtual int Count
        {
            get
            {
                return _groups.Count;
            }
        }
        /// <summary>
        /// Uses the List indexer, so an index outside 0 to Count-1 throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public virtual Group this[int _index]
        {
            get
            {
                return _groups[_index];
            }
        }
        public IMGroupCollection()
        {
            _groups = new List<Group>();
        }
        public void Add(IMCustomGroup gr)
        {
            _groups.Add(gr);
        }
        public void Remove(IMCustomGroup gr)
        {
            _groups.Remove(gr);
        }
        /// <summary>
        /// Copies the list, so later Add or Remove calls do not affect an enumeration already in
        /// progress.
        /// </summary>
        public virtual IEnumerator GetEnumerator()
        {
            return new GroupEnum(_groups.ToArray());
        }
        /// <summary>
        /// Returns a new collection that shares the same group objects; removing a group from it
        /// leaves this collection unchanged.
        /// </summary>
        public virtual GroupCollection GetGroupsByType(GroupType _groupType)
        {
            IMGroupCollection result = new IMGroupCollection();
            foreach (Group g in _groups)
            {
                IMCustomGroup cg = g as IMCustomGroup;
                if (cg.Type == _groupType)
                {
                    result.Add(cg);
                }
            }
            return result;
        }
        /// <summary>
        /// Matches by Id rather than by reference and returns -1 when no group matches.
        /// </summary>
        public virtual int IndexOf(Group group)
        {
            for (int i = 0; i < _groups.Count; i++)
                if (_groups[i].Id == group.Id)
                    return i;
            return -1;
        }
        /// <summary>
        /// Matches by display name; if two groups share a name, the earlier one wins.
        /// </summary>
        public virtual bool TryGetGroup(string groupName, out Group value)
        {
            foreach (IGroup g in _groups)
            {
                IMCustomGroup g1 = g as IMCustomGroup;
                if (g1.Name == groupName)
                {
                    value = g1;
                    return true;
                }
            }
            value = null;
            return false;
        }
        public bool GetGroupById(string groupId, out IMCustomGroup value)
        {
            foreach (IGroup g in _groups)
            {
                IMCustomGroup g1 = g as IMCustomGroup;
                if (g1.Id == groupId)
                {
                    value = g1;
                    return true;
                }
            }
            value = null;
            return false;
        }
    }
}
