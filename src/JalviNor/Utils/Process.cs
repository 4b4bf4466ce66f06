using System;

namespace JalviNor.Utils
{
    public class ProcessStartInfo
    {
        public string FileName;
        public string Arguments;
    }

    /// <summary>
    /// A started program
    /// </summary>
    public class Process
    {
        private System.Diagnostics.Process _Process;

        public static Process Start(ProcessStartInfo info)
        {
            Process p = new Process();
            p._Process = System.Diagnostics.Process.Start(info.FileName, info.Arguments);
            return p;
        }

        public void WaitForExit()
        {
            _Process.WaitForExit();
        }
    }
}
