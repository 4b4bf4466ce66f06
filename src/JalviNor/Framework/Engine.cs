using JalviNor.Forms.Functionality;

namespace JalviNor.Framework
{
    /// <summary>
    /// Who would interrupt the engine: a message shown to the user
    /// </summary>
    public enum EngineActor
    {
        Message = 1
    }

    /// <summary>
    /// The program's engine: busy while an operation (backup, restore, index) runs, whose end the
    /// actor must wait for (a notice then waits for WM_COMPLETE)
    /// </summary>
    public class Engine
    {
        public static bool IsBusy(EngineActor actor)
        {
            return Utility.IsOperationInProgress();
        }
    }
}
