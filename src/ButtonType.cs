using System;
using UnityEngine;

//Enum, that determines type of a button
public enum ButtonType
{
    /// <summary>
    /// Distinguishes buttons that offer an answer from those that show a dance step.
    /// </summary>
    PossibleAnswer,
    DanceStepModel
}
