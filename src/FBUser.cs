/*
 * Plain record of a social profile: names, contact, picture data, install state and an optional
 * ranking, with text composed from the name fields.
 */
using System;
using UnityEngine;

public class FBUser {

	public string FirstName;
	public string LastName;
	public string Gender;
    public string Email;
    public string PictureUrl;
    public bool PictureIsSilhouette;
    public string FacebookId;
    public bool HasLikedDinoJack;
    public FBRanking Ranking;

    public string FullName
    {
        get
        {
            // A null name part concatenates as empty, so a missing LastName leaves a trailing
            // space.
            return FirstName + " " + LastName;
        }
    }
    public Sprite picture;
    public bool IsInstalled;
    public override string ToString()
    {
        return String.Format("Name : {0} {1},Gender : {2} ID : {3}",FirstName,LastName,Gender,FacebookId);
    }
}
