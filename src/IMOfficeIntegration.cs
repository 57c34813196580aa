/*
 * A COM-exposed Office integration object that adds its own shutting-down delegate and a method to
 * raise it. GetInterface subscribes callShutDown to OCConnectorHandler.ImOnShuttingDown, so that
 * event reaches the handlers registered here.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using Microsoft.Office.Uc;

namespace OCConnector
{
	[Guid("2C82221E-810B-4ca6-A622-9E73392388AD"),
	 ClassInterface(ClassInterfaceType.None),
	 ComSourceInterfaces(typeof(_IUCOfficeIntegrationEvents)),
	 ComVisible(true)]
	public class IMOfficeIntegration : IMOfficeIntegrationImpl
	{
        public delegate void OnShuttingDownDel();

        private OnShuttingDownDel OnShuttingDownEvent;

        /// <summary>
        /// Does nothing when no handler is attached.
        /// </summary>
        public void callShutDown()
        {
            if (this.OnShuttingDownEvent != null)
            {
                OnShuttingDownEvent();
            }
        }

        /// <summary>
        /// Raised after the Microsoft Office Unified Communications shuts down.
        /// <seealso cref="_IUCOfficeIntegrationEvents"/>
        /// </summary>
		public new event OnShuttingDownDel OnShuttingDown
		{
			// Locks on this instance while combining delegates.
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
	}
}
