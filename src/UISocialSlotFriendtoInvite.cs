/*
 * Fills an invite row with a name and downloads the avatar image from a URL in a coroutine. The
 * coroutine polls every 0.01 seconds until the request finishes.
 */
using UnityEngine;
using System.Collections;

public class UISocialSlotFriendtoInvite : MonoBehaviour 
{
	public UILabel labelUserName;
	public UITexture textureAvatar;
	public GameObject objInviteBtn;

	public void setItem(string name, string url)
	{
		labelUserName.text = name;
		
		StartCoroutine(DownloadImage(url));
	}

	IEnumerator DownloadImage(string url)
	{
		WWW www = new WWW(url);
		
		
		while (!www.isDone)
		{ 
			yield return new WaitForSeconds(0.01f); 
		}
		
		// On error the avatar texture is left unchanged; the request is disposed on both paths.
		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.Log("Error! Image load fail for facebook image");
			www.Dispose();
			yield break;
		}
		
		textureAvatar.mainTexture = www.texture;
		textureAvatar.MakePixelPerfect();
		www.Dispose();
	}
}
