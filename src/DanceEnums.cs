//Enum, that determines, in what part of round the level is right now
public enum DanceState
{
    //When the level is going through a dance pattern, and question marks are displayed
    ShowingPattern, 
    //When the player needs to choose answer between provided options
    FinishedDancing,
    //When the dance pattern was chosen correctly, but level hasn't been finish yet, as long as there's more time
    PlayingCountdown,
    //If the answer was chosen correctly
    Celebrating,
    //If something wrong was chosen
    PlayingFailedDance
}

//Enum to represent possible kinds of following action
public enum NextAction
{
    /// <summary>
    /// Each value names the step the round moves to after the current state ends.
    /// </summary>
    StartCountdownForNextRound,
    DisplayQuestionMarkAndOptions,
    AllowToLaunchRound,
    ResumeCountdown
}
