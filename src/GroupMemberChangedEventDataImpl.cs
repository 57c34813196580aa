/*
 * Carries the contact whose group membership changed; IMCustomGroup fills the settable Contact
 * property and passes this object to its contact-added and contact-removed handlers.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Office.Uc;

namespace OCConnector
{
	/// <summary>
	/// Contains information about group membership events.
	/// </summary>
	[Guid("5328630F-3B9F-49f8-B2A0-66C0697AED01"),
	 ClassInterface(ClassInterfaceType.None),
	 ComVisible(true)]
	public class GroupMemberChangedEventDataImpl : GroupMemberChangedEventData, IGroupMemberChangedEventData
	{
		public virtual Contact Contact { get; set; }
	}
}
