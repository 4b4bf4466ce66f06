// Smallest form of issue 5's Index command (the data index for backups, branch of issue 5) that the
// backup settings screen needs to build. Drop this file when issue 5's Index comes into the build.
using JalviNor.Forms.Common;
using JalviNor.Utils;

namespace JalviNor.Framework.Commands
{
    public class Index
    {
        public static bool IsIndexing = false;

        /// <summary>
        /// The wait screen the index stops when it is done
        /// </summary>
        public WaitScreen ws;

        /// <summary>
        /// Would index the phone's data (issue 5): ends the wait at once
        /// </summary>
        public void Start()
        {
            Logger.Log("Index ", "Start (pending issue 5)");
            if (ws != null)
                ws.Stop();
        }
    }
}
