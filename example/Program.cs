using System;
using System.Threading;
using SellaVia.Update;

// Aufruf: example PROGRAMMNAME VERSION, z. B. "SellaVia 2.0.9.9"
string[] version = args[1].Split('.');
var data = new ProgramData { Name = args[0], MajorRelease = version[0], MinorRelease = version[1],
                             Build = version[2], Revision = version[3] };

var done = new ManualResetEventSlim();
var manager = new UpdateManager();
manager.SearchCompleted += result =>
{
  Console.WriteLine($"{result.Status} {result.Version} {result.UpdateLink}");
  done.Set();
};
manager.SearchUpdate(data);
done.Wait(TimeSpan.FromSeconds(30));
