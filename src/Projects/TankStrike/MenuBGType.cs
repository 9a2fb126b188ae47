/// <summary>
/// Kinds of menu background; the values skip 1, so B2_Bricks is 2.
/// </summary>
public enum MenuBGType
{
	B0_None = 0,
	B2_Bricks = 2,
}
