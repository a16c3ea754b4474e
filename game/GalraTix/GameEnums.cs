/// <summary>
/// Event kinds; NONE is 0, the default for unset fields.
/// </summary>
public enum eEventType
{
    NONE,
    PLAYER_DEAD
}

namespace GalraTix
{
    public enum eGoalType
    {
        DEFAULT,
        MOVE_TO_POSITION,
        MOVE_ON_PATH,
        ATTACK,
        PATROL
    }
}
