/*
 * Each test instance gets its own loopback port and its own temp program folder holding a copy of
 * Update with an empty dataXB subfolder. A test fills served with request paths and bodies before
 * starting Update. Passing the bare address makes Update fetch the data files, and passing the
 * address plus "Clc5.exe" makes it replace the program file. Dispose closes the listener, which
 * ends the Serve loop, and then deletes the folder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace Clc5.Tests
{
    // Runs the built Update as its own process, from a temp copy of its build output,
    // against a web server on 127.0.0.1 that each test fills.
    public class UpdateTests : IDisposable
    {
        /// <summary>
        /// The "R" format keeps whole seconds only, so a value with no fraction lets file times be
        /// compared exactly.
        /// </summary>
        static readonly DateTime LastModified = new DateTime(2026, 11, 1, 10, 20, 30, DateTimeKind.Utc);
        static readonly string[] DataFiles = { "SlBtc", "SlFfb", "SlFlm", "SlSml", "SlZb", "SlZlb", "SlZtc" };

        /// <summary>
        /// This maps a request path without its leading "/" to the body served. Tests fill it
        /// before Update starts, while Serve reads it on another thread.
        /// </summary>
        readonly Dictionary<string, byte[]> served = new Dictionary<string, byte[]>();
        readonly HttpListener listener = new HttpListener();
        readonly string address;
        readonly string program = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        readonly string dataXB;
        readonly string clc5;

        public UpdateTests()
        {
            // Binding port 0 lets the system pick a free port. The probe is stopped so the
            // HttpListener can take that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            address = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            listener.Prefixes.Add(address);
            listener.Start();
            Task.Run(Serve);

            dataXB = Path.Combine(program, "dataXB");
            clc5 = Path.Combine(program, "Clc5.exe");
            Directory.CreateDirectory(dataXB);
            foreach (string name in new[] { "Update.dll", "Update.runtimeconfig.json", "Update.deps.json" })
                File.Copy(Path.Combine(AppContext.BaseDirectory, name), Path.Combine(program, name));
        }

        async Task Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                // Once Dispose closes the listener, GetContextAsync throws and the loop ends.
                try { context = await listener.GetContextAsync(); }
                catch (Exception) { return; }
                byte[] body;
                // A request for "/SlZb.txt" looks up "SlZb.txt", and an unknown path gets 404 with
                // no body.
                if (served.TryGetValue(context.Request.Url.AbsolutePath.TrimStart('/'), out body))
                {
                    context.Response.Headers.Add("Last-Modified", LastModified.ToString("R"));
                    context.Response.OutputStream.Write(body, 0, body.Length);
                }
                else
                {
                    context.Response.StatusCode = 404;
                }
                context.Response.Close();
            }
        }

        // Update ends waiting for a key, which throws with no terminal: a run is judged by what it printed and wrote.
        string RunUpdate(string argument)
        {
            var start = new ProcessStartInfo("dotnet")
            {
                RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
                StandardOutputEncoding = Encoding.UTF8,
            };
            start.ArgumentList.Add(Path.Combine(program, "Update.dll"));
            start.ArgumentList.Add(argument);
            using (Process process = Process.Start(start))
            {
                process.StandardInput.Close();
                // Both pipes are read asynchronously before waiting, so a full pipe cannot block
                // the child process.
                Task<string> output = process.StandardOutput.ReadToEndAsync();
                _ = process.StandardError.ReadToEndAsync();
                // This waits 60000 ms, or 60 seconds; on timeout the whole process tree is killed.
                if (!process.WaitForExit(60000))
                {
                    process.Kill(true);
                    throw new TimeoutException("Update did not end in time");
                }
                return output.Result;
            }
        }

        static byte[] Bytes(string text) => Encoding.UTF8.GetBytes(text);

        [Fact]
        public void DataUpdateWritesTheSevenFilesDatedByTheServer()
        {
            // Each ".txt" request, such as "SlZb.txt", returns "data of SlZb". Update is expected
            // to save it as dataXB/SlZb.hly with those bytes and the served date.
            foreach (string name in DataFiles) served[name + ".txt"] = Bytes("data of " + name);

            RunUpdate(address);

            foreach (string name in DataFiles)
            {
                string file = Path.Combine(dataXB, name + ".hly");
                Assert.Equal(Bytes("data of " + name), File.ReadAllBytes(file));
                Assert.Equal(LastModified, File.GetLastWriteTimeUtc(file));
            }
        }

        [Fact]
        public void DataUpdateWritesNothingWhenSlZbCannotBeRead()
        {
            // SlZb.txt is not served, so its request gets 404. None of the other six files may be
            // written.
            foreach (string name in DataFiles.Where(n => n != "SlZb")) served[name + ".txt"] = Bytes(name);

            Assert.Contains("错误：", RunUpdate(address));
            Assert.Empty(Directory.GetFiles(dataXB));
        }

        [Fact]
        public void ProgramUpdateReplacesClc5AndKeepsABackup()
        {
            File.WriteAllText(clc5, "old");
            served["Clc5.exe"] = Bytes("new");

            RunUpdate(address + "Clc5.exe");

            Assert.Equal("new", File.ReadAllText(clc5));
            // The old Clc5.exe content must end up as Clc5_backup.exe inside dataXB.
            Assert.Equal("old", File.ReadAllText(Path.Combine(dataXB, "Clc5_backup.exe")));
        }

        [Fact]
        public void ProgramUpdatePutsTheOldClc5BackWhenTheDownloadFails()
        {
            File.WriteAllText(clc5, "old");

            // Nothing is served, so the download gets 404 and the original Clc5.exe must remain.
            Assert.Contains("系统升级失败", RunUpdate(address + "Clc5.exe"));
            Assert.Equal("old", File.ReadAllText(clc5));
        }

        [Fact]
        public void ProgramUpdateStopsWithoutClc5()
        {
            served["Clc5.exe"] = Bytes("new");

            Assert.Contains("不存在您要修改的文件", RunUpdate(address + "Clc5.exe"));
            // No file is created when Clc5.exe was absent to begin with.
            Assert.False(File.Exists(clc5));
        }

        public void Dispose()
        {
            listener.Close();
            // The recursive delete also removes the copied Update files and anything written into
            // dataXB.
            Directory.Delete(program, true);
        }
    }
}
