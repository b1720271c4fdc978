/*
 * SignServers starts SignServer.exe under mono twice, once for protocol version 7 and once for
 * version 8, each on a free loopback port. Through IClassFixture, xUnit makes one instance for the
 * whole SigningTests class and disposes it after the last test, sending each server "quit". Each
 * test writes a minimal PDF to its own temp file, signs in as a user of its own, and drives
 * SDApiBase through packages, documents, recipients, fields, firing, result messages and
 * templates. Other tests reach the same servers through SDAPIWrapper and the version 8 REST
 * client's Extensions, and one test checks that InitDll lets Assembly.Load find assemblies in a
 * signdoc folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Reflection.Emit;
using SD;
using SD.HelperClasses;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>
    /// The signing server stand-in, v7 and v8, each on a free loopback port, for the whole class,
    /// with the accounts of data/Signing/accounts.json.
    /// </summary>
    public sealed class SignServers : IDisposable
    {
        /// <summary>
        /// Both arrays are indexed by version number, so only slots 7 and 8 are filled; Dispose
        /// skips the null slots.
        /// </summary>
        private readonly Process[] servers = new Process[9];
        private readonly string[] urls = new string[9];

        public SignServers()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up from the test binaries' folder to the nearest one holding data/Signing,
            // which the accounts file is read from.
            while (!Directory.Exists(Path.Combine(dir, "data", "Signing")))
                dir = Path.GetDirectoryName(dir);
            string accounts = Path.Combine(dir, "data", "Signing", "accounts.json");
            foreach (int v in new[] { 7, 8 })
            {
                int port = FreePort();
                // The arguments are port, version and accounts path, with the paths quoted so that
                // spaces survive.
                var info = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SignServer.exe") + "\" " + port + " " + v + " \"" + accounts + "\"")
                { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true };
                servers[v] = Process.Start(info);
                // Blocks until the server's first output line, which must contain "listening", so
                // no test runs before the server accepts connections.
                Assert.Contains("listening", servers[v].StandardOutput.ReadLine());
                // Drains the rest of the output in the background; otherwise a full pipe could
                // block the server on writing. The task is not awaited.
                servers[v].StandardOutput.BaseStream.CopyToAsync(Stream.Null);
                urls[v] = "http://127.0.0.1:" + port;
            }
        }

        /// <summary>
        /// Binding to port 0 makes the OS choose a free port, which is read back and released. The
        /// port is free only at that moment, so another process could take it before the server
        /// binds. GetLatestPicksTheNewestVersionTheServerSpeaks also uses such a port as a URL
        /// where nothing listens.
        /// </summary>
        public static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public string Url(int v) => urls[v];

        /// <summary>
        /// Each server is asked to quit through its stdin and is killed if it hasn't exited within
        /// 5 seconds.
        /// </summary>
        public void Dispose()
        {
            foreach (var server in servers.Where(s => s != null))
            {
                server.StandardInput.WriteLine("quit");
                if (!server.WaitForExit(5000))
                    server.Kill();
            }
        }
    }

    public class SigningTests : IClassFixture<SignServers>
    {
        private readonly SignServers servers;
        /// <summary>
        /// A new path per test instance, so concurrent or repeated tests don't overwrite each
        /// other's document.
        /// </summary>
        private readonly string pdf = Path.Combine(Path.GetTempPath(), "signing-" + Guid.NewGuid() + ".pdf");

        public SigningTests(SignServers servers)
        {
            this.servers = servers;
            // Enough PDF structure for the servers to accept it as a PDF, unlike the .txt document
            // in RefusedPackageGivesItsErrorAndIsDeleted.
            File.WriteAllText(pdf, "%PDF-1.4\n1 0 obj<<>>endobj\ntrailer<<>>\n%%EOF\n");
        }

        /// <summary>
        /// A signed-in API object; each test signs in as a user of its own, so that it sees only its
        /// packages.
        /// </summary>
        private SDApiBase SignIn(int v, string user)
        {
            // The servers live for the whole class, so a separate user per test keeps each test's
            // templates apart, which the Single and Empty asserts on GetTemplates rely on.
            SDApiBase api = SDApiBase.GetLatest(servers.Url(v));
            // Login returns 0 on success.
            Assert.Equal(0, api.Login("acme", user, "secret"));
            return api;
        }

        [Theory, InlineData(7), InlineData(8)]
        public void GetLatestPicksTheNewestVersionTheServerSpeaks(int v)
        {
            SDApiBase api = SDApiBase.GetLatest(servers.Url(v));
            Assert.IsType(v == 8 ? typeof(SDApi_8) : typeof(SDApi_7), api);
            Assert.Equal(v, api.SDApiVersion);
            // With no server on the port, GetLatest returns null instead of an API object.
            Assert.Null(SDApiBase.GetLatest("http://127.0.0.1:" + SignServers.FreePort()));
        }

        [Theory, InlineData(7), InlineData(8)]
        public void LoginKeepsTheTokenAndNamesTheUser(int v)
        {
            SDApiBase api = SDApiBase.GetLatest(servers.Url(v));
            // The server reports its version as "<v>.0.0".
            Assert.Equal(v + ".0.0", api.GetSDVersion());
            // Without an account id the configuration's credentials (none here) are used.
            Assert.Equal(-1, api.Login(null, "alice", "secret"));
            Assert.Null(api.GetCurrentUserName());

            Assert.Equal(0, api.Login("acme", "alice", "secret"));
            Assert.False(string.IsNullOrEmpty(api.Token));
            Assert.Equal("alice", api.GetCurrentUserName());
            // After the token is overwritten the name lookup fails, showing that
            // GetCurrentUserName goes to the server with the current token.
            api.Token = "forged";
            Assert.Null(api.GetCurrentUserName());
        }

        [Theory, InlineData(7), InlineData(8)]
        public void SendPackageFiresAndReportsTheServersMessages(int v)
        {
            SDApiBase api = SignIn(v, "bob");
            string id = api.CreatePackage("Contract", "desc", "Please sign", "Body", false, false);
            string doc = api.AddDocument(id, pdf, "contract.pdf");
            string signer = api.AddRecipient(id, true, "Bob", "bob@example.org");
            string approver = api.AddRecipient(id, false, "Carol", "");
            Assert.NotNull(api.AddField(id, doc, signer, "Sign here", true, -1, 50, 50, 250, 110, false, false, true, false));
            Assert.NotNull(api.AddTextbox(id, doc, signer, "Title", false, 1, 50, 120, 250, 140, false, false, "Mr"));
            Assert.NotNull(api.AddCheckbox(id, doc, approver, "Agree", true, 1, 50, 150, 60, 160, false, true));
            api.SetPackageType(id, 1);

            // Firing returns 0 when the server accepts the package.
            Assert.Equal(0, api.FirePackage(id));
            // An approver without email gives a warning, then the server's info.
            Assert.Equal(2, api.GetPackageResultMessageCount(id));
            Assert.Equal(2, api.GetPackageResultMessageType(id, 0));
            Assert.Equal(2001, api.GetPackageResultMessageCode(id, 0));
            Assert.Equal(3, api.GetPackageResultMessageType(id, 1));
            Assert.Equal("Package Contract created", api.GetPackageResultMessageText(id, 1));
            // An index past the last message, here 2 of 2, gives type 0.
            Assert.Equal(0, api.GetPackageResultMessageType(id, 2));
            // After a successful send the result id equals the package id.
            Assert.Equal(id, api.GetPackageResultId(id));

            // Sending it again: the server already has it (1018), so it is not deleted.
            Assert.Equal(1018, api.FirePackage(id));
            // The 1018 refusal comes as a type 1 message.
            Assert.Equal(1, api.GetPackageResultMessageType(id, 0));
            api.DeletePackage(id);
            // After DeletePackage there is no result id for the package.
            Assert.Null(api.GetPackageResultId(id));
        }

        [Theory, InlineData(7), InlineData(8)]
        public void RefusedPackageGivesItsErrorAndIsDeleted(int v)
        {
            SDApiBase api = SignIn(v, "carol");
            string text = pdf + ".txt";
            File.WriteAllText(text, "not a PDF");
            string id = api.CreatePackage("Notes", "", "", "", true, false);
            api.AddDocument(id, text, "notes.txt");
            api.AddRecipient(id, true, "Bob", "bob@example.org");
            api.SetPackageType(id, 0);
            // A non-PDF document makes the fire fail with code 1002 and one type 1 message naming
            // the document.
            Assert.Equal(1002, api.FirePackage(id));
            Assert.Equal(1, api.GetPackageResultMessageType(id, 0));
            Assert.Equal("Document notes.txt is not a PDF", api.GetPackageResultMessageText(id, 0));
            // No result id and no template remain, which shows the refused package was not kept.
            Assert.Null(api.GetPackageResultId(id));
            Assert.Empty(api.GetTemplates());

            // A draft is not checked, and kept.
            string draft = api.CreatePackage("Draft", "", "", "", true, true);
            api.AddDocument(draft, text, "notes.txt");
            api.SetPackageType(draft, 0);
            // The same text document fires with 0 when the last CreatePackage flag is true, and
            // the package then shows up as the user's only template.
            Assert.Equal(0, api.FirePackage(draft));
            Assert.Equal("Draft", Assert.Single(api.GetTemplates()).Name);
        }

        [Theory, InlineData(7), InlineData(8)]
        public void TemplatesBrowseDownloadAndReplaceTheirDocument(int v)
        {
            SDApiBase api = SignIn(v, "dave");
            string id = api.CreatePackage("Offer", "Offer template", "Offer", "Please sign the offer", true, false);
            string doc = api.AddDocument(id, pdf, "offer.pdf");
            string signer = api.AddRecipient(id, true, "Bob", "bob@example.org");
            api.AddField(id, doc, signer, "Sign", true, 2, 10, 20, 30, 40, true, false, true, false);
            // A signature field that no signer holds is left out of the recipients' fields.
            api.AddField(id, doc, null, "Witness", false, 1, 5, 6, 7, 8, false, false, true, false);
            api.AddTextbox(id, doc, signer, "Name", false, 1, 1, 2, 3, 4, true, true, "Bob");
            api.AddCheckbox(id, doc, signer, "Agree", true, 1, 5, 6, 7, 8, false, true);
            api.SetPackageType(id, 0);
            Assert.Equal(0, api.FirePackage(id));

            var template = Assert.Single(api.GetTemplates());
            Assert.Equal("Offer", template.Name);
            var info = Assert.Single(template.Documents);
            Assert.Equal("offer.pdf", info.Name);

            string copy = pdf + ".copy";
            // Messages is null on a successful download, and the copy matches the uploaded bytes
            // exactly.
            Assert.Null(api.DownloadTemplateDocument(template.Id, info.Id, copy).Messages);
            Assert.Equal(File.ReadAllBytes(pdf), File.ReadAllBytes(copy));
            // An unknown document id gives a single ERROR message.
            var missing = api.DownloadTemplateDocument(template.Id, "nope", copy);
            Assert.Equal(ResultMsg.TypeEnum.ERROR, Assert.Single(missing.Messages).MsgType);

            // The template's recipients and fields, read back through the version's own calls.
            dynamic versioned = api;
            string local = versioned.DownloadTemplate(template.Id);
            Assert.True(((PackageProperties)versioned.GetTemplateProperies(local)).IsParallel);
            var recipient = Assert.Single((System.Collections.Generic.List<Recipient>)versioned.GetTemplateRecipients(local));
            Assert.Equal(RecipientType.SIGNER, recipient.Role);
            // Only the field given the signer appears, because the unassigned "Witness" field is
            // not attached to any recipient; its Right of 30 is the third coordinate passed to
            // AddField.
            var field = Assert.Single(recipient.SignatureFields);
            Assert.True(field.hw && field.c2s && !field.ph && !field.img);
            Assert.Equal(2, field.PageNum);
            Assert.Equal(30, field.Right);
            var box = Assert.Single(recipient.Textboxes);
            Assert.True(box.IsReadOnly && box.IsMultiline);
            Assert.Equal("Bob", box.InitialText);
            Assert.True(Assert.Single(recipient.Checkboxes).CheckByDefault);

            // A package from the template with its document replaced.
            string other = pdf + ".other";
            File.WriteAllText(other, "%PDF-1.4\n% another document\n%%EOF\n");
            // The new package comes from the template with its document swapped for the other
            // file; the download below returns the other file's bytes.
            var result = api.UsePackageWithReplacedDocument(template.Id, info.Id, "Offer for Bob", other, false);
            Assert.False(string.IsNullOrEmpty(result.Id));
            Assert.Equal(ResultMsg.TypeEnum.INFO, Assert.Single(result.Messages).MsgType);
            Assert.Null(api.DownloadTemplateDocument(result.Id, info.Id, copy).Messages);
            Assert.Equal(File.ReadAllBytes(other), File.ReadAllBytes(copy));
            // Still a single template, so using a template does not add another.
            Assert.Single(api.GetTemplates());

            // A missing replacement file gives message code 1, and an unknown template id gives
            // code 1004.
            var absent = api.UsePackageWithReplacedDocument(template.Id, info.Id, "x", other + ".absent", false);
            Assert.Equal(1, Assert.Single(absent.Messages).Code);
            var unknown = api.UsePackageWithReplacedDocument("no-template", info.Id, "x", other, false);
            Assert.Equal(1004, Assert.Single(unknown.Messages).Code);
        }

        [Theory, InlineData(7), InlineData(8)]
        public void WrapperSendsAndBrowsesThroughItsFacade(int v)
        {
            // The using block disposes the wrapper once the test ends.
            using (var wrapper = new SDAPIWrapper())
            {
                wrapper.GetLatest(servers.Url(v));
                Assert.Equal(v, wrapper.GetSdApiVersion());
                Assert.Equal(0, wrapper.Login("acme", "erin", "secret"));
                string id = wrapper.CreatePackage("Form", "", "", "", false, false);
                string doc = wrapper.AddDocument(id, pdf, "form.pdf");
                string signer = wrapper.AddRecipient(id, true, "Bob", "bob@example.org");
                wrapper.AddField(id, doc, signer, "Sign", true, 1, 1, 2, 3, 4, false, false, true, false);
                wrapper.SetPackageType(id, 0);
                Assert.Equal(0, wrapper.FirePackage(id));
                // Without a recipient lacking an email there is no warning, so the only message is
                // the type 3 info.
                Assert.Equal(1, wrapper.GetPackageResultMessageCount(id));
                Assert.Equal(3, wrapper.GetPackageResultMessageType(id, 0));
                Assert.Equal(id, wrapper.GetPackageResultId(id));

                var template = Assert.Single(wrapper.GetTemplates());
                Assert.Equal("form.pdf", Assert.Single(template.documents).name);
                var messages = new ResultMsgList();
                // UsePackageWithReplacedDocument returns the new id and fills the passed list with
                // the server's messages, here a single type 3.
                Assert.False(string.IsNullOrEmpty(wrapper.UsePackageWithReplacedDocument(template.id, template.documents[0].id, "Form 2", pdf, false, messages)));
                Assert.Equal(3, Assert.Single(messages).msgtype);
            }
        }

        [Fact]
        public void ExtensionsTurnAFetchedDocumentBackIntoInput()
        {
            SDApiBase api = SignIn(8, "frank");
            string id = api.CreatePackage("Again", "", "", "", false, false);
            string doc = api.AddDocument(id, pdf, "again.pdf");
            string signer = api.AddRecipient(id, true, "Bob", "bob@example.org");
            string sign = api.AddField(id, doc, signer, "Sign", true, 1, 1, 2, 3, 4, true, false, true, false);
            api.AddTextbox(id, doc, signer, "Name", false, 1, 1, 2, 3, 4, false, false, "Bob");
            api.AddCheckbox(id, doc, signer, "Agree", true, 1, 1, 2, 3, 4, true, true);
            Assert.Equal(0, api.FirePackage(id));

            // The version 8 REST client is called directly, authenticated by copying the API
            // object's token into the X-AUTH-TOKEN header.
            var config = new SignDocRest8.Client.Configuration { BasePath = servers.Url(8) };
            config.AddDefaultHeader("X-AUTH-TOKEN", api.Token);
            SignDocRest8.Api.IDocumentsApi docs = new SignDocRest8.Api.DocumentsApi(config);
            // ToInput turns the fetched document back into an input model, with the content as
            // base64 of the original bytes and the field ids and settings given when the package
            // was built.
            var input = SignDocRest8.Extensions.ToInput(docs.GetDocumentFromSigningPackageUsingGET2(id, doc, null, null, null, true));
            Assert.Equal(Convert.ToBase64String(File.ReadAllBytes(pdf)), input.Content);
            Assert.Equal(doc, input.Id);
            var field = Assert.Single(input.SignatureFields);
            Assert.Equal(sign, field.Id);
            Assert.Equal(new[] { SignDocRest8.Model.RestSignatureFieldInput.SigningModeOptionsEnum.Hw, SignDocRest8.Model.RestSignatureFieldInput.SigningModeOptionsEnum.C2s }, field.SigningModeOptions.ToArray());
            Assert.Equal("Bob", Assert.Single(input.TextFields).Value);
            var box = Assert.Single(input.CheckboxFields);
            Assert.True(box._Checked == true && box._ReadOnly == true);
        }

        [Fact]
        public void InitDllResolvesAnAssemblyFromItsSignDocFolder()
        {
            string folder = Path.Combine(Path.GetDirectoryName(typeof(InitDll).Assembly.Location), "signdoc");
            Directory.CreateDirectory(folder);
            string name = "SignDocProbe" + Guid.NewGuid().ToString("N");
            // Emits an assembly with one public type and saves it as a dll in the signdoc folder
            // next to InitDll's assembly; the random name keeps an earlier run's file or a loaded
            // copy from being found instead.
            var builder = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName(name), AssemblyBuilderAccess.Save, folder);
            builder.DefineDynamicModule(name, name + ".dll").DefineType("Probe", TypeAttributes.Public).CreateType();
            builder.Save(name + ".dll");

            // After an InitDll is constructed, Assembly.Load by bare name resolves to the file in
            // the signdoc folder, as the location check shows.
            new InitDll();
            Assembly loaded = Assembly.Load(name);
            Assert.Equal(Path.Combine(folder, name + ".dll"), loaded.Location);
            // Names with no file anywhere still fail with FileNotFoundException.
            Assert.Throws<FileNotFoundException>(() => Assembly.Load("NoSuchAssembly" + Guid.NewGuid().ToString("N")));
        }
    }
}
