// STAND-IN: the licence-file generator SOLDEREL.LicenseManager is outside code that can't be had here.
// This small replacement is written from its callers in src/BAL/LicenseProcessValidation.cs: it reads
// the licence project file (a "Key=..." line holds the signing key) and makes a licence from the HWID and
// every parameter with its value, signed with HMAC-SHA256 under that key.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace SOLDEREL.LicenseManager
{
    public static class LicenseGenerator
    {
        /// <summary>
        /// Makes the licence for one hardware ID.
        /// </summary>
        /// <param name="projectFilePath">licence project file holding the signing key</param>
        /// <param name="licenseFileName">name of the licence file, written into its first line</param>
        /// <param name="hwid">hardware ID the licence is bound to</param>
        /// <param name="paramList">licence parameters and their values</param>
        /// <param name="licenseFirst">gets the signature (base64)</param>
        /// <param name="licenseData">gets the licence file's bytes</param>
        public static void generateLicense(string projectFilePath, string licenseFileName, string hwid,
            Dictionary<string, string> paramList, ref string licenseFirst, ref byte[] licenseData)
        {
            string key = File.ReadAllLines(projectFilePath)
                .Where(line => line.StartsWith("Key=", StringComparison.OrdinalIgnoreCase))
                .Select(line => line.Substring(4).Trim())
                .FirstOrDefault();
            if (string.IsNullOrEmpty(key))
            {
                throw new InvalidDataException("LicenseGenerator.generateLicense: no signing key in " + projectFilePath);
            }

            StringBuilder body = new StringBuilder();
            body.Append("License=").Append(licenseFileName).Append('\n');
            body.Append("HWID=").Append(hwid).Append('\n');
            foreach (KeyValuePair<string, string> param in paramList.OrderBy(p => p.Key, StringComparer.OrdinalIgnoreCase))
            {
                body.Append(param.Key).Append('=').Append(param.Value).Append('\n');
            }

            string text = body.ToString();
            using (HMACSHA256 hmac = new HMACSHA256(Encoding.UTF8.GetBytes(key)))
            {
                licenseFirst = Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(text)));
            }
            licenseData = Encoding.UTF8.GetBytes(text + "Signature=" + licenseFirst + "\n");
        }
    }
}
