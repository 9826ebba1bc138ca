using System.Runtime.CompilerServices;

public class TriggerNoSaveZone : TriggerOnlyByPlayer
{
	/// <summary>
	/// Shared by all zones: standing in two and leaving one keeps PlayerInside true.
	/// </summary>
	public static int _zonesInside;

	// While the player stands in any no-save zone the game must not save.
	public static bool PlayerInside { get { return _zonesInside > 0; } }

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void EnterTriggerAction()
	{
		_zonesInside++;
	}
	
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void ExitTriggerAction()
	{
		// Never goes below zero, even on an exit with no matching entry.
		if (_zonesInside > 0)
			_zonesInside--;
	}
}
