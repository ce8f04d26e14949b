/*
 * Checks that a taxonomy can be loaded over HTTP. Serve starts a loopback HttpListener on a free
 * port and answers each request with the sample file of the same name, or with a 404. While that
 * server runs, it calls the loading action. The tests then inspect the static
 * TaxonomyManaging._DTS that the load filled and the files written into the download folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using iFileCoreBase.Manage;
using iFileCoreBase.Objects;
using Xunit;

namespace CoreBase.Tests
{
    public class HttpLoadingTests
    {
        /// <summary>
        /// Serves the sample folder on 127.0.0.1 under /tax/, less the files named in missing,
        /// while it runs the given action with the entry schema's URL.
        /// </summary>
        private static void Serve(string[] missing, Action<string> action)
        {
            // Binding to port 0 lets the OS choose a free port; the probe is stopped at once so
            // that HttpListener can bind the same number.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            // GetContext blocks until a request arrives, so the loop runs on its own thread;
            // closing the listener makes GetContext throw, and the empty catch turns that into the
            // thread's exit.
            Thread server = new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        HttpListenerContext context = listener.GetContext();
                        // Only the last path segment is kept, so a request for "/tax/types.xsd" is
                        // served from Sample.Folder + "types.xsd".
                        string name = Path.GetFileName(context.Request.Url.AbsolutePath);
                        string file = Sample.Folder + name;
                        if (missing.Contains(name) || !File.Exists(file))
                            context.Response.StatusCode = 404;
                        else
                        {
                            byte[] body = File.ReadAllBytes(file);
                            context.Response.OutputStream.Write(body, 0, body.Length);
                        }
                        // Closing the response sends it, whether it is the 404 status or the
                        // written file body.
                        context.Response.Close();
                    }
                }
                catch (Exception) { }
            });
            // A background thread does not keep the test process alive if the listener is never
            // closed.
            server.IsBackground = true;
            server.Start();
            try
            {
                action("http://127.0.0.1:" + port + "/tax/sample.xsd");
            }
            finally
            {
                // Runs even when the action throws, so the listener stops and the server loop ends
                // after every test.
                listener.Close();
            }
        }

        [Fact]
        public void TaxonomyIsDownloadedIntoTheDownloadFolderAndLoaded()
        {
            string download = Sample.TempFolder();

            // An empty list withholds nothing, so every file the loader asks for is served.
            Serve(new string[0], url => new TaxonomyLoading(download, null, null).LoadEntireTaxonomy(url, true, true));

            DTS dts = TaxonomyManaging._DTS;
            Assert.Equal(new[] { "sample.xsd", "types.xsd" }, dts.XsdSchemas.Select(s => s.FileName).OrderBy(s => s));
            Assert.Single(dts.CalculationLinkbases);
            Assert.Equal("Trade receivables", new TaxonomyManaging().GetLabelValue(Sample.Href("Receivables"), "http://www.xbrl.org/2003/role/label"));
            // Files fetched over HTTP land in the download folder handed to TaxonomyLoading.
            Assert.True(File.Exists(download + "types.xsd"));
            Assert.True(File.Exists(download + "sample-def.xml"));
        }

        [Fact]
        public void AMissingLinkbaseLeavesTheRestLoaded()
        {
            // The calculation linkbase answers 404; the asserts expect the schemas and the other
            // linkbases to load regardless.
            Serve(new[] { "sample-cal.xml" }, url => new TaxonomyLoading(Sample.TempFolder(), null, null).LoadEntireTaxonomy(url, true, true));

            DTS dts = TaxonomyManaging._DTS;
            Assert.Empty(dts.CalculationLinkbases);
            Assert.Single(dts.PresentationLinkbases);
            Assert.Single(dts.DefinitionLinkbases);
            Assert.Equal(2, dts.XsdSchemas.Count);
        }
    }
}
