using System;
using System.Security.Cryptography;
using System.Text;

namespace SoldaNor.Security
{
    /// <summary>
    /// A fingerprint of the machine, compared with the activation code of a licence.
    /// </summary>
    internal static class FingerPrint
    {
        internal static string Value()
        {
            string machine = string.Join("|", Environment.MachineName, Environment.ProcessorCount, Environment.OSVersion.VersionString, Environment.Is64BitOperatingSystem);
            using (SHA256 sha = SHA256.Create())
            {
                return BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(machine))).Replace("-", "");
            }
        }
    }
}
