/*
 * Holds a string for the session and mirrors each assignment to PlayerPrefs under Id. Unlike
 * PersistentInt, setting SessionVal replaces the stored value outright instead of adding to it,
 * and the one-argument constructor leaves the session value null.
 */
using UnityEngine;

public class PersistentString
{

    public string Id;

    private string sessionVal;

    public PersistentString(string id)
    {
        this.Id = id;
    }

    public PersistentString(string id, string value)
    {
        this.Id = id;
        sessionVal = value;
    }

    public string SessionVal
    {
        get
        {
            return sessionVal;
        }
        set
        {
            PersistentVal = value;
            sessionVal = value;
        }
    }

    public string PersistentVal
    {
        get
        {
            return PlayerPrefs.GetString(Id);
        }
        set
        {
            PlayerPrefs.SetString(Id, value);
            PlayerPrefs.Save();
        }
    }
}
