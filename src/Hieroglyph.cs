/*
 * A Unity component that only stores a settable float number value.
 */
using UnityEngine;

public class Hieroglyph : MonoBehaviour 
{
    #region Properties

    public float CurrentNumberRepresented { get; set; }

    #endregion
}
