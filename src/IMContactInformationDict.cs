/*
 * Wraps a Dictionary keyed by ContactInformationType so the contact's batch query can hand results
 * to COM callers as a ContactInformationDictionary. Values go in through Add and are read back by
 * key; Keys and Values return new arrays taken from the inner dictionary.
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
    [Guid("C1694196-83E4-46bc-912D-51DBCB3DCBC7")]
    public class IMContactInformationDict : ContactInformationDictionary
    {
        
        private Dictionary<ContactInformationType, object> _infoDict;

        public virtual int Count { get { return _infoDict.Count; } }

        public IMContactInformationDict()
        {
            this._infoDict = new Dictionary<ContactInformationType, object>();
        }

        /// <summary>
        /// Throws ArgumentException if the key is already present, so each information type appears
        /// at most once.
        /// </summary>
        public void Add(ContactInformationType key, object value)
        {
            this._infoDict.Add(key, value);
        }


        /// <summary>
        /// Both arrays are fresh copies, and Keys and Values enumerate in matching order.
        /// </summary>
        public virtual ContactInformationType[] Keys { get {return this._infoDict.Keys.ToArray(); } }
        public virtual object[] Values { get { return this._infoDict.Values.ToArray(); } }

        /// <summary>
        /// A missing key throws KeyNotFoundException; TryGetValue is the non-throwing path.
        /// </summary>
        public virtual object this[ContactInformationType _key] { 
            get { return this._infoDict[_key]; }
        }

        public virtual bool ContainsKey(ContactInformationType _key)
        {
            return this._infoDict.ContainsKey(_key);
        }

        public virtual ContactInformationType GetKeyAt(int _index)
        {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMContactInformationDict::GetKeyAt");
            throw new NotImplementedException();
        }

        public virtual object GetValueAt(int _index)
        {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMContactInformationDict::GetValueAt");
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns false with a null value when the key is absent.
        /// </summary>
        public virtual bool TryGetValue(ContactInformationType _key, out object _value)
        {
            if (this._infoDict.ContainsKey(_key))
            {
                _value = this._infoDict[_key];
                return true;
            }
            _value = null;
            return false;
        }

     }

 }
