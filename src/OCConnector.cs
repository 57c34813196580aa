/*
 * Connects COM callers to a host application that supplies contacts, presence and call handling
 * through static events. The OCConnectorHandler constructor registers the IMOfficeIntegration type
 * for out-of-process COM activation, and ShutDown raises the shutdown event and then revokes that
 * registration, so one handler instance should be created before clients connect and shut down
 * once at the end. The COM-facing classes never hold a host reference: they call
 * OCConnectorHandler's static *Call methods, which forward to whatever handler the host attached
 * or fall back to a default result. IMClient hands back the self, contact manager, state and URI
 * objects it was built with. IMClientAutomation turns StartConversation requests into chat, audio
 * or video requests.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using Microsoft.Office;
using Microsoft.Office.Uc;

namespace OCConnector
{
    /// <summary>
    /// Only Client_LoggedOut has an explicit value, so the rest count up from it: Client_Avaliable
    /// is 1, Client_Busy is 3, Client_OnThePhone is 10 and Client_Subscribing is 12. The zero value
    /// is also default(Client_Presence) and the fallback of RequestGetStatusCall.
    /// </summary>
    public enum Client_Presence {
        Client_LoggedOut = 0,
        Client_Avaliable,
        Client_NotAvaliable,
        Client_Busy,
        Client_AtLunch,
        Client_InAMeeting,
        Client_BeRightBack,
        Client_AppearOffline,
        Client_WrapUp,
        Client_Active,
        Client_OnThePhone,
        Client_NotAllowed,
        Client_Subscribing,
    }

    /// <summary>
    /// The values are Error = 0, Warning = 1 and Info = 2, and every trace in this code is sent at
    /// Error level.
    /// </summary>
    public enum eLogLevel {
        Error,
        Warning,
        Info,
    }

    /// <summary>
    /// Each delegate fixes the signature of one static event on OCConnectorHandler, so a host
    /// handler must match it exactly to subscribe.
    /// </summary>
    public delegate void AddCntToGroupDel(string contactId, string groupId);
    public delegate void AddContactDel(ContactEntry entry);
    public delegate void AddGroupDel(GroupEntry entry);
    public delegate void DeleteContactDel(string contactId);
    public delegate void DeleteGroupDel(string groupId);
    /// <summary>
    /// The delegates that return a value (presence, note, lists, current contact) feed a result
    /// back through the matching *Call method; with several subscribers, only the last one's return
    /// value reaches the caller.
    /// </summary>
    public delegate Client_Presence GetStatusDel(string contactId);
    public delegate string GetStatusNoteDel(string contactId);
    public delegate void RemoveCntFromGroupDel(string contactId, string groupId);
    public delegate List<ContactEntry> RequestAddrBookDel();
    public delegate void RequestAudioDel(string recipient);
    public delegate void RequestChatDel(string recipient);
    public delegate ContactEntry RequestCurrentContactDel();
    public delegate List<GroupEntry> RequestGroupsDel();
    public delegate void RequestOfficeReadyDel();
    public delegate void RequestTraceDel(eLogLevel logLvl, string msg);
    public delegate void RequestVideoDel(string recipient);
    public delegate void SetStatusDel(string contactId);
    public delegate void SetStatusNoteDel(string contactId);
    public delegate void UpdateContactDel(ContactEntry entry);
    public delegate void UpdateGroupDel(GroupEntry entry);

    /// <summary>
    /// All request events are static, so they are shared by every instance and every COM object in
    /// the process. An instance only owns the COM class registration. Each *Call method checks for
    /// a subscriber first, so raising an event with none attached never throws and either does
    /// nothing or returns a fixed default.
    /// </summary>
    public class OCConnectorHandler {

        // signals when office is ready to process requests
        public static event RequestOfficeReadyDel RequestOfficeReady;
        // handles request for address book contact
        public static event RequestAddrBookDel RequestAddrBook;
        // handles request for my groups
        public static event RequestGroupsDel RequestGroups;
        // handles request for current (self) contact
        public static event RequestCurrentContactDel RequestCurrentContact;
        // sets contact status 
        public static event SetStatusDel SetStatus;
        // sets note for owner
        public static event SetStatusNoteDel SetStatusNote;
        // gets contact status
        public static event GetStatusDel RequestGetStatus;
        // gets contact status note
        public static event GetStatusNoteDel RequestGetStatusNote;
        // start chat handler
        public static event RequestChatDel RequestChat;
        // start audio call handler
        public static event RequestAudioDel RequestAudio;
        // start video call handler
        public static event RequestVideoDel RequestVideo;
        // should add new contact to addr book
        public static event AddContactDel RequestAddContact;
        // should update contact
        public static event UpdateContactDel RequestUpdateContact;
        // should delete contact
        public static event DeleteContactDel RequestDeleteContact;
        // should add new contact group
        public static event AddGroupDel RequestAddGroup;
        // should update contact group
        public static event UpdateGroupDel RequestUpdateGroup;
        // should delete contact group
        public static event DeleteGroupDel RequestDeleteGroup;
        // should add contact to group
        public static event AddCntToGroupDel AddCntToGroup;
        // should remove contact from group 
        public static event RemoveCntFromGroupDel RemoveCntFromGroup;
        // event for tracing output
        public static event RequestTraceDel RequestTrace;
        // we'r shutting down
        public delegate void ImShuttingDownDel();
        /// <summary>
        /// Raised only from ShutDown, before the COM registration is revoked.
        /// </summary>
        public static event ImShuttingDownDel ImOnShuttingDown;

        /// <summary>
        /// Kept so ShutDown can revoke the same registration through the same services object.
        /// </summary>
        private System.Runtime.InteropServices.RegistrationServices _regServices;
        /// <summary>
        /// Cookie returned by RegisterTypeForComClients, and the only value
        /// UnregisterTypeForComClients accepts to undo that registration.
        /// </summary>
        private int _dwCookieType;

        /// <summary>
        /// LocalServer lets clients in other processes create IMOfficeIntegration objects served by
        /// this process, and MultipleUse lets one class object serve several clients. The
        /// registration stays active until ShutDown.
        /// </summary>
        public OCConnectorHandler() {
            _regServices = new RegistrationServices();
            _dwCookieType = _regServices.RegisterTypeForComClients(
                typeof(IMOfficeIntegration),
                RegistrationClassContext.LocalServer, 
                RegistrationConnectionType.MultipleUse
            );
        }

        /// <summary>
        /// Raises the shutdown event, then revokes the COM registration made in the constructor.
        /// </summary>
        public void ShutDown() {
            // Raising the event first lets subscribers run their cleanup while the type is still
            // registered.
            if (ImOnShuttingDown != null)
                ImOnShuttingDown();
            _regServices.UnregisterTypeForComClients(_dwCookieType);
        }

        /// <summary>
        /// Does nothing when no host handler is attached.
        /// </summary>
        public static void RequestOfficeReadyCall() {
            if(RequestOfficeReady != null)
                RequestOfficeReady();
        }

        /// <summary>
        /// With no handler, a new empty list is returned, so callers get no null from that path. A
        /// null returned by a handler is passed through unchanged.
        /// </summary>
        public static List<ContactEntry> RequestAddrBookCall() {
            if (RequestAddrBook != null)
                return RequestAddrBook();
            
            return new List<ContactEntry>();
        }

        /// <summary>
        /// Same fallback as RequestAddrBookCall: a fresh empty list when nothing is subscribed.
        /// </summary>
        public static List<GroupEntry> RequestGroupsCall() {
            if (RequestGroups != null)
                return RequestGroups();

            return new List<GroupEntry>();
        }

        /// <summary>
        /// With no handler, callers receive a default-constructed ContactEntry rather than null.
        /// </summary>
        public static ContactEntry RequestCurrentContactCall() {
            if (RequestCurrentContact != null)
                return RequestCurrentContact();

            return new ContactEntry();
        }
        
        /// <summary>
        /// Unlike most forwarders, this and SetStatusNoteCall are instance methods, so they need an
        /// OCConnectorHandler object. Only the contact id is passed on, not a status value.
        /// </summary>
        public void SetStatusCall(string contactId) {
            if(SetStatus != null)
                SetStatus(contactId);
        }

        public void SetStatusNoteCall(string contactId) {
            if (SetStatusNote != null)
                SetStatusNote(contactId);
        }

        /// <summary>
        /// Falls back to Client_LoggedOut (0) when the host has not subscribed, so an unhandled
        /// contact shows as logged out.
        /// </summary>
        public static Client_Presence RequestGetStatusCall(string contactId) {
            if (RequestGetStatus != null)
                return RequestGetStatus(contactId);

            return Client_Presence.Client_LoggedOut;
        }

        /// <summary>
        /// Returns an empty string rather than null when no handler is attached.
        /// </summary>
        public static string RequestGetStatusNoteCall(string contactId) {
            if (RequestGetStatusNote != null)
                return RequestGetStatusNote(contactId);

            return "";
        }

        /// <summary>
        /// The recipient string reaches the host exactly as the caller resolved it; no lookup
        /// happens here.
        /// </summary>
        public static void RequestChatCall(string recipient) {
            if (RequestChat != null)
                RequestChat(recipient);
        }

        /// <summary>
        /// StartConversation sends the audio recipient through resolveParticipant before this call.
        /// </summary>
        public static void RequestAudioCall(string recipient) {
            if (RequestAudio != null)
                RequestAudio(recipient);
        }

        /// <summary>
        /// Receives the contact id that StartConversation obtained from the contact manager.
        /// </summary>
        public static void RequestVideoCall(string recipient) {
            if (RequestVideo != null)
                RequestVideo(recipient);
        }

        /// <summary>
        /// The entry object is passed to the host as is, with no checks or copying here.
        /// </summary>
        public static void AddContactCall(ContactEntry entry) {
            if (RequestAddContact != null)
                RequestAddContact(entry);
        }

        public static void UpdateContactCall(ContactEntry entry) {
            if (RequestUpdateContact != null)
                RequestUpdateContact(entry);
        }

        /// <summary>
        /// Forwards only the id; the host decides how to locate and remove the contact.
        /// </summary>
        public static void DeleteContactCall(string contactId) {
            if (RequestDeleteContact != null)
                RequestDeleteContact(contactId);
        }

        public static void AddGroupCall(GroupEntry entry) {
            if (RequestAddGroup != null)
                RequestAddGroup(entry);
        }

        public static void UpdateGroupCall(GroupEntry entry) {
            if (RequestUpdateGroup != null)
                RequestUpdateGroup(entry);
        }

        /// <summary>
        /// Forwards the group id unchanged; with no subscriber the request is silently dropped.
        /// </summary>
        public static void DeleteGroupCall(string groupId) {
            if (RequestDeleteGroup != null)
                RequestDeleteGroup(groupId);
        }

        /// <summary>
        /// Arguments keep their order, contact first, then group, matching AddCntToGroupDel.
        /// </summary>
        public static void AddCntToGroupCall(string contactId, string groupId) {
            if (AddCntToGroup != null)
                AddCntToGroup(contactId, groupId);
        }

        public static void RemoveCntFromGroupCall(string contactId, string groupId) {
            if (RemoveCntFromGroup != null)
                RemoveCntFromGroup(contactId, groupId);
        }

        /// <summary>
        /// Trace messages are dropped when the host has not subscribed, so failures logged from the
        /// COM objects can go unseen.
        /// </summary>
        public static void RequestTraceCall(eLogLevel logLvl, string msg) {
            if (RequestTrace != null)
                RequestTrace(logLvl, msg);
        }
    }

    /// <summary>
    /// ClassInterfaceType.None exposes only the implemented interfaces to COM, and
    /// ComSourceInterfaces publishes the events below through _ILyncClientEvents connection points,
    /// where COM matches them to that interface's members by name.
    /// </summary>
    [ComVisible(true)]
    [Guid("DE53868F-C873-4103-8805-EA86F138BB28")]
    [ComSourceInterfaces(typeof(_ILyncClientEvents))]
    [ClassInterface(ClassInterfaceType.None)]

    public class IMClient : ILyncClient {
        /// <summary>
        /// Set only by the constructor; State is the one value that can later be replaced, through
        /// its setter.
        /// </summary>
        private ClientState _clientState;
        private IMContactManager _contactMgr;
        private IMSelf _self;
        private string _uri;

        public delegate void OnCapabilitiesChangedDel(LyncClient _eventSource, PreferredCapabilitiesChangedEventData _eventData);
        public delegate void OnCredentialRequestedDel(LyncClient _eventSource, CredentialRequestedEventData _eventData);
        public delegate void OnDelegatorClientAddedDel(LyncClient _eventSource, DelegatorClientCollectionEventData _eventData);
        public delegate void OnDelegatorClientRemovedDel(LyncClient _eventSource, DelegatorClientCollectionEventData _eventData);
        public delegate void OnNotificationReceivedDel(LyncClient _eventSource, LyncClientNotificationReceivedEventData _eventData);
        public delegate void OnSignInDelayedDel(LyncClient _eventSource, SignInDelayedEventData _eventData);
        public delegate void OnStateChangedDel(Client _eventSource, ClientStateChangedEventData _eventData);

        /// <summary>
        /// Stores the given objects without null checks; the properties later return them as they
        /// are.
        /// </summary>
        public IMClient(IMSelf self, IMContactManager contactMgr, ClientState clientState, string uri) {
            _self = self;
            _contactMgr = contactMgr;
            _clientState = clientState;
            _uri = uri;
        }

        #region IClient
        /// <summary>
        /// The setter only stores the new value and raises no OnStateChanged event.
        /// </summary>
        public ClientState State { 
            get {
                return _clientState;
            }

            set {
                _clientState = value;
            }
        }

        public ConferenceScheduler ConferenceScheduler {
            get {
                OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMClient::ConferenceScheduler");
                throw new NotImplementedException();
            }
        }
        
        public ConversationManager ConversationManager {
            get {
                OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMClient::ConversationManager");
                throw new NotImplementedException();
            }
        }
        
        /// <summary>
        /// The stored IMContactManager is returned as the ContactManager interface type, and
        /// IMClientAutomation can share the same manager for its lookups.
        /// </summary>
        public ContactManager ContactManager {
            get {
                return _contactMgr;
            }
        }
        
        /// <summary>
        /// Returns the IMSelf given to the constructor, typed as Self.
        /// </summary>
        public Self Self {
            get {
                return _self;
            }
        }

        /// <summary>
        /// Read-only: the URI can only be set when the object is built.
        /// </summary>
        public string Uri {
            get {
                return _uri;
            }
        }
        
        public ClientType Type {
            get {
                OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMClient::Type");
                throw new NotImplementedException();
            }
        }
        
        public bool InSuppressedMode {
            get {
                OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMClient::InSuppressedMode");
                throw new NotImplementedException();
            }
        }
        
        public Utilities Utilities {
            get {
                OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMClient::Utilities");
                throw new NotImplementedException();
            }
        }
        
        public DelegatorClient[] DelegatorClients {
            get {
                OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMClient::DelegatorClients");
                throw new NotImplementedException();
            }
        }
        
        public DeviceManager DeviceManager {
            get {
                OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMClient::DeviceManager");
                throw new NotImplementedException();
            }
        }

        
        public LyncClientCapabilityTypes Capabilities {
            get {
                OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMClient::Capabilities");
                throw new NotImplementedException();
            }
        }
        
        public SignInConfiguration SignInConfiguration {
            get {
                OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMClient::SignInConfiguration");
                throw new NotImplementedException();
            }
        }

        #endregion IClient

        #region ILyncClient
        public ApplicationRegistration CreateApplicationRegistration(
            string _appGuid,
            string _appName
        ) {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMClient::CreateApplicationRegistration");
            throw new NotImplementedException();
        }

        public AsynchronousOperation Initialize(
            string _clientName,
            string _version,
            string _clientShortName,
            string _clientNameAbbreviation,
            string _clientLongName,
            SupportedFeatures _supportedFeatures,
            object _CommunicatorClientCallback,
            object _state
        ) {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMClient::Initialize");
            throw new NotImplementedException();
        }
        
        public AsynchronousOperation Shutdown(
            object _CommunicatorClientCallback,
            object _state
        ) {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMClient::Shutdown");
            throw new NotImplementedException();
        }
        
        public AsynchronousOperation SignIn(
            string _userUri,
            string _domainAndUsername,
            string _password,
            object _CommunicatorClientCallback,
            object _state
        ) {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMClient::SignIn");
            throw new NotImplementedException();
        }
        
        public AsynchronousOperation SignOut(
            object _CommunicatorClientCallback,
            object _state
        ) {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMClient::SignOut");
            throw new NotImplementedException();
        }
        
        #region Events
        /// <summary>
        /// These events exist so COM sinks attached through _ILyncClientEvents have matching
        /// members to bind to.
        /// </summary>
        public event OnCapabilitiesChangedDel OnCapabilitiesChanged;
        public event OnCredentialRequestedDel OnCredentialRequested;
        public event OnDelegatorClientAddedDel OnDelegatorClientAdded;
        public event OnDelegatorClientRemovedDel OnDelegatorClientRemoved;
        public event OnNotificationReceivedDel OnNotificationReceived;
        public event OnSignInDelayedDel OnSignInDelayed;
        public event OnStateChangedDel OnStateChanged;

        // this is stub method to make compiler to create appropriate COM wrappers and thus make those events available
        private void dummyStubNeverCall() {
            OnCapabilitiesChanged(null, null);
            OnCredentialRequested(null, null);
            OnDelegatorClientAdded(null, null);
            OnDelegatorClientRemoved(null, null);
            OnNotificationReceived(null, null);
            OnSignInDelayed(null, null);
            OnStateChanged(null, null);


        }

        #endregion Events

        #endregion ILyncClient
    }

    /// <summary>
    /// Visible to COM with no class interface and no source interface, so clients reach it only
    /// through IAutomation and it publishes no events.
    /// </summary>
    [ComVisible(true)]
    [Guid("8CCFE758-162B-4cd9-A440-4E436E46008D")]
    [ClassInterface(ClassInterfaceType.None)]

    public class IMClientAutomation : IAutomation
    {
        /// <summary>
        /// Used to map participant addresses to contacts in StartConversation and
        /// resolveParticipant.
        /// </summary>
        private IMContactManager _cntMgr;

        public IMClientAutomation(IMContactManager cntMgr) {
            _cntMgr = cntMgr;
        }

        #region IAutomation

        public ConversationWindow GetConversationWindow(Conversation _conversation) {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMClientAutomation::GetConversationWindow");
            throw new NotImplementedException();
        }
       
        public ConversationWindow JoinConference(
            string _conferenceUrl
        ) {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMClientAutomation::JoinConference");
            throw new NotImplementedException();
        }
       
        public AsynchronousOperation JoinConferenceEx(
            string _conferenceUrl,
            int _parentHWND,
            object _callback,
            object _state
        ) {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMClientAutomation::JoinConferenceEx");
            throw new NotImplementedException();
        }

        public void LaunchAddContactWizard(
            string _contactEmail
        ) {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMClientAutomation::LaunchAddContactWizard");
            throw new NotImplementedException();
        }
        
        /// <summary>
        /// A value without "@" is returned unchanged, for example "user1" gives "user1". A value
        /// with "@" is looked up through GetContact, and the found contact's Id is used, otherwise
        /// the input string is returned unchanged, so the result is never null for a non-null
        /// input.
        /// </summary>
        private string resolveParticipant(string participant) { 
            if (participant.IndexOf("@") == -1) {
                return participant;
            } else {
                IMContact c = _cntMgr.GetContact(participant);
                if (c != null) {
                    return c.Id;
                }
                
                return participant;
            } 
        }

        /// <summary>
        /// Maps one conversation mode to exactly one host request and creates no window, so COM
        /// callers always receive a null ConversationWindow.
        /// </summary>
        public ConversationWindow StartConversation(
            AutomationModalities _conversationModes,
            string[] _participantUris,
            AutomationModalitySettings[] _contextTypes,
            object[] _contextDatas
        ) {
            // Only the first participant URI is looked up; further participants are ignored. An
            // empty array throws IndexOutOfRangeException. The result is never null: an address
            // that matches no contact gives a throwaway contact, id = address without "sip:",
            // while the audio branch resolves the raw URI instead.
            IMContact c = _cntMgr.GetContactByUri(_participantUris[0]) as IMContact;
            // Writes to the console, not through RequestTraceCall, so the host's trace handler
            // does not see this line.
            System.Console.WriteLine("StartConversation type: {0}!", _conversationModes);
            // The switch compares exact values, so any mode other than these three cases,
            // including one that combines several modalities, reaches the default branch and
            // starts nothing.
            switch (_conversationModes) {
            case AutomationModalities.AutomationModalityInstantMessage:
                OCConnectorHandler.RequestChatCall(c.Id);
                break;
            case AutomationModalities.AutomationModalityAudio:
                OCConnectorHandler.RequestAudioCall(resolveParticipant(_participantUris[0]));
                break;
            case AutomationModalities.AutomationModalityVideo:
                OCConnectorHandler.RequestVideoCall(c.Id);
                break;
            default:
                // An unknown mode is reported only through the trace event, and the method still
                // returns normally.
                OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMClientAutomation::StartConversation unexpected conversation mode");
                break;
            }
            // Returned on every path, including after an unexpected mode.
            return null;
        }
        
        public AsynchronousOperation StartConversationEx(
            AutomationModalities _conversationModes,
            string[] _participantUris,
            AutomationModalitySettings[] _contextTypes,
            object[] _contextDatas,
            object _callback,
            object _state
        ) {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMClientAutomation::StartConversationEx");
            throw new NotImplementedException();
        }
        #endregion IAutomation;
    }
}
