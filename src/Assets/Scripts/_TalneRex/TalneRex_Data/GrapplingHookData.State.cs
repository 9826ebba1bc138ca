namespace TalneRex.Data
{
	// Which of the two hooks (A or B) this one is, and whether it is only a stand-in (fake) until equipped.
	public enum GrapplingHookState
	{
		None,
		TrueA,
		TrueB,
		FakeA,
		FakeB
	}

	public partial class GrapplingHookData
	{
		public GrapplingHookState _state;

		public GrapplingHookState State
		{
			get => _state;
			set => _state = value;
		}

		public void SetGrapplingHookState(int inHook, bool inFake)
		{
			_state = inHook == 1 ? (inFake ? GrapplingHookState.FakeA : GrapplingHookState.TrueA) : (inFake ? GrapplingHookState.FakeB : GrapplingHookState.TrueB);
		}
	}
}
