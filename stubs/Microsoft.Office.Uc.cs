// Stand-in for Office's Microsoft.Office.Uc type library, which no registry serves. It is written
// from its callers: each interface declares only the members that src/, the example and the tests
// call through it, enums hold only the names used, and a type that only appears in the signature
// of an unsupported member is empty.
using System.Collections;

namespace Microsoft.Office.Uc
{
    /// <summary>
    /// The numbers 11, 28 and 29 stay free: IMContactImpl casts them for three types of its own.
    /// </summary>
    public enum ContactInformationType
    {
        ucPresence,
        ucPresenceCustomAddress,
        ucPresenceCustomCity,
        ucPresenceCustomCountryCode,
        ucPresenceCustomPostalCode,
        ucPresenceCustomTimeZone,
        ucPresenceNote,
        ucPresenceOverrideNote,
        ucPresenceLastHeartbeat,
        ucPresenceDisplayName,
        ucPresenceLCSAddress,
        ucPresenceLocalizedDisplayName = 12,
        ucPresenceInCallNote,
        ucPresenceStatusNoteGenerationMethod,
        ucPresenceStatusNoteSet,
        ucPresenceAggregatedStatusNoteThread,
        ucPresenceStatusNoteSourceNetwork,
        ucPresenceUCEndpointsInformation,
        ucPresenceActivity,
        ucPresencePreferredName,
        ucPresenceAutograph,
        ucPresenceIdentityInformation,
        ucPresenceSummaryText,
        ucPresenceNextCalendarStateChangeTime,
        ucPresenceWorkforceID,
        Subject,
        Availability,
        MachineAddress = 30,
        FullPresenceNote,
        ShortPresenceNote,
        PrimaryMachineUri,
        SecondaryMachineUri,
        SignInAddress,
        TelephoneNumber,
        PhoneEndpoints,
        DisplayName,
    }

    public enum ContactAvailability { ucAvailabilityFree, ucAvailabilityBusy, ucAvailabilityDoNotDisturb, ucAvailabilityTemporarilyAway, ucAvailabilityOffline }
    public enum ContactEndpointType { Workphone, Homephone, Mobilephone }
    public enum ModalityTypes { ucModalityInstantMessage, ucModalityAudio }
    [System.Flags]
    public enum AutomationModalities { AutomationModalityInstantMessage = 1, AutomationModalityAudio = 2, AutomationModalityVideo = 4 }
    public enum GroupType { ucCustomGroup, Cloud }
    public enum UnifiedCommunicationType { ucUnifiedCommunicationEnabled, Cloud, ucLync }
    public enum ClientState { ucClientStateSignedIn }
    public enum OIInterface { oiInterfaceILyncClient, oiInterfaceIAutomation }
    public enum OIFeature { Standard }
    public enum DefaultNoteType { ucPresenceKnownDefaultNoteInternal }
    public enum SourceNetworkType { ucPresenceSourceNetworkSimple }
    public enum ContactCalendarState { ucContactCalenderStateFreeUnknown }
    public enum ContactSubscriptionRefreshRate { High }
    public enum ContactSetting { }
    public enum SearchProviders { }
    public enum SearchProviderStatusType { }
    public enum SearchOptions { }
    public enum ClientType { }
    public enum LyncClientCapabilityTypes { }
    public enum SupportedFeatures { }
    public enum GroupAction { }
    public enum OrganizationStructureTypes { }
    public enum AutomationModalitySettings { }
    public enum PublishableContactInformationType { }
    public enum SettingItemTypeInternal { }

    public interface IUCOfficeIntegration
    {
        string GetAuthenticationInfo(string _version);
        object GetInterface(string _version, OIInterface _interface);
        OIFeature GetSupportedFeatures(string _version);
    }
    public interface UCOfficeIntegration : IUCOfficeIntegration { }
    public interface _IUCOfficeIntegrationEvents { }
    public interface _IUCOfficeIntegrationEvents_Event { }
    public delegate void _IUCOfficeIntegrationEvents_OnShuttingDownEventHandler();

    public interface ILyncClient
    {
        ClientState State { get; }
        ContactManager ContactManager { get; }
        Self Self { get; }
        string Uri { get; }
    }
    public interface _ILyncClientEvents { }

    public interface IAutomation
    {
        ConversationWindow StartConversation(AutomationModalities _conversationModes, string[] _participantUris, AutomationModalitySettings[] _contextTypes, object[] _contextDatas);
    }

    public interface ISelf
    {
        Contact Contact { get; }
    }
    public interface Self : ISelf { }
    public interface _ISelfEvents { }
    public interface _ISelfEvents_Event { }
    public delegate void _ISelfEvents_OnPhonesChangedEventHandler(Self _eventSource, PhonesChangedEventData _eventData);
    public delegate void _ISelfEvents_OnResiliencyModeChangedEventHandler(Self _eventSource, ResiliencyModeChangedEventData _eventData);

    public interface ContactManager
    {
        GroupCollection Groups { get; }
        Contact GetContactByUri(string contactUri);
        AsynchronousOperation Lookup(string _lookupString, object _contactsAndGroupsCallback, object _state);
        AsynchronousOperation RemoveContactFromAllGroups(Contact _contact, object _contactsAndGroupsCallback, object _state);
        ContactSubscription CreateSubscription();
    }
    public interface _IContactManagerEvents { }
    public interface _IContactManagerEvents_Event { }
    public delegate void _IContactManagerEvents_OnGroupAddedEventHandler(ContactManager _eventSource, GroupCollectionChangedEventData _eventData);
    public delegate void _IContactManagerEvents_OnGroupRemovedEventHandler(ContactManager _eventSource, GroupCollectionChangedEventData _eventData);
    public delegate void _IContactManagerEvents_OnSearchProviderStateChangedEventHandler(ContactManager _eventSource, SearchProviderStateChangedEventData _eventData);

    public interface _IContactsAndGroupsCallback
    {
        void OnLookup(ContactManager _source, bool _lookupResult, AsynchronousOperation _asyncOperation);
    }

    public interface GroupCollection : IEnumerable
    {
        int Count { get; }
        Group this[int _index] { get; }
        GroupCollection GetGroupsByType(GroupType _groupType);
        int IndexOf(Group group);
        bool TryGetGroup(string groupName, out Group value);
    }

    public interface IGroup : IEnumerable
    {
        string Id { get; }
        string Name { get; }
        int Count { get; }
    }
    public interface Group : IGroup { }
    public interface ICustomGroup : IGroup { }
    public interface CustomGroup : ICustomGroup, Group { }
    public interface _ICustomGroupEvents { }
    public interface _ICustomGroupEvents_Event { }
    public delegate void _ICustomGroupEvents_OnContactAddedEventHandler(Group _eventSource, GroupMemberChangedEventData _eventData);
    public delegate void _ICustomGroupEvents_OnContactRemovedEventHandler(Group _eventSource, GroupMemberChangedEventData _eventData);
    public delegate void _ICustomGroupEvents_OnNameChangedEventHandler(Group _eventSource, GroupNameChangedEventData _eventData);

    public interface Contact
    {
        object GetContactInformation(ContactInformationType _contactInformationType);
        ContactInformationDictionary BatchGetContactInformation(ContactInformationType[] _contactInformationTypes);
        bool CanStart(ModalityTypes _modalityTypes);
    }
    public interface _IContactEvents { }
    public delegate void _IContactEvents_OnContactInformationChangedEventHandler(Contact _eventSource, ContactInformationChangedEventData _eventData);
    public delegate void _IContactEvents_OnSettingChangedEventHandler(Contact _eventSource, ContactSettingChangedEventData _eventData);
    public delegate void _IContactEvents_OnUriChangedEventHandler(Contact _eventSource, UriChangedEventData _eventData);

    public interface ContactInformationDictionary
    {
        object this[ContactInformationType _key] { get; }
    }

    public interface ContactSubscription
    {
        Contact[] Contacts { get; }
        ContactInformationType[] LastSubscribedContactInformation { get; }
        ContactSubscriptionRefreshRate LastSubscribedRefreshRate { get; }
        void AddContact(Contact _contact);
        void AddContactByUri(string contactUri);
        void Subscribe(ContactSubscriptionRefreshRate _subscriptionFreshness, ContactInformationType[] _contactInformationTypes);
        void Unsubscribe();
    }

    public interface ContactEndpoint
    {
        ContactEndpointType Type { get; }
        string Uri { get; }
    }

    public interface ContactInformationChangedEventData
    {
        ContactInformationType[] ChangedContactInformation { get; }
    }
    public interface IGroupMemberChangedEventData
    {
        Contact Contact { get; }
    }
    public interface GroupMemberChangedEventData : IGroupMemberChangedEventData { }
    public interface IGroupNameChangedEventData
    {
        string NewName { get; }
    }
    public interface GroupNameChangedEventData : IGroupNameChangedEventData { }
    public interface IGroupCollectionChangedEventData
    {
        Group Group { get; }
    }
    public interface GroupCollectionChangedEventData : IGroupCollectionChangedEventData { }

    public interface AsynchronousOperation { }
    public interface ContactSettingDictionary { }
    public interface LocaleString { }
    public interface UriChangedEventData { }
    public interface ContactSettingChangedEventData { }
    public interface PhonesChangedEventData { }
    public interface ResiliencyModeChangedEventData { }
    public interface SearchProviderStateChangedEventData { }
    public interface LyncClient { }
    public interface Client { }
    public interface PreferredCapabilitiesChangedEventData { }
    public interface CredentialRequestedEventData { }
    public interface DelegatorClientCollectionEventData { }
    public interface LyncClientNotificationReceivedEventData { }
    public interface SignInDelayedEventData { }
    public interface ClientStateChangedEventData { }
    public interface ConferenceScheduler { }
    public interface ConversationManager { }
    public interface Utilities { }
    public interface DelegatorClient { }
    public interface DeviceManager { }
    public interface SignInConfiguration { }
    public interface ApplicationRegistration { }
    public interface ConversationWindow { }
    public interface Conversation { }
    public interface DistributionGroup { }
    public interface SearchFields { }
    public interface AccessPermission { }
    public interface Phone { }
    public interface CustomAvailabilityState { }
}
