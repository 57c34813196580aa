/*
 * Immutable locale id and string pair exposed to COM as a LocaleString; both values are fixed by
 * the constructor.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Office.Uc;

namespace OCConnector
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("210CAAE3-17AD-452b-A680-3F3CECB510E4")]
    public class IMLocaleString : LocaleString
    {

        private int _localeId;
        private String _value;

        public IMLocaleString(int localeId, string value)
        {
            this._localeId = localeId;
            this._value = value;
        }

        public int LocaleId { get { return _localeId; } }
        public string Value { get { return _value; } }

    }
}
