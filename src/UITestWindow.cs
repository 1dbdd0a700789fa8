/*
 * Handles a window's close and to-battle buttons. Start registers OnButtonClick with this layer's
 * UICompRegister. A click then either closes the owning UIWindow or loads the scene named "load".
 */
using UnityEngine;

public class UITestWindow : MonoBehaviour
{
	public UIButton ButtonClose;
	public UIButton ButtonToBattle;
	
	private UIWindow myWindow;
	private UICompRegister myUIRegister;
	
	// Use this for initialization
	void Start ()
	{
		myWindow = GetComponent<UIWindow>();
		
		myUIRegister = UICompRegister.GetUICompRegisterForLayer(gameObject);
		myUIRegister.SetOnButtonClickDelegate(OnButtonClick);
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
	
	void OnButtonClick(UIButton button)
	{
		if (button == ButtonClose)
		{
			myWindow.Close();
		}
		else if (button == ButtonToBattle)
		{
			SceneLoader.Singleton.LoadScene("load", false);
		}
	}
}
