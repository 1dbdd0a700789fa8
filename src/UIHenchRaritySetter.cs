using UnityEngine;

/// <summary>
/// Shows a rarity as the first starNum entries of SpriteStar lit and the rest unlit.
/// </summary>
public class UIHenchRaritySetter : MonoBehaviour
{
	public UISprite[] SpriteStar;
	
	void Start()
	{
		
	}

	// Update is called once per frame
	void Update ()
	{
	
	}
	
	public void SetStars(int starNum)
	{	
		if(SpriteStar == null)
			return;
			
		for(int i = 0; i < SpriteStar.Length; i++)
		{
			// A starNum of zero or less leaves every star unlit, and one above the array length
			// lights them all.
			if(i >= starNum)
			{
				//turn off star
				SpriteStar[i].spriteName = "bg_friendStar_normal_green";
			}
			else
			{
				//turn on star
				SpriteStar[i].spriteName = "img_rarityStar_normal_gold";
			}
		}
	}
}
