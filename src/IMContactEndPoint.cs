/*
 * Immutable COM-visible contact endpoint whose URI, display name and endpoint type are fixed in
 * the constructor and only read back through properties.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Office.Uc;


namespace OCConnector
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("2A327B7A-9E83-488a-A02E-856E307F80BB")]
    public class IMContactEndPoint : ContactEndpoint
    {

        private String _displayName;
        private ContactEndpointType _endPointType;
        private String _uri;

        /// <summary>
        /// Arguments are stored as given, with no null or format check.
        /// </summary>
        public IMContactEndPoint(String uri, String displayName, ContactEndpointType endPointType)
        {
            this._displayName = displayName;
            this._endPointType = endPointType;
            this._uri = uri;
        }

        public virtual string DisplayName
        {
            get { return this._displayName; }
        }

        public virtual ContactEndpointType Type
        {
            get { return this._endPointType; }
        }

        public virtual string Uri
        {
            get { return this._uri; }
        }

        /// <summary>
        /// Reports every modality as startable, regardless of the value passed.
        /// </summary>
        public virtual bool CanStart(ModalityTypes _modalityTypes)
        {
            return true;
        }

    }


}
