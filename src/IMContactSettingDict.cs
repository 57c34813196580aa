/*
 * Wraps a Dictionary keyed by ContactSetting and exposes it to COM as a ContactSettingDictionary.
 * Entries go in through Add and are read back by key.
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
    [Guid("80D914C4-8859-4c06-884C-66CCA6272791")]
    public class IMContactSettingDict : ContactSettingDictionary
    {

        private Dictionary<ContactSetting, object> _settingsDict;

        public int Count { get { return _settingsDict.Count; } }

        public IMContactSettingDict()
        {
            this._settingsDict = new Dictionary<ContactSetting, object>();
        }

        /// <summary>
        /// Throws ArgumentException if the setting is already present, so each setting appears at
        /// most once.
        /// </summary>
        public void Add(ContactSetting key, object value)
        {
            this._settingsDict.Add(key, value);
        }

        /// <summary>
        /// Both arrays are fresh copies, and Keys and Values enumerate in matching order.
        /// </summary>
        public ContactSetting[] Keys { get { return _settingsDict.Keys.ToArray(); } }
        public object[] Values { get { return _settingsDict.Values.ToArray(); } }

       /// <summary>
       /// A missing key throws KeyNotFoundException; TryGetValue is the non-throwing path.
       /// </summary>
       public  object this[ContactSetting _key]
        {
            get { return this._settingsDict[_key]; }
        }

        public bool ContainsKey(ContactSetting _key)
        {
            return this._settingsDict.ContainsKey(_key);
        }

        public ContactSetting GetKeyAt(int _index)
        {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMContactSettingDict::GetKeyAt");
            throw new NotImplementedException();
        }

        public object GetValueAt(int _index)
        {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMContactSettingDict::GetValueAt");
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns false with a null value when the setting is absent.
        /// </summary>
        public bool TryGetValue(ContactSetting  _key, out object _value)
        {
            if (this._settingsDict.ContainsKey(_key))
            {
                _value = this._settingsDict[_key];
                return true;
            }
            _value = null;
            return false;
        }

    }
}
