/*
 * Pairs an in-session integer with a running total in PlayerPrefs under Id. Setting SessionVal
 * adds only the change to the stored total: with a stored 10 and session 0, setting 3 stores 13,
 * then setting 5 stores 15.
 */
using UnityEngine;

public class PersistentInt
{
	
	public string Id;

    private int sessionVal;

    public PersistentInt(string id)
    {
        this.Id = id;
        // Going through the property writes and saves the stored value (unchanged, since the delta
        // is 0), while the two-argument constructor sets the field and leaves storage untouched.
        this.SessionVal = 0;
    }

    public PersistentInt(string id, int value)
    {
        this.Id = id;
        sessionVal = value;
    }

	public int SessionVal
	{
		get
		{
			return sessionVal;
		}
		set
		{
			// A key that was never written reads as 0, so the first delta starts from zero.
			PersistentVal = PersistentVal + (value - sessionVal);
			sessionVal = value;
		}
	}

    public int PersistentVal
    {
        get
        {
            return PlayerPrefs.GetInt(Id);
        }
        set
        {
            PlayerPrefs.SetInt(Id, value);
            PlayerPrefs.Save();
        }
    }
}
