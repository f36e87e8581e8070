//A list of possible audio environments
public enum Snapshot {Start, JustDiscoMusic, GreatOvation, GreatBoo, GamePause}

//A list of audio clips
public enum Effect
{
    //Celebration
    Ovation, Boo, 
    
    //Linked to dance steps
    //Correct
    BonusSound1, BonusSound2, BonusSound3,
    //Incorrect
    PenaltySound1, PenaltySound2, PenaltySound3, 
    
    //Linked to UI elements
    RoboticSound1, RoboticSound2, RoboticSound3
}
