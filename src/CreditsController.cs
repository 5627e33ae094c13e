/*
 * Builds the credits list once. It grows the container by 67 units per name and shifts it down. It
 * then clones the template row once for each name and destroys the template.
 */
using UnityEngine;
using System.Collections.Generic;

public class CreditsController : MonoBehaviour 
{
	public List<string> Names;
	public List<string> Twitters;
	public RectTransform PeopleContainer;
	public CreditsTemplate Template;

	public bool IsInit;

	public void OnOpen () 
	{
		if (!IsInit)
		{
			IsInit = true;

			PeopleContainer.sizeDelta = (new Vector2(0, Names.Count * 67)) + PeopleContainer.sizeDelta;
	        PeopleContainer.position = new Vector3(PeopleContainer.position.x, PeopleContainer.position.y - 20000);

			for (int i = 0; i < Names.Count; i++) 
			{
				CreditsTemplate row = GameObject.Instantiate(Template);
				row.transform.parent = PeopleContainer;
	            row.Name.text = Names[i];
	            // Twitters is read at the same index as Names. An empty handle shows a single
	            // space; any other gets an "@" prefix.
	            row.TwitterHandle.text = string.IsNullOrEmpty(Twitters[i]) ? " " : "@" + Twitters[i];
	            row.transform.localScale = Vector3.one;
			}

			Object.Destroy(Template.gameObject);
		}
	}

	public void Start ()
	{
		OnOpen ();
	}
}
