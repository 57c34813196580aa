/*
 * A shared base for the xUnit job tests. Each instance fills an address book of its own, attaches
 * its methods to OCConnectorHandler's static Request events and creates a handler, and Dispose
 * removes the same methods again. SignIn plays Office by activating the connector and asking for
 * the client, and the helpers read group members or record group and contact events for
 * assertions. Requests and Traces collect, in order, what the connector asked of the chat program
 * and what it traced. Because the events are static, the assembly runs tests one at a time, and
 * the per-instance prefix P keeps ids from meeting those of earlier tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Office.Uc;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace OCConnector.Tests
{
    /// <summary>
    /// Plays the chat program for one test and Office's side of the sign-in. The handler's events
    /// are static and every Office signed in before keeps its manager subscribed, so each test
    /// removes its own handlers and uses ids, group ids and emails of its own (prefix P).
    /// </summary>
    public abstract class ConnectorTest : IDisposable
    {
        /// <summary>
        /// The same CLSID the example activates; SignIn and the tests pass it to ComActivator.
        /// </summary>
        protected static readonly Guid Clsid = new Guid("2C82221E-810B-4ca6-A622-9E73392388AD");
        private static int _tests;

        /// <summary>
        /// xUnit builds a new instance for each test, so each gets its own number, and the third
        /// instance built gets the prefix t3-; Interlocked keeps the count unique even if instances
        /// are built on several threads.
        /// </summary>
        protected readonly string P = "t" + Interlocked.Increment(ref _tests) + "-";
        protected readonly List<GroupEntry> Groups = new List<GroupEntry>();
        protected readonly List<ContactEntry> Contacts = new List<ContactEntry>();
        protected readonly Dictionary<string, Client_Presence> Statuses = new Dictionary<string, Client_Presence>();
        protected readonly Dictionary<string, string> Notes = new Dictionary<string, string>();
        protected readonly List<string> Requests = new List<string>();
        protected readonly List<string> Traces = new List<string>();
        protected readonly ContactEntry Me, Ann, Bob;
        protected readonly OCConnectorHandler Handler;
        protected IUCOfficeIntegration Office;

        protected ConnectorTest()
        {
            // Tests reach groups by position, so Team stays first and Friends second.
            Groups.Add(new GroupEntry { id = P + "g1", name = "Team" });
            Groups.Add(new GroupEntry { id = P + "g2", name = "Friends" });
            // Me is in no group and has no entry in Statuses, so GetStatus reads it as logged out;
            // Ann has no note and reads as the empty string.
            Me = Entry("me", "me@example.org");
            Ann = Entry("c1", "ann@example.org", "g1", "g2");
            Bob = Entry("c2", "bob@example.org", "g1");
            Bob.busPhone = "tel:+15550100";
            Bob.cellPhone = "tel:+15550101";
            Contacts.Add(Ann);
            Contacts.Add(Bob);
            Statuses[Ann.id] = Client_Presence.Client_Avaliable;
            Statuses[Bob.id] = Client_Presence.Client_OnThePhone;
            Notes[Bob.id] = "call me later";

            // Attached before the handler is built and before any SignIn, so every request the
            // connector makes during the test reaches this instance.
            OCConnectorHandler.RequestGroups += GetGroups;
            OCConnectorHandler.RequestAddrBook += GetAddrBook;
            OCConnectorHandler.RequestCurrentContact += GetMe;
            OCConnectorHandler.RequestGetStatus += GetStatus;
            OCConnectorHandler.RequestGetStatusNote += GetNote;
            OCConnectorHandler.RequestChat += Chat;
            OCConnectorHandler.RequestAudio += Audio;
            OCConnectorHandler.RequestVideo += Video;
            OCConnectorHandler.RequestOfficeReady += Ready;
            OCConnectorHandler.RequestTrace += Trace;
            Handler = new OCConnectorHandler();
        }

        /// <summary>
        /// Removal by method group works because a delegate for the same method on the same
        /// instance compares equal; without it, the static events would keep calling into instances
        /// of finished tests.
        /// </summary>
        public void Dispose()
        {
            OCConnectorHandler.RequestGroups -= GetGroups;
            OCConnectorHandler.RequestAddrBook -= GetAddrBook;
            OCConnectorHandler.RequestCurrentContact -= GetMe;
            OCConnectorHandler.RequestGetStatus -= GetStatus;
            OCConnectorHandler.RequestGetStatusNote -= GetNote;
            OCConnectorHandler.RequestChat -= Chat;
            OCConnectorHandler.RequestAudio -= Audio;
            OCConnectorHandler.RequestVideo -= Video;
            OCConnectorHandler.RequestOfficeReady -= Ready;
            OCConnectorHandler.RequestTrace -= Trace;
        }

        private List<GroupEntry> GetGroups() { return Groups; }
        private List<ContactEntry> GetAddrBook() { return Contacts; }
        private ContactEntry GetMe() { return Me; }
        private Client_Presence GetStatus(string id) { return Statuses.ContainsKey(id) ? Statuses[id] : Client_Presence.Client_LoggedOut; }
        private string GetNote(string id) { return Notes.ContainsKey(id) ? Notes[id] : ""; }
        private void Chat(string id) { Requests.Add("chat " + id); }
        private void Audio(string id) { Requests.Add("audio " + id); }
        private void Video(string id) { Requests.Add("video " + id); }
        private void Ready() { Requests.Add("ready"); }
        /// <summary>
        /// Protected so that a test can detach it and check that tracing stops.
        /// </summary>
        protected void Trace(eLogLevel level, string msg) { Traces.Add(level + " " + msg); }

        protected ContactEntry Entry(string id, string email, params string[] groups)
        {
            // Prefixes the id, the email and each group id but not the display name: in the second
            // test, Entry("c1", ..., "g1") gives id t2-c1, group t2-g1 and display name c1.
            return new ContactEntry { id = P + id, email = P + email, displayName = id, groups = groups.Select(g => P + g).ToList() };
        }

        /// <summary>
        /// Office activates the connector by its CLSID and asks for the client.
        /// </summary>
        protected ILyncClient SignIn()
        {
            // Each activation makes a new integration object, which is kept in Office for later
            // GetInterface calls.
            Office = (IUCOfficeIntegration)ComActivator.CreateInstance(Clsid);
            return (ILyncClient)Office.GetInterface("15.0.0.0", OIInterface.oiInterfaceILyncClient);
        }

        protected static Contact Member(Group group, int index)
        {
            // Position follows enumeration order, and an index past the last member throws
            // ArgumentOutOfRangeException.
            return group.Cast<Contact>().ElementAt(index);
        }

        protected static string[] Ids(Group group)
        {
            // Every member must be an IMContact, or the cast throws InvalidCastException.
            return group.Cast<IMContact>().Select(c => c.Id).ToArray();
        }

        protected static List<string> Watch(IMCustomGroup group)
        {
            // Entries read "added <id>" or "removed <id>" in the order the group raises them,
            // counting only events raised after Watch is called.
            List<string> events = new List<string>();
            group.OnContactAdded += (g, d) => events.Add("added " + ((IMContact)d.Contact).Id);
            group.OnContactRemoved += (g, d) => events.Add("removed " + ((IMContact)d.Contact).Id);
            return events;
        }

        protected static List<ContactInformationType[]> Watch(IMContact contact)
        {
            // Each raised change appends its array of changed types, so one assertion can check
            // both the number of events and their contents.
            List<ContactInformationType[]> changes = new List<ContactInformationType[]>();
            contact.OnContactInformationChanged += (c, d) => changes.Add(d.ChangedContactInformation);
            return changes;
        }
    }

    public class LookupCallback : _IContactsAndGroupsCallback
    {
        /// <summary>
        /// One entry per OnLookup call, in call order.
        /// </summary>
        public readonly List<bool> Results = new List<bool>();

        public void OnLookup(ContactManager _source, bool _lookupResult, AsynchronousOperation _asyncOperation)
        {
            Results.Add(_lookupResult);
        }
    }
}
