/*
 * Event data holding one string field that the constructor leaves unset.
 */
using System;
using UnityEngine;

public class ProgressWheelEventArgs : EventArgs
{
    public string dummyEventArg;

    public ProgressWheelEventArgs()
    {

    }
}
