/*
 * Implements the unified-communications Self interface with read-only properties that return
 * protected fields as they are. Within this code, only _contact is ever assigned, by IMSelf's
 * constructor, so the other properties return null or false. Each operation method writes an
 * Error-level trace naming itself and then throws NotImplementedException, which a COM caller
 * receives as a failure HRESULT.
 */
using Microsoft.Office.Uc;
using System;
using System.Runtime.InteropServices;

namespace OCConnector
{
    [Guid("C4DA35F6-5887-4a92-92D1-0C083EFB9E9E")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class IMSelfImpl : Microsoft.Office.Uc.Self, Microsoft.Office.Uc.ISelf, Microsoft.Office.Uc._ISelfEvents_Event
    {
        #region Protected Members
        /// <summary>
        /// Held as an IMContact but returned by Contact as the interface type Contact.
        /// </summary>
        protected IMContact _contact;
        /// <summary>
        /// False until a derived class sets it. No code here sets it.
        /// </summary>
        protected bool _isInResiliencyMode;
        /// <summary>
        /// Returned by Permissions as the same array reference, so a caller that changes its
        /// elements changes this field.
        /// </summary>
        protected Microsoft.Office.Uc.AccessPermission[] _permissions;
        /// <summary>
        /// Phones returns this reference as it is, in the same way as Permissions.
        /// </summary>
        protected Microsoft.Office.Uc.Phone[] _phones;
        protected bool _photoDisplayed;
        protected Microsoft.Office.Uc.ContactEndpoint _testCallEndpoint;
        #endregion 

        public virtual Microsoft.Office.Uc.Contact Contact
        {
            get
            {
                return this._contact;
            }
        }

        public virtual bool IsInResiliencyMode
        {
            get
            {
                return this._isInResiliencyMode;
            }
        }

        public virtual Microsoft.Office.Uc.AccessPermission[] Permissions
        {
            get
            {
                return this._permissions;
            }
        }

        public virtual Microsoft.Office.Uc.Phone[] Phones
        {
            get
            {
                return this._phones;
            }
        }

        public virtual bool PhotoDisplayed
        {
            get
            {
                return this._photoDisplayed;
            }
        }

        public virtual Microsoft.Office.Uc.ContactEndpoint TestCallEndpoint
        {
            get
            {
                return this._testCallEndpoint;
            }
        }

        /// <summary>
        /// Declared virtual so that derived classes can supply their own event implementation.
        /// </summary>
        public virtual event Microsoft.Office.Uc._ISelfEvents_OnPhonesChangedEventHandler OnPhonesChanged;

        public virtual event Microsoft.Office.Uc._ISelfEvents_OnResiliencyModeChangedEventHandler OnResiliencyModeChanged;

        /// <summary>
        /// Referencing both events here counts as a use, so the compiler does not report them as
        /// never used.
        /// </summary>
        private void dummyStubNeverCall()
        {
        #pragma warning disable 67
            OnPhonesChanged(null, null);
            OnResiliencyModeChanged(null, null);
        #pragma warning restore
        }

        /// <summary>
        /// The trace is written before the throw, so every attempted call leaves a log entry even
        /// though it fails.
        /// </summary>
        public virtual bool CanSetPhone(Microsoft.Office.Uc.ContactEndpointType _phoneType)
        {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMSelfImpl::CanSetPhone");
            throw new NotImplementedException();
        }

        public virtual Microsoft.Office.Uc.Phone CreatePhone(Microsoft.Office.Uc.ContactEndpointType _phoneType, string _phoneUri, bool _toBePublished)
        {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMSelfImpl::CreatePhone");
            throw new NotImplementedException();
        }

        public virtual Microsoft.Office.Uc.Phone GetPhone(Microsoft.Office.Uc.ContactEndpointType _phoneType)
        {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMSelfImpl::GetPhone");
            throw new NotImplementedException();
        }

        public virtual Microsoft.Office.Uc.CustomAvailabilityState[] GetPublishableCustomAvailabilityStates(int _localeId)
        {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMSelfImpl::GetPublishableCustomAvailabilityStates");
            throw new NotImplementedException();
        }

        public virtual object GetSettingInternal(Microsoft.Office.Uc.SettingItemTypeInternal _settingItem)
        {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMSelfImpl::GetSettingInternal");
            throw new NotImplementedException();
        }

        /// <summary>
        /// Like the other asynchronous-style methods here, it returns no AsynchronousOperation and
        /// never uses _selfCallback or _state, so the caller only gets the exception.
        /// </summary>
        public virtual Microsoft.Office.Uc.AsynchronousOperation PublishContactInformation(Microsoft.Office.Uc.PublishableContactInformationType[] _publishablePresenceItemTypes, object[] _publishablePresenceItemValues, object _selfCallback, object _state)
        {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMSelfImpl::PublishContactInformation");
            throw new NotImplementedException();
        }

        public virtual Microsoft.Office.Uc.AsynchronousOperation RemovePhone(Microsoft.Office.Uc.ContactEndpointType _phoneType, object _selfCallback, object _state)
        {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMSelfImpl::RemovePhone");
            throw new NotImplementedException();
        }

        /// <summary>
        /// Fails the same way as CreatePhone, and no phone state changes.
        /// </summary>
        public virtual Microsoft.Office.Uc.AsynchronousOperation SetPhone(Microsoft.Office.Uc.ContactEndpointType _phoneType, string _phoneUri, bool _toBePublished, object _selfCallback, object _state)
        {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMSelfImpl::SetPhone");
            throw new NotImplementedException();
        }

        public virtual Microsoft.Office.Uc.AsynchronousOperation SetPhones(Microsoft.Office.Uc.Phone[] _phones, object _selfCallback, object _state)
        {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMSelfImpl::SetPhones");
            throw new NotImplementedException();
        }
    }
}
