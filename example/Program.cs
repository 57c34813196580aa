/*
 * Runs the connector end to end in one process and prints each step. The chat program's side keeps
 * an address book in memory and answers OCConnectorHandler's static Request events from it. The
 * Office side then activates the connector by CLSID, signs in through GetInterface and walks the
 * groups and contacts it gets back. Next the chat program pushes a status change, a new contact
 * and a new group through the handler, and Office starts IM, audio and video with one contact. The
 * order matters: answers and the handler come before sign-in, and Office's subscriptions come
 * before the changes they report.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Office.Uc;
using OCConnector;

namespace Example
{
    /// <summary>
    /// Plays both of OCConnector's hosts: the chat program that hands over its address book, and
    /// Office, which activates the connector by its CLSID and reads it through Microsoft.Office.Uc.
    /// </summary>
    class Program
    {
        /// <summary>
        /// Show reads these as one batch and picks values by position: entries 0 to 4 print as
        /// name, address, presence, activity and note, and entry 5 is cast to ContactEndpoint[], so
        /// reordering this array changes or breaks the output.
        /// </summary>
        static readonly ContactInformationType[] Shown = {
            ContactInformationType.ucPresenceDisplayName, ContactInformationType.ucPresenceLCSAddress,
            ContactInformationType.ucPresence, ContactInformationType.ucPresenceActivity,
            ContactInformationType.ucPresenceStatusNoteSet, ContactInformationType.ucPresenceUCEndpointsInformation };

        static void Main()
        {
            // The chat program: its address book, statuses and notes.
            List<GroupEntry> groups = new List<GroupEntry> {
                new GroupEntry { id = "g1", name = "Team" },
                new GroupEntry { id = "g2", name = "Friends" } };
            // Ann belongs to both groups, so the connector gives Office one Contact object that
            // appears in two groups; only Bob has phone numbers, which Show prints as endpoints.
            List<ContactEntry> contacts = new List<ContactEntry> {
                new ContactEntry { id = "c1", email = "ann@example.org", displayName = "Ann", groups = new List<string> { "g1", "g2" } },
                new ContactEntry { id = "c2", email = "bob@example.org", displayName = "Bob", groups = new List<string> { "g1" },
                    busPhone = "tel:+15550100", cellPhone = "tel:+15550101" },
                new ContactEntry { id = "c3", email = "cat@example.org", displayName = "Cat", groups = new List<string> { "g2" } } };
            ContactEntry me = new ContactEntry { id = "me", email = "me@example.org", displayName = "Me", groups = new List<string>() };
            // Keyed by contact id; c4 is seeded although no contact has that id until Dan is added
            // further down, so Dan has a status and a note as soon as he appears.
            Dictionary<string, Client_Presence> statuses = new Dictionary<string, Client_Presence> {
                { "c1", Client_Presence.Client_Avaliable }, { "c2", Client_Presence.Client_OnThePhone },
                { "c3", Client_Presence.Client_BeRightBack }, { "c4", Client_Presence.Client_InAMeeting },
                { "me", Client_Presence.Client_Avaliable } };
            Dictionary<string, string> notes = new Dictionary<string, string> {
                { "c1", "in the office" }, { "c2", "call me later" }, { "c3", "back at 3" }, { "c4", "planning" }, { "me", "" } };

            // The Request events are static, so these lambdas answer for every connector in the
            // process; they are attached before the handler is created and before Office signs in,
            // when the address book, groups and current contact are asked for.
            OCConnectorHandler.RequestGroups += () => groups;
            OCConnectorHandler.RequestAddrBook += () => contacts;
            OCConnectorHandler.RequestCurrentContact += () => me;
            // An id with no entry reads as logged out, and one with no note reads as an empty
            // string, instead of throwing from the dictionary indexer.
            OCConnectorHandler.RequestGetStatus += id => statuses.ContainsKey(id) ? statuses[id] : Client_Presence.Client_LoggedOut;
            OCConnectorHandler.RequestGetStatusNote += id => notes.ContainsKey(id) ? notes[id] : "";
            OCConnectorHandler.RequestChat += id => Console.WriteLine("chat program: start a chat with {0}", id);
            OCConnectorHandler.RequestAudio += id => Console.WriteLine("chat program: start an audio call with {0}", id);
            OCConnectorHandler.RequestVideo += id => Console.WriteLine("chat program: start a video call with {0}", id);
            OCConnectorHandler.RequestOfficeReady += () => Console.WriteLine("chat program: Office is ready");
            OCConnectorHandler.RequestTrace += (level, msg) => Console.WriteLine("  trace {0}: {1}", level, msg);
            Console.WriteLine("J1 chat program: new OCConnectorHandler()");
            // Created before activation: ComActivator.CreateInstance finds a class only among
            // those registered through RegistrationServices, and otherwise throws COMException.
            OCConnectorHandler handler = new OCConnectorHandler();

            // Office: activates the connector by its CLSID and signs in.
            IUCOfficeIntegration office = (IUCOfficeIntegration)ComActivator.CreateInstance(new Guid("2C82221E-810B-4ca6-A622-9E73392388AD"));
            // Raised by the handler's ShutDown at the end, and only on an Office that has signed
            // in through GetInterface.
            Subscribe(office, "OnShuttingDown", new _IUCOfficeIntegrationEvents_OnShuttingDownEventHandler(() => Console.WriteLine("office: OnShuttingDown")));
            Console.WriteLine("J2 office: authentication info for 15.0.0.0: {0}, for 16.0.0.0: {1}, features: {2}",
                office.GetAuthenticationInfo("15.0.0.0"), office.GetAuthenticationInfo("16.0.0.0") ?? "null", office.GetSupportedFeatures("15.0.0.0"));
            Console.WriteLine("J3 office: GetInterface(ILyncClient)");
            // Signing in: this call raises RequestOfficeReady and builds the client from the
            // address book; the client's Uri is the current contact's email with a sip: prefix.
            ILyncClient client = (ILyncClient)office.GetInterface("15.0.0.0", OIInterface.oiInterfaceILyncClient);
            Console.WriteLine("office: client {0} as {1}, self {2}", client.State, client.Uri, client.Self.Contact.GetContactInformation(ContactInformationType.ucPresenceDisplayName));

            ContactManager manager = client.ContactManager;
            // Attached once per distinct Contact; ChangedContactInformation lists only the types
            // that changed, and Show then re-reads the contact in full.
            _IContactEvents_OnContactInformationChangedEventHandler changed = (contact, data) => {
                Console.WriteLine("office: OnContactInformationChanged {0}", string.Join(", ", data.ChangedContactInformation));
                Show(contact);
            };
            _ICustomGroupEvents_OnContactAddedEventHandler added = (group, data) => {
                Console.WriteLine("office: OnContactAdded to {0}", group.Name);
                Show(data.Contact);
            };
            // Raised by AddGroupCall further down; reflection is needed because ContactManager, as
            // declared in the library, has no events.
            Subscribe(manager, "OnGroupAdded", new _IContactManagerEvents_OnGroupAddedEventHandler((m, data) =>
                Console.WriteLine("office: OnGroupAdded {0}, {1} groups now", data.Group.Name, m.Groups.Count)));
            Console.WriteLine("J4, J8 office: groups and contacts");
            List<Contact> subscribed = new List<Contact>();
            // Groups come in the address book's group order, each listing its members in contact
            // order: Team holds Ann and Bob, and Friends holds Ann.
            foreach (Group group in manager.Groups)
            {
                Console.WriteLine("{0} ({1} contacts)", group.Name, group.Count);
                Subscribe(group, "OnContactAdded", added);
                foreach (Contact contact in group)
                {
                    // Ann is met twice as the same object; checking the list first keeps her from
                    // getting a second OnContactInformationChanged subscription, which would print
                    // each of her changes twice.
                    if (!subscribed.Contains(contact))
                        Subscribe(contact, "OnContactInformationChanged", changed);
                    subscribed.Add(contact);
                    Show(contact);
                }
            }

            // The chat program pushes changes; Office prints what it is told and re-reads it.
            statuses["c1"] = Client_Presence.Client_Busy;
            Console.WriteLine("J5 chat program: Ann is busy");
            handler.SetStatusCall("c1");
            // c9 is in neither the address book nor the status table.
            handler.SetStatusCall("c9");
            Console.WriteLine("J6 chat program: adds Dan");
            // Dan joins the list that RequestAddrBook returns before the handler is told;
            // contacts[3] is he, the fourth entry after Ann, Bob and Cat. His group g1 is Team, so
            // Team's OnContactAdded prints him.
            contacts.Add(new ContactEntry { id = "c4", email = "dan@example.org", displayName = "Dan", groups = new List<string> { "g1" } });
            OCConnectorHandler.AddContactCall(contacts[3]);
            Console.WriteLine("J7 chat program: adds a group");
            OCConnectorHandler.AddGroupCall(new GroupEntry { id = "g3", name = "Family" });

            Console.WriteLine("J9 office: IM, audio and video with sip:bob@example.org");
            // Each mode is passed on its own because a combination of the flags starts nothing and
            // is traced as an error; IM and video reach the chat program as RequestChat and
            // RequestVideo with the contact's id.
            IAutomation automation = (IAutomation)office.GetInterface("15.0.0.0", OIInterface.oiInterfaceIAutomation);
            foreach (AutomationModalities mode in new[] { AutomationModalities.AutomationModalityInstantMessage,
                AutomationModalities.AutomationModalityAudio, AutomationModalities.AutomationModalityVideo })
                automation.StartConversation(mode, new[] { "sip:bob@example.org" }, null, null);

            Console.WriteLine("J10 chat program: shuts down");
            handler.ShutDown();
        }

        /// <summary>
        /// Subscribes by name on the object, as COM does for a sink of the class's source interface.
        /// </summary>
        static void Subscribe(object source, string name, Delegate handler)
        {
            // GetEvent looks on the runtime class, not on the declared interface; a name the class
            // lacks gives null, and the next line then throws.
            EventInfo e = source.GetType().GetEvent(name);
            // The handler is rebuilt from its target and method as the event's own delegate type,
            // because a delegate of a different type cannot be added to the event even when the
            // signatures match.
            e.AddEventHandler(source, Delegate.CreateDelegate(e.EventHandlerType, handler.Target, handler.Method));
        }

        static void Show(Contact contact)
        {
            // One call fetches all six types, and the returned dictionary is then indexed with the
            // same Shown entries.
            ContactInformationDictionary info = contact.BatchGetContactInformation(Shown);
            Console.Write("  {0} <{1}>: {2}, activity '{3}', note '{4}'", info[Shown[0]], info[Shown[1]], info[Shown[2]], info[Shown[3]], info[Shown[4]]);
            // Each endpoint prints as its type and URI; for Bob these are a Workphone and a
            // Mobilephone entry.
            foreach (ContactEndpoint phone in (ContactEndpoint[])info[Shown[5]])
                Console.Write(", {0} {1}", phone.Type, phone.Uri);
            Console.WriteLine();
        }
    }
}
