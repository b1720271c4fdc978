// Example of the SD library: finds the server's API version, signs in, sends a PDF to one signer
// with a signature field on its last page, prints the server's messages, then lists the templates.
//   mono bin/SDExample.exe <server URL> <account> <user> <password> <file.pdf> <signer name> <signer email>
using System;
using SD;

public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length < 7)
        {
            Console.Error.WriteLine("usage: SDExample <server URL> <account> <user> <password> <file.pdf> <signer name> <signer email>");
            return 2;
        }
        SDApiBase api = SDApiBase.GetLatest(args[0]);
        if (api == null)
        {
            Console.Error.WriteLine("The server speaks neither API v8 nor v7.");
            return 1;
        }
        Console.WriteLine("API v" + api.SDApiVersion + ", server " + api.GetSDVersion());
        if (api.Login(args[1], args[2], args[3]) != 0)
            return 1;
        string packageId = api.CreatePackage("Example", "Sent by SDExample", "Please sign", "Please sign the attached document.", false, false);
        string docId = api.AddDocument(packageId, args[4], System.IO.Path.GetFileName(args[4]));
        string signerId = api.AddRecipient(packageId, true, args[5], args[6]);
        api.AddField(packageId, docId, signerId, "Signature", true, -1, 50, 50, 250, 110, false, false, true, false);
        int result = api.FirePackage(packageId);
        for (int i = 0; i < api.GetPackageResultMessageCount(packageId); i++)
            Console.WriteLine("message " + api.GetPackageResultMessageType(packageId, i) + " " + api.GetPackageResultMessageCode(packageId, i) + ": " + api.GetPackageResultMessageText(packageId, i));
        Console.WriteLine("result " + result + ", package " + api.GetPackageResultId(packageId));
        foreach (var template in api.GetTemplates())
            Console.WriteLine("template " + template.Id + " " + template.Name + " (" + template.Documents.Count + " documents)");
        return result == 0 ? 0 : 1;
    }
}
