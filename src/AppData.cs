using System;

/// <summary>
/// What playerData.dat holds: how many times the app has been launched.
/// </summary>
[Serializable]
public class AppData
{
    public int NumberOfTimesEnteredApplication;
}
