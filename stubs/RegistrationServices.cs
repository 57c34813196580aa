// Stand-in for the COM runtime's class registration and activation, which .NET 10 does not have
// and this machine does not run: RegisterTypeForComClients records a class in a process-wide class
// table under a new cookie, UnregisterTypeForComClients revokes it by that cookie, and
// ComActivator.CreateInstance stands in for the activation by CLSID (the class's Guid attribute)
// that a COM client such as Office makes.
using System.Collections.Generic;

namespace System.Runtime.InteropServices
{
    public enum RegistrationClassContext { LocalServer }
    public enum RegistrationConnectionType { MultipleUse }

    public class RegistrationServices
    {
        internal static readonly Dictionary<int, Type> ClassTable = new Dictionary<int, Type>();
        private static int _lastCookie;

        /// <summary>
        /// Returns a new cookie for each registration.
        /// </summary>
        public int RegisterTypeForComClients(Type type, RegistrationClassContext classContext, RegistrationConnectionType flags)
        {
            lock (ClassTable)
            {
                ClassTable[++_lastCookie] = type;
                return _lastCookie;
            }
        }

        public void UnregisterTypeForComClients(int cookie)
        {
            lock (ClassTable)
                ClassTable.Remove(cookie);
        }
    }

    public static class ComActivator
    {
        private const int REGDB_E_CLASSNOTREG = unchecked((int)0x80040154);

        /// <summary>
        /// A new instance of the class registered under the CLSID, as for each activation of a
        /// multiple-use class.
        /// </summary>
        public static object CreateInstance(Guid clsid)
        {
            lock (RegistrationServices.ClassTable)
            {
                foreach (Type type in RegistrationServices.ClassTable.Values)
                    if (type.GUID == clsid)
                        return Activator.CreateInstance(type);
            }
            throw new COMException("Class not registered", REGDB_E_CLASSNOTREG);
        }
    }
}
