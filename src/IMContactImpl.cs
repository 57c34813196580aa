/*
 * Implements the Office UC Contact interface for an instant-messaging contact whose presence comes
 * from OCConnectorHandler. Information queries enter through GetContactInformation, alone or via
 * BatchGetContactInformation, which switches on the requested type and returns fixed values, the
 * contact's stored fields, or presence data. Presence data comes from asking the handler for the
 * current status of Id and translating it through the table built by setupPresenceMapping. That
 * table must be built before any presence query, since resolveCurrentPresence reads it without a
 * null check. Both query methods lock on the instance, and that lock is reentrant, so the batch
 * call's nested calls do not block.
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
    [Guid("FE659059-7E06-4873-9BF1-D0504F8946D1")]
    public class IMContactImpl : Contact
    {
        /// <summary>
        /// Must be non-null before a ucPresenceUCEndpointsInformation query, which copies it into a
        /// new array.
        /// </summary>
        protected List<IMContactEndPoint> _endpoints;
        protected String _id;
        protected String _email;
        protected String _displayName;
        protected String _uri;
        protected ContactManager _contactManager;
        protected IMGroupCollection _customGroups;
        protected ContactSettingDictionary _settings;
        protected UnifiedCommunicationType _unifiedCommunicationType;
        /// <summary>
        /// Lookup from handler status values to availability and texts; null until
        /// setupPresenceMapping runs.
        /// </summary>
        protected Dictionary<Client_Presence, PresenceInfo> _presenceMapping;
        protected PresenceInfo _presence;

        /// <summary>
        /// Key passed to OCConnectorHandler for status and status-note lookups.
        /// </summary>
        public String Id { get { return _id; } set { _id = value; } }
        /// <summary>
        /// Returned as the LCS address and as the sole entry of the instant-message address and
        /// workforce ID arrays.
        /// </summary>
        public String Email { get { return _email; } set { _email = value; } }
        public virtual string DisplayName { get { return _displayName; } set { _displayName = value; } }
        public virtual string Uri { get { return _uri; } set { _uri = value; } }
        public virtual ContactManager ContactManager { get { return _contactManager; } }
        public virtual GroupCollection CustomGroups { get { return _customGroups; } }
        public virtual ContactSettingDictionary Settings { get { return _settings; } }
        public virtual UnifiedCommunicationType UnifiedCommunicationType { get { return _unifiedCommunicationType; } }
        
        public event _IContactEvents_OnContactInformationChangedEventHandler OnContactInformationChanged;
        public event _IContactEvents_OnSettingChangedEventHandler OnSettingChanged;
        public event _IContactEvents_OnUriChangedEventHandler OnUriChanged;

        private void dummyStubNeverCall()
        {
            this.OnContactInformationChanged(null, null);
            this.OnSettingChanged(null, null);
            this.OnUriChanged(null, null);
        }

        /// <summary>
        /// Builds a new table on each call, replacing any earlier one, so calling it again doesn't
        /// hit Add's duplicate-key exception. Several client states share one availability but
        /// differ in text: Client_OnThePhone and Client_InAMeeting both give ucAvailabilityBusy
        /// with note "Busy", but activities "On the Phone" and "In a Meeting".
        /// </summary>
        protected void setupPresenceMapping()
        {
            _presenceMapping = new Dictionary<Client_Presence, PresenceInfo>();
            _presenceMapping.Add(Client_Presence.Client_Avaliable, new PresenceInfo(ContactAvailability.ucAvailabilityFree, "", "Free"));
            _presenceMapping.Add(Client_Presence.Client_Busy, new PresenceInfo(ContactAvailability.ucAvailabilityBusy, "", "Busy"));
            _presenceMapping.Add(Client_Presence.Client_OnThePhone, new PresenceInfo(ContactAvailability.ucAvailabilityBusy, "On the Phone", "Busy"));
            _presenceMapping.Add(Client_Presence.Client_InAMeeting, new PresenceInfo(ContactAvailability.ucAvailabilityBusy, "In a Meeting", "Busy"));
            _presenceMapping.Add(Client_Presence.Client_NotAvaliable, new PresenceInfo(ContactAvailability.ucAvailabilityDoNotDisturb, "Not Available", "DoNotDisturb"));
            _presenceMapping.Add(Client_Presence.Client_BeRightBack, new PresenceInfo(ContactAvailability.ucAvailabilityTemporarilyAway, "Be Right Back", "Away"));
            _presenceMapping.Add(Client_Presence.Client_AtLunch, new PresenceInfo(ContactAvailability.ucAvailabilityTemporarilyAway, "At Lunch", "Away"));
            _presenceMapping.Add(Client_Presence.Client_NotAllowed, new PresenceInfo(ContactAvailability.ucAvailabilityOffline, "Not Allowed", "Offline"));
            _presenceMapping.Add(Client_Presence.Client_Subscribing, new PresenceInfo(ContactAvailability.ucAvailabilityOffline, "", "Offline"));
            _presenceMapping.Add(Client_Presence.Client_LoggedOut, new PresenceInfo(ContactAvailability.ucAvailabilityOffline, "", "Offline"));
            _presenceMapping.Add(Client_Presence.Client_AppearOffline, new PresenceInfo(ContactAvailability.ucAvailabilityOffline, "", "Offline"));
        }

        /// <summary>
        /// Queries the handler on each call with no caching, so two presence fields read one after
        /// another may reflect different states. For example Client_AtLunch resolves to
        /// ucAvailabilityTemporarilyAway, activity "At Lunch", note "Away". A status with no table
        /// entry is logged as an error and treated as offline with an empty activity and note
        /// "Offline".
        /// </summary>
        protected PresenceInfo resolveCurrentPresence()
        {
            Client_Presence _currentPresence = OCConnectorHandler.RequestGetStatusCall(this.Id);
            if (this._presenceMapping.ContainsKey(_currentPresence))
            {
                return this._presenceMapping[_currentPresence];
            }
            else
            {
                OCConnectorHandler.RequestTraceCall(eLogLevel.Error,
                    String.Format("resolveCurrentPresence can not be resolved contact, id={0}, presence={1}",
                    this.Id, _currentPresence));
                return new PresenceInfo(ContactAvailability.ucAvailabilityOffline, "", "Offline");
            }
        }

        /// <summary>
        /// Raw numeric codes cast to ContactInformationType in GetContactInformation's switch, so
        /// those requests are matched by numeric value rather than by a named member of that enum.
        /// </summary>
        private enum eLyncCompatibilities
        {
            ucPresenceInstantMessageAddresses = 11,
            ucPresenceCurrentCalendarState = 28,
            ucPresenceNextCalendarState = 29
        }

        /// <summary>
        /// Fills a new dictionary by calling GetContactInformation once per requested type, in
        /// array order. A repeated type makes the dictionary's Add throw ArgumentException, and an
        /// unsupported type propagates NotImplementedException, so in either case no partial result
        /// is returned. An empty array yields an empty dictionary.
        /// </summary>
        public virtual ContactInformationDictionary BatchGetContactInformation(ContactInformationType[] _contactInformationTypes)
        {
            lock (this)
            {
                IMContactInformationDict _contactInformation = new IMContactInformationDict();
                foreach (ContactInformationType type in _contactInformationTypes)
                {
                    _contactInformation.Add(type, GetContactInformation(type));
                }
                return _contactInformation;
            }
        }

        public virtual bool CanChangeSetting(ContactSetting _contactSetting)
        {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMContactImpl::CanChangeSetting");
            throw new NotImplementedException();
        }

        public virtual bool CanMoveToGroup(Group _targetGroup, Group _sourceGroup)
        {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMContactImpl::CanMoveToGroup");
            throw new NotImplementedException();
        }

        /// <summary>
        /// Only an exact audio or instant-message value is accepted; any other value, including one
        /// that is not exactly either of these, returns false.
        /// </summary>
        public virtual bool CanStart(ModalityTypes _modalityTypes)
        {
            switch (_modalityTypes)
            {
                case ModalityTypes.ucModalityAudio:
                    return true;
                case ModalityTypes.ucModalityInstantMessage:
                    return true;
                default:
                    return false;
            }
        }

        public virtual AsynchronousOperation ChangeSetting(ContactSetting _contactSettingType, object _contactSettingValue, object _contactCallback, object _state)
        {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMContactImpl::ChangeSetting");
            throw new NotImplementedException();
        }

        public virtual ContactEndpoint CreateContactEndpoint(string _telephoneUri)
        {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMContactImpl::CreateContactEndpoint");
            throw new NotImplementedException();
        }

        /// <summary>
        /// Answers one information request under the instance lock. Presence, note and activity
        /// each call resolveCurrentPresence separately, so each one is a fresh handler query.
        /// </summary>
        public virtual object GetContactInformation(ContactInformationType _contactInformationType)
        {
            lock (this)
            {
                switch (_contactInformationType)
                {
                    case ContactInformationType.ucPresence:
                        return this.resolveCurrentPresence().OlPresence;
                    case ContactInformationType.ucPresenceCustomAddress:
                        return "";
                    case ContactInformationType.ucPresenceCustomCity:
                        // Returns the standard name of the machine's local time zone.
                        return System.TimeZone.CurrentTimeZone.StandardName;
                    case ContactInformationType.ucPresenceCustomCountryCode:
                        // Current UTC offset of the local zone in minutes, as text; for example
                        // UTC+05:30 gives "330" and UTC-08:00 gives "-480".
                        return System.TimeZone.CurrentTimeZone.GetUtcOffset(System.DateTime.Now).TotalMinutes.ToString();
                    case ContactInformationType.ucPresenceCustomPostalCode:
                    case ContactInformationType.ucPresenceCustomTimeZone:
                        return "";
                    case ContactInformationType.ucPresenceNote:
                    case ContactInformationType.ucPresenceOverrideNote:
                        return this.resolveCurrentPresence().StrDescription;
                    case ContactInformationType.ucPresenceLastHeartbeat:
                        // Computed fresh on each call as the current local time plus 16 minutes.
                        return System.DateTime.Now.AddMinutes(16);
                    case ContactInformationType.ucPresenceDisplayName:
                        return this.DisplayName;
                    // Returns a one-element array holding Email.
                    case (ContactInformationType)eLyncCompatibilities.ucPresenceInstantMessageAddresses:
                        List<String> _ims = new List<String>();
                        _ims.Add(Email);
                        return _ims.ToArray();
                    case ContactInformationType.ucPresenceLCSAddress:
                        return this.Email;
                    case ContactInformationType.ucPresenceLocalizedDisplayName:
                        List<IMLocaleString> _localDName = new List<IMLocaleString>();
                        // Always an empty IMLocaleString array.
                        return _localDName.ToArray();
                    case ContactInformationType.ucPresenceInCallNote:
                        return "";
                    case ContactInformationType.ucPresenceStatusNoteGenerationMethod:
                        return DefaultNoteType.ucPresenceKnownDefaultNoteInternal;
                    case ContactInformationType.ucPresenceStatusNoteSet:
                        // Both status-note types fetch the note from the handler for this Id on
                        // each call.
                        return OCConnectorHandler.RequestGetStatusNoteCall(this.Id);
                    case ContactInformationType.ucPresenceAggregatedStatusNoteThread:
                        return OCConnectorHandler.RequestGetStatusNoteCall(this.Id);
                    case ContactInformationType.ucPresenceStatusNoteSourceNetwork:
                        return SourceNetworkType.ucPresenceSourceNetworkSimple;
                    case ContactInformationType.ucPresenceUCEndpointsInformation:
                        // ToArray hands the caller a new array, so later changes to _endpoints
                        // don't affect it; a null list throws here.
                        return _endpoints.ToArray();
                    case ContactInformationType.ucPresenceActivity:
                        return this.resolveCurrentPresence().Description;
                    case ContactInformationType.ucPresencePreferredName:
                        return this.DisplayName;
                    case ContactInformationType.ucPresenceAutograph:
                        return "";
                    case ContactInformationType.ucPresenceIdentityInformation:
                        return "";
                    case ContactInformationType.ucPresenceSummaryText:
                        return "";
                    case (ContactInformationType)eLyncCompatibilities.ucPresenceCurrentCalendarState:
                        return ContactCalendarState.ucContactCalenderStateFreeUnknown;
                    case (ContactInformationType)eLyncCompatibilities.ucPresenceNextCalendarState:
                        return ContactCalendarState.ucContactCalenderStateFreeUnknown;
                    case ContactInformationType.ucPresenceNextCalendarStateChangeTime:
                        // Current local time plus 7 minutes, recomputed on each call.
                        return System.DateTime.Now.AddMinutes(7);
                    case ContactInformationType.ucPresenceWorkforceID:
                        List<String> _wIds = new List<String>();
                        _wIds.Add(Email);
                        return _wIds.ToArray();
                    default:
                        {
                            // Any type not listed is logged at info and error level, then rejected
                            // with NotImplementedException, which also aborts
                            // BatchGetContactInformation.
                            OCConnectorHandler.RequestTraceCall(eLogLevel.Info, "GetContactInformation END");
                            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, String.Format("IMContactImpl::GetContactInformation _contactInformationType={0}", _contactInformationType));
                            throw new NotImplementedException();
                        }
                }
            }

            

        }

        public virtual ContactInformationDictionary GetMultipleContactInformation(ContactInformationType[] _contactInformationTypes)
        {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMContactImpl::GetMultipleContactInformation");
            throw new NotImplementedException();
        }

        public virtual AsynchronousOperation GetOrganizationInformation(OrganizationStructureTypes _orgInfoTypes, object _contactCallback, object _state)
        {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMContactImpl::GetOrganizationInformation");
            throw new NotImplementedException();
        }

        public virtual AsynchronousOperation MoveToGroup(Group _targetGroup, Group _sourceGroup, object _contactCallback, object _state)
        {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMContactImpl::MoveToGroup");
            throw new NotImplementedException();
        }

    }

}
