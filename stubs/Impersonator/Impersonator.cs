// Stand-in for the Windows impersonation helper (LogonUser + WindowsIdentity.Impersonate) that the thumbnail jobs
// wrap around their reads of the BHL file share. Linux has no Windows logon, so the code inside the block runs
// under the program's own identity; the share is a folder this process can read.
using System;

namespace eInspectionPlus.Common
{
    public class Impersonator : IDisposable
    {
        public Impersonator(string domainName, string userName, string password)
        {
        }

        public void Dispose()
        {
        }
    }
}
