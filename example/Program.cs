// Does the service host's part: builds a LicenseInfo from Name=Value arguments and asks ServiceFacade for a licence.
// dotnet run --project example -- [client] SerialNos=... HWID=... CompanyName=... ProductCode=... ...
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Solderel.Lms.Business;
using Solderel.Lms.Business.DataContracts;

// Fills a LicenseInfo from Name=Value arguments, asks ServiceFacade to check it as a server
// licence, or as a client licence when the first argument is "client", then prints the first
// response and saves any licence bytes it carries.
LicenseInfo info = new LicenseInfo();
foreach (PropertyInfo property in typeof(LicenseInfo).GetProperties().Where(p => p.PropertyType == typeof(string)))
{
    // Blanks every string property first, so properties not given on the command line are ""
    // rather than null.
    property.SetValue(info, "");
}

bool client = args.Length > 0 && args[0].Equals("client", StringComparison.OrdinalIgnoreCase);
foreach (string arg in args.Skip(client ? 1 : 0))
{
    int equals = arg.IndexOf('=');
    // Names match ignoring case, so "hwid=AB12" sets HWID.
    PropertyInfo property = equals < 0 ? null : typeof(LicenseInfo).GetProperty(arg.Substring(0, equals), BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
    if (property == null)
    {
        Console.Error.WriteLine("Not a LicenseInfo property: " + arg);
        return 2;
    }
    // Splits at the first '=', so "Key=a=b" gives "a=b".
    property.SetValue(info, Convert.ChangeType(arg.Substring(equals + 1), property.PropertyType));
}

ServiceFacade facade = new ServiceFacade();
LicenseResponse response = (client ? facade.ValidateClientLicenseParam(info) : facade.ValidateServerLicenseParam(info))[0];
Console.WriteLine("ErrorCode: " + response.ErrorCode);
Console.WriteLine("ErrorMessage: " + response.ErrorMessage);
Console.WriteLine("ActivationCode: " + response.ActivationCode);
if (response.LicenseData != null)
{
    // The file is written under the response's own name, relative to the working directory.
    File.WriteAllBytes(response.LicenseFileName, response.LicenseData);
    Console.WriteLine("Licence written to " + Path.GetFullPath(response.LicenseFileName));
}
return 0;
