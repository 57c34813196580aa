/*
 * Tests the connector's contact rules through the Microsoft.Office.Uc API. Each test signs in via
 * SignIn, changes the shared fixtures (Ann, Bob, Statuses) or calls the handler, and then checks
 * contacts, group membership, recorded group events and the last entries of Traces.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Office.Uc;
using Xunit;
using static Microsoft.Office.Uc.ContactInformationType;

namespace OCConnector.Tests
{
    /// <summary>
    /// The rules, branches and error paths that the jobs rest on.
    /// </summary>
    public class RuleTests : ConnectorTest
    {
        [Fact]
        public void ContactInformation_UnmappedStatusIsOffline_UnknownAddressIsThrowaway_UnhandledTypeThrows()
        {
            ContactManager manager = SignIn().ContactManager;
            Contact ann = manager.GetContactByUri("sip:" + Ann.email);
            // Client_WrapUp has no availability mapping, so the contact reads as offline, the miss
            // is traced, and the presence note falls back to "Offline".
            Statuses[Ann.id] = Client_Presence.Client_WrapUp;
            Assert.Equal(ContactAvailability.ucAvailabilityOffline, ann.GetContactInformation(ucPresence));
            Assert.Equal("Error resolveCurrentPresence can not be resolved contact, id=" + Ann.id + ", presence=Client_WrapUp", Traces.Last());
            Assert.Equal("Offline", ann.GetContactInformation(ucPresenceNote));

            // Only the literal part is upper-cased, so the expected Id is P followed by the
            // lower-case address with the scheme dropped.
            IMContact stranger = (IMContact)manager.GetContactByUri("SIP:" + P + "Eve@Example.org".ToUpper());
            Assert.Equal(P + "eve@example.org", stranger.Id);
            // An address that no entry holds yields a contact that joins no group.
            Assert.DoesNotContain(stranger, manager.Groups.Cast<Group>().SelectMany(g => g.Cast<Contact>()));

            // A ContactInformationType with no branch throws NotImplementedException after tracing
            // the requested type.
            Assert.Throws<NotImplementedException>(() => ann.GetContactInformation(Availability));
            Assert.Equal("Error IMContactImpl::GetContactInformation _contactInformationType=Availability", Traces.Last());
        }

        [Fact]
        public void AddContact_ThrowsForAnEmailAnotherIdHolds_UpdateContactIgnoresIt_TheSameIdUpdates()
        {
            ContactManager manager = SignIn().ContactManager;
            // The new id c9 carries Ann's email, which is the clash that AddContactCall rejects.
            ContactEntry twin = Entry("c9", "ann@example.org", "g1");
            Exception e = Assert.Throws<Exception>(() => OCConnectorHandler.AddContactCall(twin));
            Assert.Equal("Contact with email=" + Ann.email + " already exists with id=" + Ann.id, e.Message);
            // UpdateContactCall with the same clashing entry neither throws nor changes Team's
            // members.
            OCConnectorHandler.UpdateContactCall(twin);
            Assert.Equal(new[] { Ann.id, Bob.id }, Ids(manager.Groups[0]));

            Ann.displayName = "Annie";
            // Adding an entry whose id already exists updates that contact in place rather than
            // throwing or duplicating it.
            OCConnectorHandler.AddContactCall(Ann);
            Assert.Equal("Annie", Member(manager.Groups[1], 0).GetContactInformation(ucPresenceDisplayName));
            Assert.Equal(new[] { Ann.id, Bob.id }, Ids(manager.Groups[0]));
        }

        [Fact]
        public void UpdateContact_DiffsGroupMembership()
        {
            ContactManager manager = SignIn().ContactManager;
            OCConnectorHandler.AddGroupCall(new GroupEntry { id = P + "g3", name = "Family" });
            // Watch records each group's events; the indices follow manager.Groups order: Team,
            // Friends, then the new Family.
            List<string>[] events = manager.Groups.Cast<IMCustomGroup>().Select(Watch).ToArray();
            // Ann moves from g1 and g2 to g2 and g3, so only Team loses her, only Family gains
            // her, and Friends stays silent.
            Ann.groups = new List<string> { P + "g2", P + "g3" };
            OCConnectorHandler.UpdateContactCall(Ann);
            Assert.Equal(new[] { "removed " + Ann.id }, events[0]);
            Assert.Empty(events[1]);
            Assert.Equal(new[] { "added " + Ann.id }, events[2]);
            // Both groups hold the same contact object, not copies.
            Assert.Same(Member(manager.Groups[1], 0), Member(manager.Groups[2], 0));
        }

        [Fact]
        public void UpdateContact_WithAChangedEmailRebuildsTheContact()
        {
            ContactManager manager = SignIn().ContactManager;
            Contact old = manager.GetContactByUri("sip:" + Ann.email);
            List<string> events = Watch((IMCustomGroup)manager.Groups[1]);
            string oldEmail = Ann.email;
            Ann.email = P + "anna@example.org";
            OCConnectorHandler.UpdateContactCall(Ann);
            Contact rebuilt = manager.GetContactByUri("sip:" + Ann.email);
            // A changed email gives a new object with the same Id, which is removed and re-added
            // in Friends and now sits after Bob in Team.
            Assert.NotSame(old, rebuilt);
            Assert.Equal(Ann.id, ((IMContact)rebuilt).Id);
            Assert.Same(rebuilt, Member(manager.Groups[0], 1));
            Assert.Equal(new[] { "removed " + Ann.id, "added " + Ann.id }, events);
            // The old address now resolves to a stand-alone contact whose Id is that address.
            Assert.Equal(oldEmail, ((IMContact)manager.GetContactByUri("sip:" + oldEmail)).Id);
        }

        [Fact]
        public void UnknownIdsAndGroups_AreOnlyTraced()
        {
            ContactManager manager = SignIn().ContactManager;
            Handler.SetStatusCall(P + "c9");
            Assert.Equal("Error UpdateContactPresence error, contact not found", Traces.Last());
            Handler.SetStatusNoteCall(P + "c9");
            Assert.Equal("Error UpdateContactPresenceNote error, contact not found", Traces.Last());
            OCConnectorHandler.UpdateGroupCall(new GroupEntry { id = P + "g9", name = "None" });
            // This assertion searches all of Traces rather than only the last entry.
            Assert.Contains("Error UpdateGroup error, group not found id==" + P + "g9", Traces);
            OCConnectorHandler.DeleteGroupCall(P + "g9");
            Assert.Equal("Error DeleteGroup error, group not found id=" + P + "g9", Traces.Last());
            // None of the failed group calls changed the group list.
            Assert.Equal(new[] { "Team", "Friends" }, manager.Groups.Cast<Group>().Select(g => g.Name));
        }
    }
}
