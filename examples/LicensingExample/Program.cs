// Example of the Galtarix.Licensing library: prints the host configuration it finds, reads an
// activation code from a file, prints each line as the parser reads it, then activates the code
// for this machine (or the MAC address given) as of today.
//   mono bin/LicensingExample.exe <activation code file> [MAC address]
using System;
using System.IO;
using Galtarix.Licensing;
using Galtarix.Licensing.Activation.Constants;
using Galtarix.Licensing.Activation.LicenseTypes;
using Galtarix.SAL.Common;

public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length < 1)
        {
            Console.Error.WriteLine("usage: LicensingExample <activation code file> [MAC address]");
            return 2;
        }
        IServerConfiguration configuration = ConfigurationHolder.GetConfiguration();
        Console.WriteLine("configuration: hosted " + configuration.IsTotalAgility + ", connection string \"" + configuration.ConnectionString + "\"");
        DateTime today = DateHelper.UtcToday();
        try
        {
            // No database gives the server time here, so today's date stands for it.
            LicenseActivation activation = new LicenseActivation(File.ReadAllText(args[0]).Trim(), null, today);
            foreach (LicenseType line in activation.Lines)
                Console.WriteLine("line " + line.GetType().Name + (line.LicenseID == LicenseType.NoLicenseId ? "" : " " + line.LicenseID) + Describe(line, today));
            activation.Activate(args.Length > 1 ? args[1] : MachineId.MacAddress, today);
            Console.WriteLine("activated");
            return 0;
        }
        catch (LicenseException e)
        {
            Console.WriteLine("refused: " + e.ErrorCode + " (" + e.Message + ")");
            return 1;
        }
    }

    private static string Describe(LicenseType line, DateTime today)
    {
        if (line is ExpirationLicense expiring)
        {
            expiring.Validate(today, out Exception expired);
            return ", last day " + LicenseType.FormatField(expiring.Date) + (expired != null ? ", expired" : expiring.ExpiresSoon(today) ? ", expires soon" : ", in force");
        }
        string text = "";
        if (line is VolumeLicense volume)
        {
            if (volume.PeriodicVolumeTime != VolumeLicense.PeriodEnum.NONE)
                text = ", " + volume.PeriodicVolumeMax + " a " + volume.PeriodicVolumeTime + " from " + LicenseType.FormatField(volume.PeriodStart(today)) + " to " + LicenseType.FormatField(volume.PeriodExpiration(today));
            foreach (var amount in volume.GetVisibleExpirableVolumes(today))
                text += ", " + amount.Value + " up to " + LicenseType.FormatField(amount.Key);
        }
        return text;
    }
}
