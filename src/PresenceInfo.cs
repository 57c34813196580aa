/*
 * Holds one presence translation: the availability, the text returned as the activity
 * (Description), and the text returned as the note (StrDescription).
 */
using System;
using Microsoft.Office.Uc;

namespace OCConnector
{
    public class PresenceInfo
    {
        public ContactAvailability OlPresence;
        public String Description;
        public String StrDescription;

        public PresenceInfo(ContactAvailability olPresence,String description,String strDescription)
        {
            this.OlPresence = olPresence;
            this.Description = description;
            this.StrDescription = strDescription;
        }

    }
}
