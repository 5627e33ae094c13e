/*
 * Holds a user's score as text; scoreValue parses it on every read.
 */
using UnityEngine;


public class FBRanking {

	public FBUser User;	
	public string score;

    public int scoreValue
    { 
        get{
            return int.Parse(score);
        }
    }
}
