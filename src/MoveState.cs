/// <summary>
/// Movement states: Null 0, Jump 1, Move 2 and Fall 3.
/// </summary>
public enum MoveState
{
        Null,

        Jump,

        Move,

        Fall,

}
