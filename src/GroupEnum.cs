using System;
using System.Collections;
using Microsoft.Office.Uc;

namespace OCConnector
{
    /// <summary>
    /// Walks a snapshot array, which lets callers remove groups while enumerating.
    /// </summary>
    public class GroupEnum : IEnumerator
    {
        public Group[] _groups;

        // Enumerators are positioned before the first element
        // until the first MoveNext() call.
        private int position = -1;

        public GroupEnum(Group[] groups)
        {
            _groups = groups;
        }

        // Advances the enumerator to the next element of the collection.
        public bool MoveNext()
        {
            position++;
            return (position < _groups.Length);
        }

        // Resets the enumerator to the first element of the collection.
        public void Reset()
        {
            position = -1;
        }

        // IEnumerator
        object IEnumerator.Current
        {
            get
            {
                return Current;
            }
        }
        // Gets the current element in the collection.
        public Group Current
        {
            get
            {
                try
                {
                    // Reading Current before the first MoveNext or after the end throws
                    // InvalidOperationException instead of IndexOutOfRangeException.
                    return _groups[position];
                }
                catch (IndexOutOfRangeException)
                {
                    throw new InvalidOperationException();
                }
            }
        }
    }
}  
