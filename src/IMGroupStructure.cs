/*
 * Plain data records for groups and contacts; ContactEntry.groups holds group ids that are matched
 * against GroupEntry.id when groups are filled.
 */
using System.Collections.Generic;
namespace OCConnector
{
    public class GroupEntry
    {
        public string id;
        public string name;
    }

    public class ContactEntry
    {
        public string id;
        public List<string> groups;
        public string email;
        public string displayName;
        public string busPhone;
        public string homePhone;
        public string cellPhone;
    }
}
