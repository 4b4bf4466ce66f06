namespace JalviNor.Framework {
	/// <summary>
	/// Command to expire the test ware
	/// </summary>
    [CommandKey("expire")]
    public class Expire : CommandBase {
		/// <summary>
		/// This command shouldnt be threaded
		/// </summary>
		public override bool IsThreaded {
			get {
				return false;
			}
		}
		/// <summary>
		/// <inheritdoc/>
		/// </summary>
		public override int RunLevel {
			get {
				return 0;
			}
		}
		/// <summary>
		/// <inheritdoc />
		/// </summary>
		public override void ExecuteImplementation() {
			JalviNor.Framework.WindowCommands.CommandProcessor.Execute(JalviNor.Framework.WindowCommands.WindowCommand.WM_EXPIRED);
		}
	}
}
