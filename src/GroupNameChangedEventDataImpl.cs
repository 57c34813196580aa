using System;
using System.Runtime.InteropServices;
using Microsoft.Office.Uc;

namespace OCConnector
{
	/// <summary>
	/// Contains information about group name change events.
	/// </summary>
    [Guid("35D6AE2B-7581-4e24-9210-9BA8D9A23A90"),
     ClassInterface(ClassInterfaceType.None),
     ComVisible(true)]
	public class GroupNameChangedEventDataImpl : GroupNameChangedEventData, IGroupNameChangedEventData
	{
		/// <summary>
		/// The new group name.
		/// </summary>
		public virtual string NewName { get; set; }
	}
}
