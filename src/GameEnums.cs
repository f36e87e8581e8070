//Possible levels of difficulty
public enum Difficulty
{
    /// <summary>
    /// Ordered from easiest to hardest, so comparing underlying values follows difficulty.
    /// </summary>
    Noob,
    Easy,
    Medium,
    Hard,
    Insane
}

//Commands, that can be issued from the interface
public enum InterfaceCommand
{
    NoCommand,
    ExitLevel,
    PauseLevel,
    PlayBackLevel,
    Restart
}

//Modes of playing
public enum PlayingMode
{
    Story,
    Battle
}

//Possible ratings of a level
public enum StarsRating
{
    /// <summary>
    /// The underlying values 0 to 3 match the number of stars shown.
    /// </summary>
    ZeroStars,
    OneStar,
    TwoStars,
    ThreeStars
}

//Kinds of screen transitions
public enum Transition
{
    TransitionIn,
    TransitionOut,
    TransitionOutShort,
    TransitionOutLong
}
