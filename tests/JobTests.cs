/*
 * Holds one xUnit fact per job, each starting from the base class's address book: Team and
 * Friends, with Ann in both and Bob in Team. A test signs Office in through SignIn or
 * ComActivator. It then drives either the chat program's side, through the handler's static calls,
 * or Office's side, through the manager, groups, contacts and automation interface. Each test
 * asserts on the events, Requests and Traces that result, with prefixed ids so that leftovers from
 * earlier tests' Office instances cannot match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.Office.Uc;
using Xunit;
using static Microsoft.Office.Uc.ContactInformationType;

namespace OCConnector.Tests
{
    /// <summary>
    /// One test a job of ../shared/JOBS.md, with the chat program's events, then Office's
    /// GetInterface, then the manager, groups and contacts it built.
    /// </summary>
    public class JobTests : ConnectorTest
    {
        [Fact]
        public void J1_TheHandlerRegistersTheConnectorForCom()
        {
            object first = ComActivator.CreateInstance(Clsid);
            Assert.IsType<IMOfficeIntegration>(first);
            // Each activation makes a fresh object, and a Guid that no registration holds, here
            // IMClient's, throws COMException.
            Assert.NotSame(first, ComActivator.CreateInstance(Clsid));
            Assert.Throws<COMException>(() => ComActivator.CreateInstance(typeof(IMClient).GUID));
        }

        [Fact]
        public void J2_TheHandshakeAcceptsOffice2010And2013()
        {
            IUCOfficeIntegration office = (IUCOfficeIntegration)ComActivator.CreateInstance(Clsid);
            Assert.Equal("<authenticationinfo>", office.GetAuthenticationInfo("14.0.0.0"));
            Assert.Equal("<authenticationinfo>", office.GetAuthenticationInfo("15.0.0.0"));
            Assert.Null(office.GetAuthenticationInfo("16.0.0.0"));
            Assert.Equal(OIFeature.Standard, office.GetSupportedFeatures("15.0.0.0"));
        }

        [Fact]
        public void J3_SignInFetchesTheAddressBookAndSharesContactsAcrossGroups()
        {
            ILyncClient client = SignIn();
            // Sign-in raises RequestOfficeReady exactly once and makes no conversation request.
            Assert.Equal(new[] { "ready" }, Requests);
            Assert.Equal(ClientState.ucClientStateSignedIn, client.State);
            Assert.Equal("sip:" + Me.email, client.Uri);
            Assert.Equal(Me.id, ((IMContact)client.Self.Contact).Id);
            GroupCollection groups = client.ContactManager.Groups;
            // Members follow address book order, and Ann's entry in Friends is the very object
            // found in Team, not a copy.
            Assert.Equal(new[] { Ann.id, Bob.id }, Ids(groups[0]));
            Assert.Equal(new[] { Ann.id }, Ids(groups[1]));
            Assert.Same(Member(groups[0], 0), Member(groups[1], 0));

            // A value outside OIInterface throws COMException with this HResult and leaves an
            // Error trace as the last entry.
            COMException e = Assert.Throws<COMException>(() => Office.GetInterface("15.0.0.0", (OIInterface)7));
            Assert.Equal(unchecked((int)0x80004001), e.HResult);
            Assert.Equal("Error IMOfficeIntegrationImpl::GetInterface unexpected interface.", Traces.Last());
        }

        [Fact]
        public void J4_OfficeReadsTheStoredContactBySipAddress()
        {
            ContactManager manager = SignIn().ContactManager;
            Contact bob = manager.GetContactByUri("sip:" + Bob.email);
            // GetContactByUri takes sip: plus the prefixed email and returns the stored object,
            // here Bob as Team's second member.
            Assert.Same(Member(manager.Groups[0], 1), bob);
            Assert.True(bob.CanStart(ModalityTypes.ucModalityAudio));
            ContactInformationDictionary info = bob.BatchGetContactInformation(new[] {
                ucPresence, ucPresenceActivity, ucPresenceStatusNoteSet, ucPresenceDisplayName, (ContactInformationType)11, ucPresenceUCEndpointsInformation });
            // Bob is Client_OnThePhone, so presence reads as Busy with the activity On the Phone.
            // His display name is c2 because Entry leaves names unprefixed, and type 11 gives his
            // email in a one-element array. His business and cell numbers come back as Workphone
            // and then Mobilephone endpoints.
            Assert.Equal(ContactAvailability.ucAvailabilityBusy, info[ucPresence]);
            Assert.Equal("On the Phone", info[ucPresenceActivity]);
            Assert.Equal("call me later", info[ucPresenceStatusNoteSet]);
            Assert.Equal("c2", info[ucPresenceDisplayName]);
            Assert.Equal(new[] { Bob.email }, info[(ContactInformationType)11]);
            Assert.Equal(new[] { "Workphone tel:+15550100", "Mobilephone tel:+15550101" },
                ((ContactEndpoint[])info[ucPresenceUCEndpointsInformation]).Select(p => p.Type + " " + p.Uri));
        }

        [Fact]
        public void J5_StatusAndNoteChangesReachOffice()
        {
            IMContact ann = (IMContact)SignIn().ContactManager.GetContactByUri("sip:" + Ann.email);
            List<ContactInformationType[]> changes = Watch(ann);
            Handler.SetStatusCall(Ann.id);
            Handler.SetStatusNoteCall(Ann.id);
            // Each call raises exactly one event: a status change names Subject, Availability and
            // MachineAddress, and a note change names FullPresenceNote and ShortPresenceNote.
            Assert.Equal(new[] { new[] { Subject, Availability, MachineAddress }, new[] { FullPresenceNote, ShortPresenceNote } }, changes);

            // A new URI is kept before Office subscribes to OnUriChanged.
            ann.updateUri("sip:" + Ann.email, "sip:" + P + "anna@example.org");
            Assert.Equal("sip:" + P + "anna@example.org", ann.Uri);
        }

        [Fact]
        public void J6_AddressBookChangesReachTheGroups()
        {
            ContactManager manager = SignIn().ContactManager;
            List<string> events = Watch((IMCustomGroup)manager.Groups[0]);
            ContactEntry cat = Entry("c3", "cat@example.org", "g1");
            OCConnectorHandler.AddContactCall(cat);
            // Cat lists g1, so Team raises added on AddContactCall; her Contact exists only after
            // that call, which is why she is watched only now.
            Contact added = manager.GetContactByUri("sip:" + cat.email);
            List<ContactInformationType[]> changes = Watch((IMContact)added);
            cat.displayName = "Catherine";
            OCConnectorHandler.UpdateContactCall(cat);
            Assert.Equal("Catherine", added.GetContactInformation(ucPresenceDisplayName));
            // The update reaches the same object, with DisplayName among the changed types of the
            // first event.
            Assert.Contains(DisplayName, changes[0]);
            OCConnectorHandler.DeleteContactCall(cat.id);
            // DeleteContactCall, given only the id, takes Cat out of Team with a removed event and
            // leaves Ann and Bob.
            Assert.Equal(new[] { "added " + cat.id, "removed " + cat.id }, events);
            Assert.Equal(new[] { Ann.id, Bob.id }, Ids(manager.Groups[0]));
        }

        [Fact]
        public void J7_GroupChangesReachTheManagerAndGroups()
        {
            IMContactManager manager = (IMContactManager)SignIn().ContactManager;
            List<string> events = Watch((IMCustomGroup)manager.Groups[1]);
            manager.OnGroupAdded += (m, d) => events.Add("group added " + d.Group.Name);
            manager.OnGroupRemoved += (m, d) => events.Add("group removed " + d.Group.Name);
            // The new group is appended third, at index 2, which is why its OnNameChanged is
            // attached only after this call.
            OCConnectorHandler.AddGroupCall(new GroupEntry { id = P + "g3", name = "Family" });
            ((IMCustomGroup)manager.Groups[2]).OnNameChanged += (g, d) => events.Add("renamed " + d.NewName);
            OCConnectorHandler.UpdateGroupCall(new GroupEntry { id = P + "g3", name = "Kin" });
            Assert.Equal("Kin", manager.Groups[2].Name);

            // Bob is appended after Ann in Friends, and removing him again raises removed on the
            // watched group.
            OCConnectorHandler.AddCntToGroupCall(Bob.id, P + "g2");
            Assert.Equal(new[] { Ann.id, Bob.id }, Ids(manager.Groups[1]));
            OCConnectorHandler.RemoveCntFromGroupCall(Bob.id, P + "g2");
            OCConnectorHandler.DeleteGroupCall(P + "g3");
            // DeleteGroupCall reports the group under its current name, Kin, and the count falls
            // back to 2.
            Assert.Equal(new[] { "group added Family", "renamed Kin", "added " + Bob.id, "removed " + Bob.id, "group removed Kin" }, events);
            Assert.Equal(2, manager.Groups.Count);
        }

        [Fact]
        public void J8_OfficeBrowsesLooksUpAndSubscribes()
        {
            ContactManager manager = SignIn().ContactManager;
            GroupCollection groups = manager.Groups;
            Assert.Equal(new[] { "Team", "Friends" }, groups.Cast<Group>().Select(g => g.Name));
            Group friends;
            Assert.True(groups.TryGetGroup("Friends", out friends));
            Assert.Equal(1, groups.IndexOf(friends));
            // Both groups count as Cloud and none as ucCustomGroup.
            Assert.Equal(2, groups.GetGroupsByType(GroupType.Cloud).Count);
            Assert.Equal(0, groups.GetGroupsByType(GroupType.ucCustomGroup).Count);

            LookupCallback callback = new LookupCallback();
            manager.Lookup(Ann.email, callback, null);
            manager.Lookup(P + "eve@example.org", callback, null);
            // Lookup accepts an email without sip: and calls back before it returns: true for Ann,
            // false for an address not in the book.
            Assert.Equal(new[] { true, false }, callback.Results);

            ContactSubscription subscription = manager.CreateSubscription();
            // The manager keeps one subscription and hands back the same object on each call.
            Assert.Same(subscription, manager.CreateSubscription());
            subscription.AddContact(Member(friends, 0));
            // An unknown URI still adds a contact, whose id is the address lowercased and without
            // sip:.
            subscription.AddContactByUri("sip:" + P + "Eve@example.org");
            subscription.Subscribe(ContactSubscriptionRefreshRate.High, new[] { ucPresence });
            Assert.Equal(new[] { Ann.id, P + "eve@example.org" }, subscription.Contacts.Select(c => ((IMContact)c).Id));
            // Unsubscribe empties Contacts but keeps the rate and the types of the last Subscribe.
            subscription.Unsubscribe();
            Assert.Empty(subscription.Contacts);
            Assert.Equal(ContactSubscriptionRefreshRate.High, subscription.LastSubscribedRefreshRate);
            Assert.Equal(new[] { ucPresence }, subscription.LastSubscribedContactInformation);

            // Removing Ann from all groups shows through the collections read earlier: Team keeps
            // only Bob and Friends is empty.
            manager.RemoveContactFromAllGroups(Member(friends, 0), null, null);
            Assert.Equal(new[] { Bob.id }, Ids(groups[0]));
            Assert.Empty(Ids(friends));
        }

        [Fact]
        public void J9_OfficeStartsConversationsThroughTheChatProgram()
        {
            SignIn();
            IAutomation automation = (IAutomation)Office.GetInterface("15.0.0.0", OIInterface.oiInterfaceIAutomation);
            string[] ann = { "sip:" + Ann.email };
            // StartConversation returns null; IM becomes RequestChat and video becomes
            // RequestVideo, each with Ann's id.
            Assert.Null(automation.StartConversation(AutomationModalities.AutomationModalityInstantMessage, ann, null, null));
            automation.StartConversation(AutomationModalities.AutomationModalityVideo, ann, null, null);
            automation.StartConversation(AutomationModalities.AutomationModalityAudio, new[] { Ann.email }, null, null);
            automation.StartConversation(AutomationModalities.AutomationModalityAudio, ann, null, null);
            // IM together with video is not a single mode, so no request is added and an Error is
            // traced.
            automation.StartConversation(AutomationModalities.AutomationModalityInstantMessage | AutomationModalities.AutomationModalityVideo, ann, null, null);
            Assert.Equal(new[] { "ready", "chat " + Ann.id, "video " + Ann.id, "audio " + Ann.id, "audio " + ann[0] }, Requests);
            Assert.Equal("Error IMClientAutomation::StartConversation unexpected conversation mode", Traces.Last());
        }

        [Fact]
        public void J10_ShutDownReachesEveryOfficeThatSignedIn()
        {
            List<string> events = new List<string>();
            foreach (string name in new[] { "first", "idle", "second" })
            {
                IMOfficeIntegration office = (IMOfficeIntegration)ComActivator.CreateInstance(Clsid);
                office.OnShuttingDown += () => events.Add(name);
                // The idle Office never calls GetInterface, so it never signs in and gets no
                // OnShuttingDown.
                if (name != "idle")
                    office.GetInterface("15.0.0.0", OIInterface.oiInterfaceILyncClient);
            }
            Handler.ShutDown();
            // Only the signed-in instances are told, in the order they signed in.
            Assert.Equal(new[] { "first", "second" }, events);
        }

        [Fact]
        public void J11_ChangesAndUnsupportedMembersAreTraced()
        {
            IMClient client = (IMClient)SignIn();
            OCConnectorHandler.AddGroupCall(new GroupEntry { id = P + "g3", name = "Family" });
            // A pushed group change is traced at Info level with the group id.
            Assert.Contains("Info AddGroup info, add group=" + P + "g3", Traces);
            // A member the connector does not support traces an Error and throws
            // NotImplementedException.
            Assert.Throws<NotImplementedException>(() => client.ConversationManager);
            Assert.Equal("Error IMClient::ConversationManager", Traces.Last());

            // With Trace detached, the same call still throws but adds no trace; Dispose's later
            // removal of Trace does no harm, since removing a handler that is not attached leaves
            // the event unchanged.
            OCConnectorHandler.RequestTrace -= Trace;
            int traced = Traces.Count;
            Assert.Throws<NotImplementedException>(() => client.ConversationManager);
            Assert.Equal(traced, Traces.Count);
        }
    }
}
