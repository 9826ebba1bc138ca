// The state of the running game: the goal it was played for and the way back to the menu.
public class GameState
{
	public static GameState _instance;

	public static GameState Instance
	{
		get
		{
			if (_instance == null)
				_instance = new GameState();
			return _instance;
		}
	}

	public void SetGoalPayload(int inPayload)
	{
	}

	public void LoadMainMenu()
	{
		GameMain.Inst.LoadEmptyThenMenu();
	}
}
