/*
 * Serializable base for saved data, with an overridable first-time setup hook.
 */
using System;

[Serializable]
public class Data
{
    public virtual void InitializeDataForTheFirstTime()
    {

    }
}
