// Stand-in for the Compact Framework's Environment.GetFolderPath where Program.Main (namespace JalviNor1) reads
// the Startup folder, which holds the phone's service Wsservice.exe. Mono has no Startup folder; the service
// stand-in (stubs/wsservice) is built beside the program, so here the program's own folder is the Startup folder
// (with its separator: Mono takes the folder of "<folder>\Wsservice.exe" for the service's own).
using System;

namespace JalviNor1
{
  static class Environment
  {
    public enum SpecialFolder { Startup }

    public static string GetFolderPath(SpecialFolder folder)
    {
      return AppDomain.CurrentDomain.BaseDirectory;
    }
  }
}
