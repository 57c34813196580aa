using System;
using System.Collections;
using Microsoft.Office.Uc;

namespace OCConnector
{
    /// <summary>
    /// Walks a fixed array; the caller's later changes to the source list are not seen.
    /// </summary>
    public class ContactEnum : IEnumerator
    {
        public Contact[] _contacts;

        // Enumerators are positioned before the first element
        // until the first MoveNext() call.
        private int position = -1;

        public ContactEnum(Contact[] contacts)
        {
            _contacts = contacts;
        }

        // Advances the enumerator to the next element of the collection.
        public bool MoveNext()
        {
            position++;
            return (position < _contacts.Length);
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
        public Contact Current
        {
            get
            {
                try
                {
                    // Before the first MoveNext or after the end the index is out of range, and
                    // this becomes InvalidOperationException per the IEnumerator contract.
                    return _contacts[position];
                }
                catch (IndexOutOfRangeException)
                {
                    throw new InvalidOperationException();
                }
            }
        }
    }
}
