/*
 * Serves the Office integration entry points: authentication info, feature flags and interface
 * requests. A request for the client interface builds a fresh contact manager and group collection
 * and wires the manager's methods to the static OCConnectorHandler events. It then loads groups
 * and the address book through OCConnectorHandler, places each contact into its groups, builds the
 * signed-in self contact, signals readiness and returns the client. The automation interface
 * reuses the manager from the latest client request, so the client must be requested first for the
 * automation interface to have one.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Office.Uc;
using System.Runtime.CompilerServices;
using System.Collections.Generic;

namespace OCConnector
{
    [Guid("CB64E1B9-A108-4a74-AF5F-BC2DA85DD5D2"),
	 ClassInterface(ClassInterfaceType.None),
	 ComVisible(true)]
	public class IMOfficeIntegrationImpl : UCOfficeIntegration, IUCOfficeIntegration, _IUCOfficeIntegrationEvents_Event
	{
		/// <summary>
		/// The standard COM HRESULT for a not-implemented request; unchecked is needed because
		/// 0x80004001 is above int.MaxValue.
		/// </summary>
		private const int E_NOTIMPL = unchecked((int)0x80004001);

		private _IUCOfficeIntegrationEvents_OnShuttingDownEventHandler OnShuttingDownEvent;

        private IMContactManager _cntMgr;

		/// <summary>
		/// Raised after the Microsoft Office Unified Communications shuts down.
		/// <seealso cref="_IUCOfficeIntegrationEvents"/>
		/// </summary>
		public event _IUCOfficeIntegrationEvents_OnShuttingDownEventHandler OnShuttingDown
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				OnShuttingDownEvent += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				OnShuttingDownEvent -= value;
			}
		}

        public String GetAuthenticationInfo(String _version)
		{
            Console.WriteLine("GetAuthenticationInfo version, {0}!", _version);
            String Office2010Version = "14.0.0.0";
            String Office2013Version = "15.0.0.0";
            if ((Office2013Version == _version) || (Office2010Version == _version))
            {
                return "<authenticationinfo>";
            }
            return null;
		}

        /// <summary>
        /// Resolves each id through GetGroupById; ids with no group are skipped, so an entry
        /// listing "g1" and an unknown "g9" yields a collection holding only g1.
        /// </summary>
        private IMGroupCollection getGroups(IMGroupCollection totalGroups, List<String> groups)
        {
            IMGroupCollection coll = new IMGroupCollection();
            IMCustomGroup valGrp;
            foreach (String id in groups)
            {
                if (totalGroups.GetGroupById(id, out valGrp))
                {
                    coll.Add(valGrp);
                }
            }
            return coll;
        }

        private void fillGroupByContacts(List<GroupEntry> localGroups, List<ContactEntry> contacts, IMContactManager cntMgr, IMGroupCollection groups)
        {
            // add group first
            IMCustomGroup group;
            // Groups must exist before contacts are read, because getGroups only finds groups
            // already in the collection.
            foreach (GroupEntry grpEntry in localGroups)
            {
                group = new IMCustomGroup(cntMgr, grpEntry.id, grpEntry.name, GroupType.Cloud);
                groups.Add(group);
            }

            IMGroupCollection coll;
            IMContact cnt;
            foreach (ContactEntry cntEntry in contacts)
            {
                coll = this.getGroups(groups, cntEntry.groups);
                // One IMContact is created per entry, and that same instance is added to each of
                // its groups; an entry whose ids match no group is placed in none.
                cnt = new IMContact(cntEntry, cntMgr, null, new IMContactSettingDict(), UnifiedCommunicationType.Cloud);
                foreach (IMCustomGroup grp in coll)
                {
                    grp.AddContact(cnt, null, null);
                }
            }
        }

		public object GetInterface(String _version, OIInterface _interface)
        {
            Console.WriteLine("GetInterface version, {0}, {1}!", _version, _interface);
			switch (_interface)
			{
				case OIInterface.oiInterfaceILyncClient:
                    // Each request for this interface builds a new manager. The earlier manager's
                    // handlers are taken off the static OCConnectorHandler events first, so
                    // repeated calls add no duplicates.
                    if (_cntMgr != null)
                    {
                        OCConnectorHandler.SetStatus -= _cntMgr.UpdateContactPresence;
                        OCConnectorHandler.SetStatusNote -= _cntMgr.UpdateContactPresenceNote;
                        OCConnectorHandler.RequestAddContact -= _cntMgr.AddContact;
                        OCConnectorHandler.RequestUpdateContact -= _cntMgr.UpdateContact;
                        OCConnectorHandler.RequestDeleteContact -= _cntMgr.DeleteContact;
                        OCConnectorHandler.RequestAddGroup -= _cntMgr.AddGroup;
                        OCConnectorHandler.RequestUpdateGroup -= _cntMgr.UpdateGroup;
                        OCConnectorHandler.RequestDeleteGroup -= _cntMgr.DeleteGroup;
                        OCConnectorHandler.AddCntToGroup -= _cntMgr.AddCntToGroup;
                        OCConnectorHandler.RemoveCntFromGroup -= _cntMgr.RemoveCntFromGroup;
                        OCConnectorHandler.ImOnShuttingDown -= (this as IMOfficeIntegration).callShutDown;
                    }
                    // The new group collection is shared with the manager and filled below, so the
                    // manager sees the loaded groups.
                    IMGroupCollection groups = new IMGroupCollection();
                    _cntMgr = new IMContactManager(groups);

                    OCConnectorHandler.SetStatus += _cntMgr.UpdateContactPresence;
                    OCConnectorHandler.SetStatusNote += _cntMgr.UpdateContactPresenceNote;
                    OCConnectorHandler.RequestAddContact += _cntMgr.AddContact;
                    OCConnectorHandler.RequestUpdateContact += _cntMgr.UpdateContact;
                    OCConnectorHandler.RequestDeleteContact += _cntMgr.DeleteContact;
                    OCConnectorHandler.RequestAddGroup += _cntMgr.AddGroup;
                    OCConnectorHandler.RequestUpdateGroup += _cntMgr.UpdateGroup;
                    OCConnectorHandler.RequestDeleteGroup += _cntMgr.DeleteGroup;
                    OCConnectorHandler.AddCntToGroup += _cntMgr.AddCntToGroup;
                    OCConnectorHandler.RemoveCntFromGroup += _cntMgr.RemoveCntFromGroup;
                    OCConnectorHandler.ImOnShuttingDown += (this as IMOfficeIntegration).callShutDown;

                    // Handlers are already attached at this point, so any OCConnectorHandler
                    // request raised while loading reaches the new manager.
                    List<GroupEntry> localGroups = OCConnectorHandler.RequestGroupsCall();
                    List<ContactEntry> contacts = OCConnectorHandler.RequestAddrBookCall();

                    fillGroupByContacts(localGroups, contacts, _cntMgr, groups);

                    // fill self
                    ContactEntry entry = OCConnectorHandler.RequestCurrentContactCall();
                    // Unlike address-book contacts, the self contact receives the group collection
                    // and is not added to any group.
                    IMContact cnt = new IMContact(entry, _cntMgr, groups, new IMContactSettingDict(), UnifiedCommunicationType.Cloud);
                    IMSelf self = new IMSelf(cnt);
                    OCConnectorHandler.RequestOfficeReadyCall(); // notify Windows client is ready
                    // The returned client starts in the signed-in state and uses the self
                    // contact's Uri.
                    return new IMClient(self, _cntMgr, ClientState.ucClientStateSignedIn, cnt.Uri);


                case OIInterface.oiInterfaceIAutomation:
					// Passes the current _cntMgr, which is null until oiInterfaceILyncClient has
					// been requested.
					return new IMClientAutomation(_cntMgr);


				// Any other interface is traced and rejected with E_NOTIMPL as the COMException
				// HRESULT.
				default:
                    OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMOfficeIntegrationImpl::GetInterface unexpected interface.");
					throw new COMException("IMOfficeIntegrationImpl::GetInterface unexpected interface.", E_NOTIMPL);
			}
		}

		/// <summary>
		/// Reports Standard for every version.
		/// </summary>
		public OIFeature GetSupportedFeatures(String _version)
		{
			return OIFeature.Standard;
		}
	}
}
