// Example of the host's part, through the SDAPIWrapper (the facade the host calls the SD library
// through): finds the server's API version, signs in, sends a PDF to the signers given (each with a
// signature field on the last page), prints the server's messages and the package id, lists the
// templates and, where there is one, downloads its first document and makes a package from the
// template with the PDF as that document.
//   mono bin/SDExample.exe <server URL> <account> <user> <password> <file.pdf> <name:email>...
using System;
using System.IO;

public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length < 6)
        {
            Console.Error.WriteLine("usage: SDExample <server URL> <account> <user> <password> <file.pdf> <name:email>...");
            return 2;
        }
        using (var sd = new SDAPIWrapper())
        {
            sd.GetLatest(args[0]);
            if (sd.GetSdApiVersion() == 0)
            {
                Console.Error.WriteLine("The server speaks neither API v8 nor v7.");
                return 1;
            }
            Console.WriteLine("API v" + sd.GetSdApiVersion() + ", server " + sd.GetSDVersion());
            int login = sd.Login(args[1], args[2], args[3]);
            Console.WriteLine("Login " + login);
            if (login != 0)
                return 1;
            string packageId = sd.CreatePackage("Example", "Sent by SDExample", "Please sign", "Please sign the attached document.", false, false);
            string docId = sd.AddDocument(packageId, args[4], Path.GetFileName(args[4]));
            for (int i = 5; i < args.Length; i++)
            {
                string[] signer = args[i].Split(new[] { ':' }, 2);
                string signerId = sd.AddRecipient(packageId, true, signer[0], signer.Length > 1 ? signer[1] : "");
                int top = 50 + 80 * (i - 5);
                sd.AddField(packageId, docId, signerId, "Signature " + signer[0], true, -1, 50, top, 250, top + 60, false, false, true, false);
            }
            int result = sd.FirePackage(packageId);
            for (int i = 0; i < sd.GetPackageResultMessageCount(packageId); i++)
                Console.WriteLine("message " + sd.GetPackageResultMessageType(packageId, i) + " " + sd.GetPackageResultMessageCode(packageId, i) + ": " + sd.GetPackageResultMessageText(packageId, i));
            Console.WriteLine("result " + result + ", package " + sd.GetPackageResultId(packageId));

            TemplateInfoList templates = sd.GetTemplates();
            foreach (var template in templates)
                Console.WriteLine("template " + template.id + " " + template.name + " (" + template.documents.Count + " documents)");
            var first = templates.Find(t => t.documents.Count > 0);
            if (first != null)
            {
                var doc = first.documents[0];
                string file = "template-" + Path.GetFileName(doc.name);
                var messages = new ResultMsgList();
                sd.DownloadTemplateDocument(first.id, doc.id, file, messages);
                Console.WriteLine(messages.Count == 0 ? "downloaded " + doc.name + " to " + file : "download failed");
                messages = new ResultMsgList();
                string newId = sd.UsePackageWithReplacedDocument(first.id, doc.id, first.name + " for " + args[2], args[4], false, messages);
                foreach (var msg in messages)
                    Console.WriteLine("message " + msg.msgtype + " " + msg.code + ": " + msg.message);
                Console.WriteLine("package from template " + first.name + ": " + newId);
            }
            return result == 0 ? 0 : 1;
        }
    }
}
