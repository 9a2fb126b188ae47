//the ids of the move packets that MoveCtrl and BotAI send
public enum PositionOP
{
	POS_MOVING = NetCode.CMD_SEND.USER_MOVE_START,
	POS_STOP = NetCode.CMD_SEND.USER_MOVE_END,
	/// <summary>
	/// These two take relay command ids, unlike the two send commands above.
	/// </summary>
	POS_GROUED = NetCode.CMD_RELAY.RELAY_GAME_GROUNDED,
	POS_FIX = NetCode.CMD_RELAY.RELAY_GAME_FIX_POS,
}

public enum LAYER
{
	PLAYER = 8,
	AI = 9,
}
