/*
 * InControl action set with two actions, which LineupController binds to the D-pad.
 */
using InControl;

public class LineupNavActions : PlayerActionSet
{
    public LineupNavActions()
    {
        this.SwipeUp = base.CreatePlayerAction("Swipe Up");
        this.SwipeDown = base.CreatePlayerAction("Swipe Down");
    }

    public PlayerAction SwipeUp;

    public PlayerAction SwipeDown;
}
